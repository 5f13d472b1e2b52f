/*
 * Drives the options popup. Initialize takes a scene object from the shared References singleton,
 * wires each of its buttons to a handler and applies the current theme. Open and Close arm a
 * 0.25-second transition, and AdvanceTime must be called every frame to step it by sampling shared
 * animation curves. The isOpening and isClosing flags plus transitionTimer are the only state
 * carried between calls. Open and Close each clear the opposite flag, so reversing mid-way
 * restarts the full duration from the other end. Sound and music toggles go through AppController,
 * and the popup then redraws its icons from appData.soundSettings.
 */
using datas;
using UnityEngine;
using UnityEngine.UI;

namespace views.ui
{
    public class OptionsPopup : Popup
    {
        /// <summary>
        /// Length in seconds of both the open and the close transition. AdvanceTime divides by it,
        /// so it must stay above zero.
        /// </summary>
        public static float TRANSITION_DURATION = 0.25f;

        public OptionsReferences references;
        public GameObject view;

        public bool isOpening;
        public bool isClosing;
        /// <summary>
        /// Seconds left in the current transition. AdvanceTime counts it down from
        /// TRANSITION_DURATION, and it can end slightly below zero.
        /// </summary>
        public float transitionTimer;

        public override void Initialize(AppController appController, AppData appData)
        {
            this.appController = appController;
            this.appData = appData;

            // The popup creates no scene object of its own; it wraps the one already held by the
            // References singleton.
            view = global::references.References.instance.optionsPopup;
            references = view.GetComponent<OptionsReferences>();
            references.closeButton.onClick.AddListener(CloseClickedHandler);
            references.soundButton.onClick.AddListener(SoundClickedHandler);
            references.musicButton.onClick.AddListener(MusicClickedHandler);
            references.tutorialButton.onClick.AddListener(TutorialClickedHandler);
            references.twitterButton.onClick.AddListener(TwitterClickedHandler);
            references.facebookButton.onClick.AddListener(FacebookClickedHandler);
            references.restoreButton.onClick.AddListener(RestoreClickedHandler);
            references.contactButton.onClick.AddListener(ContactClickedHandler);

            // Hidden at once so the popup stays invisible until Open is called.
            view.SetActive(false);

            appData.themeChangedEvent.AddListener(ThemeChangedHandler);
            // Applied once by hand so the view matches the theme in use now; the listener only
            // reacts to later changes.
            ThemeChangedHandler();
        }

        public override void Open()
        {
            isClosing = false;
            isOpening = true;
            transitionTimer = TRANSITION_DURATION;

            // Starts fully transparent and at zero scale, so nothing flashes on the frame before
            // AdvanceTime first samples the curves.
            references.blackCurtainGroup.alpha = 0;
            references.backgroundGroup.alpha = 0;
            references.backgroundGroup.transform.localScale = Vector3.zero;
            references.versionText.text = "v" + appData.version;

            view.SetActive(true);

            // The pause popup also toggles mute through the same AppController calls, so the icons
            // are refreshed on every open.
            UpdateMuteInformation();

            references.restoreButton.gameObject.SetActive(false);
        }

        public override void Close()
        {
            isOpening = false;
            isClosing = true;
            transitionTimer = TRANSITION_DURATION;

            // Close always begins from the fully shown state, however far an opening transition
            // had got.
            references.blackCurtainGroup.alpha = 1;
            references.backgroundGroup.alpha = 1;
            references.backgroundGroup.transform.localScale = Vector3.one;
        }

        public override void AdvanceTime(float dt)
        {
            if (isOpening)
            {
                transitionTimer -= dt;
                if(transitionTimer <= 0)
                {
                    isOpening = false;
                }
                // Fraction of the transition elapsed. With dt = 0.1 right after Open, the timer is
                // 0.15 and percent is 1 - 0.15/0.25 = 0.4. On the last frame the timer can pass
                // zero: -0.05 gives 1.2, and that value is still passed to the curves.
                float percent = 1 - (transitionTimer / TRANSITION_DURATION);
                float bgScale = global::references.References.instance.popupOpenBGScaleCurve.Evaluate(percent);
                float bgAlpha = global::references.References.instance.popupOpenBGAlphaCurve.Evaluate(percent);
                float curtainAlpha = global::references.References.instance.popupOpenCurtainAlphaCurve.Evaluate(percent);

                references.blackCurtainGroup.alpha = curtainAlpha;
                references.backgroundGroup.alpha = bgAlpha;
                references.backgroundGroup.transform.localScale = new Vector3(bgScale, bgScale, 1);
            }
            else if(isClosing)
            {
                transitionTimer -= dt;
                if(transitionTimer <= 0)
                {
                    isClosing = false;
                    // Deactivated once the timer runs out. The curve values below are still
                    // written on this final frame.
                    view.SetActive(false);
                }
                float percent = 1 - (transitionTimer / TRANSITION_DURATION);
                float bgScale = global::references.References.instance.popupCloseBGScaleCurve.Evaluate(percent);
                float bgAlpha = global::references.References.instance.popupCloseAlphaCurve.Evaluate(percent);

                // Closing uses one alpha curve for both the curtain and the panel, while opening
                // has a separate curve for the curtain.
                references.blackCurtainGroup.alpha = bgAlpha;
                references.backgroundGroup.alpha = bgAlpha;
                references.backgroundGroup.transform.localScale = new Vector3(bgScale, bgScale, 1);
            }
        }

        /// <summary>
        /// Requests the close through AppController, which leads to Close and the closing
        /// transition, then plays the back sound at half volume.
        /// </summary>
        public void CloseClickedHandler()
        {
            appController.ClosePopup(PopupType.OPTIONS);
            SoundManager.PlaySFX(appData.theme.sounds.back, 0.5f);
        }

        /// <summary>
        /// Each toggle redraws the icons immediately so they show the new value in
        /// appData.soundSettings.
        /// </summary>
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
        /// Chooses the on or off sprite for each button from the current theme according to the
        /// mute flags. It is called after each toggle, on Open and on every theme change.
        /// </summary>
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
        /// Opens an external social page and reports the click as an analytics event through
        /// AppController.
        /// </summary>
        public void TwitterClickedHandler()
        {
            Application.OpenURL("https://twitter.com/examplestudio");
            appController.SendSocialEvent(EventNames.TWITTER_CLICKED);
        }

        public void FacebookClickedHandler()
        {
            Application.OpenURL("https://www.facebook.com/examplestudio");
            appController.SendSocialEvent(EventNames.FACEBOOK_CLICKED);
        }

        /// <summary>
        /// Reapplies every themed sprite and colour. The mute icons are redrawn too, because their
        /// sprites also come from the theme.
        /// </summary>
        public void ThemeChangedHandler()
        {
            Theme theme = appData.theme;
            UpdateMuteInformation();
            references.closeButton.image.sprite = theme.closePopup;
            references.facebookButton.image.sprite = theme.facebook;
            references.twitterButton.image.sprite = theme.twitter;
            references.tutorialButton.image.sprite = theme.tutorial;
            references.versionText.color = theme.versionText;

            references.bgBot.sprite = theme.popupBgBot;
            references.bgTop.sprite = theme.popupBgTop;
            references.bgMid.color = theme.popupBgColor;
            references.restoreButton.image.sprite = theme.restore;
            references.contactButton.image.sprite = theme.contact;
        }

        /// <summary>
        /// Closes this popup, starts the tutorial game with argument 0, switches to the game HUD
        /// screen and then plays the play sound.
        /// </summary>
        public void TutorialClickedHandler()
        {
            appController.ClosePopup(PopupType.OPTIONS);
            appController.StartTutorialGame(0);
            appController.ChangeScreen(ScreenType.GAME_HUD);
            SoundManager.PlaySFX(appData.theme.sounds.play, 0.5f);
        }

        public void RestoreClickedHandler()
        {
            IapManager.instance.RestorePurchases();
        }

        public void ContactClickedHandler()
        {
            // The body carries the id from PFManager.playFabId and Constants.version. The popup's
            // own version text shows appData.version instead.
            string body = "id: " + PFManager.playFabId + " | version: " + Constants.version + "\n";

            // Subject and body are escaped separately, so characters such as & or ? inside them
            // cannot break the mailto query.
            Application.OpenURL("mailto:" + Constants.CONTACT_MAIL + "?subject=" + ClearUrl(Constants.CONTACT_SUBJECT) + "&body=" + ClearUrl(body));
            Debug.Log("mailto:" + Constants.CONTACT_MAIL + "?subject=" + ClearUrl(Constants.CONTACT_SUBJECT) + "&body=" + ClearUrl(body));
        }

        private string ClearUrl(string url)
        {
            return WWW.EscapeURL(url).Replace("+", "%20");
        }
    }
}
