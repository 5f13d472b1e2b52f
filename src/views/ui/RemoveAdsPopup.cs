/*
 * Runs the remove-ads offer popup with the shared open and close transition. Open and Close arm a
 * 0.25-second timer, which AdvanceTime, called each frame, turns into a curtain fade and a panel
 * scale using curves on the References singleton. The displayed price comes from
 * IapManager.prices. It is written whenever IapManager raises its initialized event and again on
 * every Open. Buying hands over to the purchasing popup and starts the store purchase through
 * IapManager.
 */
using datas;
using UnityEngine;
using UnityEngine.UI;

namespace views.ui
{
    public class RemoveAdsPopup : Popup
    {
        public static float TRANSITION_DURATION = 0.25f;

        public RemoveAdsReferences references;
        public GameObject view;

        public bool isOpening;
        public bool isClosing;
        /// <summary>
        /// Time left in the current transition; it can dip below zero on the last frame.
        /// </summary>
        public float transitionTimer;

        public override void Initialize(AppController appController, AppData appData)
        {
            this.appController = appController;
            this.appData = appData;

            view = global::references.References.instance.removeAdsPopup;
            references = view.GetComponent<RemoveAdsReferences>();

            // Hidden until Open is called.
            view.SetActive(false);

            references.closeButton.onClick.AddListener(CloseClickedHandler);
            references.buyNowButton.onClick.AddListener(BuyNowClickedHandler);

            appData.themeChangedEvent.AddListener(ThemeChangedHandler);
            ThemeChangedHandler();

            // Subscribed so that a price arriving after the popup was built still reaches the cost
            // text.
            IapManager.instance.initializedEvent.AddListener(IapInitializedHandler);
        }

        public override void Open()
        {
            isClosing = false;
            isOpening = true;
            transitionTimer = TRANSITION_DURATION;

            references.blackCurtainGroup.alpha = 0;
            references.backgroundGroup.alpha = 0;
            // Zero alpha and zero scale keep the panel invisible until AdvanceTime first samples
            // the curves.
            references.backgroundGroup.transform.localScale = Vector3.zero;

            view.SetActive(true);

            // Rereads the price on every open, which also covers an initialized event that fired
            // before Initialize subscribed.
            IapInitializedHandler();
        }

        public override void Close()
        {
            isOpening = false;
            isClosing = true;
            transitionTimer = TRANSITION_DURATION;

            references.blackCurtainGroup.alpha = 1;
            references.backgroundGroup.alpha = 1;
            // Closing always starts from fully shown, even if the opening transition had not
            // finished.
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
                // With dt = 0.2 the timer drops to 0.05 and percent becomes 1 - 0.05/0.25 = 0.8.
                // An overshoot past zero gives a value above 1.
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
                    // Deactivated on the frame the timer expires, after which the final curve
                    // values are still written.
                    view.SetActive(false);
                }
                float percent = 1 - (transitionTimer / TRANSITION_DURATION);
                float bgScale = global::references.References.instance.popupCloseBGScaleCurve.Evaluate(percent);
                float bgAlpha = global::references.References.instance.popupCloseAlphaCurve.Evaluate(percent);

                // The close alpha curve drives both the curtain and the panel.
                references.blackCurtainGroup.alpha = bgAlpha;
                references.backgroundGroup.alpha = bgAlpha;
                references.backgroundGroup.transform.localScale = new Vector3(bgScale, bgScale, 1);
            }
        }

        public void ThemeChangedHandler()
        {
            Theme theme = appData.theme;
            references.closeButton.image.sprite = theme.closePopup;

            references.bgBot.sprite = theme.popupBgBot;
            references.bgTop.sprite = theme.popupBgTop;
            references.bgMid.color = theme.popupBgColor;
            references.title.color = theme.removeAdsTitleColor;
            references.description.color = theme.removeAdsDescriptionColor;
            references.buyNowButton.image.sprite = theme.buyNowSprite;
            references.cost.color = theme.removeAdCostColor;
        }

        public void CloseClickedHandler()
        {
            appController.ClosePopup(PopupType.REMOVE_ADS);
            SoundManager.PlaySFX(appData.theme.sounds.back, 0.5f);
        }

        /// <summary>
        /// The purchasing popup opens before this one closes and before the purchase request is
        /// sent, so its loading icon is active while the store works.
        /// </summary>
        public void BuyNowClickedHandler()
        {
            appController.OpenPopup(PopupType.PURCHASING);
            appController.ClosePopup(PopupType.REMOVE_ADS);
            IapManager.instance.BuyProductID(IapManager.REMOVE_AD_ID);
        }

        public void IapInitializedHandler()
        {
            // Looks up the display price with the same REMOVE_AD_ID that BuyNowClickedHandler
            // passes to the purchase.
            references.cost.text = IapManager.prices[IapManager.REMOVE_AD_ID];
        }
    }
}
