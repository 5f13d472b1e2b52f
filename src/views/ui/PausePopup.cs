/*
 * Runs the in-game pause popup with the same transition scheme as the options popup. Open and
 * Close set a flag and a 0.25-second timer, and AdvanceTime, called each frame, samples shared
 * curves from the References singleton to fade a curtain and scale a panel. Buttons route through
 * AppController to toggle mute, restart the game, swap to the theme popup or leave for the main
 * menu. Theme changes repaint every sprite.
 */
using datas;
using UnityEngine;
using UnityEngine.UI;

namespace views.ui
{
    public class PausePopup : Popup
    {
        /// <summary>
        /// Transition length in seconds. AdvanceTime divides by it, so it must stay above zero.
        /// </summary>
        public static float TRANSITION_DURATION = 0.25f;

        public PauseReferences references;
        public GameObject view;

        public bool isOpening;
        public bool isClosing;
        /// <summary>
        /// Countdown for the running transition, reset to TRANSITION_DURATION by both Open and
        /// Close.
        /// </summary>
        public float transitionTimer;

        public override void Initialize(AppController appController, AppData appData)
        {
            this.appController = appController;
            this.appData = appData;

            view = global::references.References.instance.pausePopup;
            references = view.GetComponent<PauseReferences>();

            references.closeButton.onClick.AddListener(CloseClickedHandler);
            references.soundButton.onClick.AddListener(SoundClickedHandler);
            references.musicButton.onClick.AddListener(MusicClickedHandler);
            references.restartButton.onClick.AddListener(RestartClickedHandler);
            references.themeButton.onClick.AddListener(ThemeClickedHandler);
            references.homeButton.onClick.AddListener(HomeClickedHandler);

            // Hidden until Open is called.
            view.SetActive(false);

            appData.themeChangedEvent.AddListener(ThemeChangedHandler);
            // Applied once by hand so the popup starts in the current theme.
            ThemeChangedHandler();
        }

        public override void Open()
        {
            isClosing = false;
            isOpening = true;
            // Because the timer is reset here, reopening during a close restarts the full 0.25
            // seconds from the hidden state.
            transitionTimer = TRANSITION_DURATION;

            references.blackCurtainGroup.alpha = 0;
            references.panelGroup.alpha = 0;
            references.panelGroup.transform.localScale = Vector3.zero;

            view.SetActive(true);

            // Mute can also change in the options popup, so the icons are refreshed each time this
            // popup opens.
            UpdateMuteInformation();
        }

        public override void Close()
        {
            isOpening = false;
            isClosing = true;
            transitionTimer = TRANSITION_DURATION;

            // The closing transition always starts from fully visible, even if the opening one had
            // not finished.
            references.blackCurtainGroup.alpha = 1;
            references.panelGroup.alpha = 1;
            references.panelGroup.transform.localScale = Vector3.one;
        }

        public override void AdvanceTime(float dt)
        {
            if (isOpening)
            {
                transitionTimer -= dt;
                if (transitionTimer <= 0)
                {
                    isOpening = false;
                }
                // With dt = 0.05 on the first frame, 0.2 seconds remain and percent is 1 -
                // 0.2/0.25 = 0.2. On the final frame percent can exceed 1.
                float percent = 1 - (transitionTimer / TRANSITION_DURATION);
                float bgScale = global::references.References.instance.popupOpenBGScaleCurve.Evaluate(percent);
                float bgAlpha = global::references.References.instance.popupOpenBGAlphaCurve.Evaluate(percent);
                float curtainAlpha = global::references.References.instance.popupOpenCurtainAlphaCurve.Evaluate(percent);

                references.blackCurtainGroup.alpha = curtainAlpha;
                references.panelGroup.alpha = bgAlpha;
                references.panelGroup.transform.localScale = new Vector3(bgScale, bgScale, 1);
            }
            else if (isClosing)
            {
                transitionTimer -= dt;
                if (transitionTimer <= 0)
                {
                    isClosing = false;
                    // The view is switched off on the frame the timer expires. The curve values
                    // below are still written once more.
                    view.SetActive(false);
                }
                float percent = 1 - (transitionTimer / TRANSITION_DURATION);
                float bgScale = global::references.References.instance.popupCloseBGScaleCurve.Evaluate(percent);
                float bgAlpha = global::references.References.instance.popupCloseAlphaCurve.Evaluate(percent);

                // The curtain and the panel share the close alpha curve.
                references.blackCurtainGroup.alpha = bgAlpha;
                references.panelGroup.alpha = bgAlpha;
                references.panelGroup.transform.localScale = new Vector3(bgScale, bgScale, 1);
            }
        }

        public void CloseClickedHandler()
        {
            appController.ClosePopup(PopupType.PAUSE);
        }

        public void SoundClickedHandler()
        {
            appController.ToggleSoundMute();
            UpdateMuteInformation();
        }

        public void MusicClickedHandler()
        {
            appController.ToggleMusicMute();
            UpdateMuteInformation();
        }

        /// <summary>
        /// Closes the pause popup first, then takes one of two paths.
        /// </summary>
        public void RestartClickedHandler()
        {
            CloseClickedHandler();
            // A fresh game starts only when an active game exists and has either no best move or a
            // zero score. In every other case, including when there is no active game at all, the
            // game controller moves to its ENDING state instead.
            if (appData.activeGameData != null && (appData.activeGameData.bestMove == null || appData.activeGameData.score == 0))
            {
                appController.ClearGame();
                // Runs only after ClearGame, in that order.
                appController.StartNewGame(null, true);
            }
            else
            {
                appController.gameController.ChangeState(GameState.ENDING);
            }
        }

        public void UpdateMuteInformation()
        {
            Sprite spriteSound = appData.theme.soundOn;
            if (appData.soundSettings.isSoundMuted)
            {
                spriteSound = appData.theme.soundOff;
            }
            references.soundButton.GetComponent<Image>().sprite = spriteSound;

            Sprite spriteMusic = appData.theme.musicOn;
            if (appData.soundSettings.isMusicMuted)
            {
                spriteMusic = appData.theme.musicOff;
            }
            references.musicButton.GetComponent<Image>().sprite = spriteMusic;
        }

        /// <summary>
        /// Repaints the frame and every button sprite, including the mute icons, from the current
        /// theme.
        /// </summary>
        public void ThemeChangedHandler()
        {
            Theme theme = appData.theme;
            UpdateMuteInformation();

            references.bgBot.sprite = theme.popupBgBot;
            references.bgTop.sprite = theme.popupBgTop;
            references.bgMid.color = theme.popupBgColor;
            references.homeButton.image.sprite = theme.endScreenHome;
            references.closeButton.image.sprite = theme.closePopup;
            references.themeButton.image.sprite = theme.switchTheme;
            references.restartButton.image.sprite = theme.restart;
        }

        /// <summary>
        /// Swaps this popup for the theme popup, then plays the settings sound.
        /// </summary>
        public void ThemeClickedHandler()
        {
            appController.ClosePopup(PopupType.PAUSE);
            appController.OpenPopup(PopupType.THEME);

            SoundManager.PlaySFX(appData.theme.sounds.settings, 0.5f);
        }

        /// <summary>
        /// Closes the popup, ends the current game with CloseGame and returns to the main menu. The
        /// back sound plays here at volume 1, not the 0.5 used in the other popups.
        /// </summary>
        public void HomeClickedHandler()
        {
            appController.ClosePopup(PopupType.PAUSE);
            appController.CloseGame();
            appController.ChangeScreen(ScreenType.MAIN_MENU);

            SoundManager.PlaySFX(appData.theme.sounds.back, 1);
        }
    }
}
