/*
 * Shows a purchasing popup with a spinning loading icon. Open and Close switch the view on or off
 * at once and set isOpen. While isOpen is set, AdvanceTime steps the icon's rotation. Its theme
 * handler is subscribed but changes nothing.
 */
using datas;
using UnityEngine;
using UnityEngine.UI;

namespace views.ui
{
    public class PurchasePopup : Popup
    {
        public PurchaseReferences references;
        public GameObject view;

        public bool isOpen;
        public float rotation;
        /// <summary>
        /// Counts AdvanceTime calls. The icon turns 30 degrees on every third call, so its speed
        /// follows the number of calls rather than dt: 36 calls make a full 360-degree turn.
        /// rotation keeps growing and is not reset between opens.
        /// </summary>
        public int rotationCounter;

        public override void Initialize(AppController appController, AppData appData)
        {
            this.appController = appController;
            this.appData = appData;

            view = global::references.References.instance.purchasePopup;
            references = view.GetComponent<PurchaseReferences>();

            view.SetActive(false);

            appData.themeChangedEvent.AddListener(ThemeChangedHandler);
            ThemeChangedHandler();
        }

        public override void Open()
        {
            isOpen = true;
            view.SetActive(true);
        }

        public override void Close()
        {
            isOpen = false;
            view.SetActive(false);
        }

        public override void AdvanceTime(float dt)
        {
            if(isOpen)
            {
                rotationCounter++;
                if(rotationCounter >= 3)
                {
                    rotation += 30;
                    rotationCounter = 0;
                    references.loadingIcon.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, rotation));
                }
            }
        }

        public void ThemeChangedHandler()
        {
        }
    }
}
