/*
 * Drives the in-game heads-up display. SetGame binds a GameData and moves its event listeners,
 * Initialize wires buttons, app events and animator trigger hashes, and Open shows the view with
 * either the tutorial or the normal layout. AdvanceTime runs each frame: it counts down a fixed
 * 0.25 s open or close transition before firing the completion trigger. It then refreshes score,
 * coin bump, start boost visibility, combo text and tutorial text fade from the bound GameData and
 * AppData. Initialize must come first because it fills references and hashes, and Open does
 * nothing until SetGame has supplied game data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using references;
using datas;

namespace views.ui
{
    public class GameHudScreen : GameScreen
	{
		/// <summary>
		/// Game whose events this HUD listens to; SetGame swaps it and moves the listeners, and
		/// Open and most of AdvanceTime skip work while it is null.
		/// </summary>
		public GameData gameData;

		public GameObject view;
		public GameHudReferences references;
		
		/// <summary>
		/// Animator trigger hashes, filled by Initialize from the trigger names; they stay zero
		/// until Initialize has run.
		/// </summary>
		public int BUMP;
		public int SCALE;
		public int FADE;
		
		public int OPEN_STARTED;
		public int OPEN_COMPLETED;
		public int CLOSE_STARTED;
		public int CLOSE_COMPLETED;
		
		public int SMALL;
		public int MEDIUM;
		public int BIG;

		/// <summary>
		/// Open and Close set both flags together with transitionTimer, and AdvanceTime clears them
		/// when the countdown ends.
		/// </summary>
		public bool isOpening;
		public bool isClosing;

		/// <summary>
		/// Seconds left in the current open or close transition, counted down by AdvanceTime.
		/// </summary>
		public float transitionTimer;
		/// <summary>
		/// False until Open succeeds and again after a close completes; AdvanceTime skips all work
		/// while false.
		/// </summary>
		public bool isActive;

		/// <summary>
		/// Seconds left in the coin icon bump, started at COIN_SCALE_DURATION by CoinsAddedHandler.
		/// </summary>
		public float coinScaleTimer;

		/// <summary>
		/// Lerp factor for fading the tutorial text out; it grows by 4 per second, so the text is
		/// fully transparent after 0.25 s.
		/// </summary>
		public float tutorialTextColorFadeTimer;
		
		/// <summary>
		/// Seconds to wait after coins are added before the coin text refreshes and the bump
		/// starts.
		/// </summary>
		public float coinScaleDelay;

		/// <summary>
		/// Tutorial text color taken from the theme; AdvanceTime fades toward or away from it.
		/// </summary>
		public Color textColor;
		public float COIN_SCALE_DURATION = 0.5f;
		
		public GameHudScreen()
		{
		}

		/// <summary>
		/// Removes both listeners from the previous game before adding them to the new one, so no
		/// stale game keeps calling in and calling again with the same game does not double the
		/// handlers; passing null only detaches.
		/// </summary>
		public void SetGame(GameData gameData)
		{
			if (this.gameData != null)
			{
				this.gameData.scoreChangedEvent.RemoveListener (ScoreChangedHandler);
				this.gameData.coinEarnedEvent.RemoveListener (CoinEarnedHandler);
			}
			this.gameData = gameData;
			
			if (this.gameData != null)
			{
				this.gameData.coinEarnedEvent.AddListener (CoinEarnedHandler);
				this.gameData.scoreChangedEvent.AddListener (ScoreChangedHandler);
			}

			// For a tutorial, shows that tutorial's text and lights the progress dots: with
			// tutorialID 2, children 0 to 2 of lightsObject are opaque and the rest are at 40%
			// alpha.
			if (this.gameData != null && gameData.isTutorial)
            {
                this.references.tutorialText.text = TutorialData.TEXTS[gameData.tutorialID];
                // Assumes lightsObject has at least NUM_TUTORIALS children and that TEXTS has an
                // entry for tutorialID.
                for (int i = 0; i < Constants.NUM_TUTORIALS; i++)
                {
                    if (i <= gameData.tutorialID)
                    {
                        references.lightsObject.transform.GetChild(i).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                    }
                    else
                    {
                        references.lightsObject.transform.GetChild(i).GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.4f);
                    }

                }
            }
		}
		
		/// <summary>
		/// Must run once before Open: caches the HUD view and its references, hides the view,
		/// subscribes to clicks, app theme and coin events and video availability, then applies the
		/// current theme.
		/// </summary>
		public override void Initialize(AppController appController, AppData appData)
		{
			this.appController = appController;
			this.appData = appData;
			this.view = References.instance.gameHud;
			this.view.SetActive(false);
			this.references = this.view.GetComponent<GameHudReferences>();
			this.references.backButton.onClick.AddListener(BackButtonClickedHandler);
			this.references.pauseButton.onClick.AddListener(PauseButtonClickedHandler);
			this.references.startBoostButton.onClick.AddListener(StartBoostClickedHandler);
			this.appData.themeChangedEvent.AddListener (ThemeChangedHandler);
			this.appData.coinsChangedEvent.AddListener (CoinsChangedHandler);
		    this.appData.coinsAddedEvent.AddListener(CoinsAddedHandler);
		    AdManager.videoAvailabilityChangedEvent.AddListener(VideoAvailabilityChangedHandler);
			
			// Hashing the trigger names once lets every later SetTrigger call pass an int instead
			// of a string.
			OPEN_STARTED = Animator.StringToHash("OpenStarted");
			OPEN_COMPLETED = Animator.StringToHash("OpenCompleted");
			CLOSE_STARTED = Animator.StringToHash("CloseStarted");
			CLOSE_COMPLETED = Animator.StringToHash("CloseCompleted");

			BUMP = Animator.StringToHash("Bump");
			SCALE = Animator.StringToHash("Scale");
			FADE = Animator.StringToHash("Fade");
			
			SMALL = Animator.StringToHash("Small");
			MEDIUM = Animator.StringToHash("Medium");
			BIG = Animator.StringToHash("Big");


			ThemeChangedHandler();
		}

		/// <summary>
		/// Starts the 0.25 s open transition and lays out the HUD for the bound game; without game
		/// data it only logs, leaving the view hidden and isActive false.
		/// </summary>
		public override void Open ()
		{
			if (this.gameData == null)
			{
				Debug.Log ("Can not create game hud without setting game data.");
				return;
			}
			
			isActive = true;
			isOpening = true;
			isClosing = false;
			this.transitionTimer = 0.25f;


			// The banner needs more than numSessionsBeforeAd sessions and ads not removed; with
			// numSessionsBeforeAd 3, the fourth session is the first to show it.
			if (appData.showBanner && appData.numSessions > appData.numSessionsBeforeAd && !appData.adsRemoved)
			{
				AdManager.ShowBanner();
			}

			this.view.SetActive(true);
			this.references.animator.SetTrigger(OPEN_STARTED);
			this.references.scoreText.text = this.gameData.scoreToShow.ToString();

            // While recording, the animator is stopped and the group alpha zeroed, so the HUD
            // stays active but invisible.
            if (Constants.isRecording)
            {
                references.animator.enabled = false;
                references.group.alpha = 0;
            }


            // Tutorial games hide score, combo, coins, pause and banner placeholders and show the
            // tutorial text; the back button appears only once all tutorials are finished.
            if (this.gameData.isTutorial)
            {
                references.tutorialTextObject.SetActive(true);
                references.comboEffect.enabled = false;
                references.pauseButton.gameObject.SetActive(false);
                references.lastRoundText.gameObject.SetActive(false);
                references.scoreText.gameObject.SetActive(false);
                references.bannerBg.gameObject.SetActive(false);
                references.bannerLogo.gameObject.SetActive(false);

                if (appData.tutorialsFinished)
                {
                    references.backButton.gameObject.SetActive(true);
                }
                else
                {
                    references.backButton.gameObject.SetActive(false);
                }


                references.coinIcon.gameObject.SetActive(false);
                references.coinText.gameObject.SetActive(false);
                references.startBoostObject.SetActive(false);
                references.comboAnimator.gameObject.SetActive(false);
            }
            else
            {
                references.coinIcon.gameObject.SetActive(true);
                references.comboEffect.enabled = true;
                references.pauseButton.gameObject.SetActive(true);
                references.lastRoundText.gameObject.SetActive(true);
                references.scoreText.gameObject.SetActive(true);
                references.bannerBg.gameObject.SetActive(true);
                references.bannerLogo.gameObject.SetActive(true);

                references.coinText.gameObject.SetActive(true);
                references.comboAnimator.gameObject.SetActive(true);
				// Outside tutorials, the back button is offered only for test games, which
				// BackButtonClickedHandler sends to the editor.
				references.backButton.gameObject.SetActive (this.gameData.isTest);
                references.tutorialTextObject.SetActive(false);
            }

            // Clearing the delay makes the coin text show the current total at once; the calls
            // below sync the start boost price labels with current coins and video availability.
            coinScaleDelay = 0;
		    this.references.coinText.text = appData.coins.ToString();
		    UpdateStartBoost();
		    CoinsChangedHandler();
		    VideoAvailabilityChangedHandler();
		}
		
		/// <summary>
		/// Starts the 0.25 s close transition; hiding the view and banner and removing the score
		/// listener wait until AdvanceTime finishes the countdown.
		/// </summary>
		public override void Close ()
		{
			isOpening = false;
			isClosing = true;
			this.transitionTimer = 0.25f;
			
			this.references.animator.SetTrigger (CLOSE_STARTED);
		}
		
		/// <summary>
		/// Per-frame update. During the open transition the rest of the HUD still refreshes, but a
		/// finished close returns early so the hidden view gets no further updates.
		/// </summary>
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
                    if (appData.showBanner)
                    {
                        AdManager.HideBanner();
                    }

                    if (gameData != null)
					{
						this.gameData.scoreChangedEvent.RemoveListener (ScoreChangedHandler);
					}

					return;
				}
			}

			// Transition bookkeeping above runs even without a game; everything below reads
			// gameData.
			if (gameData == null)
				return;

		    // After coins are added, the old total stays on screen for coinScaleDelay seconds;
		    // then the text updates and the icon bump plays.
		    if (coinScaleDelay > 0)
		    {
		        coinScaleDelay -= dt;
		    }
		    else
		    {
		        this.references.coinText.text = appData.coins.ToString();
                if (coinScaleTimer>0)
		        {
		            coinScaleTimer -= dt;
		            
                    // t runs 0 to 1 over the bump: the first 20% scales up to 1.22 and the
                    // remaining 80% back down to 1. E.g. coinScaleTimer 0.45 gives t 0.1, remapped
                    // to 0.5, scale 1.11; t 0.6 remaps to 0.5 in the second phase, also 1.11.
                    float t = 1 - coinScaleTimer / COIN_SCALE_DURATION;
		            float scale = 1;
		            float tRatio = 0.2f;
		            // 0 - 0.2 bumpa
		            // 0.2 - 1 nerbump
                    if (t < tRatio)
		            {
		                t = t / tRatio;
		                scale = 1 + (1.22f - 1) * t;
		            }
                    else
		            {
		                t = (t - tRatio) / (1 - tRatio);

		                scale = 1 + (1.22f - 1) * (1 - t);
		            }

                    this.references.coinIcon.gameObject.transform.localScale = new Vector3(scale, scale, 1);
                }
                else
                {
                    this.references.coinIcon.gameObject.transform.localScale = Vector3.one;
                }
            }

            // The start boost offer shows only before the first piece of a non-tutorial game, for
            // players past numSessionsBeforeAd sessions with a high score above 500; until its
            // tutorial is done it shows with the tutorial hint, afterwards only if the player can
            // pay coins or a reward video is available.
            if (!gameData.isTutorial && gameData.piecesPlayed <= 0)
            {
                if (appData.numSessions > appData.numSessionsBeforeAd && appData.highScore > 500)
                {
                    if (!appData.tutorialStartBoostCompleted)
                    {
                        this.references.startBoostTutorial.SetActive(true);
                        references.startBoostObject.SetActive(true);
                    }
                    else
                    {
                        this.references.startBoostTutorial.SetActive(false);
                        if (appController.HasCoins(appData.startBoostCost) || AdManager.isVideoAvailable)
                        {
                            references.startBoostObject.SetActive(true);
                        }
                        else
                        {
                            references.startBoostObject.SetActive(false);
                            
                        }
                    }
                    
                }
                else
                {
                    this.references.startBoostTutorial.SetActive(false);
                    references.startBoostObject.SetActive(false);
                    
                }
            }
            else
            {
                this.references.startBoostTutorial.SetActive(false);
                references.startBoostObject.SetActive(false);
            }

            // Last-round points show while the combo timer runs. Font size is 60 plus 5 per
            // multiplier, capped at 80, and the multiplier suffix is 15 smaller; 120 points at
            // multiplier 3 gives size 75, with x3 at size 60.
            if (gameData.showComboTimer > 0 && gameData.pointsEarnedLastRound > 0)
			{
				this.references.comboEffect.gameObject.SetActive(true);

				int fontSize = Mathf.Min(80, (int)(60 + 5 * gameData.multiplier));
				string s = string.Empty;
				s += gameData.pointsEarnedLastRound.ToString();
				if (gameData.multiplier > 1)
				{
					s += "<size=" + (fontSize - 15).ToString() + "> x" + ((int)gameData.multiplier).ToString() + "</size>";
				}
						
				this.references.lastRoundText.fontSize = fontSize;
				this.references.lastRoundText.text = s;
			}
			else
			{
				this.references.lastRoundText.text = string.Empty;
				this.references.comboEffect.gameObject.SetActive(false);
			}


			// A combo change at multiplier 1 bumps the text; higher multipliers play the scale
			// animation.
			if (gameData.comboJustChanged)
			{
				if (gameData.multiplier == 1)
					this.references.lastRoundAnimator.SetTrigger (BUMP);
				else
					this.references.lastRoundAnimator.SetTrigger (SCALE);
			}
			
			if (gameData.comboFadeOut)
			{
				this.references.lastRoundAnimator.SetTrigger (FADE);
			}
			



			// The combo banner animates only above multiplier 2: up to 4 small, up to 6 medium,
			// above 6 big.
			if (!gameData.isTutorial && gameData.comboStartsFading)
			{
				this.references.comboText.text = "COMBO x" +  gameData.multiplier.ToString();
				if (gameData.multiplier > 2)
				{
					if(gameData.multiplier <= 4)
					{
						this.references.comboAnimator.SetTrigger(SMALL);
					}
					else if(gameData.multiplier <= 6)
					{
						this.references.comboAnimator.SetTrigger(MEDIUM);
					}
					else
					{
						this.references.comboAnimator.SetTrigger(BIG);
					}
				}
			}

		    // While a tutorial ends, the text fades out over 0.25 s; otherwise the fade timer
		    // resets and the color eases back toward the theme color a little each frame.
		    if (gameData.isTutorial)
		    {
                        if (gameData.state == GameState.ENDING || gameData.state == GameState.ENDED)
                        {
                            tutorialTextColorFadeTimer += dt * 4;
                            references.tutorialText.color = Color.Lerp(textColor, new Color(textColor.r, textColor.g, textColor.b, 0), tutorialTextColorFadeTimer);
                        }
                        else
                        {
                            tutorialTextColorFadeTimer = 0;
                            references.tutorialText.color = Color.Lerp(references.tutorialText.color, textColor, dt * 4);
                        }
		    }


			this.references.scoreText.text = this.gameData.scoreToShow.ToString();
		}
		
		private void ScoreChangedHandler ()
		{
		}

		/// <summary>
		/// Pause is ignored while a start boost runs or the active game is ending or falling.
		/// </summary>
		private void PauseButtonClickedHandler ()
		{
		    if (appData.activeGameData != null)
		    {
		        if (appData.activeGameData.isStartBoosting || appData.activeGameData.state == GameState.ENDING ||
		            appData.activeGameData.state == GameState.FALLING)
		        {
		            return;
		        }
		    }
			
			appController.OpenPopup (PopupType.PAUSE);
			SoundManager.PlaySFX(appData.theme.sounds.settings, 1);
		}

		/// <summary>
		/// isTest is read before CloseGame runs and picks the editor for test games and the main
		/// menu otherwise.
		/// </summary>
		private void BackButtonClickedHandler ()
		{
			bool isTestGame = gameData.isTest;
			appController.CloseGame ();
		    if (!isTestGame)
		    {
		        appController.ChangeScreen(ScreenType.MAIN_MENU);
		    }
		    else
		    {
		        appController.ChangeScreen(ScreenType.EDITOR);
		    }
		    SoundManager.PlaySFX(appData.theme.sounds.back, 1);

		}
		
		/// <summary>
		/// Reapplies theme sprites and colors and caches the tutorial text color that AdvanceTime
		/// fades against.
		/// </summary>
		public void ThemeChangedHandler()
		{
			Theme t = this.appData.theme;
			
			this.references.backButton.image.sprite = t.home;
			this.references.pauseButton.image.sprite = t.pause;
			
			this.references.scoreText.color = t.gameScoreColor;
			this.references.lastRoundText.color = t.comboScoreColor;

		        this.references.comboEffect.sprite = t.comboGlow;

            this.references.bannerBg.color = t.placeholderBannerBgColor;
            this.references.bannerLogo.sprite = t.placeholderBannerSprite;

		    this.references.coinText.color = t.coinTextColor;
		    textColor = appData.theme.tutorialTextColor;
        }

	    public void CoinsChangedHandler()
	    {
	        UpdateStartBoost();
	    }


	    /// <summary>
	    /// Shows one of three start boost price labels: free until its tutorial is completed, then
	    /// the coin cost if affordable, otherwise the watch-ad price.
	    /// </summary>
	    public void UpdateStartBoost()
	    {
	        if (!appData.tutorialStartBoostCompleted)
	        {
	            references.startBoostCoinPriceObject.SetActive(false);
	            references.startBoostWatchAdPrice.gameObject.SetActive(false);
	            references.startBoostFreePriceText.gameObject.SetActive(true);
	        }
	        else
	        {

	            if (appController.HasCoins(appData.startBoostCost))
	            {
	                references.startBoostCoinPriceObject.SetActive(true);
	                references.startBoostFreePriceText.gameObject.SetActive(false);
	                references.startBoostWatchAdPrice.gameObject.SetActive(false);

	                references.startBoostCoinsCostText.text = appData.startBoostCost.ToString();
	            }
	            else
	            {
	                references.startBoostFreePriceText.gameObject.SetActive(false);
	                references.startBoostCoinPriceObject.SetActive(false);
	                references.startBoostWatchAdPrice.gameObject.SetActive(true);
	            }
	        }
        }

	    /// <summary>
	    /// Does nothing unless a game controller exists.
	    /// </summary>
	    public void StartBoostClickedHandler()
	    {
	        if (appController.gameController != null)
	        {
	            appController.TryActivatingStartBoost();
	        }
	    }

	    public void VideoAvailabilityChangedHandler()
	    {
	        UpdateStartBoost();
	    }

	    /// <summary>
	    /// Starts a 1 s hold, then a 0.5 s icon bump, both run by AdvanceTime.
	    /// </summary>
	    public void CoinsAddedHandler()
	    {
	        coinScaleTimer = COIN_SCALE_DURATION;
            coinScaleDelay = 1f;
	    }

	    /// <summary>
	    /// Spawns the coin earn animation under the HUD root; this class does not track the
	    /// instance.
	    /// </summary>
	    public void CoinEarnedHandler()
		{
			GameObject go = GameObject.Instantiate(References.instance.earnCoinsAnimPrefab);
			go.transform.SetParent(references.gameObject.transform, false);
		}
	}
}
