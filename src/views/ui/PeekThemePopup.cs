/*
 * Shows a theme preview overlay with no transition. Open and Close switch the scene object on or
 * off directly, and AdvanceTime does nothing. Tapping the background closes it and asks
 * AppController to return to the previous theme. A theme change only recolours the ribbon.
 */
using datas;
using UnityEngine;
using UnityEngine.UI;

namespace views.ui
{
    public class PeekThemePopup : Popup
    {
        public PeekThemeReferences references;
        public GameObject view;

        public override void Initialize(AppController appController, AppData appData)
        {
            this.appController = appController;
            this.appData = appData;

            view = global::references.References.instance.peekThemePopup;
            references = view.GetComponent<PeekThemeReferences>();

            references.background.onClick.AddListener(BackgroundClickedHandler);

            view.SetActive(false);

            appData.themeChangedEvent.AddListener(ThemeChangedHandler);
            // Applied once by hand so the ribbon starts in the current colour.
            ThemeChangedHandler();
        }

        public override void Open()
        {
            view.SetActive(true);
        }

        public override void Close()
        {
            view.SetActive(false);
        }

        public override void AdvanceTime(float dt)
        {
        }

        public void ThemeChangedHandler()
        {
            Theme theme = appData.theme;
            references.ribbon.color = theme.ribbonColor;
        }

        /// <summary>
        /// The popup is closed before ReturnToOldTheme is called.
        /// </summary>
        public void BackgroundClickedHandler()
        {
            appController.ClosePopup(PopupType.PEEK_THEME);
            appController.ReturnToOldTheme();
        }
    }
}
