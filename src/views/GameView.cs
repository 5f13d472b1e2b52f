using System.Collections.Generic;
using UnityEngine;

namespace views {
/// <summary>
/// Draws a game from its GameData: the board cells, a BlockView per block on the board and in the
/// pieces, the piece holders, the floating scores, the tutorial hand and the game's particles, all
/// under one root. It reads the pointer into gameData.input unless readInput is off. SetGame only
/// stores; Create makes the objects and Remove destroys them.
/// </summary>
public class GameView : View {

	public static float HAND_MOVE_TIME = 1f;
	public static float HAND_WAIT_TIME = 0.5f;
	/// <summary>
	/// Holder alpha by PieceHolderState: HAS_PIECE, EMPTY, ON_DRAG.
	/// </summary>
	public static float[] HOLDER_ALPHAS = { 1f, 0.3f, 0.6f };

	#region Data
	public GameController gameController;
	public datas.AppData appData;
	public datas.GameData gameData;
	/// <summary>
	/// Off for a second GameView (the end screen's replay), which must leave the pointer alone.
	/// </summary>
	public bool readInput = true;
	#endregion

	#region Views
	public GameObject view;
	public SpriteRenderer[] cells;
	public SpriteRenderer[] holders;
	public PieceHolderState[] holderStates;
	public Dictionary<datas.BlockData, BlockView> blockViews;
	public Dictionary<datas.FloatingScoreData, FloatingScoreView> scoreViews;
	public ParticleViewManager particleViewManager;
	public GameObject hand;
	public datas.HandState handState;
	public float handTimer;
	/// <summary>
	/// Pieces removed this frame; their blocks still IN_PIECE lose their views in AdvanceTime, once
	/// the frame's events have told whether the blocks went onto the board.
	/// </summary>
	public List<datas.PieceData> removedPieces = new List<datas.PieceData>();
	#endregion

	#region Methods
	public void SetGame(datas.AppData appData, datas.GameData gameData, GameController gameController) {
		this.appData = appData;
		this.gameData = gameData;
		this.gameController = gameController;
	}

	public override void Create() {
		view = new GameObject("Game");

		cells = new SpriteRenderer[gameData.cellPositions.Length];
		for (int i = 0; i < cells.Length; i++) {
			cells[i] = Place(new GameObject("Cell"), gameData.cellPositions[i], 0).AddComponent<SpriteRenderer>();
		}

		holders = new SpriteRenderer[gameData.pieceHolderPositions.Length];
		holderStates = new PieceHolderState[holders.Length];
		for (int i = 0; i < holders.Length; i++) {
			holders[i] = Place(GameObject.Instantiate(global::references.References.instance.piecePrefab), gameData.pieceHolderPositions[i], 0).GetComponent<SpriteRenderer>();
		}

		blockViews = new Dictionary<datas.BlockData, BlockView>();
		foreach (var block in gameData.blocks) {
			BlockAddedHandler(block);
		}
		foreach (var piece in gameData.pieces) {
			PieceAddedHandler(piece);
		}

		scoreViews = new Dictionary<datas.FloatingScoreData, FloatingScoreView>();
		foreach (var score in gameData.scores) {
			FloatingScoreAddedHandler(score);
		}

		if (gameData.isTutorial && !gameData.hideHand) {
			hand = Place(GameObject.Instantiate(global::references.References.instance.handPrefab), Vector2.zero, -100);
			handState = datas.HandState.START;
			handTimer = 0;
		}

		particleViewManager = new ParticleViewManager();
		particleViewManager.SetData(gameData.particleManagerData);
		particleViewManager.Create();
		particleViewManager.view.transform.SetParent(view.transform, false);

		gameData.blockAddedEvent.AddListener(BlockAddedHandler);
		gameData.blockRemovedEvent.AddListener(BlockRemovedHandler);
		gameData.pieceAddedEvent.AddListener(PieceAddedHandler);
		gameData.pieceRemovedEvent.AddListener(PieceRemovedHandler);
		gameData.floatingScoreAddedEvent.AddListener(FloatingScoreAddedHandler);
		gameData.floatingScoreRemovedEvent.AddListener(FloatingScoreRemovedHandler);
		appData.themeChangedEvent.AddListener(ThemeChangedHandler);

		ThemeChangedHandler();
	}

	public override void Remove() {
		// AppView removes on every completed or closed game, also when nothing was created.
		if (view == null)
			return;

		gameData.blockAddedEvent.RemoveListener(BlockAddedHandler);
		gameData.blockRemovedEvent.RemoveListener(BlockRemovedHandler);
		gameData.pieceAddedEvent.RemoveListener(PieceAddedHandler);
		gameData.pieceRemovedEvent.RemoveListener(PieceRemovedHandler);
		gameData.floatingScoreAddedEvent.RemoveListener(FloatingScoreAddedHandler);
		gameData.floatingScoreRemovedEvent.RemoveListener(FloatingScoreRemovedHandler);
		appData.themeChangedEvent.RemoveListener(ThemeChangedHandler);

		foreach (var blockView in blockViews.Values) {
			blockView.Remove();
		}
		// Floating scores hang under the canvas, not under the root.
		foreach (var scoreView in scoreViews.Values) {
			scoreView.Remove();
		}
		particleViewManager.Remove();
		removedPieces.Clear();

		GameObject.Destroy(view);
		view = null;
		hand = null;
	}

	public override void AdvanceTime(float dt) {
		if (view == null)
			return;

		// The controller acts on this in the next frame, so each edge is seen once.
		if (readInput) {
			gameData.input.isDown = Input.GetMouseButton(0);
			gameData.input.wasDown = Input.GetMouseButtonDown(0);
			gameData.input.wasUp = Input.GetMouseButtonUp(0);
			gameData.input.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}

		foreach (var piece in removedPieces) {
			if (gameData.pieces.Contains(piece))
				continue;
			foreach (var block in piece.blocks) {
				if (block != null && block.state == datas.BlockState.IN_PIECE)
					BlockRemovedHandler(block);
			}
		}
		removedPieces.Clear();

		Theme theme = appData.theme;
		for (int i = 0; i < cells.Length; i++) {
			cells[i].sprite = gameData.cellHighlights[i] ? theme.gridHighlightSprite : theme.gridSprite;
		}

		for (int i = 0; i < holders.Length; i++) {
			if (gameData.selectedPiece != null && gameData.selectedPiece.containerId == i) {
				holderStates[i] = PieceHolderState.ON_DRAG;
			} else if (gameData.GetPieceWithContainerID(i) != null) {
				holderStates[i] = PieceHolderState.HAS_PIECE;
			} else {
				holderStates[i] = PieceHolderState.EMPTY;
			}
			holders[i].color = new Color(1, 1, 1, HOLDER_ALPHAS[(int)holderStates[i]]);
		}

		foreach (var blockView in blockViews.Values) {
			blockView.AdvanceTime(dt);
		}

		// Only the dragged piece may show as not fitting; the others are drawn as available.
		foreach (var piece in gameData.pieces) {
			foreach (var block in piece.blocks) {
				if (block != null && blockViews.ContainsKey(block))
					blockViews[block].SetAvailable(piece != gameData.selectedPiece || gameData.pieceAvailable);
			}
		}

		foreach (var scoreView in scoreViews.Values) {
			scoreView.AdvanceTime(dt);
		}

		particleViewManager.AdvanceTime(dt);

		if (hand != null)
			AdvanceHand(dt);
	}

	/// <summary>
	/// While the game waits for a move, the hand moves from the first piece's holder up to a column
	/// where the piece fits, rests, and starts again from the holder.
	/// </summary>
	private void AdvanceHand(float dt) {
		bool show = gameData.state == datas.GameState.WAITING && gameData.selectedPiece == null && gameData.pieces.Count > 0;
		hand.SetActive(show);
		if (!show) {
			handState = datas.HandState.START;
			handTimer = 0;
			return;
		}

		datas.PieceData piece = gameData.pieces[0];
		int column = 0;
		while (column < gameData.col - 1 && !gameController.CanPlacePiece(piece, column))
			column++;
		// The pointer goes where the piece's left block lies over the first column it fits at.
		Vector2 start = gameData.pieceHolderPositions[piece.containerId];
		Vector2 end = gameData.GetCellPosition(column, 0) - new Vector2(piece.blockPositions[0].x, 0);

		handTimer += dt;
		float t = handState == datas.HandState.START ? 0 : handState == datas.HandState.END ? 1 : handTimer / HAND_MOVE_TIME;
		Vector2 position = Vector2.Lerp(start, end, t);
		hand.transform.localPosition = new Vector3(position.x, position.y, -100);

		if (handTimer >= (handState == datas.HandState.MOVING ? HAND_MOVE_TIME : HAND_WAIT_TIME)) {
			handTimer = 0;
			handState = (datas.HandState)(((int)handState + 1) % 3);
		}
	}

	private GameObject Place(GameObject gameObject, Vector2 position, float z) {
		gameObject.transform.SetParent(view.transform, false);
		gameObject.transform.localPosition = new Vector3(position.x, position.y, z);
		return gameObject;
	}

	private void BlockAddedHandler(datas.BlockData block) {
		// A piece's block keeps its view when it lands on the board.
		if (block == null || blockViews.ContainsKey(block))
			return;

		var blockView = new BlockView(block);
		blockView.theme = appData.theme;
		blockView.Create();
		blockView.view.transform.SetParent(view.transform, false);
		blockViews.Add(block, blockView);
	}

	private void BlockRemovedHandler(datas.BlockData block) {
		BlockView blockView;
		if (blockViews.TryGetValue(block, out blockView)) {
			blockView.Remove();
			blockViews.Remove(block);
		}
	}

	private void PieceAddedHandler(datas.PieceData piece) {
		foreach (var block in piece.blocks) {
			BlockAddedHandler(block);
		}
	}

	private void PieceRemovedHandler(datas.PieceData piece) {
		removedPieces.Add(piece);
	}

	private void FloatingScoreAddedHandler(datas.FloatingScoreData score) {
		var scoreView = new FloatingScoreView(score);
		scoreView.Create();
		scoreView.gameObject.transform.SetParent(global::references.References.instance.canvas.transform, false);
		scoreViews.Add(score, scoreView);
	}

	private void FloatingScoreRemovedHandler(datas.FloatingScoreData score) {
		scoreViews[score].Remove();
		scoreViews.Remove(score);
	}

	private void ThemeChangedHandler() {
		foreach (var blockView in blockViews.Values) {
			blockView.SetTheme(appData.theme);
		}
		foreach (var holder in holders) {
			holder.sprite = appData.theme.spawnArea;
		}
	}
	#endregion
}

}
