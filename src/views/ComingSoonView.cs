using UnityEngine;

namespace views {
/// <summary>
/// The last entry of the theme list, drawn in the colours of the theme in use.
/// </summary>
public class ComingSoonView {

	public datas.AppData appData;
	public GameObject view;
	public ComingSoonReferences references;

	#region Methods
	public void Initialize(AppController appController, datas.AppData appData) {
		this.appData = appData;

		view = GameObject.Instantiate(global::references.References.instance.comingSoonPrefab);
		references = view.GetComponent<ComingSoonReferences>();

		appData.themeChangedEvent.AddListener(ThemeChangedHandler);
		ThemeChangedHandler();
	}

	public void ThemeChangedHandler() {
		references.background.sprite = appData.theme.themeViewBackground;
		references.comingSoonText.color = appData.theme.themeSelectionOrTextColor;
	}
	#endregion
}

}
