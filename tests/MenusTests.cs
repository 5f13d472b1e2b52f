/*
 * These tests drive the screens and popups the way a player would: they tap buttons by name, wait
 * for timed transitions, and then check AppData, the views and the audio sources. Output captures
 * what a command prints, which is how opened links are seen. Music finds the looping source,
 * LastEvent reads the newest recorded PlayFab event, and IsOpen asks AppController. GameTest seeds
 * UnityEngine.Random with 1 before each test, and the HUD test's planned drops rely on that.
 */
using System;
using System.IO;
using System.Linq;
using datas;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The screens, popups and sound, driven through AppMain, AppController and AppView by
/// tapping buttons by name.
/// </summary>
public class MenusTests : GameTest
{
	/// <summary>
	/// What the game prints while the command runs.
	/// </summary>
	string Output(string line)
	{
		// The current writer is kept so the finally block can put it back even if the command
		// throws; otherwise later output would go into the discarded StringWriter.
		TextWriter console = Console.Out;
		StringWriter writer = new StringWriter();
		Console.SetOut(writer);
		try
		{
			Do(line);
		}
		finally
		{
			Console.SetOut(console);
		}
		return writer.ToString();
	}

	static AudioSource Music
	{
		// Single throws unless exactly one AudioSource loops, so the music must be the only
		// looping source.
		get { return UnityEngine.Object.FindObjectsOfType<AudioSource>().Single(s => s.loop); }
	}

	static string LastEvent
	{
		// Last throws if nothing has been recorded, so this is only read after an action that logs
		// an event.
		get { return PlayFab.PlayFabServer.store.Events.Last().EventName; }
	}

	bool IsOpen(PopupType type)
	{
		return appController.IsPopupOpen(type);
	}

	[Fact]
	public void Main_menu_buttons_open_what_they_name_count_coins_and_start_a_game()
	{
		Start();
		appData.highScore = 1234;
		appData.coins = 50;
		// Restart quits and starts again from the save, so the texts checked next show the values
		// as they were saved on quitting.
		Restart();
		var menu = appView.mainMenuScreen.references;
		Assert.Equal("1234", menu.defaultHighscoreText.text);
		Assert.Equal("50", menu.coinsText.text);

		appController.AddCoins(30);
		Wait(0.1f);
		// The coin text eases toward the new balance: 0.1 s after adding 30 to 50, it lies
		// strictly between them, from 51 to 79.
		int shown = int.Parse(menu.coinsText.text);
		Assert.InRange(shown, 51, 79);
		Wait(3);
		// The eased count reaches the balance, not one short of it.
		Assert.Equal("80", menu.coinsText.text);

		Do("tap optionsButton");
		Assert.True(IsOpen(PopupType.OPTIONS) && appView.optionsPopup.view.activeSelf);
		Do("tap closeButton");
		Do("tap themeButton");
		Assert.True(IsOpen(PopupType.THEME) && appView.themePopup.view.activeSelf);
		Do("tap closeButton");
		Do("tap removeAdButton");
		Assert.True(IsOpen(PopupType.REMOVE_ADS) && appView.removeAdsPopup.view.activeSelf);
		// The popup's cost text is the listed price for the remove-ads product.
		Assert.Equal(IapManager.prices[IapManager.REMOVE_AD_ID], appView.removeAdsPopup.references.cost.text);
		Do("tap closeButton");
		// The last popup closes over time; the wait lets it finish before checking that none is
		// active.
		Wait(1);
		Assert.False(appData.HasActivePopup());
		// The rate button's store link shows up only as printed OpenURL output.
		Assert.Contains("OpenURL: market://details?id=", Output("tap rateButton"));

		Do("tap playButton");
		// Right after the tap, the menu is leaving and no game exists yet; half a second later the
		// HUD is up with a fresh game.
		Assert.Equal(views.ui.ScreenType.NONE, appData.currentScreen);
		Assert.Null(game);
		Wait(0.5f);
		Assert.False(appView.mainMenuScreen.view.activeSelf);
		Assert.Equal(views.ui.ScreenType.GAME_HUD, appData.currentScreen);
		Assert.True(appView.gameHudScreen.view.activeSelf);
		Assert.Equal(0, game.piecesPlayed);
	}

	[Fact]
	public void Hud_follows_score_coins_and_combo_and_pause_is_refused_once_the_game_ends()
	{
		Start();
		// At 100 points per coin, the 240 points scored below earn 2 coins.
		appData.scoreAmountToEarnCoin = 100;
		Play();
		var hud = appView.gameHudScreen.references;
		Assert.Equal("0", hud.scoreText.text);
		Assert.Equal("0", hud.coinText.text);
		Assert.False(hud.tutorialTextObject.activeSelf || hud.backButton.gameObject.activeSelf);

		// The fifth of these drops makes the first match.
		foreach (int column in new[] { 0, 3, 6, 0 })
		{
			// pieces[0] is whichever piece is offered first, so its holder is used instead of a
			// fixed one.
			Drop(game.pieces[0].containerId, column);
			Wait(3);
		}
		Drop(game.pieces[0].containerId, 3);
		Wait(2);
		// While the round is shown, this rich text gives its points and multiplier; it clears once
		// the points are counted into the score.
		Assert.Equal("240<size=60> x3</size>", hud.lastRoundText.text);
		Wait(3);
		Assert.Equal(240, game.score);
		Assert.Equal("240", hud.scoreText.text);
		Assert.Equal("", hud.lastRoundText.text);
		Assert.Equal("COMBO x3", hud.comboText.text);
		Assert.Equal(2, appData.coins);
		Assert.Equal("2", hud.coinText.text);

		Do("tap pauseButton");
		Assert.True(IsOpen(PopupType.PAUSE) && appView.pausePopup.view.activeSelf);
		Do("tap restartButton");
		// Restart from the pause popup ends the current game first, so its state is between ENDING
		// and FALLING, and pausing is then refused.
		Assert.InRange(game.state, GameState.ENDING, GameState.FALLING);
		Do("tap pauseButton");
		Assert.False(IsOpen(PopupType.PAUSE));
		Wait(6);
		Assert.Null(game);
		Assert.Equal(views.ui.ScreenType.END_SCREEN, appData.currentScreen);
		// The ended game's 240 becomes the high score.
		Assert.Equal(240, appData.highScore);
	}

	[Fact]
	public void Hud_in_a_tutorial_shows_the_hint_and_lights_without_pause_or_back()
	{
		Start(false);
		var hud = appView.gameHudScreen.references;
		Assert.True(hud.tutorialTextObject.activeSelf);
		Assert.Equal(TutorialData.TEXTS[0], hud.tutorialText.text);
		Assert.False(hud.pauseButton.gameObject.activeSelf || hud.backButton.gameObject.activeSelf);
		// This reads the alpha of the i-th light's Image: 1 for a lit light, 0.4 for an unlit one.
		Func<int, float> light = i => hud.lightsObject.transform.GetChild(i).GetComponent<Image>().color.a;
		Assert.Equal(new[] { 1f, 0.4f, 0.4f }, Enumerable.Range(0, 3).Select(light));

		Drop(0, 0);
		// The drop passes the first tutorial, which lights the second light and shows the next
		// hint.
		Wait(8);
		Assert.Equal(1, game.tutorialID);
		Assert.Equal(TutorialData.TEXTS[1], hud.tutorialText.text);
		Assert.Equal(new[] { 1f, 1f, 0.4f }, Enumerable.Range(0, 3).Select(light));
	}

	[Fact]
	public void Pause_popup_resumes_toggles_and_saves_sound_opens_themes_goes_home_and_restarts()
	{
		Start();
		Play();
		Drop(0, 0);
		Wait(3);
		Assert.Equal(1, game.piecesPlayed);
		var pause = appView.pausePopup.references;

		Do("tap pauseButton");
		Assert.True(IsOpen(PopupType.PAUSE) && appView.pausePopup.view.activeSelf);
		// The board takes no drags under the open popup.
		Drop(game.pieces[0].containerId, 5);
		Wait(3);
		Assert.Equal(1, game.piecesPlayed);

		Do("tap soundButton");
		Do("tap musicButton");
		Assert.True(appData.soundSettings.isSoundMuted && appData.soundSettings.isMusicMuted);
		// Muting swaps each button's sprite to the theme's off sprite.
		Assert.Same(appData.theme.soundOff, pause.soundButton.image.sprite);
		Assert.Same(appData.theme.musicOff, pause.musicButton.image.sprite);
		Assert.False(Music.isPlaying);
		SoundManager.PlaySFX(appData.theme.sounds.play);
		// A sound effect requested while muted leaves no source playing.
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying);

		Do("tap closeButton");
		Assert.False(IsOpen(PopupType.PAUSE) || appView.pausePopup.view.activeSelf);
		Drop(game.pieces[0].containerId, 5);
		Wait(3);
		// With the popup closed, the same drag plays.
		Assert.Equal(2, game.piecesPlayed);

		Do("tap pauseButton");
		Do("tap themeButton");
		// Opening themes from pause replaces the pause popup rather than stacking on it.
		Assert.True(IsOpen(PopupType.THEME) && !IsOpen(PopupType.PAUSE));
		Do("tap closeButton");

		GameData kept = game;
		Do("tap pauseButton");
		Do("tap homeButton");
		Assert.Equal(views.ui.ScreenType.MAIN_MENU, appData.currentScreen);
		Assert.False(appData.HasActivePopup());
		Play();
		// Going home keeps the game: the play button brings back the same GameData object.
		Assert.Same(kept, game);
		Assert.Equal(views.ui.ScreenType.GAME_HUD, appData.currentScreen);

		Do("tap pauseButton");
		Do("tap restartButton");
		// Here restart gives a new, unplayed game straight away, with the popup closed.
		Assert.NotSame(kept, game);
		Assert.Equal(0, game.piecesPlayed);
		Assert.False(IsOpen(PopupType.PAUSE));

		Restart();
		// Mute settings survive the restart, and the options popup shows them with the off sprite.
		Assert.True(appData.soundSettings.isSoundMuted && appData.soundSettings.isMusicMuted);
		Do("tap optionsButton");
		Assert.Same(appData.theme.soundOff, appView.optionsPopup.references.soundButton.image.sprite);
	}

	[Fact]
	public void Options_popup_toggles_sound_shows_version_opens_links_and_replays_tutorials()
	{
		Start();
		Do("tap optionsButton");
		var options = appView.optionsPopup.references;
		// The version text is "v" followed by Constants.version.
		Assert.Equal("v" + Constants.version, options.versionText.text);

		Do("tap musicButton");
		Assert.True(appData.soundSettings.isMusicMuted);
		Assert.Same(appData.theme.musicOff, options.musicButton.image.sprite);
		Assert.False(Music.isPlaying);
		Do("tap musicButton");
		Assert.Same(appData.theme.musicOn, options.musicButton.image.sprite);
		// Unmuting the music starts the looping source again.
		Assert.True(Music.isPlaying);
		Do("tap soundButton");
		Assert.True(appData.soundSettings.isSoundMuted);
		Assert.Same(appData.theme.soundOff, options.soundButton.image.sprite);

		Assert.Contains("OpenURL: https://twitter.com/", Output("tap twitterButton"));
		Assert.Equal(EventNames.TWITTER_CLICKED, LastEvent);
		Assert.Contains("OpenURL: https://www.facebook.com/", Output("tap facebookButton"));
		Assert.Equal(EventNames.FACEBOOK_CLICKED, LastEvent);
		// The contact link is a mailto to the contact address, carrying the player's PlayFab id
		// and the version.
		string mail = Output("tap contactButton");
		Assert.Contains("OpenURL: mailto:" + Constants.CONTACT_MAIL + "?subject=", mail);
		Assert.Contains(PFManager.playFabId, mail);
		Assert.Contains(Constants.version, mail);

		// The tutorial button closes options and opens tutorial 0 on the HUD with its first hint;
		// back returns to the main menu.
		Do("tap tutorialButton");
		Assert.False(IsOpen(PopupType.OPTIONS));
		Assert.True(game.isTutorial);
		Assert.Equal(0, game.tutorialID);
		Assert.Equal(views.ui.ScreenType.GAME_HUD, appData.currentScreen);
		Assert.Equal(TutorialData.TEXTS[0], appView.gameHudScreen.references.tutorialText.text);
		Do("tap backButton");
		Assert.Equal(views.ui.ScreenType.MAIN_MENU, appData.currentScreen);
		Assert.True(appView.mainMenuScreen.view.activeSelf);
	}

	[Fact]
	public void Chosen_theme_restyles_every_view_plays_its_sounds_and_a_start_boost_raises_the_pitch()
	{
		Start();
		// Unlocking with true also applies the theme, as the asserts that follow show.
		appController.UnlockTheme(ThemeType.LIGHT, true);
		Theme theme = appData.theme;
		Assert.Equal(ThemeType.LIGHT, theme.type);
		// Each screen and popup takes its sprites and colours from the chosen theme.
		Assert.Same(theme.gameBackground, appView.backgroundRenderer.sprite);
		Assert.Same(theme.play, appView.mainMenuScreen.references.playButton.image.sprite);
		Assert.Same(theme.pause, appView.gameHudScreen.references.pauseButton.image.sprite);
		Assert.Same(theme.logo, appView.endScreen.references.logo.sprite);
		Assert.Same(theme.restart, appView.pausePopup.references.restartButton.image.sprite);
		Assert.Same(theme.tutorial, appView.optionsPopup.references.tutorialButton.image.sprite);
		Assert.Same(theme.closePopup, appView.themePopup.references.closeButton.image.sprite);
		Assert.Same(theme.buyNowSprite, appView.removeAdsPopup.references.buyNowButton.image.sprite);
		Assert.Equal(theme.ribbonColor, appView.peekThemePopup.references.ribbon.color);
		// The theme-change sound was given to some source, and the music now plays the theme's
		// clip.
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.clip == theme.sounds.theme_change);
		Assert.Same(theme.sounds.music, Music.clip);
		Assert.True(Music.isPlaying);

		appData.numSessions = 5;
		appData.highScore = 1000;
		appData.startBoostPower = 10;
		Play();
		Assert.Equal(1f, Music.pitch);
		Do("tap startBoostButton");
		Assert.True(game.isStartBoosting);
		// During the boost the music plays at the theme's boost pitch, and the pause button is
		// refused.
		Assert.Equal(theme.startBoostPitchValue, Music.pitch);
		Do("tap pauseButton");
		Assert.False(IsOpen(PopupType.PAUSE));
		// Five seconds later the boost is over and the pitch is back at 1.
		Wait(5);
		Assert.False(game.isStartBoosting);
		Assert.Equal(1f, Music.pitch);
	}
}
