/*
 * Each test either builds a board by hand or starts from the main menu, drives it with pointer
 * commands, and then checks the board data, the score and the views. Board, Put and AddPiece fill
 * a GameData directly before any controller sees it. Play then starts the app and hands that board
 * to StartNewGame, so all setup must finish before Play. Move and the inherited Drop send the same
 * press, move and release commands a player's pointer would. Wait lets engine time pass so timed
 * steps such as landing, removal and easing can complete before the asserts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using datas;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules of a game (GameController) as AppController runs them, and the views that follow them.
/// Boards are written column by column; gravity is up, so row - 1 is the top row.
/// </summary>
public class GameRulesTests : GameTest
{
	/// <summary>
	/// Scores below are written as multiples of this; a group of three blocks in a first round
	/// earns 3 * P.
	/// </summary>
	static readonly int P = Constants.POINTS_PER_BLOCK;

	/// <summary>
	/// A new game of col x row with one holder; blocks are added with Put, pieces with AddPiece.
	/// </summary>
	static GameData Board(int col, int row)
	{
		GameData g = new GameData();
		g.FirstTimeInitialize(col, row, 0, 3, 1);
		return g;
	}

	static BlockData Put(GameData g, int x, int y, BlockColor color, BlockColor inside = BlockColor.NONE)
	{
		BlockData block = new BlockData();
		block.FirstTimeInitialize(x, y, color, inside);
		// The block is stored at the cell's id, replacing whatever that slot held, and no
		// controller or view is told; that is why Put is only called before Play.
		g.blocks[g.GetBlockID(x, y)] = block;
		return block;
	}

	/// <summary>
	/// A piece of w x h with the given blocks, listed row by row from its lowest row, null for none.
	/// </summary>
	static PieceData AddPiece(GameData g, int w, int h, PieceType type, params BlockColor?[] colors)
	{
		PieceData piece = new PieceData();
		piece.FirstTimeInitialize(w, h, type);
		for (int i = 0; i < colors.Length; i++)
		{
			if (colors[i] != null)
			{
				BlockData block = new BlockData();
				// Index i becomes column i % w and row i / w. For a 2 x 1 piece with C, D, C sits
				// at (0, 0) and D at (1, 0). For a 1 x 2 piece with B, A, B is row 0 and A is row
				// 1.
				block.FirstTimeInitialize(i % w, i / w, colors[i].Value, BlockColor.NONE);
				// Blocks made for a piece are marked IN_PIECE, unlike the board blocks placed with
				// Put.
				block.state = BlockState.IN_PIECE;
				piece.AddBlock(block);
			}
		}
		g.pieces.Add(piece);
		return piece;
	}

	void Play(GameData g)
	{
		// Start opens on the main menu with tutorials marked finished. StartNewGame replaces that
		// with the hand-built board, and the short wait lets the engine run before views are read
		// or pieces dragged.
		Start();
		appController.StartNewGame(g);
		Wait(0.1f);
	}

	void Move(float x, float y, string command = "move")
	{
		// Invariant formatting keeps '.' as the decimal mark whatever the machine's culture, so
		// Move(12.5f, 300) always sends "move 12.5 300".
		Do(FormattableString.Invariant($"{command} {x} {y}"));
	}

	[Fact]
	public void Move_from_the_main_menu_lands_in_its_columns_and_new_pieces_come()
	{
		Start();
		Do("tap playButton");
		Wait(2);
		GameData g = game;
		PieceData piece = g.GetPieceWithContainerID(0);
		int count = piece.blocks.Count(b => b != null);

		Drop(0, 0);
		Wait(1);
		Assert.Equal(1, g.piecesPlayed);
		Assert.Equal(count, g.GetNumBlocks());
		// Every board block lies within the piece's columns and its top piece.h rows and is
		// waiting, and the block count equals the piece's, so the menu's game began with an empty
		// board.
		Assert.All(g.blocks.Where(b => b != null), b => Assert.True(b.x < piece.w && b.y >= g.row - piece.h && b.state == BlockState.WAITING));
		Assert.Single(g.pieces);

		Drop(1, 5);
		Wait(2);
		Assert.Equal(2, g.piecesPlayed);
		Assert.Equal(2, g.pieces.Count);
		// Both starting pieces have been used, so a new pair is offered: 2 at the start plus 2 now
		// makes 4 created.
		Assert.Equal(4, g.totalPiecesCreated);
	}

	[Fact]
	public void Piece_goes_back_where_it_does_not_fit_and_lands_where_it_does()
	{
		GameData g = Board(3, 2);
		Put(g, 0, 1, BlockColor.A);
		Put(g, 0, 0, BlockColor.B);
		PieceData piece = AddPiece(g, 2, 1, PieceType.TWO_PIECE_HORIZONTAL_1, BlockColor.C, BlockColor.D);
		Play(g);
		// This is the piece's resting place in holder 0, used both as the press point and to check
		// where the piece returns.
		Vector2 holder = g.pieceHolderPositions[0];

		// Dragged over the full column: the piece's block views follow the pointer, nothing lights.
		Move(holder.x, holder.y, "press");
		// This works like Drop but stops before release: the pointer sits 54 right of cell (0, 0)
		// and 200 above the holder, so the piece is over the full column 0.
		Move(g.GetCellPosition(0, 0).x + 54, holder.y + 200);
		Assert.False(g.pieceAvailable);
		Assert.DoesNotContain(true, g.cellHighlights);
		// The block view is drawn higher than the pointer itself, which is at holder.y + 200.
		Assert.True(appView.gameView.blockViews[piece.blocks[0]].view.transform.localPosition.y > holder.y + 250);
		Do("release");
		Wait(0.5f);
		// Released where it cannot land, the piece is sent back; half a second later its start
		// position is within 1 unit of the holder.
		Assert.True((piece.startPosition - holder).magnitude < 1);

		// Over the last column the piece would leave the board.
		Drop(0, 2);
		Assert.Equal(0, g.piecesPlayed);
		Assert.Contains(piece, g.pieces);
		Assert.Equal(2, g.GetNumBlocks());

		// On column 1 both blocks fit in the empty top row: C at (1, 1) and D at (2, 1).
		Drop(0, 1);
		Assert.Equal(1, g.piecesPlayed);
		Assert.Same(piece.blocks[0], g.GetBlock(1, 1));
		Assert.Same(piece.blocks[1], g.GetBlock(2, 1));
	}

	[Fact]
	public void Group_of_three_is_removed_with_its_views_and_an_inside_block_stays_in_its_inside_colour()
	{
		GameData g = Board(5, 4);
		BlockData inside = Put(g, 0, 3, BlockColor.A, BlockColor.B);
		BlockData plain = Put(g, 1, 3, BlockColor.A);
		Put(g, 0, 2, BlockColor.D);
		PieceData piece = AddPiece(g, 1, 1, PieceType.ONE_PIECE, BlockColor.A);
		Play(g);
		Dictionary<BlockData, views.BlockView> blockViews = appView.gameView.blockViews;
		// There are four views: the three board blocks and the piece's single block.
		Assert.Equal(4, blockViews.Count);
		Assert.All(g.blocks.Where(b => b != null), b => Assert.True(blockViews.ContainsKey(b)));
		views.BlockView plainView = blockViews[plain];

		// The A lands at (2, 3), completing A A A across the top row with the two board A's, one
		// of which holds a B.
		Drop(0, 2);
		Wait(2);
		Assert.Equal(3 * P, g.score);
		Assert.Same(inside, g.GetBlock(0, 3));
		Assert.Equal(BlockColor.B, inside.blockColor);
		Assert.False(inside.HasBlockInside());
		Assert.Null(g.GetBlock(1, 3));
		Assert.Null(g.GetBlock(2, 3));
		Assert.False(blockViews.ContainsKey(plain) || blockViews.ContainsKey(piece.blocks[0]));
		// The removed block's view object counts as destroyed.
		Assert.True(plainView.view == null);
		// Views stay one per block: board blocks plus the blocks of pieces still offered,
		// including any new pieces.
		Assert.Equal(g.GetNumBlocks() + g.pieces.Sum(p => p.blocks.Count(b => b != null)), blockViews.Count);
		// A resting block's view left at another size eases back to full size.
		Transform insideView = blockViews[inside].view.transform;
		insideView.localScale = Vector3.one * Constants.BLOCK_REMOVE_BIG_SCALE;
		Wait(0.5f);
		Assert.Equal(1f, insideView.localScale.x, 2);
	}

	[Fact]
	public void Second_round_of_a_move_raises_the_multiplier_of_its_points()
	{
		// The piece's lower block B rises to the top of column 0 once the A's are gone: B B B.
		GameData g = Board(3, 4);
		Put(g, 0, 3, BlockColor.A);
		Put(g, 0, 2, BlockColor.A);
		Put(g, 1, 3, BlockColor.B);
		Put(g, 2, 3, BlockColor.B);
		AddPiece(g, 1, 2, PieceType.TWO_PIECE_VERTICAL_1, BlockColor.B, BlockColor.A);
		Play(g);
		List<views.FloatingScoreView> shown = new List<views.FloatingScoreView>();
		// When each floating score is raised, this records the view the game view holds for it, so
		// the views can still be checked after they are gone.
		g.floatingScoreAddedEvent.AddListener(s => shown.Add(appView.gameView.scoreViews[s]));

		Drop(0, 0);
		Wait(3);
		// The first round scores 3 * P at multiplier 1. After B rises, the second round's B B B
		// scores 3 * P times 2 = 6 * P, for 9 * P in all.
		Assert.Equal(new[] { 3 * P, 3 * P * 2 }, shown.Select(v => v.floatingScoreData.score));
		Assert.Equal(9 * P, g.score);
		Assert.Equal(2, g.maxComboNum);
		Assert.Equal(9 * P, g.bestMove.scoreEarned);
		Assert.Equal(0, g.GetNumBlocks());
		Assert.Equal(GameState.WAITING, g.state);
		// Both floating score views have been destroyed by the end of the wait.
		Assert.All(shown, v => Assert.True(v.gameObject == null));
	}

	[Fact]
	public void Board_without_room_ends_the_game_on_the_end_screen()
	{
		// Before the drop only cell (2, 0) is free. A D there matches nothing in its row (B C D)
		// or its column (C D), so the full board ends the game.
		GameData g = Board(3, 2);
		Put(g, 0, 1, BlockColor.A);
		Put(g, 1, 1, BlockColor.B);
		Put(g, 2, 1, BlockColor.C);
		Put(g, 0, 0, BlockColor.B);
		Put(g, 1, 0, BlockColor.C);
		AddPiece(g, 1, 1, PieceType.ONE_PIECE, BlockColor.D);
		Play(g);
		int sessions = appData.numSessions;

		Drop(0, 2);
		List<GameState> seen = new List<GameState>();
		// This polls for up to 5 seconds in 0.1 s steps until the game is let go, keeping each
		// state once in the order it was first seen.
		for (int i = 0; i < 50 && appData.activeGameData != null; i++)
		{
			Wait(0.1f);
			if (!seen.Contains(g.state))
			{
				seen.Add(g.state);
			}
		}
		// Only states from ENDING onward in the enum are compared, so the earlier playing states
		// don't matter.
		Assert.Equal(new[] { GameState.ENDING, GameState.FALLING, GameState.ENDED }, seen.Where(s => s >= GameState.ENDING));
		Assert.Equal(views.ui.ScreenType.END_SCREEN, appData.currentScreen);
		Assert.Same(g, appData.oldGameData);
		Assert.Equal(sessions + 1, appData.numSessions);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Game_quit_while_its_scored_group_is_removed_continues_without_scoring_it_again(bool byHome)
	{
		GameData g = Board(5, 4);
		Put(g, 0, 3, BlockColor.A);
		Put(g, 1, 3, BlockColor.A);
		Put(g, 0, 2, BlockColor.D);
		AddPiece(g, 1, 1, PieceType.ONE_PIECE, BlockColor.A);
		Play(g);
		Drop(0, 2);
		// This waits at most 2.5 seconds for the removal phase; the score has already been counted
		// by then.
		for (int i = 0; i < 50 && g.state != GameState.MATCHING; i++)
		{
			Wait(0.05f);
		}
		Assert.Equal(3 * P, g.score);

		if (byHome)
		{
			Do("tap pauseButton");
			Do("tap homeButton");
		}
		else
		{
			Restart();
		}
		// Play taps the menu's play button, which reopens the saved game rather than starting a
		// new one, as the asserts on score and blocks show.
		Play();
		Assert.Equal(3 * P, game.score);
		// The D rose from (0, 2) to the top once the A's were gone, and the score stays at 3 * P
		// instead of counting the group twice.
		Assert.Equal(BlockColor.D, game.GetBlock(0, 3).blockColor);
		Assert.Equal(1, game.GetNumBlocks());
		Assert.Single(game.pieces);
		Assert.Equal(GameState.WAITING, game.state);
	}

	/// <summary>
	/// Drags the tutorial's piece to where the hand points, as a new player would.
	/// </summary>
	void FollowHand()
	{
		// This waits up to 3 seconds for the hand to reach its end point before its position is
		// read.
		for (int i = 0; i < 30 && appView.gameView.handState != HandState.END; i++)
		{
			Wait(0.1f);
		}
		// The hand's local position is used directly as the pointer's target.
		Vector3 hand = appView.gameView.hand.transform.localPosition;
		Vector2 holder = game.pieceHolderPositions[0];
		Move(holder.x, holder.y, "press");
		Move(hand.x, hand.y);
		Do("release");
		// Eight seconds lets the move resolve and the next tutorial come up.
		Wait(8);
	}

	[Fact]
	public void Tutorials_pass_where_the_hand_points_and_a_pointless_move_restarts_one()
	{
		// Without a saved finished-tutorial state, the app opens straight into tutorial 0.
		Start(false);
		FollowHand();
		Assert.Equal(1, game.tutorialID);
		FollowHand();
		Assert.Equal(2, game.tutorialID);

		// Column 0 fits but matches nothing: the same tutorial starts anew.
		GameData first = game;
		Drop(0, 0);
		Wait(4);
		// A failed tutorial builds a fresh GameData with the same tutorialID and no pieces played.
		Assert.NotSame(first, game);
		Assert.Equal(2, game.tutorialID);
		Assert.Equal(0, game.piecesPlayed);
		// Only events whose names start with "tutorial_" are compared: two passes, then the
		// failure just caused.
		Assert.Equal(new[] { EventNames.TUTORIAL_PASSED, EventNames.TUTORIAL_PASSED, EventNames.TUTORIAL_FAILED },
			PlayFab.PlayFabServer.store.Events.Select(e => e.EventName).Where(n => n.StartsWith("tutorial_")));

		// A drop on column 2 completes the last tutorial, which lets the game go and returns to
		// the main menu.
		Drop(0, 2);
		Wait(8);
		Assert.Null(appData.activeGameData);
		Assert.True(appData.tutorialsFinished);
		Assert.Equal(views.ui.ScreenType.MAIN_MENU, appData.currentScreen);
	}

	[Fact]
	public void Background_particles_exist_from_the_controller_on_and_their_views_follow_them()
	{
		Start();
		// Particles exist straight after Start, before any engine time has passed.
		Assert.NotEmpty(appData.particleManagerData.activeParticles);

		// Their views are checked only after a second of engine time.
		Wait(1);
		Dictionary<ParticleData, SpriteRenderer> particleViews = appView.particleViewManager.particleViews;
		Assert.Equal(appData.particleManagerData.activeParticles.Count, particleViews.Count);
		Assert.All(appData.particleManagerData.activeParticles, p => Assert.True(particleViews.ContainsKey(p)));
		// Each view sits at its particle's position and has its particle's colour.
		Assert.All(particleViews, pair => Assert.True(pair.Key.position == pair.Value.transform.localPosition && pair.Key.color == pair.Value.color));
	}
}
