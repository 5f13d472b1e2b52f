/*
 * Runs the main menu. Initialize caches the view, wires button and app event listeners and applies
 * the theme; Open shows the menu, rebuilds the friends leaderboard rows and primes the coin
 * counter; Close starts a faster exit animation. AdvanceTime counts down the open or close
 * transition, then each frame toggles the login or leaderboard panel, sets the watch-ad button and
 * eases the shown coin count toward the real total. Leaderboard rows live in highScoreViews and
 * are torn down and rebuilt on each Open and whenever friends or leaderboard data change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using references;
using datas;

namespace views.ui
{
	public class MainMenuScreen : GameScreen
	{
		const float OPEN_DURATION = 0.1f;
		
		public MainMenuState state;
		public MainMenuSubscreenType subscreen;

		public GameObject view;
		public MainMenuReferences references;
		
		public float stateTimer;

		/// <summary>
		/// Rows currently under highscoreGroup; ClearHighscores removes them all before each
		/// rebuild.
		/// </summary>
		public List<HighScoreView> highScoreViews;

		public float createParticleTimer;
		
		public int OPEN_STARTED;
		public int OPEN_COMPLETED;
		public int CLOSE_STARTED;
		public int CLOSE_COMPLETED;
		public int REWARD;

		public bool isOpening;
		public bool isClosing;

		public float transitionTimer;
		public bool isActive;

		/// <summary>
		/// Displayed coin value, a float that eases toward appData.coins so gains count up on
		/// screen.
		/// </summary>
		public float fakeCoins;

		
		public MainMenuScreen()
		{
		}
		
		public override void Initialize(AppController appController, AppData appData)
		{
			this.appController = appController;
			this.appData = appData;

			this.highScoreViews = new List<HighScoreView>();
			this.stateTimer = OPEN_DURATION;
			this.state = MainMenuState.IS_OPENING;

			this.view = References.instance.mainMenu;
			this.references = this.view.GetComponent<MainMenuReferences>();
			
			this.references.playButton.onClick.AddListener(PlayClickedHandler);
			this.references.optionsButton.onClick.AddListener(OptionsClickedHandler);
			this.references.facebookConnectButton.onClick.AddListener(FBConnectClickedHandler);
			this.references.allTimeTabButton.onClick.AddListener(AllTimeClickedHandler);
			this.references.weeklyTabButton.onClick.AddListener(WeeklyClickedHandler);
            this.references.watchAdButton.onClick.AddListener(WatchAdClickedHandler);
			this.references.themeButton.onClick.AddListener(ThemeClickedHandler);
			this.references.removeAdButton.onClick.AddListener(RemoveAdClickedHandler);
			this.references.rateButton.onClick.AddListener(RateClickedHandler);

            OPEN_STARTED = Animator.StringToHash("OpenStarted");
			OPEN_COMPLETED = Animator.StringToHash("OpenCompleted");
			CLOSE_STARTED = Animator.StringToHash("CloseStarted");
			CLOSE_COMPLETED = Animator.StringToHash("CloseCompleted");

            REWARD = Animator.StringToHash("Reward");

            this.appData.fbLoggedInEvent.AddListener (FBLoggedInHandler);
			this.appData.leaderboardUpdateEvent.AddListener (LeaderboardUpdateHandler);
			this.appData.themeChangedEvent.AddListener (ThemeChangedHandler);
			this.appData.leaderboardChangedEvent.AddListener (OpenLeaderboardChangedHandler);
			this.appData.friendsChangedEvent.AddListener (HighScoresChangedHandler);
            this.appData.adRemovedEvent.AddListener(AdRemovedHandler);
            this.appData.highScoreChangedEvent.AddListener(UserHighscoreChangedHandler);
            AdManager.videoAvailabilityChangedEvent.AddListener(VideoAvailabilityChangedHandler);
            
            view.SetActive(false);
			ThemeChangedHandler ();
		}
		
		/// <summary>
		/// The transition lasts 1.16 s at animator speed 1; tab tints come from the saved
		/// leaderboard before any rows are built.
		/// </summary>
		public override void Open ()
		{
			isActive = true;
			isOpening = true;
			isClosing = false;
			this.transitionTimer = 1.16f;
			this.references.animator.speed = 1;

			this.OpenLeaderboardChangedHandler (this.appData.openLeaderboard, true);
			
			// Friends are reordered first because HighScoresChangedHandler builds rows in
			// appData.friends order.
			appController.ReorderFriendsBasedOn(this.appData.openLeaderboard);
			
			this.HighScoresChangedHandler();
			
			this.view.SetActive(true);
			
			this.references.animator.SetTrigger (OPEN_STARTED);

            references.defaultHighscoreText.text = appData.highScore.ToString();

            references.watchAdCoinRewardText.text = "+" + appData.videoCoinReward;

		    // The counter starts at the real total, so no count-up plays on open.
		    fakeCoins = appData.coins;
            this.references.coinsText.text = Mathf.Floor(fakeCoins).ToString();

		    AdRemovedHandler();
		    VideoAvailabilityChangedHandler();
		}
		
		/// <summary>
		/// The animator runs at 1.5x speed, and AdvanceTime hides the view after 0.6 s.
		/// </summary>
		public override void Close ()
		{
			isClosing = true;
			isOpening = false;
			this.transitionTimer = 0.6f;
			this.references.animator.speed = 1.5f;
			
			this.references.animator.SetTrigger (CLOSE_STARTED);
		}
		
		private void OptionsClickedHandler ()
		{
			appController.OpenPopup (PopupType.OPTIONS);
			SoundManager.PlaySFX(appData.theme.sounds.settings, 0.5f);
        }
		
		private void PlayClickedHandler ()
		{
			appController.ChangeScreen(ScreenType.NONE);
			appController.StartOrContinueStandardGame(0.6f);

			SoundManager.PlaySFX(appData.theme.sounds.play, 0.5f);
        }
		
		public override void AdvanceTime (float dt)
		{
			if (!isActive)
				return;

			if (isOpening)
			{
				transitionTimer -= dt;
				if (transitionTimer <= 0)
				{
					isOpening = false;
					this.references.animator.SetTrigger (OPEN_COMPLETED);
				}
			}
			else if (isClosing)
			{
				transitionTimer -= dt;
				if (transitionTimer <= 0)
				{
					isClosing = false;
					isActive = false;
					this.references.animator.SetTrigger (CLOSE_COMPLETED);
					view.SetActive(false);
					return;
				}
			}

			// Panels follow login state every frame; the connect button is disabled while a login
			// is in progress so it cannot be pressed again.
			if (FBManager.IsLoggedIn())
			{
				this.references.highScoresPanel.SetActive(true);
				this.references.loginPanel.SetActive(false);
			}
			else
			{
				this.references.highScoresPanel.SetActive(false);
				this.references.loginPanel.SetActive(true);
				if(FBManager.isLoggingIn)
				{
					this.references.facebookConnectButton.enabled = false;
				}
				else
				{
					this.references.facebookConnectButton.enabled = true;
				}
			}


            // Hidden only for players below numSessionsBeforeAd sessions and also under a 500 high
            // score; passing either threshold shows it whenever a video is available. This runs
            // each frame, so it decides the button's final state.
            if (appData.numSessions < appData.numSessionsBeforeAd && appData.highScore < 500)
            {
                references.watchAdButton.gameObject.SetActive(false);
            }
            else
            {
                references.watchAdButton.gameObject.SetActive(AdManager.isVideoAvailable);
            }

		    // Moves fakeCoins a fraction dt*4 of the remaining gap each frame; at 60 fps with 100
		    // coins pending, the first frame adds about 6.7.
		    fakeCoins = Mathf.Lerp(fakeCoins, appData.coins, dt * 4);
            references.coinsText.text = Mathf.Round(fakeCoins).ToString();
		}
		
		/// <summary>
		/// Linear search comparing friendData with ==; returns null when no row matches.
		/// </summary>
		public HighScoreView GetHighScoreView(FriendData friendData)
		{
			for (int i = 0; i < highScoreViews.Count; i++)
			{
				if (highScoreViews[i].friendData == friendData)
				{
					return highScoreViews[i];
				}
			}
			return null;
		}
		
		/// <summary>
		/// Rebuilds every row from scratch; the user's own row is marked with SetAsUser, and the
		/// plain high score text is refreshed in both branches.
		/// </summary>
		public void HighScoresChangedHandler ()
		{
			this.ClearHighscores();
			if (appData.friendsLoaded)
			{
				this.references.facebookConnectObject.SetActive(false);
				
				// Friends are walked backwards, so the last friend is appended to highscoreGroup
				// first.
				for (int i = appData.friends.Count - 1; i >= 0; i--)
				{
					HighScoreView highScoreView = new HighScoreView(
						appData.friends[i],
						References.instance.highscoreItemPrefab,
						appData.openLeaderboard
						);
					
					highScoreView.Create();
					highScoreView.SetTheme(appData.theme);
					highScoreView.view.transform.SetParent(this.references.highscoreGroup.transform, false);
					
					this.highScoreViews.Add(highScoreView);
					if (appData.friends[i] == appData.self)
					{
						highScoreView.SetAsUser(true);
					}
				}
				
				this.references.defaultHighscoreText.text = this.appData.highScore.ToString();
			}
			else
			{
				this.references.facebookConnectObject.SetActive(true);
				this.references.defaultHighscoreText.text = this.appData.highScore.ToString();
			}
		}
		public void ClearHighscores ()
		{
			for (int i = this.highScoreViews.Count - 1; i >= 0; i--)
			{
				this.highScoreViews[i].Remove();
				
			}
			this.highScoreViews.Clear();
		}
		
		public void FBConnectClickedHandler ()
		{
			this.appController.LoginToFacebook();
		}
		
		public void FBLoggedInHandler (bool result)
		{
		}
		
		/// <summary>
		/// Any leaderboard update, whatever statistic or result, triggers a full rebuild.
		/// </summary>
		public void LeaderboardUpdateHandler (string statisticName, bool result)
		{
			this.HighScoresChangedHandler();
		}
		
		public void ThemeChangedHandler()
		{
			Theme t = appData.theme;
			
			references.logo_m_1.sprite = t.logo_m1;
			references.logo_m_2.sprite = t.logo_m2;
			
			references.logo_i_1.sprite = t.logo_i1;
			references.logo_i_2.sprite = t.logo_i2;
			
			references.logo_n_1.sprite = t.logo_n1;
			references.logo_n_2.sprite = t.logo_n2;

            references.logo_end_1.sprite = t.logo_end_1;
            references.logo_end_2.sprite = t.logo_end_2;
            references.logo_end_3.sprite = t.logo_end_3;
            references.logo_end_4.sprite = t.logo_end_4;

            references.playButton.image.sprite = t.play;
            references.optionsButton.image.sprite = t.options;

            references.weeklyIcon.sprite = t.weekly;
            references.allTimeIcon.sprite = t.allTime;
            references.weeklyTabBg.sprite = t.leaderboardTabBg;
            references.allTimeTabBg.sprite = t.leaderboardTabBg;
            references.highScoreBackground.sprite = t.leaderboardBackground;

            references.defaultHighscoreIcon.sprite = t.scoreIcon;
            references.defaultHighscoreText.color = t.defaultHighscoreText;

            references.facebookConnectText.color = t.facebookConnectColor;

            references.loginBackground.sprite = t.leaderboardBackground;

            references.coinsIcon.sprite = t.coinMedium;

		    references.removeAdButton.image.sprite = t.removeAdsIcon;
		    references.rateButton.image.sprite = t.rate;

            references.themeButton.image.sprite = t.changeThemeIcon;
		    references.coinsText.color = t.coinTextColor;

            // Existing rows are rethemed in place; rows built later get the theme in
            // HighScoresChangedHandler.
            for (int i = 0, iLen = this.highScoreViews.Count; i < iLen; i++)
			{
				highScoreViews[i].SetTheme(t);
			}
		}
		
		public void AllTimeClickedHandler ()
		{
			appController.SetOpenLeaderboard(StatisticNames.ALL_TIME_SCORES);
		}
		
		public void WeeklyClickedHandler ()
		{
			appController.SetOpenLeaderboard(StatisticNames.WEEKLY_SCORES);
		}
		
		/// <summary>
		/// Full opacity marks the selected tab and half opacity the other; an unknown statistic
		/// name leaves both tints unchanged.
		/// </summary>
		public void OpenLeaderboardChangedHandler (string statisticName, bool val)
		{
			if (statisticName == StatisticNames.ALL_TIME_SCORES)
			{
				this.references.allTimeIcon.color = new Color(1,1,1,1);
				this.references.allTimeTabBg.color = new Color(1,1,1,1);
				this.references.weeklyIcon.color = new Color(1,1,1,0.5f);
				this.references.weeklyTabBg.color = new Color(1,1,1,0.5f);
			}
			else if (statisticName == StatisticNames.WEEKLY_SCORES)
			{
				this.references.allTimeIcon.color = new Color(1,1,1,0.5f);
				this.references.allTimeTabBg.color = new Color(1,1,1,0.5f);
				this.references.weeklyIcon.color = new Color(1,1,1,1);
				this.references.weeklyTabBg.color = new Color(1,1,1,1);
			}
		}

	    public void VideoAvailabilityChangedHandler()
	    {
            references.watchAdButton.gameObject.SetActive(AdManager.isVideoAvailable);
        }

	    /// <summary>
	    /// Starts a reward video and logs the click with session count and prior watch count; any
	    /// reward arrives through RewardVideoHandler.
	    /// </summary>
	    public void WatchAdClickedHandler()
	    {
            AdManager.ShowRewardVideo(RewardVideoHandler);
			Dictionary<string, object> playerEventValues = new Dictionary<string, object> ();
			playerEventValues.Add("type", "from_menu");
			playerEventValues.Add("num_sessions", appData.numSessions);
			playerEventValues.Add("watched_before", appData.rewardedVideosWatched);
			PFManager.WritePlayerEvent (EventNames.REWARD_AD_CLICKED, playerEventValues, null);
        }

        /// <summary>
        /// Only on success: counts the watch, plays the reward animation, grants videoCoinReward
        /// coins and logs with the updated watch count.
        /// </summary>
        public void RewardVideoHandler (WatchVideoResultEnum result)
        {
            if (result == WatchVideoResultEnum.SUCCESS)
            {
			    appData.rewardedVideosWatched++;
			    references.watchAdAnimator.SetTrigger(REWARD);
                appController.AddCoins(appData.videoCoinReward);
				Dictionary<string, object> playerEventValues = new Dictionary<string, object> ();
				playerEventValues.Add("type", "from_menu");
				playerEventValues.Add("num_sessions", appData.numSessions);
				playerEventValues.Add("watched_before", appData.rewardedVideosWatched);
				PFManager.WritePlayerEvent (EventNames.REWARD_AD_SUCCESS, playerEventValues, null);
            }
            else
            {
                
            }
        }

	    public void ThemeClickedHandler()
	    {
	        appController.OpenPopup(PopupType.THEME);
	        SoundManager.PlaySFX(appData.theme.sounds.settings, 0.5f);
	    }

	    public void RemoveAdClickedHandler()
	    {
	        appController.OpenPopup(PopupType.REMOVE_ADS);
            SoundManager.PlaySFX(appData.theme.sounds.settings, 0.5f);
        }

	    public void RateClickedHandler()
	    {
            Application.OpenURL("market://details?id=com.example.puzzlegame");

        }

	    /// <summary>
	    /// The remove-ads button shows only while ads are not removed; Open also calls this to
	    /// resync on each show.
	    /// </summary>
	    public void AdRemovedHandler()
	    {
            this.references.removeAdButton.gameObject.SetActive(!appData.adsRemoved);
        }

        public void UserHighscoreChangedHandler()
        {
            references.defaultHighscoreText.text = appData.highScore.ToString();
        }

        
    }
}
