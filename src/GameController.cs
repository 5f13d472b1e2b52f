using System.Collections.Generic;
using UnityEngine;
using datas;

/// <summary>
/// Runs the rules of one game on its GameData: dragging and dropping pieces, blocks moving along the
/// gravity, matching, combos, score, new pieces and the end. The views only read what it writes.
/// </summary>
public class GameController : controllers.Controller
{
	public GameData gameData;
	private AppController appController;
	private AppData appData;
	/// <summary>
	/// Made anew by SetGame on the game's particleManagerData; a replay may make it fake.
	/// </summary>
	public controllers.ParticleController particleController;
	/// <summary>
	/// Snapshot of the board before the move being played, kept as bestMove if it scores most.
	/// </summary>
	private GameSnapData currentMove;

	public GameController()
	{
	}

	/// <summary>
	/// Binds a game and puts its blocks on their cells and its pieces in their holders. All null
	/// clears; a null appController (a replay) earns no coins and ends nothing.
	/// </summary>
	public void SetGame(AppController appController, AppData appData, GameData gameData)
	{
		this.appController = appController;
		this.appData = appData;
		this.gameData = gameData;
		this.currentMove = null;
		this.particleController = null;
		if (gameData == null)
		{
			return;
		}

		this.particleController = new controllers.ParticleController();
		this.particleController.SetData(gameData.particleManagerData);

		gameData.state = GameState.WAITING;
		gameData.stateTimer = 0;
		gameData.selectedPiece = null;
		gameData.multiplier = 1;
		gameData.scoreToShow = gameData.score;

		for (int i = 0; i < gameData.blocks.Length; i++)
		{
			BlockData block = gameData.blocks[i];
			if (block != null)
			{
				block.Initialize();
				block.x = i % gameData.col;
				block.y = i / gameData.col;
				block.position = gameData.cellPositions[i];
				block.speed = gameData.blockMoveSpeed;
			}
		}
		foreach (PieceData piece in gameData.pieces)
		{
			SetPieceInHolder(piece, Constants.PIECE_HOLDER_SCALE);
		}
		AdvancePieces(0);
	}

	public void SetGravity(Gravity gravity)
	{
		this.gameData.gravity = gravity;
		this.gameData.gravityChangedEvent.Invoke();
	}

	/// <summary>
	/// Packs every column toward row - 1 keeping its order; blocks that change cell move there
	/// (POSITIONING), and the game waits for them in state POSITIONING.
	/// </summary>
	public void ApplyGravity()
	{
		GameData g = this.gameData;
		for (int x = 0; x < g.col; x++)
		{
			int target = g.row - 1;
			for (int y = g.row - 1; y >= 0; y--)
			{
				BlockData block = g.blocks[g.GetBlockID(x, y)];
				if (block == null)
				{
					continue;
				}
				if (target != y)
				{
					g.blocks[g.GetBlockID(x, y)] = null;
					g.blocks[g.GetBlockID(x, target)] = block;
					block.y = target;
					block.state = BlockState.POSITIONING;
					g.state = GameState.POSITIONING;
				}
				target--;
			}
		}
	}

	/// <summary>
	/// When every piece has been played, fills all holders with new pieces: the tutorial's loop
	/// pieces, or random ones with the chances the References curves give for the game's progress.
	/// </summary>
	public void CheckIfAllPiecesAreRemoved()
	{
		GameData g = this.gameData;
		if (g.pieces.Count > 0)
		{
			return;
		}

		references.References refs = references.References.instance;
		float progress = Mathf.Clamp01(g.totalPiecesCreated / Constants.PIECES_FOR_FULL_DIFFICULTY);
		g.chanceForRandomColor = refs.randomColorsCurve.Evaluate(progress);
		g.chanceForDouble = refs.innerBlocksCurve.Evaluate(progress);
		g.pieceDifficulty = refs.pieceDifficultyCurve.Evaluate(progress) * g.difficulty;

		PieceCategory except = PieceCategory.NONE;
		for (int i = 0; i < g.numPieces; i++)
		{
			PieceData piece;
			if (g.shouldLoopPieces)
			{
				piece = g.loopPieces[g.loopPieceIndex++ % g.loopPieces.Count].Clone();
			}
			else
			{
				// Pieces of one set come from different categories.
				piece = PieceData.GenerateRandom(g.chanceForDouble, g.chanceForRandomColor, g.pieceDifficulty, except);
				except = PieceData.GetCategoryOfType(piece.pieceType);
			}
			piece.containerId = i;
			SetPieceInHolder(piece, 0);
			g.pieces.Add(piece);
			g.totalPiecesCreated++;
			g.pieceAddedEvent.Invoke(piece);
			foreach (BlockData block in piece.blocks)
			{
				if (block != null)
				{
					g.blockAddedEvent.Invoke(block);
				}
			}
		}
		AdvancePieces(0);
		SoundManager.PlaySFX(this.appData.theme.sounds.new_pieces);
	}

	public void ActivateStartBoost()
	{
		this.gameData.isStartBoosting = true;
		this.gameData.startBoostPieceCounter = this.appData.startBoostPower;
		this.gameData.startBoostSpeed = 1;
		Deselect();
	}

	/// <summary>
	/// Drops a fitting piece at a fitting column chosen at random, avoiding the last numPrevLoc
	/// columns where it can.
	/// </summary>
	public void PlayMoveAutomatically()
	{
		List<PieceData> pieces = new List<PieceData>();
		List<int> columns = new List<int>();
		for (int pass = 0; pass < 2 && pieces.Count == 0; pass++)
		{
			foreach (PieceData piece in this.gameData.pieces)
			{
				for (int column = 0; column <= this.gameData.col - piece.w; column++)
				{
					if (CanPlacePiece(piece, column) && (pass == 1 || !this.gameData.previousPieceLocations.Contains(column)))
					{
						pieces.Add(piece);
						columns.Add(column);
					}
				}
			}
		}
		if (pieces.Count > 0)
		{
			int index = Random.Range(0, pieces.Count);
			PlacePiece(pieces[index], columns[index]);
		}
	}

	/// <summary>
	/// ENDING pauses, FALLING drops every block off the screen, ENDED hands the game back to the
	/// AppController.
	/// </summary>
	public void ChangeState(GameState state)
	{
		GameData g = this.gameData;
		g.state = state;
		g.stateTimer = 0;
		if (state == GameState.ENDING)
		{
			g.isStartBoosting = false;
			Deselect();
			if (!g.isTutorial)
			{
				SoundManager.PlaySFX(this.appData.theme.sounds.game_over);
			}
		}
		else if (state == GameState.FALLING)
		{
			g.hidePieces = true;
			foreach (BlockData block in g.blocks)
			{
				StartFalling(block);
			}
			foreach (PieceData piece in g.pieces)
			{
				foreach (BlockData block in piece.blocks)
				{
					StartFalling(block);
				}
			}
		}
		else if (state == GameState.ENDED && this.appController != null)
		{
			if (g.isTutorial && g.isSuccess)
			{
				this.appController.CompleteTutorial();
			}
			else if (g.isTutorial)
			{
				this.appController.FailTutorial();
			}
			else if (g.isTest)
			{
				this.appController.CompleteTest();
			}
			else
			{
				this.appController.CompleteGame();
			}
		}
	}

	/// <summary>
	/// The piece fits when it lies inside the board and each column it covers has room for that
	/// column's blocks (gravity UP keeps the empty cells below a column's lowest block).
	/// </summary>
	public bool CanPlacePiece(PieceData piece, int column)
	{
		if (column < 0 || column + piece.w > this.gameData.col)
		{
			return false;
		}
		for (int x = 0; x < piece.w; x++)
		{
			int count = 0;
			for (int y = 0; y < piece.h; y++)
			{
				if (piece.GetBlock(x, y) != null)
				{
					count++;
				}
			}
			if (count > GetEmptyCells(column + x))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Plays a move where the piece fits: snapshots the game, sends the piece's blocks into their
	/// columns (the highest block of a column lands highest) and waits for them in state POSITIONING.
	/// </summary>
	public void PlacePiece(PieceData piece, int column)
	{
		GameData g = this.gameData;
		this.currentMove = new GameSnapData();
		this.currentMove.CopyFromGameData(g);
		this.currentMove.pieceIndex = g.pieces.IndexOf(piece);
		this.currentMove.pieceLocation = column;
		g.previousPieceLocations[g.prevLocIndex] = column;
		g.prevLocIndex = (g.prevLocIndex + 1) % g.numPrevLoc;

		for (int x = 0; x < piece.w; x++)
		{
			int free = GetEmptyCells(column + x);
			for (int y = piece.h - 1; y >= 0; y--)
			{
				BlockData block = piece.GetBlock(x, y);
				if (block == null)
				{
					continue;
				}
				free--;
				block.x = column + x;
				block.y = free;
				block.state = BlockState.POSITIONING;
				block.acceleration = Constants.BLOCK_ACCELERATION;
				if (block.speed <= 0)
				{
					block.speed = g.blockMoveSpeed;
				}
				g.blocks[g.GetBlockID(block.x, block.y)] = block;
			}
		}

		g.pieces.Remove(piece);
		Deselect();
		g.pieceRemovedEvent.Invoke(piece);
		g.piecesPlayed++;
		g.multiplier = 1;
		g.pointsEarnedLastRound = 0;
		ChangeState(GameState.POSITIONING);
		SoundManager.PlaySFX(this.appData.theme.sounds.piece_drop);
	}

	/// <summary>
	/// A game in the middle of a move or of its end goes on to where it was going: the next move, or
	/// its end, before it is saved or let go.
	/// </summary>
	public void FinishMove()
	{
		while (this.gameData != null && this.gameData.state > GameState.WAITING)
		{
			AdvanceTime(1f / 60);
		}
	}

	public override void AdvanceTime(float dt)
	{
		GameData g = this.gameData;
		if (g == null)
		{
			return;
		}
		g.comboJustChanged = false;
		g.comboFadeOut = false;
		g.comboStartsFading = false;
		g.stateTimer += dt;
		if (g.state < GameState.ENDING)
		{
			g.sessionTime += dt;
		}
		g.particlesSpeed = Mathf.MoveTowards(g.particlesSpeed, 1, dt);

		if (g.state == GameState.WAITING && !g.isStartBoosting && !this.appData.HasActivePopup())
		{
			AdvanceInput();
		}
		AdvancePieces(dt);
		AdvanceBlocks(dt);
		AdvanceScores(dt);
		this.particleController.AdvanceTime(dt);

		// Last, since ENDED may hand the game back and clear it.
		if (g.state == GameState.POSITIONING && AllBlocksRest())
		{
			ResolveBoard();
		}
		else if (g.state == GameState.MATCHING && AllBlocksRest())
		{
			ChangeState(GameState.AFTER_REMOVE);
			ApplyGravity();
			if (g.state == GameState.AFTER_REMOVE)
			{
				ResolveBoard();
			}
		}
		else if (g.state == GameState.ENDING && g.stateTimer >= Constants.GAME_ENDING_TIME)
		{
			ChangeState(GameState.FALLING);
		}
		else if (g.state == GameState.FALLING && (g.GetNumBlocks() == 0 || g.stateTimer >= Constants.GAME_FALLING_TIME))
		{
			ChangeState(GameState.ENDED);
		}
	}

	#region Moves

	/// <summary>
	/// Picks up a piece pressed in its holder, drags it with the pointer showing where it would land,
	/// and drops it on release where it fits (else it goes back).
	/// </summary>
	private void AdvanceInput()
	{
		GameData g = this.gameData;
		ABInput input = g.input;
		if (g.selectedPiece == null && input.wasDown)
		{
			for (int i = 0; i < g.numPieces; i++)
			{
				Vector2 distance = input.position - g.pieceHolderPositions[i];
				if (Mathf.Abs(distance.x) <= g.pieceHolderSize.x * 0.5f && Mathf.Abs(distance.y) <= g.pieceHolderSize.y * 0.5f && g.GetPieceWithContainerID(i) != null)
				{
					g.selectedPiece = g.GetPieceWithContainerID(i);
					g.piecePreviousColID = -1;
					SoundManager.PlaySFX(this.appData.theme.sounds.piece_pick);
				}
			}
		}

		PieceData piece = g.selectedPiece;
		if (piece == null)
		{
			return;
		}
		piece.destPosition = input.position + new Vector2(0, Constants.PIECE_DRAG_OFFSET_Y);
		piece.destScale = 1;
		int column = g.GetClosestCellColumn(piece.destPosition.x + piece.blockPositions[0].x);
		g.pieceAvailable = CanPlacePiece(piece, column);
		if (column != g.piecePreviousColID)
		{
			g.piecePreviousColID = column;
			SoundManager.PlaySFX(this.appData.theme.sounds.piece_slide);
		}

		System.Array.Clear(g.cellHighlights, 0, g.cellHighlights.Length);
		if (g.pieceAvailable)
		{
			for (int x = 0; x < piece.w; x++)
			{
				int free = GetEmptyCells(column + x);
				for (int y = 0; y < piece.h; y++)
				{
					if (piece.GetBlock(x, y) != null)
					{
						g.cellHighlights[g.GetBlockID(column + x, --free)] = true;
					}
				}
			}
		}

		if (!input.isDown && g.pieceAvailable)
		{
			PlacePiece(piece, column);
		}
		else if (!input.isDown)
		{
			Deselect();
		}
	}

	private void Deselect()
	{
		this.gameData.selectedPiece = null;
		this.gameData.pieceAvailable = false;
		System.Array.Clear(this.gameData.cellHighlights, 0, this.gameData.cellHighlights.Length);
	}

	/// <summary>
	/// Empty cells of a column: those below its lowest block.
	/// </summary>
	private int GetEmptyCells(int x)
	{
		int y = 0;
		while (y < this.gameData.row && this.gameData.GetBlock(x, y) == null)
		{
			y++;
		}
		return y;
	}

	private void SetPieceInHolder(PieceData piece, float scale)
	{
		if (piece.blockPositions == null)
		{
			piece.Initialize();
		}
		piece.startPosition = piece.destPosition = this.gameData.pieceHolderPositions[piece.containerId];
		piece.startScale = scale;
		piece.destScale = Constants.PIECE_HOLDER_SCALE;
		foreach (BlockData block in piece.blocks)
		{
			if (block != null)
			{
				block.state = BlockState.IN_PIECE;
			}
		}
	}

	/// <summary>
	/// startPosition and startScale are where a piece is drawn, easing toward destPosition and
	/// destScale (its holder, or the pointer while dragged); its blocks follow.
	/// </summary>
	private void AdvancePieces(float dt)
	{
		float t = Mathf.Min(1, dt * Constants.PIECE_FOLLOW_SPEED);
		foreach (PieceData piece in this.gameData.pieces)
		{
			if (piece != this.gameData.selectedPiece)
			{
				piece.destPosition = this.gameData.pieceHolderPositions[piece.containerId];
				piece.destScale = Constants.PIECE_HOLDER_SCALE;
			}
			piece.startPosition = Vector2.Lerp(piece.startPosition, piece.destPosition, t);
			piece.startScale = Mathf.Lerp(piece.startScale, piece.destScale, t);
			for (int i = 0; i < piece.blocks.Length; i++)
			{
				if (piece.blocks[i] != null && piece.blocks[i].state == BlockState.IN_PIECE)
				{
					piece.blocks[i].position = piece.startPosition + piece.blockPositions[i] * piece.startScale;
					piece.blocks[i].pieceScale = piece.startScale;
				}
			}
		}
	}

	#endregion

	#region Blocks

	private void AdvanceBlocks(float dt)
	{
		GameData g = this.gameData;
		bool landed = false;
		for (int i = 0; i < g.blocks.Length; i++)
		{
			BlockData block = g.blocks[i];
			if (block == null)
			{
				continue;
			}
			Vector2 cell = g.cellPositions[i];
			switch (block.state)
			{
				case BlockState.POSITIONING:
					block.speed += block.acceleration * dt;
					block.position = Vector2.MoveTowards(block.position, cell, block.speed * dt);
					if (block.position == cell)
					{
						block.speed = g.blockMoveSpeed;
						block.squashAmount = Constants.BLOCK_SQUASH_AMOUNT;
						block.state = BlockState.SQUASHING;
						landed = true;
					}
					break;
				case BlockState.SQUASHING:
				case BlockState.RECOVERING:
					// Squashed against the block above, the block keeps its top edge in place.
					float target = block.state == BlockState.SQUASHING ? block.squashAmount : 0;
					block.squash = Mathf.MoveTowards(block.squash, target, dt * Constants.BLOCK_SQUASH_SPEED);
					block.squashOffset = block.squash * Constants.GRID_SIZE * 0.5f;
					block.position = cell + new Vector2(0, block.squashOffset);
					if (block.squash == target)
					{
						block.state = block.state == BlockState.SQUASHING ? BlockState.RECOVERING : BlockState.WAITING;
					}
					break;
				case BlockState.MATCHING:
					block.matchTimer -= dt * g.matchSpeed;
					if (block.matchTimer <= 0)
					{
						block.state = BlockState.REMOVING;
						block.removeTimer = Constants.BLOCK_REMOVE_TIME;
					}
					break;
				case BlockState.REMOVING:
					block.removeTimer -= dt * g.removeSpeed;
					if (block.removeTimer <= 0)
					{
						RemoveBlock(i);
					}
					break;
				case BlockState.APPEARING:
					block.appearTimer = Mathf.Max(0, block.appearTimer - dt);
					if (block.appearTimer <= 0)
					{
						block.state = BlockState.WAITING;
					}
					break;
				case BlockState.FALLING_DOWN:
					AdvanceFalling(block, dt, i);
					break;
			}
		}
		foreach (PieceData piece in g.pieces)
		{
			foreach (BlockData block in piece.blocks)
			{
				if (block != null && block.state == BlockState.FALLING_DOWN)
				{
					AdvanceFalling(block, dt, -1);
				}
			}
		}
		if (landed)
		{
			SoundManager.PlaySFX(this.appData.theme.sounds.piece_collide);
		}
	}

	/// <summary>
	/// A removed block with a block inside stays and takes the inside colour; any other leaves the
	/// board. Either way it bursts into particles of its colour.
	/// </summary>
	private void RemoveBlock(int index)
	{
		BlockData block = this.gameData.blocks[index];
		AddParticles(block);
		block.isMarked = false;
		if (block.HasBlockInside())
		{
			block.blockColor = block.blockInside;
			block.blockInside = BlockColor.NONE;
			block.state = BlockState.APPEARING;
			block.appearTimer = Constants.BLOCK_APPEAR_TIME;
		}
		else
		{
			this.gameData.blocks[index] = null;
			this.gameData.blockRemovedEvent.Invoke(block);
		}
	}

	private void StartFalling(BlockData block)
	{
		if (block != null)
		{
			block.state = BlockState.FALLING_DOWN;
			block.speed = Random.Range(0, Constants.BLOCK_MOVE_SPEED * 0.3f);
			block.acceleration = Constants.BLOCK_ACCELERATION * 0.5f;
		}
	}

	/// <summary>
	/// A board block (index >= 0) that has fallen off the screen leaves the board.
	/// </summary>
	private void AdvanceFalling(BlockData block, float dt, int index)
	{
		block.speed += block.acceleration * dt;
		block.position = block.position - new Vector2(0, block.speed * dt);
		if (index >= 0 && block.position.y < -(Constants.REFERENCE_HEIGHT + Constants.GRID_SIZE) * 0.5f)
		{
			this.gameData.blocks[index] = null;
			this.gameData.blockRemovedEvent.Invoke(block);
		}
	}

	private bool AllBlocksRest()
	{
		foreach (BlockData block in this.gameData.blocks)
		{
			if (block != null && block.state != BlockState.WAITING)
			{
				return false;
			}
		}
		return true;
	}

	#endregion

	#region Matching and score

	/// <summary>
	/// Marks every group of at least matchesRequired same-coloured blocks joined side by side and
	/// scores it (state MATCHING); with none left the move ends.
	/// </summary>
	private void ResolveBoard()
	{
		GameData g = this.gameData;
		bool[] visited = new bool[g.blocks.Length];
		List<List<BlockData>> groups = new List<List<BlockData>>();
		for (int i = 0; i < g.blocks.Length; i++)
		{
			if (g.blocks[i] == null || visited[i] || g.blocks[i].blockColor >= BlockColor.COUNT)
			{
				continue;
			}
			List<BlockData> group = new List<BlockData>();
			Stack<BlockData> open = new Stack<BlockData>();
			open.Push(g.blocks[i]);
			visited[i] = true;
			while (open.Count > 0)
			{
				BlockData block = open.Pop();
				group.Add(block);
				for (int d = 0; d < 4; d++)
				{
					int x = block.x + (d == 0 ? 1 : d == 1 ? -1 : 0);
					int y = block.y + (d == 2 ? 1 : d == 3 ? -1 : 0);
					BlockData next = g.GetBlock(x, y);
					if (next != null && !visited[g.GetBlockID(x, y)] && next.blockColor == block.blockColor)
					{
						visited[g.GetBlockID(x, y)] = true;
						open.Push(next);
					}
				}
			}
			if (group.Count >= g.matchesRequired)
			{
				groups.Add(group);
			}
		}

		if (groups.Count == 0)
		{
			EndMove();
			return;
		}

		// Each further round of one move raises the multiplier.
		if (g.pointsEarnedLastRound > 0)
		{
			g.multiplier++;
		}
		int points = 0;
		foreach (List<BlockData> group in groups)
		{
			Vector2 center = Vector2.zero;
			foreach (BlockData block in group)
			{
				block.isMarked = true;
				block.state = BlockState.MATCHING;
				block.matchTimer = Constants.BLOCK_MATCH_TIME;
				center += block.position;
			}
			FloatingScoreData floatingScore = new FloatingScoreData(center / group.Count, group.Count * Constants.POINTS_PER_BLOCK * (int)g.multiplier, (int)g.multiplier);
			points += floatingScore.score;
			g.scores.Add(floatingScore);
			g.floatingScoreAddedEvent.Invoke(floatingScore);
		}
		g.pointsEarnedLastRound += points;
		g.comboJustChanged = true;
		g.showComboTimer = Constants.COMBO_SHOW_TIME;
		AddScore(points);
		ChangeState(GameState.MATCHING);
		AudioClip[] clips = this.appData.theme.sounds.disappear;
		SoundManager.PlaySFX(clips[Mathf.Min((int)g.multiplier, clips.Length) - 1]);
	}

	/// <summary>
	/// Scores the move (bestMove, max combo), then ends a tutorial, or brings new pieces and waits
	/// for the next move unless none fits anywhere.
	/// </summary>
	private void EndMove()
	{
		GameData g = this.gameData;
		if (this.currentMove != null && g.pointsEarnedLastRound > 0)
		{
			g.comboStartsFading = true;
			g.maxComboNum = Mathf.Max(g.maxComboNum, (int)g.multiplier);
			g.maxComboScore = Mathf.Max(g.maxComboScore, g.pointsEarnedLastRound);
			if (g.bestMove == null || g.pointsEarnedLastRound > g.bestMove.scoreEarned)
			{
				this.currentMove.scoreEarned = g.pointsEarnedLastRound;
				this.currentMove.combo = (int)g.multiplier;
				g.bestMove = this.currentMove;
			}
		}
		this.currentMove = null;

		if (g.isTutorial)
		{
			g.isSuccess = g.pointsEarnedLastRound > 0;
			ChangeState(GameState.ENDING);
			return;
		}
		CheckIfAllPiecesAreRemoved();
		foreach (PieceData piece in g.pieces)
		{
			for (int column = 0; column <= g.col - piece.w; column++)
			{
				if (CanPlacePiece(piece, column))
				{
					ChangeState(GameState.WAITING);
					return;
				}
			}
		}
		ChangeState(GameState.ENDING);
	}

	/// <summary>
	/// A coin each time the score passes another scoreAmountToEarnCoin.
	/// </summary>
	private void AddScore(int points)
	{
		GameData g = this.gameData;
		int coins = g.score / this.appData.scoreAmountToEarnCoin;
		g.score += points;
		for (int i = coins; i < g.score / this.appData.scoreAmountToEarnCoin; i++)
		{
			if (this.appController != null)
			{
				g.coinEarnedEvent.Invoke();
				this.appController.AddCoins(1);
			}
		}
		g.scoreChangedEvent.Invoke();
	}

	/// <summary>
	/// Floating scores rise and go, the shown score counts up, and the combo display times out.
	/// </summary>
	private void AdvanceScores(float dt)
	{
		GameData g = this.gameData;
		for (int i = g.scores.Count - 1; i >= 0; i--)
		{
			FloatingScoreData floatingScore = g.scores[i];
			floatingScore.life -= dt;
			floatingScore.position = floatingScore.center + new Vector2(0, (1 - floatingScore.life / floatingScore.maxLife) * Constants.FLOATING_SCORE_RISE);
			if (floatingScore.life <= 0)
			{
				g.scores.RemoveAt(i);
				g.floatingScoreRemovedEvent.Invoke(floatingScore);
			}
		}

		if (g.scoreToShow < g.score)
		{
			g.scoreToShow = Mathf.Min(g.score, g.scoreToShow + Mathf.Max(1, (int)((g.score - g.scoreToShow) * dt * Constants.SCORE_COUNT_SPEED)));
		}

		if (g.showComboTimer > 0)
		{
			g.showComboTimer -= dt;
			g.comboFadeOut = g.showComboTimer <= 0;
		}
	}

	private void AddParticles(BlockData block)
	{
		references.References refs = references.References.instance;
		Color color = this.appData.theme.GetBlockColor(block.blockColor);
		Vector3 start = new Vector3(block.position.x, block.position.y, -50);
		for (int i = 0; i < Constants.PARTICLES_PER_BLOCK; i++)
		{
			float angle = Random.Range(0, Mathf.PI * 2);
			Vector3 end = start + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * Random.Range(60f, 180f);
			ParticleData particle = this.particleController.GetParticleFromPool();
			particle.InitParticle(ParticleType.SQUARE, LayerID.DEFAULT, start, Vector3.one * Random.Range(0.15f, 0.3f), color, Random.Range(0.4f, 0.7f), end, Vector3.zero, new Color(color.r, color.g, color.b, 0), refs.particlePositionCurve, null, refs.particleColorCurve);
			particle.delay = 0;
			this.particleController.AddParticle(particle);
		}
	}

	#endregion
}
