/*
 * Drives the theme popup, the end screen and the level editor the way a player would, through
 * named controls passed to Do, direct onClick invocations and engine time passed with Wait, then
 * checks appData, the active popups and the views. Entry, PlayToEnd and PaintBoard are the shared
 * helpers: Entry finds a theme row, PlayToEnd plays a game to its end, and PaintBoard sets up a
 * known editor board. Restart within a test checks what survives a relaunch.
 */
using System.IO;
using System.Linq;
using datas;
using UnityEngine;
using views.ui;
using Xunit;

/// <summary>
/// The theme list, the end screen and the level editor, driven through their buttons.
/// </summary>
public class ScreensTests : GameTest
{
	/// <summary>
	/// Uses the ThemeType value as the child index, so the popup's rows must be in enum order; for
	/// example, Entry(ThemeType.LIGHT) reads child (int)LIGHT.
	/// </summary>
	ThemeReferences Entry(ThemeType type)
	{
		Transform content = appView.themePopup.references.content.transform;
		return content.GetChild((int)type).GetComponent<ThemeReferences>();
	}

	[Fact]
	public void Theme_bought_with_coins_is_unlocked_used_and_kept()
	{
		Start();
		appController.AddCoins(150);
		Do("tap themeButton");
		Transform content = appView.themePopup.references.content.transform;
		// Four rows, and the last one is a coming-soon placeholder rather than a buyable theme.
		Assert.Equal(4, content.childCount);
		Assert.NotNull(content.GetChild(3).GetComponent<ComingSoonReferences>());

		Entry(ThemeType.LIGHT).buyWithCoins.onClick.Invoke();
		// 150 coins less the price leaves 50, so LIGHT is expected to cost 100 coins.
		Assert.Equal(50, appData.coins);
		Assert.Equal(ThemeType.LIGHT, appData.themeType);
		// Once bought, the row hides its buy controls and shows the in-use mark instead.
		Assert.False(Entry(ThemeType.LIGHT).buyGroup.activeSelf);
		Assert.True(Entry(ThemeType.LIGHT).usedImage.gameObject.activeSelf);

		// Relaunching checks that the purchase and the choice were saved, not only applied in
		// memory.
		Restart();
		Assert.Equal(ThemeType.LIGHT, appData.themeType);
		Assert.Contains(ThemeType.LIGHT, appData.unlockedThemes);
	}

	[Fact]
	public void Theme_is_not_bought_with_too_few_coins_nor_unpaid_money()
	{
		Start();
		appController.AddCoins(150);
		Do("tap themeButton");
		Entry(ThemeType.XMAS).buyWithCoins.onClick.Invoke();
		Entry(ThemeType.XMAS).buyWithMoney.onClick.Invoke();
		// Gives the money purchase time to be answered before checking that nothing was granted.
		Wait(1.5f);
		Assert.Equal(150, appData.coins);
		// DARK is the theme of a new save and stays in use.
		Assert.Equal(ThemeType.DARK, appData.themeType);
		Assert.DoesNotContain(ThemeType.XMAS, appData.unlockedThemes);
		Assert.True(Entry(ThemeType.XMAS).buyGroup.activeSelf);
	}

	[Fact]
	public void Peeked_theme_returns_to_the_theme_in_use_and_the_list_also_on_quit()
	{
		Start();
		Do("tap themeButton");
		Entry(ThemeType.XMAS).wholeButton.onClick.Invoke();
		// Previewing applies XMAS at once and replaces the theme popup with the peek popup in the
		// active list.
		Wait(0.5f);
		Assert.Equal(ThemeType.XMAS, appData.themeType);
		Assert.Equal(new[] { PopupType.PEEK_THEME }, appData.activePopups.Select(p => p.type));

		// Leaving the peek restores the theme in use and brings the theme list back.
		Do("tap background");
		Assert.Equal(ThemeType.DARK, appData.themeType);
		Assert.Equal(new[] { PopupType.THEME }, appData.activePopups.Select(p => p.type));
		Assert.False(references.References.instance.peekThemePopup.activeSelf);

		// Quit while peeking: the theme in use before the preview is the one kept.
		Entry(ThemeType.XMAS).wholeButton.onClick.Invoke();
		// Relaunching without closing the peek must not keep the previewed theme or unlock it.
		Restart();
		Assert.Equal(ThemeType.DARK, appData.themeType);
		Assert.Equal(new[] { ThemeType.DARK }, appData.unlockedThemes);
	}

	/// <summary>
	/// Plays the first piece that fits at the first column it fits until the game has ended.
	/// </summary>
	void PlayToEnd()
	{
		Play();
		// Stops once the screen leaves the HUD; the 300-move cap ends the loop if the game never
		// ends.
		for (int moves = 0; appData.currentScreen == ScreenType.GAME_HUD && moves < 300; moves++)
		{
			// Moves are only made while the game waits for input; otherwise time passes until
			// animations and clears settle.
			if (game == null || game.state != GameState.WAITING)
			{
				Wait(0.5f);
				continue;
			}
			// Tries the pieces in order and, for each, columns 0 to col - 1, taking the first pair
			// that fits; if container 0 fits nowhere and container 1 fits at column 2, it drops
			// container 1 at 2.
			var fit = game.pieces.SelectMany(p => Enumerable.Range(0, game.col).Where(c => appController.gameController.CanPlacePiece(p, c)).Select(c => new { p.containerId, c })).First();
			Drop(fit.containerId, fit.c);
			Wait(0.5f);
		}
	}

	[Fact]
	public void Completed_game_opens_end_screen_whose_replay_loops_and_try_again_starts_a_new_game()
	{
		Start();
		PlayToEnd();
		Wait(1);
		Assert.Equal(ScreenType.END_SCREEN, appData.currentScreen);
		EndScreen end = appView.endScreen;
		GameData old = appData.oldGameData;
		// A positive score shows that moves were actually played.
		Assert.True(old.score > 0);
		Assert.Equal(old.score.ToString(), end.references.scoreText.text);
		Assert.Equal(appData.highScore.ToString(), end.references.highScoreText.text);
		Assert.Equal(old.bestMove.scoreEarned.ToString(), end.references.comboText.text);
		// The multiplier shows as "x" plus the combo, so a combo of 3 reads "x3".
		Assert.Equal("x" + old.bestMove.combo, end.references.comboMulText.text);

		// The replay drops the best move's piece and starts again; the app's game is untouched.
		bool replayed = false;
		// Steps one frame at a time for up to 1200 frames, so the short window where
		// replayPiecePlaced is true is seen; |= keeps it once it resets.
		for (int i = 0; i < 1200 && end.state != EndScreenState.LOOP_END; i++)
		{
			Program.Run(1);
			replayed |= end.replayPiecePlaced;
		}
		Assert.True(replayed);
		Wait(1.2f);
		// After LOOP_END the replay goes back to LOOP with the placed flag cleared, ready to play
		// again.
		Assert.Equal(EndScreenState.LOOP, end.state);
		Assert.False(end.replayPiecePlaced);
		// The replay runs on its own data; the app has no active game.
		Assert.Null(appData.activeGameData);

		// Cleared first so the poll below only sees this share.
		Share.ShareSheet.lastShared = null;
		Do("tap shareButton");
		Assert.True(Constants.isRecording);
		// Polls for up to 30 half-second waits while the recording is made.
		for (int i = 0; i < 30 && Share.ShareSheet.lastShared == null; i++)
		{
			Wait(0.5f);
		}
		Assert.Equal(end.references.shareText.text, Share.ShareSheet.lastShared.text);
		Assert.True(Share.ShareSheet.lastShared.frames > 0);
		Assert.False(Constants.isRecording);

		// Try again leaves the end screen for a new game and drops the finished game's data.
		Do("tap tryAgainButton");
		Wait(1);
		Assert.Equal(ScreenType.GAME_HUD, appData.currentScreen);
		Assert.Equal(0, game.piecesPlayed);
		Assert.Null(appData.oldGameData);
	}

	/// <summary>
	/// A 3 x 3 board, full but for its lower left cell, with no three alike side by side:
	/// A B C / C A B / . C A, and two single B pieces.
	/// </summary>
	void PaintBoard()
	{
		// A 3 by 3 board and two 1 by 1 pieces.
		Do("slider widthSlider 3");
		Do("slider heightSlider 3");
		Do("slider p1WidthSlider 1");
		Do("slider p1HeightSlider 1");
		Do("slider p2WidthSlider 1");
		Do("slider p2HeightSlider 1");
		// Row-major from the top, so index 6, the empty string, is the lower left cell.
		string[] colors = { "A", "B", "C", "C", "A", "B", "", "C", "A" };
		// Colors are painted in first-seen order A, B, C; the empty string is skipped, so cell 6
		// stays unpainted.
		foreach (string color in colors.Distinct().Where(c => c != ""))
		{
			Do("toggle color" + color);
			for (int i = 0; i < colors.Length; i++)
			{
				if (colors[i] == color)
				{
					Do("tap boardCell " + i);
				}
			}
			// Both pieces are tapped while B is selected, so both are single B blocks.
			if (color == "B")
			{
				Do("tap p1Cell");
				Do("tap p2Cell");
			}
		}
	}

	[Fact]
	public void Painted_board_plays_as_test_game_and_returns_to_editor()
	{
		Start(true, true);
		PaintBoard();
		EditorScreen editor = appView.editorScreen;
		// Cell 2 is painted C and shows the current theme's color for C.
		Assert.Equal(appData.theme.GetBlockColor(BlockColor.C), editor.boardCells[2].outerImage.color);

		Do("tap playButton");
		Assert.Equal(ScreenType.GAME_HUD, appData.currentScreen);
		Assert.True(game.isTest);
		// Game rows count up from the bottom: editor cell 6 (lower left) is block (0, 0), and cell
		// 3, painted C, is (0, 1).
		Assert.Equal(BlockColor.C, game.GetBlock(0, 1).blockColor);
		Assert.Null(game.GetBlock(0, 0));
		// Dropping container 0 at column 0 fills the only gap with a B.
		Drop(0, 0);
		Assert.Equal(BlockColor.B, game.GetBlock(0, 0).blockColor);

		// Once the board is full the test game ends and returns to the editor, which still holds
		// the painted board.
		Wait(5);
		Assert.Equal(ScreenType.EDITOR, appData.currentScreen);
		Assert.Equal(BlockColor.C, editor.boardCells[2].outer);
		Assert.Equal(BlockColor.NONE, editor.boardCells[6].outer);

		// The HUD's back button also leaves a test game for the editor.
		Do("tap playButton");
		Do("tap backButton");
		Assert.Equal(ScreenType.EDITOR, appData.currentScreen);
		// Going back clears the test game's data.
		Assert.Null(appController.gameController.gameData);

		Do("tap clearButton");
		Assert.All(editor.boardCells, c => Assert.Equal(BlockColor.NONE, c.outer));
	}

	[Fact]
	public void Saved_level_loads_as_tutorial_game()
	{
		Start(true, true);
		PaintBoard();
		Do("tap saveButton");
		// Saving writes exactly one level file, and the editor's title shows its path.
		string file = Directory.GetFiles(saveDir, "level_*.json").Single();
		Assert.Contains(file, appView.editorScreen.references.titleText.text);

		// Puts the saved JSON in tutorial slot 0, so starting tutorial 0 loads the painted level.
		references.References.instance.tutorials[0] = new TextAsset(File.ReadAllText(file));
		appController.StartTutorialGame(0);
		Wait(1);
		Assert.True(game.isTutorial);
		Assert.Equal(3, game.col);
		// Block (0, 2) is the top left cell, painted A.
		Assert.Equal(BlockColor.A, game.GetBlock(0, 2).blockColor);
		Assert.Equal(2, game.pieces.Count);
		// Keeps this game's data so the count is read from the tutorial even if a new game
		// replaces it after the drop.
		GameData tutorial = game;
		Drop(0, 0);
		Assert.Equal(1, tutorial.piecesPlayed);
	}
}
