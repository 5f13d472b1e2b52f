/*
 * Runs the theme selection popup. Initialize fills its content container once, with one ThemeView
 * for each entry of appData.allThemes followed by a single ComingSoonView, and then applies the
 * current theme to the popup frame. Open and Close use the same 0.25-second curtain-fade and
 * panel-scale transition as the other popups, driven by AdvanceTime each frame. The close button
 * also plays the back sound.
 */
using datas;
using UnityEngine;
using UnityEngine.UI;

namespace views.ui
{
    public class ThemeSelectionPopup : Popup
    {
        public static float TRANSITION_DURATION = 0.25f;

        public ThemeSelectionReferences references;
        public GameObject view;

        public bool isOpening;
        public bool isClosing;
        /// <summary>
        /// Countdown for the running transition; Open and Close reset it to TRANSITION_DURATION.
        /// </summary>
        public float transitionTimer;

        public override void Initialize(AppController appController, AppData appData)
        {
            this.appController = appController;
            this.appData = appData;

            view = global::references.References.instance.themePopup;
            references = view.GetComponent<ThemeSelectionReferences>();

            references.closeButton.onClick.AddListener(CloseClickedHandler);
            references.cheatButton.onClick.AddListener(CheatClickedHandler);

            view.SetActive(false);

            appData.themeChangedEvent.AddListener(ThemeChangedHandler);
            // Entries are added in allThemes order and the coming-soon entry goes last, which sets
            // their sibling order under content. Nothing here rebuilds the list later.
            AddThemes();
            AddComingSoon();
            ThemeChangedHandler();
        }

        public override void Open()
        {
            isClosing = false;
            isOpening = true;
            // Resetting the timer means reopening during a close restarts the full transition from
            // the hidden state.
            transitionTimer = TRANSITION_DURATION;

            references.blackCurtainGroup.alpha = 0;
            references.backgroundGroup.alpha = 0;
            references.backgroundGroup.transform.localScale = Vector3.zero;

            view.SetActive(true);
        }

        public override void Close()
        {
            isOpening = false;
            isClosing = true;
            transitionTimer = TRANSITION_DURATION;

            references.blackCurtainGroup.alpha = 1;
            // Close begins from the fully shown state whatever point the opening had reached.
            references.backgroundGroup.alpha = 1;
            references.backgroundGroup.transform.localScale = Vector3.one;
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
                // With dt = 0.1 the timer falls to 0.15 and percent is 0.4. The last frame can
                // push percent above 1.
                float percent = 1 - (transitionTimer / TRANSITION_DURATION);
                float bgScale = global::references.References.instance.popupOpenBGScaleCurve.Evaluate(percent);
                float bgAlpha = global::references.References.instance.popupOpenBGAlphaCurve.Evaluate(percent);
                float curtainAlpha = global::references.References.instance.popupOpenCurtainAlphaCurve.Evaluate(percent);

                references.blackCurtainGroup.alpha = curtainAlpha;
                references.backgroundGroup.alpha = bgAlpha;
                references.backgroundGroup.transform.localScale = new Vector3(bgScale, bgScale, 1);
            }
            else if (isClosing)
            {
                transitionTimer -= dt;
                if (transitionTimer <= 0)
                {
                    isClosing = false;
                    // The view is switched off once the timer expires, but the curve values are
                    // still applied on this frame.
                    view.SetActive(false);
                }
                float percent = 1 - (transitionTimer / TRANSITION_DURATION);
                float bgScale = global::references.References.instance.popupCloseBGScaleCurve.Evaluate(percent);
                float bgAlpha = global::references.References.instance.popupCloseAlphaCurve.Evaluate(percent);

                references.blackCurtainGroup.alpha = bgAlpha;
                references.backgroundGroup.alpha = bgAlpha;
                references.backgroundGroup.transform.localScale = new Vector3(bgScale, bgScale, 1);
            }
        }

        public void CloseClickedHandler()
        {
            appController.ClosePopup(PopupType.THEME);
            SoundManager.PlaySFX(appData.theme.sounds.back, 0.5f);
        }

        /// <summary>
        /// Only the close button and the frame pieces are themed here.
        /// </summary>
        public void ThemeChangedHandler()
        {
            Theme theme = appData.theme;
            references.closeButton.image.sprite = theme.closePopup;

            references.bgBot.sprite = theme.popupBgBot;
            references.bgTop.sprite = theme.popupBgTop;
            references.bgMid.color = theme.popupBgColor;
        }

        public void RestoreClickedHandler()
        {
            IapManager.instance.RestorePurchases();
        }

        /// <summary>
        /// Each ThemeView wraps one Theme and builds its own view in Initialize. That view is then
        /// attached under content.
        /// </summary>
        public void AddThemes()
        {
            for(int i = 0, l = appData.allThemes.Count; i < l; i++)
            {
                ThemeView tv = new ThemeView(appData.allThemes[i]);
                tv.Initialize(appController, appData);

                // With worldPositionStays set to false, the view keeps its local position,
                // rotation and scale relative to the new parent instead of preserving its world
                // transform.
                tv.view.transform.SetParent(references.content.transform, false);
            }
        }

        public void AddComingSoon()
        {
            ComingSoonView comingSoonView = new ComingSoonView();
            comingSoonView.Initialize(appController, appData);

            // Attached after all theme entries, so it comes last among the children of content.
            comingSoonView.view.transform.SetParent(references.content.transform, false);
        }

        public void CheatClickedHandler()
        {
        }
    }
}
