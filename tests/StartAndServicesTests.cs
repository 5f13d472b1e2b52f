/*
 * Runs the app from launch against its services: PlayFabServer.store holds the players,
 * statistics, events and title data the app reads and writes, while the Facebook, ad and store
 * classes expose what the app did. Each test starts the app, sets app data or server data, acts
 * through buttons or AppController, and then checks both the app state and the store. Engine.Reset
 * followed by Start gives a fresh save, so data coming back after it must have come from PlayFab.
 * The helpers Experienced and BoostedGame bring the app to a state where ads and the start boost
 * apply and finish a game quickly.
 */
using System;
using System.IO;
using System.Linq;
using datas;
using Newtonsoft.Json;
using PlayFab;
using UnityEngine;
using views.ui;
using Xunit;

/// <summary>
/// The start (AppMain, SaveLoadManager, the tutorial data), the PlayFab and Facebook logins with
/// their data, statistics, events and leaderboard, and the ads and the store, driven through
/// AppMain, AppController and the screens' buttons.
/// </summary>
public class StartAndServicesTests : GameTest
{
	static PlayFabServer.Player Player
	{
		// Single throws unless the store holds exactly one player, so this is only used in tests
		// that add no other player.
		get { return PlayFabServer.store.Players.Single(); }
	}

	static string Board(GameData game)
	{
		// One character per block, "." for an empty cell and the color name otherwise; blocks
		// null, A give ".A".
		return string.Concat(game.blocks.Select(b => b == null ? "." : b.blockColor.ToString()));
	}

	/// <summary>
	/// Sessions and a high score past the thresholds of ads and the start boost, as after some play.
	/// </summary>
	void Experienced()
	{
		appData.numSessions = appData.numSessionsBeforeAd + 1;
		appData.highScore = 501;
	}

	/// <summary>
	/// A new game from the main menu (or the end screen), played to its end by the start boost.
	/// </summary>
	void BoostedGame(string playButton = "playButton")
	{
		Play(playButton);
		Do("tap startBoostButton");
		Assert.True(game.isStartBoosting);
		// 40 seconds lets the boost play the game to its end.
		Wait(40);
		Assert.Equal(ScreenType.END_SCREEN, appData.currentScreen);
	}

	[Fact]
	public void Start_opens_the_first_tutorial_on_a_new_save_and_the_main_menu_on_a_finished_one()
	{
		// Start(false) gives a new save, which lands in tutorial 0 with 17 blocks and one piece.
		Start(false);
		Assert.Equal(ScreenType.GAME_HUD, appData.currentScreen);
		Assert.True(game.isTutorial);
		Assert.Equal(0, game.tutorialID);
		Assert.Equal(17, game.blocks.Count(b => b != null));
		Assert.Single(game.pieces);
		Assert.Equal(Constants.version, appData.version);

		Engine.Reset();
		// After a fresh save, Start with its default argument lands on the main menu with no game.
		Start();
		Assert.Equal(ScreenType.MAIN_MENU, appData.currentScreen);
		Assert.True(appView.mainMenuScreen.view.activeSelf);
		Assert.Null(game);
	}

	[Fact]
	public void Saved_coins_high_score_theme_and_game_come_back_and_Play_continues_the_game()
	{
		Start();
		Play();
		Drop(0, 0);
		Wait(3);
		Drop(1, 5);
		Wait(3);
		// Board and score are taken after two drops so the restored game can be compared cell by
		// cell.
		string board = Board(game);
		int score = game.score;
		appController.AddCoins(40);
		appController.UnlockTheme(ThemeType.LIGHT, true);
		appController.SetHighscore(700);

		Restart();
		Assert.Equal(ScreenType.MAIN_MENU, appData.currentScreen);
		Assert.Equal(40, appData.coins);
		Assert.Equal(700, appData.highScore);
		Assert.Equal(ThemeType.LIGHT, appData.themeType);
		// Play on the main menu continues the saved game rather than starting a new one: two
		// pieces played, same board and score.
		Play();
		Assert.Equal(ScreenType.GAME_HUD, appData.currentScreen);
		Assert.Equal(2, game.piecesPlayed);
		Assert.Equal(board, Board(game));
		Assert.Equal(score, game.score);
	}

	[Fact]
	public void Login_by_device_id_keeps_user_data_on_PlayFab_raises_from_it_and_sends_crash_reports()
	{
		// A report queued before launch is sent as an event once logged in, and the queue empties.
		CrashReport.Add("NullReferenceException at GameController.Update");
		Start();
		// The login uses the device id as the custom id.
		Assert.Equal(SystemInfo.deviceUniqueIdentifier, Player.CustomId);
		Assert.Equal(Player.PlayFabId, PFManager.playFabId);
		Assert.Contains(PlayFabServer.store.Events, e => e.EventName == EventNames.CRASH_REPORT);
		Assert.Empty(CrashReport.reports);
		appController.AddCoins(120);
		appController.SetHighscore(900);
		// Gives the coin and score updates time to reach the store.
		Wait(0.1f);

		// The save is lost: a new one starts with nothing, the same player logs in again.
		Engine.Reset();
		Start();
		// The same device logs in as the same player and gets its coins and high score back from
		// PlayFab.
		Assert.Equal(Player.PlayFabId, PFManager.playFabId);
		Assert.Equal(120, appData.coins);
		Assert.Equal(900, appData.highScore);
		Assert.Equal(900, Player.Statistics[StatisticNames.ALL_TIME_SCORES]);
	}

	[Fact]
	public void Finished_game_sends_its_statistics_and_event()
	{
		Start();
		Experienced();
		// The server count is set ahead of the local one to show which is used.
		Player.Statistics[StatisticNames.NUM_SESSIONS] = 5;
		BoostedGame();
		int score = appData.oldGameData.score;
		// The boosted score must beat the 501 set by Experienced, so it becomes the new high score
		// on both statistics.
		Assert.True(score > 501);
		Assert.Equal(score, appData.highScore);
		Assert.Equal(score, Player.Statistics[StatisticNames.ALL_TIME_SCORES]);
		Assert.Equal(score, Player.Statistics[StatisticNames.WEEKLY_SCORES]);
		PlayFabServer.PlayerEvent completed = PlayFabServer.store.Events.Single(e => e.EventName == EventNames.GAME_COMPLETED);
		Assert.Equal(score, Convert.ToInt32(completed.Body["score"]));
		Assert.Equal(Player.PlayFabId, completed.PlayFabId);

		// The sessions are added up on PlayFab, and a new save reads them back.
		Assert.Equal(6, Player.Statistics[StatisticNames.NUM_SESSIONS]);
		// A fresh save takes the session count from PlayFab: 5 on the server plus this session
		// gives 6.
		Engine.Reset();
		Start();
		Assert.Equal(6, appData.numSessions);
	}

	[Fact]
	public void Facebook_login_shows_the_player_and_a_friend_with_their_scores_kept_after_a_restart_and_the_tabs_switch_the_statistic()
	{
		Start();
		appController.SetHighscore(1500);
		PlayFabServer.Player friend = new PlayFabServer.Player { PlayFabId = "FRIEND", FacebookId = "7", FullName = "A Friend" };
		friend.Statistics[StatisticNames.ALL_TIME_SCORES] = 2000;
		PlayFabServer.store.Players.Add(friend);
		// Writes the store to its file so the relaunched app sees the friend.
		File.WriteAllText(PlayFabServer.StorePath, JsonConvert.SerializeObject(PlayFabServer.store));
		Restart();
		// High scores stay hidden until Facebook is connected.
		Assert.False(appView.mainMenuScreen.references.highScoresPanel.activeSelf);
		Do("tap facebookConnectButton");
		Wait(0.1f);
		// Checks the panel once after connecting and once after a restart, so the login and scores
		// must persist.
		for (int start = 0; start < 2; start++)
		{
			Assert.True(appView.mainMenuScreen.references.highScoresPanel.activeSelf);
			views.HighScoreView[] rows = appView.mainMenuScreen.highScoreViews.ToArray();
			Assert.Equal(new[] { "A Friend", Facebook.Unity.FB.userName }, rows.Select(r => r.references.nameText.text));
			// Rows are ordered by score, highest first: the friend's 2000 above the player's 1500.
			Assert.Equal(new[] { "2000", "1500" }, rows.Select(r => r.references.scoreText.text));
			Assert.Equal("facebook picture 7", rows[0].references.image.sprite.name);
			Assert.Same(appData.self, rows[1].friendData);
			// Only the player's own row, which holds appData.self, is marked with the cover.
			Assert.True(rows[1].references.cover.gameObject.activeSelf);
			Restart();
		}

		Do("tap weeklyTabButton");
		Assert.All(appView.mainMenuScreen.highScoreViews, row => Assert.Equal(StatisticNames.WEEKLY_SCORES, row.statisticName));
		Do("tap allTimeTabButton");
		Assert.All(appView.mainMenuScreen.highScoreViews, row => Assert.Equal(StatisticNames.ALL_TIME_SCORES, row.statisticName));
	}

	[Fact]
	public void Reward_video_from_the_main_menu_adds_the_title_data_reward()
	{
		// The title config sets the video reward to 45, which replaces the app's own value.
		PlayFabServer.SetTitleData(PFManager.TITLE_CONFIG_KEY, "{\"startBoostCost\":30,\"startBoostPower\":80,\"videoCoinReward\":45}");
		Start();
		Experienced();
		Wait(0.1f);
		Do("tap watchAdButton");
		// From 0 coins, one video gives the configured 45.
		Assert.Equal(45, appData.coins);
		Assert.Equal(1, appData.rewardedVideosWatched);
	}

	[Fact]
	public void Start_boost_is_free_the_first_time_then_costs_coins_then_a_video_when_coins_are_short()
	{
		Start();
		Experienced();
		appData.coins = 40;
		// With 40 coins, the first boost is free and marks the boost tutorial as done.
		BoostedGame();
		int coins = appData.coins;
		Assert.True(appData.tutorialStartBoostCompleted);

		BoostedGame("tryAgainButton");
		// Coins earned from the score are taken out first; with 40 coins, cost 30, score 950 and
		// one coin per 100 points, the balance is 40 - 30 + 9 = 19, and 19 - 9 equals 40 - 30.
		Assert.Equal(coins - appData.startBoostCost, appData.coins - appData.oldGameData.score / appData.scoreAmountToEarnCoin);

		// With 10 coins, fewer than the boost cost, the boost is paid with a rewarded video and
		// the coins stay at 10.
		appData.coins = 10;
		Do("tap tryAgainButton");
		Wait(1);
		Do("tap startBoostButton");
		Assert.True(game.isStartBoosting);
		Assert.Equal(10, appData.coins);
		Assert.Equal(1, appData.rewardedVideosWatched);
	}

	[Fact]
	public void Purchase_answered_unpaid_grants_nothing_and_the_ads_stay()
	{
		Start();
		Experienced();
		appData.appSessionTimer = 200;
		Do("tap removeAdButton");
		// The popup shows the store's price text.
		Assert.Equal(AppStore.StoreService.PRICE, appView.removeAdsPopup.references.cost.text);
		Do("tap buyNowButton");
		Assert.True(appController.IsPopupOpen(PopupType.PURCHASING));
		Wait(1.5f);
		// The purchasing popup closes once the purchase is answered, and with no payment the ads
		// are still on.
		Assert.False(appController.IsPopupOpen(PopupType.PURCHASING));
		Assert.False(appData.adsRemoved);
		Assert.True(appView.mainMenuScreen.references.removeAdButton.gameObject.activeSelf);

		BoostedGame();
		// Compare with the next test, where the same value stays 0 once ads are removed.
		Assert.True(appData.lastShownAdTimer > 200);
		Do("tap tryAgainButton");
		Wait(1);
		Assert.True(Ads.AdNetwork.isBannerShown);
	}

	[Fact]
	public void Purchase_let_through_removes_the_banner_and_interstitials()
	{
		Start();
		Experienced();
		appData.appSessionTimer = 200;
		// Makes the next purchase succeed.
		AppStore.StoreService.AllowNextPurchase();
		Do("tap removeAdButton");
		Do("tap buyNowButton");
		Wait(1.5f);
		Assert.True(appData.adsRemoved);
		Assert.False(appView.mainMenuScreen.references.removeAdButton.gameObject.activeSelf);

		BoostedGame();
		Assert.Equal(0, appData.lastShownAdTimer);
		Do("tap tryAgainButton");
		Wait(1);
		Assert.False(Ads.AdNetwork.isBannerShown);
	}
}
