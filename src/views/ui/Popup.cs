/*
 * Base for every popup. Subclasses store appController and appData in Initialize, and Open, Close
 * and AdvanceTime drive showing, hiding and per-frame animation.
 */
using datas;

namespace views.ui
{
    public abstract class Popup
    {
        public PopupData popupData;
        public AppController appController;
        public AppData appData;

        public abstract void Close();
        public abstract void Initialize(AppController appController, AppData appData);
        public abstract void Open();
        public abstract void AdvanceTime(float dt);
    }
}
