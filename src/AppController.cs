/*
 * Runs the app layer around one game session: it keeps AppData, owns a GameController and a
 * ParticleController, and drives both each frame from AdvanceTime. It also handles start boosts,
 * the purchasing popup, the game lifecycle (new, continued, tutorial, test, completed), screens,
 * popups, themes, coins and ads. At startup, Initialize runs a chain of callbacks: Facebook init,
 * PlayFab login, title data, then account info. PFGetAccountHandler then pulls statistics, user
 * data and friends and sends pending crash reports. Coin, theme, ad-removal and high-score events
 * only set userDataChangeFlag. AdvanceTime uploads those changes in one batch, and only after the
 * first user-data fetch has set gotUserDataOnce.
 */
using datas;
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using PlayFab.ClientModels;

public class AppController : controllers.Controller
{
	/// <summary>
	/// Set by Initialize, invoked with true once in PFGetAccountHandler and then cleared, so later
	/// account refreshes after a user-prompted Facebook login don't call it again.
	/// </summary>
	private Action<bool> initializeCallback;
	public datas.AppData appData;
	public GameController gameController;
	public controllers.ParticleController particleController;
	/// <summary>
	/// Static and changed at runtime: AdvanceTime sets it to 1.5 on each frame with a game and to
	/// 0.75 during a start boost. It keeps its last value while no game exists. AdvanceParticles
	/// reloads the timer from it.
	/// </summary>
	static float CREATE_PARTICLE_INTERVAL = 1.5f;
	/// <summary>
	/// Countdown in seconds until AdvanceParticles spawns the next particle.
	/// </summary>
	public float createParticleTimer = 0f;
	/// <summary>
	/// Seconds left before AdvanceTime calls StartOrContinueStandardGame; zero means nothing is
	/// pending.
	/// </summary>
	public float startOrContinueDelay = 0f;
	public bool userDataChangeFlag = false;
	public bool gotUserDataOnce = false;

	/// <summary>
	/// The theme must be resolved before InitializeParticles, because AdvanceParticles reads the
	/// theme's colors while prewarming. The four listeners only mark user data as dirty.
	/// </summary>
	public AppController(datas.AppData appData)
	{
		this.appData = appData;
		gameController = new GameController();
		this.appData.theme = GetThemeFrom(references.References.instance.themes, this.appData.themeType);
		particleController = new controllers.ParticleController();
		particleController.SetData(appData.particleManagerData);
		InitializeParticles();

		this.appData.themeUnlockedEvent.AddListener(UserDataChangedHandler);
		this.appData.coinsChangedEvent.AddListener(UserDataChangedHandler);
		this.appData.adRemovedEvent.AddListener(UserDataChangedHandler);
		this.appData.highScoreChangedEvent.AddListener(UserDataChangedHandler);
	}

	/// <summary>
	/// Only raises a flag; AdvanceTime turns any number of changes within a frame into a single
	/// SetUserData call.
	/// </summary>
	public void UserDataChangedHandler()
	{
		userDataChangeFlag = true;
	}

	// Advance the time in this Controller
	public override void AdvanceTime(float dt)
	{
		// Changes stay flagged until the first server fetch has finished. GetUserData clears the
		// flag, and its result handler uploads the merged state itself.
		if (userDataChangeFlag && gotUserDataOnce)
		{
			SetUserData();
			userDataChangeFlag = false;
		}

		appData.appSessionTimer += dt;
		// Example: a delay of 0.5 with dt 0.2 goes 0.3, 0.1, -0.1; on the third frame it is
		// clamped to 0 and the game starts.
		if (startOrContinueDelay > 0)
		{
			startOrContinueDelay -= dt;
			if (startOrContinueDelay <= 0)
			{
				startOrContinueDelay = 0;
				StartOrContinueStandardGame();
			}
		}
		if (gameController.gameData != null)
		{
			// Resets the boost interval each frame, so it only stays at 0.75 while the boost
			// branch runs.
			CREATE_PARTICLE_INTERVAL = 1.5f;
			if (gameController.gameData.isStartBoosting)
			{
				// startBoostSpeed is the number of game steps simulated per frame, growing by dt
				// each frame up to 20.
				gameController.gameData.startBoostSpeed = Mathf.Min(20, gameController.gameData.startBoostSpeed + dt);
				SoundManager.SetMusicPitch(Mathf.MoveTowards(SoundManager.musicPitch, appData.theme.startBoostPitchValue, dt * 3));
				CREATE_PARTICLE_INTERVAL = 0.75f;
				// Splits the speed into whole steps plus a fraction. With speed 2.4, floor is 2
				// and left is 0.4: steps 0 and 1 use dt and step 2 uses 0.4 * dt, for 2.4 * dt of
				// game time.
				int floor = (int)Mathf.Floor(gameController.gameData.startBoostSpeed);
				float left = gameController.gameData.startBoostSpeed - floor;
				for (int i = 0; i < floor + 1; i++)
				{
					if (i == floor && left > 0)
					{
						gameController.AdvanceTime(left * dt);
					}
					else
					{
						gameController.AdvanceTime(dt);
					}
					// A game step can end the game and detach gameData, so it is checked before
					// any further access.
					if (gameController.gameData == null)
					{
						break;
					}
					// Whenever the game waits for input during the boost, a move is played
					// automatically and one boost piece is used up.
					if (gameController.gameData.state == GameState.WAITING)
					{
						gameController.PlayMoveAutomatically();
						gameController.gameData.startBoostPieceCounter--;
					}
					if (gameController.gameData.startBoostPieceCounter <= 0)
					{
						gameController.gameData.isStartBoosting = false;
					}
					// Stops the rest of this frame's extra steps as soon as the boost ends, so no
					// more game time runs at boost speed.
					if (!gameController.gameData.isStartBoosting)
					{
						break;
					}
					// Called once per game step with colorful particles, so the particle stream
					// speeds up with the boost. With speed 2.4 the loop spawns and advances up to
					// three times.
					AdvanceParticles(dt, true);
				}
			}
			else
			{
				// Eases the music pitch back toward 1 at 3 units per second, while particles move
				// at the game's particlesSpeed.
				SoundManager.SetMusicPitch(Mathf.MoveTowards(SoundManager.musicPitch, 1, dt * 3));
				AdvanceParticles(dt * gameController.gameData.particlesSpeed, false);
				gameController.AdvanceTime(dt);
			}
		}
		else
		{
			// With no game, only background particles run, at normal speed.
			AdvanceParticles(dt);
			SoundManager.SetMusicPitch(Mathf.MoveTowards(SoundManager.musicPitch, 1, dt * 3));
		}

		// Keeps the PURCHASING popup in step with IapManager.isProcessing each frame. The
		// IsPopupOpen checks stop the open and close calls from logging their warnings.
		if (IapManager.isProcessing)
		{
			if (!IsPopupOpen(PopupType.PURCHASING))
			{
				OpenPopup(PopupType.PURCHASING);
			}
		}
		else if (IsPopupOpen(PopupType.PURCHASING))
		{
			ClosePopup(PopupType.PURCHASING);
		}
	}

	/// <summary>
	/// Clears the game without setting the best card or high score
	/// </summary>
	public void ClearGame()
	{
		// Passing nulls detaches the game controller from any game.
		gameController.SetGame(null, null, null);
		appData.activeGameData = null;
		appData.gameCompletedEvent.Invoke();
		SaveApp();
	}

	/// <summary>
	/// Finishes a session and goes to the EndScreen
	/// </summary>
	public void CompleteGame()
	{
		// Expects activeGameData to be non-null. It is read throughout and moved to oldGameData,
		// where it stays until ClearOldGame.
		gameController.SetGame(null, null, null);
		if (appData.activeGameData.bestMove != null)
		{
			if (appData.bestComboAllTime == null || appData.bestComboAllTime.scoreEarned < appData.activeGameData.bestMove.scoreEarned)
			{
				appData.bestComboAllTime = appData.activeGameData.bestMove;
			}
		}
		// SetHighscore runs before SendPlayStreamEvent, so the event's high_score already holds
		// the new score. numSessions is incremented after the event, so total_num_sessions is the
		// count before this game.
		if (appData.activeGameData.score > appData.highScore)
		{
			SetHighscore(appData.activeGameData.score);
		}
		SendPlayStreamEvent(appData.activeGameData);
		appData.numSessions++;
		appData.oldGameData = appData.activeGameData;
		appData.activeGameData = null;
		appData.gameCompletedEvent.Invoke();
		SaveApp();

		// An ad needs three things: the interstitial flag set, more than numSessionsBeforeAd
		// sessions, and enough elapsed session time. Example: with lastShownAdTimer 100 and
		// minSessionTimeBetweenAds 120, appSessionTimer must exceed 220. The timer resets only
		// when an ad is actually shown.
		if (appData.showInterstitial && appData.numSessions > appData.numSessionsBeforeAd && appData.lastShownAdTimer + appData.minSessionTimeBetweenAds < appData.appSessionTimer)
		{
			if (!appData.adsRemoved)
			{
				AdManager.ShowInterstitialAd();
				appData.lastShownAdTimer = appData.appSessionTimer;
			}
		}
		ChangeScreen(views.ui.ScreenType.END_SCREEN);
	}

	/// <summary>
	/// Records the current tutorial ID as the last completed one. Tutorials count as finished once
	/// the last ID, NUM_TUTORIALS - 1, is reached.
	/// </summary>
	public void CompleteTutorial()
	{
		if (!appData.tutorialsFinished)
		{
			appData.tutorialsCompleted = appData.activeGameData.tutorialID;
			SendTutorialCompleteEvent(appData.activeGameData);
            if (appData.tutorialsCompleted >= Constants.NUM_TUTORIALS - 1)
            {
                appData.tutorialsFinished = true;
            }
		}

		// The ID is read before activeGameData is cleared. If NUM_TUTORIALS were 3, finishing ID 1
		// would start ID 2 and finishing ID 2 would go to the main menu.
		int oldTutorialID = appData.activeGameData.tutorialID;
		gameController.SetGame(null, null, null);
		appData.activeGameData = null;
		appData.gameCompletedEvent.Invoke();
		SaveApp();

        if (oldTutorialID >= Constants.NUM_TUTORIALS-1)
        {
            ChangeScreen(views.ui.ScreenType.MAIN_MENU);
        }
        else
        {
            StartTutorialGame(oldTutorialID + 1);
        }
    }

    /// <summary>
    /// Logs the failure, clears the session and restarts the same tutorial ID.
    /// </summary>
    public void FailTutorial()
    {
        int oldTutorialID = appData.activeGameData.tutorialID;
        SendTutorialFailedEvent(appData.activeGameData);
        gameController.SetGame(null, null, null);
        appData.activeGameData = null;
        appData.gameCompletedEvent.Invoke();
        SaveApp();

        StartTutorialGame(oldTutorialID);
    }

    /// <summary>
    /// Clears an editor test session without any score handling and returns to the editor screen.
    /// </summary>
    public void CompleteTest()
	{
		gameController.SetGame(null, null, null);
		appData.activeGameData = null;
		appData.gameCompletedEvent.Invoke();
		SaveApp();

		ChangeScreen(views.ui.ScreenType.EDITOR);
	}

	/// <summary>
	/// Finishes the current move before detaching. activeGameData is neither cleared nor saved
	/// here, so ContinueGame can resume it later.
	/// </summary>
	public void CloseGame()
	{
		gameController.FinishMove();
		gameController.SetGame(null, null, null);
		appData.gameClosedEvent.Invoke();
	}

	/// <summary>
	/// Starts a new tutorial session
	/// </summary>
	public void StartTutorialGame(int id)
	{
		// The tutorial layout comes from the JSON text at index id in
		// References.instance.tutorials.
		GameData tutorialData = Newtonsoft.Json.JsonConvert.DeserializeObject<GameData>(GetTutorialGameString(id));

		tutorialData.isTutorial = true;
		// Tutorials with ID 2 and above hide the hand.
		if (id >= 2)
		{
			tutorialData.hideHand = true;
		}
		tutorialData.tutorialID = id;
		tutorialData.shouldLoopPieces = true;
		tutorialData.loopPieceIndex = 0;
		// loopPieces gets a Clone of each piece in order, and numPieces matches their count.
		// Initialize runs only after all these settings are in place.
		tutorialData.loopPieces = new System.Collections.Generic.List<PieceData>();
		for (int i = 0; i < tutorialData.pieces.Count; i++)
		{
			tutorialData.loopPieces.Add(tutorialData.pieces[i].Clone());
		}
		tutorialData.numPieces = tutorialData.pieces.Count;
		tutorialData.matchSpeed = 0.4f;

		tutorialData.Initialize();
		StartNewGame(tutorialData);
	}

	/// <summary>
	/// Starts a new session with given game data or creates a new one if null is provided.
	/// </summary>
	public void StartNewGame(GameData gameData = null, bool showHud = true)
	{
		// A null argument builds a fresh game from the columns, rows, difficulty, match and piece
		// counts in appData.
		if (gameData == null)
		{
            gameData = new GameData();
            gameData.FirstTimeInitialize(appData.columns, appData.rows, appData.difficulty, appData.numMatches, appData.numPieces);
        }

        // SetGame must come before SetGravity and the removal check. activeGameData is assigned
        // before gameStartedEvent so listeners see the new game. With showHud false the screen is
        // left unchanged.
        gameController.SetGame(this, appData, gameData);
		gameController.SetGravity(Gravity.UP);
		gameController.CheckIfAllPiecesAreRemoved();
		appData.activeGameData = gameData;
		appData.gameStartedEvent.Invoke();
		if (showHud)
		{
			ChangeScreen(views.ui.ScreenType.GAME_HUD);
		}
		SaveApp();
	}

	/// <summary>
	/// Differs from StartNewGame in three ways: it applies gravity immediately, it always shows the
	/// HUD, and it does not build or initialize the data.
	/// </summary>
	public void StartTestGame(GameData gameData)
	{
		gameController.SetGame(this, appData, gameData);
		gameController.SetGravity(Gravity.UP);
		gameController.ApplyGravity();
		gameController.CheckIfAllPiecesAreRemoved();
		appData.activeGameData = gameData;
		appData.gameStartedEvent.Invoke();
		ChangeScreen(views.ui.ScreenType.GAME_HUD);
		SaveApp();
	}

	/// <summary>
	/// Starts the GameController with serialized data from appData.activeGameData
	/// </summary>
	public void ContinueGame()
	{
		// Expects a deserialized activeGameData. Initialize runs on it before the controller takes
		// it, and listeners get gameContinuedEvent instead of gameStartedEvent.
		appData.activeGameData.Initialize();
		gameController.SetGame(this, appData, appData.activeGameData);
		gameController.SetGravity(Gravity.UP);
		gameController.CheckIfAllPiecesAreRemoved();
		appData.gameContinuedEvent.Invoke();
		ChangeScreen(views.ui.ScreenType.GAME_HUD);
		SaveApp();
	}

	/// <summary>
	/// Gets called on StartButton press on CompletedScreen
	/// </summary>
	public void StartOrContinueStandardGame(float delay = 0)
	{
		// A positive delay only schedules the call: AdvanceTime counts it down and calls back with
		// 0. Scheduling again overwrites the pending delay.
		if (delay > 0)
		{
			startOrContinueDelay = delay;
			return;
		}
		Debug.Log(appData.activeGameData);
		// Starts fresh when there is no saved game, when the saved game has no session time yet,
		// or when it is a tutorial. Otherwise it resumes.
		if (appData.activeGameData == null || appData.activeGameData.sessionTime <= 0)
		{
			//No serialized active game, start new.
			StartNewGame(null);
		}
		else if(appData.activeGameData.isTutorial)
		{
			StartNewGame(null);
		}
		else
		{
			//Serialized game exists, continue.
			ContinueGame();
		}
	}

	/// <summary>
	/// Does nothing when the screen is unchanged, so screenChangedEvent fires only on real changes.
	/// </summary>
	public void ChangeScreen(views.ui.ScreenType screenType)
	{
		if (appData.currentScreen == screenType)
		{
			return;
		}
		appData.currentScreen = screenType;
		appData.screenChangedEvent.Invoke();
	}

	/// <summary>
	/// A duplicate open is logged and ignored. The entry taken from appData.popups is the one later
	/// removed by ClosePopup.
	/// </summary>
	public void OpenPopup(PopupType type)
	{
		bool exists = IsPopupOpen(type);

		if (exists)
		{
			Debug.LogWarning("Popup is already open.");
			return;
		}

		PopupData data = GetPopupData(type);
		appData.activePopups.Add(data);
		appData.popupOpenedEvent.Invoke(data);
	}

	public void ClosePopup(PopupType type)
	{
		bool exists = IsPopupOpen(type);

		if (!exists)
		{
			Debug.LogWarning("Popup is not open.");
			return;
		}

		PopupData data = GetPopupData(type);
		appData.activePopups.Remove(data);
		appData.popupClosedEvent.Invoke(data);
	}

	public void SetMatchAmount(int numMatches)
	{
		appData.numMatches = numMatches;
	}

	public void SetSwipeCheat(bool value)
	{
		appData.swipeCheatIsOn = value;
	}

	public void AddFriend(FriendData friendData)
	{
		appData.friends.Add(friendData);
		appData.friendsChangedEvent.Invoke();
	}

	public void SetFriendPicture(FriendData friend, Sprite picture)
	{
		friend.facebookPicture = picture;
		friend.updateEvent.Invoke();
	}

	/// <summary>
	/// Linear search over appData.friends that returns the first match, or null if there is none.
	/// </summary>
	public FriendData GetFriendFromFacebookID(string facebookID)
	{
		foreach (var item in appData.friends)
		{
			if (item.facebookID == facebookID)
			{
				return item;
			}
		}

		return null;
	}

	public FriendData GetFriendFromPlayFabID(string playFabID)
	{
		foreach (var item in appData.friends)
		{
			if (item.playFabID == playFabID)
			{
				return item;
			}
		}

		return null;
	}

	/// <summary>
	/// Sorts by the chosen score in ascending order, lowest first. An unknown statistic name
	/// compares all friends as equal. The event fires only when there is at least one friend.
	/// </summary>
	public void ReorderFriendsBasedOn(string statisticsName)
	{
		if (appData.friends.Count > 0)
		{
			appData.friends.Sort((a, b) => {
				if (statisticsName == StatisticNames.ALL_TIME_SCORES)
				{
					return a.allTimeScore.CompareTo(b.allTimeScore);
				}
				else if (statisticsName == StatisticNames.WEEKLY_SCORES)
				{
					return a.weeklyScore.CompareTo(b.weeklyScore);
				}
				else
				{
					return 0;
				}
			});
			appData.friendsChangedEvent.Invoke();
		}
	}

	/// <summary>
	/// Facebook init starts the login chain through FBInitHandler, while PlayFab is initialized
	/// with appData right away.
	/// </summary>
	public void Initialize(Action<bool> initializeCallback)
	{
		this.initializeCallback = initializeCallback;
		FBManager.Initialize(FBInitHandler);
		PFManager.Initialize(appData);
	}

	#region PlayFab
	/// <summary>
	/// The result is ignored. Whether Facebook is logged in decides between a Facebook-token and a
	/// custom-ID PlayFab login.
	/// </summary>
	private void FBInitHandler(bool result)
	{
		if (FBManager.IsLoggedIn())
		{
			PFManager.LoginWithFacebookToken(AccessToken.CurrentAccessToken.TokenString, PFLoginHandler);
		}
		else
		{
			PFManager.LoginWithCustomID(PFLoginHandler);
		}
	}

	/// <summary>
	/// A failed login ends the chain here, so initializeCallback is never invoked.
	/// </summary>
	private void PFLoginHandler(bool result)
	{
		if (result == false)
		{
			return;
		}
		PFManager.GetTitleData(PFGetTitleDataHandler);
	}

	/// <summary>
	/// Continues to account info whether or not title data loaded.
	/// </summary>
	private void PFGetTitleDataHandler(bool result)
	{
		PFManager.GetAccountInfo(PFGetAccountHandler);
	}

	/// <summary>
	/// The self entry is created once and added to friends, so it appears in leaderboards. That is
	/// why SendPlayStreamEvent reports one friend fewer than the list holds.
	/// </summary>
	public void PFGetAccountHandler(bool result)
	{
		FriendData self = null;
		if (appData.self != null)
		{
			self = appData.self;
		}
		else
		{
			self = new FriendData();
			appData.self = self;
			AddFriend(self);
		}
		self.playFabID = PFManager.playFabId;
		if(PFManager.accountInfo != null && PFManager.accountInfo.FacebookInfo != null)
		{
			self.facebookID = PFManager.accountInfo.FacebookInfo.FacebookId;
			self.fullName = PFManager.accountInfo.FacebookInfo.FullName;
		}
		GetUserStatistics();
		GetUserData();

		// The callback fires right after statistics and user data are requested, before their
		// results arrive.
		if (initializeCallback != null)
		{
			initializeCallback(true);
		}

		initializeCallback = null;

		if (FBManager.IsLoggedIn())
		{
			GetFriends();
		}

		// Each stored crash report is sent, then all are removed so none is reported twice.
		for (int i = 0, l = UnityEngine.CrashReport.reports.Length; i < l; i++)
		{
			SendCrashReportsEvent(UnityEngine.CrashReport.reports[i]);
		}
		UnityEngine.CrashReport.RemoveAll();
	}

	public void LoginToFacebook()
	{
		FBManager.Login(LoginHandler);
	}

	/// <summary>
	/// A failed or cancelled login is reported through fbLoggedInEvent. On success the PlayFab
	/// login runs the full account refresh through PFGetAccountHandler.
	/// </summary>
	private void LoginHandler(bool result)
	{
		if (result == false)
		{
			appData.fbLoggedInEvent.Invoke(false);
			return;
		}
		if (FBManager.IsLoggedIn())
		{
			PFManager.LoginWithFacebookToken(AccessToken.CurrentAccessToken.TokenString, PFUserPromptedFBLoginHandler);
		}
	}

	private void PFUserPromptedFBLoginHandler(bool result)
	{
		if (result == false)
		{
			appData.fbLoggedInEvent.Invoke(false);
			return;
		}
		PFManager.GetAccountInfo(PFGetAccountHandler);
	}

	/// <summary>
	/// Merges the PlayFab friends list into appData.friends by PlayFab ID, creating missing
	/// entries. A picture is requested only for friends without one. The all-time leaderboard event
	/// is raised before that leaderboard is requested.
	/// </summary>
	private void GetFriendsListHandler(bool result)
	{
		if (result == true)
		{
			for (int i = 0, l = PFManager.friends.Count; i < l; i++)
			{
				FriendInfo friend = PFManager.friends[i];
				FriendData friendData = GetFriendFromPlayFabID(friend.FriendPlayFabId);
				if (friendData == null)
				{
					friendData = new FriendData();
					AddFriend(friendData);
				}
				if (friendData.facebookPicture == null)
				{
					FBManager.GetPictureByID(friend.FacebookInfo.FacebookId, 128, 128, PictureReturnedHandler);
				}
				friendData.facebookID = friend.FacebookInfo.FacebookId;
				friendData.fullName = friend.FacebookInfo.FullName;
				friendData.playFabID = friend.FriendPlayFabId;
			}
			appData.friendsLoaded = true;
			appData.leaderboardUpdateEvent.Invoke(StatisticNames.ALL_TIME_SCORES, true);
			PFManager.GetFriendLeaderboard(StatisticNames.ALL_TIME_SCORES, GetLeaderboardHandler);
		}
		else
		{
			appData.fbLoggedInEvent.Invoke(false);
		}
	}

	/// <summary>
	/// Scores only ever rise, because Max keeps the higher of the known and reported values.
	/// Entries not found among friends are skipped with a warning.
	/// </summary>
	private void GetLeaderboardHandler(string statisticName, bool result, System.Collections.Generic.List<PlayerLeaderboardEntry> leaderboard)
	{
		if (result == false)
		{
			appData.leaderboardUpdateEvent.Invoke(statisticName, false);
			return;
		}

		foreach (var entry in leaderboard)
		{
			FriendData friend = GetFriendFromPlayFabID(entry.PlayFabId);
			if (friend == null)
			{
				Debug.LogWarning("We couldn't find the friend: " + entry.PlayFabId);
				continue;
			}
			
			if (statisticName == StatisticNames.WEEKLY_SCORES)
			{
				friend.weeklyScore = Mathf.Max(friend.weeklyScore, entry.StatValue);
			}
			else
			{
				friend.allTimeScore = Mathf.Max(friend.allTimeScore, entry.StatValue);
			}
		}
		ReorderFriendsBasedOn(statisticName);
		appData.leaderboardUpdateEvent.Invoke(statisticName, true);
	}

	/// <summary>
	/// Failed picture requests are ignored.
	/// </summary>
	private void PictureReturnedHandler(string facebookId, bool result, Sprite sprite = null)
	{
		if (result)
		{
			SetFriendPicture(GetFriendFromFacebookID(facebookId), sprite);
		}
	}

	/// <summary>
	/// Clears the GameData recieved from AppData.
	/// </summary>
	public void ClearOldGame()
	{
		appData.oldGameData = null;
	}

	#endregion

	/// <summary>
	/// Returns the first configured popup of that type from appData.popups, or null.
	/// </summary>
	public PopupData GetPopupData(PopupType type)
	{
		foreach (PopupData item in appData.popups)
		{
			if (item.type == type)
			{
				return item;
			}
		}

		return null;
	}

	public bool IsPopupOpen(PopupType type)
	{
		foreach (var item in appData.activePopups)
		{
			if (item.type == type)
			{
				return true;
			}
		}

		return false;
	}

	public void ToggleSoundMute()
	{
		appData.soundSettings.isSoundMuted = !appData.soundSettings.isSoundMuted;
		SoundManager.SetMute(appData.soundSettings.isSoundMuted, appData.soundSettings.isMusicMuted);
	}

	public void ToggleMusicMute()
	{
		appData.soundSettings.isMusicMuted = !appData.soundSettings.isMusicMuted;
		SoundManager.SetMute(appData.soundSettings.isSoundMuted, appData.soundSettings.isMusicMuted);
	}

	/// <summary>
	/// Searches from the end, so if two themes share a type the later one wins. Returns null when
	/// none matches.
	/// </summary>
	public Theme GetThemeFrom(Theme[] themes, ThemeType type)
	{
		for (int i = themes.Length - 1; i >= 0; i--)
		{
			if (themes[i].type == type)
			{
				return themes[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Sorts friends for the newly opened leaderboard before raising leaderboardChangedEvent.
	/// </summary>
	public void SetOpenLeaderboard(string statisticName)
	{
		appData.openLeaderboard = statisticName;
		ReorderFriendsBasedOn(appData.openLeaderboard);
		appData.leaderboardChangedEvent.Invoke(statisticName, true);
	}

	/// <summary>
	/// Send your local score to playfab if it's a highscore.
	/// </summary>
	/// <param name="score">The score that you want to send.</param>
	public void SendScore(int score)
	{
		if (appData.self != null)
		{
			List<string> statisticNames = new List<string>();
			List<int> values = new List<int>();
			if (score > appData.self.allTimeScore)
			{
				statisticNames.Add(StatisticNames.ALL_TIME_SCORES);
				values.Add(score);
				appData.self.allTimeScore = score;
			}
			if (score > appData.self.weeklyScore)
			{
				statisticNames.Add(StatisticNames.WEEKLY_SCORES);
				values.Add(score);
				appData.self.weeklyScore = score;
			}
			statisticNames.Add(StatisticNames.NUM_SESSIONS);
			values.Add(1);
			if (statisticNames.Count > 0)
			{
				PFManager.SetUserStatistics(statisticNames, values);
			}
		}
	}

	public void GetUserStatistics()
	{
		PFManager.GetUserStatistics(GotUserStatisticsHandler);
	}

	/// <summary>
	/// numSessions takes the larger of the local and server values. For all-time scores, a higher
	/// server value becomes the local high score; otherwise the local high score is sent up.
	/// </summary>
	public void GotUserStatisticsHandler(List<StatisticValue> result)
	{
		for (int i = 0, l = result.Count; i < l; i++)
		{
			if (result[i].StatisticName == StatisticNames.NUM_SESSIONS)
			{
				if (appData.numSessions < result[i].Value)
				{
					appData.numSessions = result[i].Value;
				}
			}
			else if (result[i].StatisticName == StatisticNames.ALL_TIME_SCORES)
			{
				if (appData.highScore < result[i].Value)
				{
					SetHighscore(result[i].Value);
				}
				else
				{
					SendScore(appData.highScore);
				}
			}
		}
	}

	/// <summary>
	/// The payload describes the finished game plus app-wide counts; fb_friends subtracts the self
	/// entry from the friend count.
	/// </summary>
	public void SendPlayStreamEvent(GameData gameData)
	{
		System.Collections.Generic.Dictionary<string, object> customData = new System.Collections.Generic.Dictionary<string, object>();
		customData.Add("version", Constants.version);
		customData.Add("score", gameData.score);
		customData.Add("num_pieces", gameData.totalPiecesCreated);
		customData.Add("max_combo_num", gameData.maxComboNum);
		customData.Add("max_combo_score", gameData.maxComboScore);
		customData.Add("theme", appData.themeType.ToString());
		customData.Add("session_time", (int)gameData.sessionTime);
		customData.Add("high_score", appData.highScore);
		customData.Add("total_num_sessions", appData.numSessions);
		customData.Add("fb_connected", FBManager.IsLoggedIn());
		customData.Add("fb_friends", appData.friends.Count - 1);

		PFManager.WritePlayerEvent(EventNames.GAME_COMPLETED, customData);
	}

	public void SendTutorialCompleteEvent(GameData gameData)
	{
		System.Collections.Generic.Dictionary<string, object> customData = new System.Collections.Generic.Dictionary<string, object>();
		customData.Add("version", Constants.version);
		customData.Add("session_time", (int)gameData.sessionTime);
		customData.Add("id", gameData.tutorialID);

		PFManager.WritePlayerEvent(EventNames.TUTORIAL_PASSED, customData);
	}

	public void SendSocialEvent(string eventName)
	{
		System.Collections.Generic.Dictionary<string, object> customData = new System.Collections.Generic.Dictionary<string, object>();
		customData.Add("version", Constants.version);
		customData.Add("num_sessions", appData.numSessions);

		PFManager.WritePlayerEvent(eventName, customData);
	}

    public void SendTutorialFailedEvent(GameData gameData)
    {
        System.Collections.Generic.Dictionary<string,object> customData = new System.Collections.Generic.Dictionary<string, object>();
        customData.Add("version", Constants.version);
        customData.Add("session_time", (int)gameData.sessionTime);
        customData.Add("id", gameData.tutorialID);

        PFManager.WritePlayerEvent(EventNames.TUTORIAL_FAILED, customData);
    }

    /// <summary>
    /// Sends the tail of the report: the last offsetCharactersForErrorReport characters, at most
    /// 300, without the final character. Example: length 1000 and offset 500 gives characters 500
    /// to 799. Length 100 gives start 0 and length 99. Nothing is sent when the text is null.
    /// </summary>
    public void SendCrashReportsEvent(UnityEngine.CrashReport report)
	{
		System.Collections.Generic.Dictionary<string, object> customData = new System.Collections.Generic.Dictionary<string, object>();
		customData.Add("version", Constants.version);

		if (report.text != null)
		{
			string text = report.text;
			int startIndex = Mathf.Max(0, text.Length - appData.offsetCharactersForErrorReport);
			int length = Mathf.Max(0, Mathf.Min(300, text.Length - startIndex - 1));
			text = text.Substring(startIndex, length);

			customData.Add("Error", text);
			PFManager.WritePlayerEvent(EventNames.CRASH_REPORT, customData);
		}
	}

	/// <summary>
	/// Dereferences appData.self, so it relies on PFGetAccountHandler having created it.
	/// </summary>
	public void GetFriends()
	{
		PFManager.GetFriendsList(GetFriendsListHandler);
		if (appData.self.facebookPicture == null)
		{
			FBManager.GetPictureByID(appData.self.facebookID, 128, 128, PictureReturnedHandler);
		}
	}

	/// <summary>
	/// Spawns at most one particle per call, rising from the bottom edge of the main camera's view
	/// to the top at a random x. The timer is reloaded rather than carried over, so leftover time
	/// is dropped. Colorful particles use a random block color, are larger and travel shorter
	/// distances. Background particles blend between the theme's two particle colors.
	/// </summary>
	public void AdvanceParticles(float dt, bool colorful = false)
	{
		createParticleTimer -= dt;
		if (createParticleTimer < 0)
		{
			createParticleTimer = CREATE_PARTICLE_INTERVAL;
			float cameraHeight = UnityEngine.Camera.main.orthographicSize * 2;
			float cameraWidth = UnityEngine.Camera.main.aspect * cameraHeight;
			ParticleData newParticle = new ParticleData();
			Vector3 startPos = new Vector3(UnityEngine.Random.Range(-cameraWidth * 0.5f, cameraWidth * 0.5f), -cameraHeight * 0.5f, -10);
			Vector3 endPos = new Vector3(startPos.x, cameraHeight * 0.5f, -10);
			Color color;
			float scale;
			float distance;
			if (colorful)
			{
				int colorIndex = UnityEngine.Random.Range(0, appData.theme.blockColors.Length);
				color = appData.theme.blockColors[colorIndex];
				scale = UnityEngine.Random.Range(0.15f, 0.22f);
				distance = UnityEngine.Random.Range(7f, 15f);
			}
			else
			{
				color = Color.Lerp(appData.theme.bgParticleStartColor, appData.theme.bgParticleEndColor, UnityEngine.Random.Range(0f, 1f));
				scale = UnityEngine.Random.Range(0.1f, 0.16f);
				distance = UnityEngine.Random.Range(12f, 35f);
			}

			newParticle.InitParticle(ParticleType.SQUARE, LayerID.DEFAULT, startPos, scale * Vector3.one, color, distance, endPos, scale * Vector3.one, color);
			newParticle.layerOrder = 1;
			particleController.AddParticle(newParticle);
		}
		particleController.AdvanceTime(dt);
	}

	/// <summary>
	/// Prewarms roughly 20 seconds at 60 steps per second, about 1200 calls, so particles already
	/// fill the screen on the first frame.
	/// </summary>
	public void InitializeParticles()
	{
		float duration = 20;
		float framerate = 60;
		int steps = Mathf.FloorToInt(duration / (1.0f / framerate));
		for (int i = 0; i < steps; i++)
		{
			AdvanceParticles(1f / framerate);
		}
	}

	public string GetTutorialGameString(int id)
	{
		return references.References.instance.tutorials[id].text;
	}

	/// <summary>
	/// Switches the theme, then clears and prewarms the particles so they pick up the new colors.
	/// The sounds come from the new theme.
	/// </summary>
	public void ChooseTheme(ThemeType type)
	{
		appData.theme = GetThemeFrom(references.References.instance.themes, type);
		appData.themeType = type;
		appData.themeChangedEvent.Invoke();
		particleController.RemoveAllParticles();
		InitializeParticles();
		SoundManager.PlaySFX(appData.theme.sounds.theme_change);
		SoundManager.SwitchMusic(appData.theme.sounds.music);
	}

	/// <summary>
	/// Cycles through unlocked themes in list order and does nothing with one or none. Example:
	/// with [A, B, C] and current C, the index is 2 and (2 + 1) % 3 = 0 selects A. A current theme
	/// missing from the list gives index -1 and selects the first.
	/// </summary>
	public void ChooseNextTheme()
	{
		if (appData.unlockedThemes.Count <= 1)
		{
			return;
		}
		int index = appData.unlockedThemes.IndexOf(appData.themeType);
		Debug.Log(index);
		ThemeType nextType = appData.unlockedThemes[(index + 1) % appData.unlockedThemes.Count];

		appData.theme = GetThemeFrom(references.References.instance.themes, nextType);
		appData.themeType = nextType;
		appData.themeChangedEvent.Invoke();
		particleController.RemoveAllParticles();
		InitializeParticles();
		SoundManager.PlaySFX(appData.theme.sounds.theme_change);
		SoundManager.SwitchMusic(appData.theme.sounds.music);
	}

	/// <summary>
	/// Stores the current theme so that ReturnToOldTheme can restore it and reopen the THEME popup.
	/// </summary>
	public void PeekIntoTheme(ThemeType type)
	{
		appData.oldThemeType = appData.themeType;
		ChooseTheme(type);
		OpenPopup(PopupType.PEEK_THEME);
	}

	public void ReturnToOldTheme()
	{
		ChooseTheme(appData.oldThemeType);
		OpenPopup(PopupType.THEME);
	}

	/// <summary>
	/// Raises coinsAddedEvent as well as the coinsChangedEvent from SetCoins.
	/// </summary>
	public void AddCoins(int amount)
	{
		SetCoins(appData.coins + amount);
		appData.coinsAddedEvent.Invoke();
	}

	/// <summary>
	/// No balance check is made here; TryActivatingStartBoost calls HasCoins first.
	/// </summary>
	public void ReduceCoins(int amount)
	{
		SetCoins(appData.coins - amount);
	}

	public bool HasCoins(int amount)
	{
		return appData.coins >= amount;
	}

	/// <summary>
	/// coinsChangedEvent reaches UserDataChangedHandler, which schedules an upload.
	/// </summary>
	private void SetCoins(int amount)
	{
		appData.coins = amount;
		appData.coinsChangedEvent.Invoke();
	}

	/// <summary>
	/// Works only before the first piece is played. The first boost ever is free. Without enough
	/// coins, a rewarded video is offered and the click is logged; otherwise the price is deducted.
	/// </summary>
	public void TryActivatingStartBoost()
	{
		if (gameController.gameData == null)
		{
			return;
		}
		if (gameController.gameData.piecesPlayed > 0)
		{
			return;
		}

		int price = appData.startBoostCost;

		if (!appData.tutorialStartBoostCompleted)
		{
			appData.tutorialStartBoostCompleted = true;
			gameController.ActivateStartBoost();
			return;
		}

		if (!HasCoins(price))
		{
			AdManager.ShowRewardVideo(StartBoostVideoHandler);

			System.Collections.Generic.Dictionary<string, object> customData = new System.Collections.Generic.Dictionary<string, object>();
			customData.Add("type", "start_boost");
			customData.Add("num_sessions", appData.numSessions);
			customData.Add("watched_before", appData.rewardedVideosWatched);
			PFManager.WritePlayerEvent(EventNames.REWARD_AD_CLICKED, customData);
		}
		else
		{
			ReduceCoins(price);
			gameController.ActivateStartBoost();
		}
	}

	/// <summary>
	/// A watched video counts toward rewardedVideosWatched. The boost is activated only if a game
	/// is still attached when the video ends.
	/// </summary>
	public void StartBoostVideoHandler(WatchVideoResultEnum result)
	{
		if (result == WatchVideoResultEnum.SUCCESS)
		{
			appData.rewardedVideosWatched++;
			
			System.Collections.Generic.Dictionary<string, object> customData = new System.Collections.Generic.Dictionary<string, object>();
			customData.Add("type", "start_boost");
			customData.Add("num_sessions", appData.numSessions);
			customData.Add("watched_before", appData.rewardedVideosWatched);
			PFManager.WritePlayerEvent(EventNames.REWARD_AD_SUCCESS, customData);

			if (gameController.gameData != null)
			{
				gameController.ActivateStartBoost();
			}
		}
		else
		{
			//Failed to watch video.
		}
	}
	/// <summary>
	/// adRemovedEvent schedules a user-data upload.
	/// </summary>
	public void ProcessAdRemovalBought()
	{
		appData.adsRemoved = true;
		appData.adRemovedEvent.Invoke();
	}

	/// <summary>
	/// A theme already unlocked is logged and ignored. With andUse the game switches to it straight
	/// away.
	/// </summary>
	public void UnlockTheme(ThemeType type, bool andUse = false)
	{
		if (IsThemeUnlocked(type))
		{
			Debug.Log("Theme already exists: " + type);
			return;
		}
		appData.unlockedThemes.Add(type);
		if (andUse)
		{
			ChooseTheme(type);
		}
		appData.themeUnlockedEvent.Invoke();
	}

	public bool IsThemeUnlocked(ThemeType type)
	{
		for (int i = 0, l = appData.unlockedThemes.Count; i < l; i++)
		{
			if (appData.unlockedThemes[i] == type)
			{
				return true;
			}
		}
		return false;
	}

	public void SaveApp()
	{
		SaveLoadManager.Save(appData, false);
	}

	/// <summary>
	/// Bools are stored through ToString as "True" or "False", which bool.Parse in
	/// GetUserDataResultHandler reads back.
	/// </summary>
	public void SetUserData()
	{
		Dictionary<string, string> val = new Dictionary<string, string>();
		val.Add("numCoins", appData.coins.ToString());
		val.Add("highscore", appData.highScore.ToString());
		val.Add("adsRemoved", appData.adsRemoved.ToString());
        val.Add("light_unlocked", IsThemeUnlocked(ThemeType.LIGHT).ToString());
        val.Add("xmas_unlocked", IsThemeUnlocked(ThemeType.XMAS).ToString());
        PFManager.SetUserData(val);
	}

	/// <summary>
	/// Clears the dirty flag, so changes made before the fetch are not uploaded separately; the
	/// result handler uploads the merged state.
	/// </summary>
	public void GetUserData()
	{
		userDataChangeFlag = false;
		List<string> userDataKeys = new List<string>();
		userDataKeys.Add("numCoins");
		userDataKeys.Add("adsRemoved");
		userDataKeys.Add("highscore");
        userDataKeys.Add("light_unlocked");
        userDataKeys.Add("xmas_unlocked");
        PFManager.GetUserData(userDataKeys, GetUserDataResultHandler);
	}

	/// <summary>
	/// The merge only ever grows local state. Coins and high score take the larger value, and ad
	/// removal and theme unlocks can only turn on. Example: server coins 40 and local 25 gives 40;
	/// server 10 and local 25 keeps 25, which SetUserData then uploads. gotUserDataOnce is set and
	/// local data is uploaded even when the fetch fails.
	/// </summary>
	public void GetUserDataResultHandler(bool result, Dictionary<string, UserDataRecord> dataRecord)
	{
		gotUserDataOnce = true;
		Debug.Log("Hello:  " + result.ToString());
		if (result)
		{
			UserDataRecord data;
			if (dataRecord.TryGetValue("numCoins", out data))
			{
				int coins = int.Parse(data.Value);
				Debug.Log("Num coins: " + coins.ToString());
				if (coins > appData.coins)
				{
					SetCoins(coins);
				}
			}
			if (dataRecord.TryGetValue("adsRemoved", out data))
			{
				bool adsRemoved = bool.Parse(data.Value);
				if (adsRemoved)
				{
					ProcessAdRemovalBought();
				}
			}
            if (dataRecord.TryGetValue("light_unlocked", out data))
            {
                bool b = bool.Parse(data.Value);
                if (b)
                {
                    UnlockTheme(ThemeType.LIGHT, false);
                }
            }
            if (dataRecord.TryGetValue("xmas_unlocked", out data))
            {
                bool b = bool.Parse(data.Value);
                if (b)
                {
                    UnlockTheme(ThemeType.XMAS, false);
                }
            }
            if (dataRecord.TryGetValue("highscore", out data))
			{
				int score = int.Parse(data.Value);
				if (score > appData.highScore)
				{
					SetHighscore(score);
				}
			}
		}
		SetUserData();
	}
    
	/// <summary>
	/// SendScore must run before self.allTimeScore is overwritten; otherwise the comparison inside
	/// it would skip the all-time statistic. highScoreChangedEvent then schedules a user-data
	/// upload.
	/// </summary>
	public void SetHighscore(int score)
	{
		SendScore(score);
		if (appData.self != null)
		{
			appData.self.allTimeScore = score;
			ReorderFriendsBasedOn(StatisticNames.ALL_TIME_SCORES);
			appData.self.updateEvent.Invoke();
		}
		appData.highScore = score;
		appData.highScoreChangedEvent.Invoke();
	}
}
