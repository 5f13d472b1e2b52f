using UnityEngine;

namespace views {
/// <summary>
/// One entry of the theme list, drawn from its own Theme. An unlocked theme can be used (usedImage
/// marks the one in use); a locked one shows its prices, to buy with coins or through its store
/// product. A tap on the entry previews the theme.
/// </summary>
public class ThemeView {

	#region Data
	public ThemeType type;
	public Theme theme;
	/// <summary>
	/// Null for a theme with no store product; its entry then has no money price.
	/// </summary>
	public string productID;
	public AppController appController;
	public datas.AppData appData;
	#endregion

	#region Views
	public GameObject view;
	public ThemeReferences references;
	#endregion

	#region Constructors
	public ThemeView(ThemeType type) {
		this.type = type;
	}
	#endregion

	#region Methods
	public void Initialize(AppController appController, datas.AppData appData) {
		this.appController = appController;
		this.appData = appData;
		theme = appController.GetThemeFrom(global::references.References.instance.themes, type);
		productID = IapManager.GetProductIDForTheme(type);

		view = GameObject.Instantiate(global::references.References.instance.themePrefab);
		references = view.GetComponent<ThemeReferences>();

		references.background.sprite = theme.themeViewBackground;
		references.themeIcon.sprite = theme.themeIcon;
		references.orText.color = theme.themeSelectionOrTextColor;
		references.coinsText.text = theme.coinCost.ToString();
		references.moneyText.text = theme.moneyCost;
		references.buyWithMoney.gameObject.SetActive(productID != null);
		references.orText.gameObject.SetActive(productID != null);

		references.useButton.onClick.AddListener(UseClickedHandler);
		references.buyWithCoins.onClick.AddListener(BuyWithCoinsClickedHandler);
		references.buyWithMoney.onClick.AddListener(BuyWithMoneyClickedHandler);
		references.wholeButton.onClick.AddListener(WholeClickedHandler);

		appData.themeChangedEvent.AddListener(Refresh);
		appData.themeUnlockedEvent.AddListener(Refresh);
		appData.coinsChangedEvent.AddListener(Refresh);
		Refresh();
	}

	public void Refresh() {
		bool unlocked = appController.IsThemeUnlocked(type);
		bool used = appData.themeType == type;

		references.buyGroup.SetActive(!unlocked);
		references.useButton.gameObject.SetActive(unlocked && !used);
		references.usedImage.gameObject.SetActive(unlocked && used);
		references.coinsText.color = appController.HasCoins(theme.coinCost) ? theme.themeSelectionOrTextColor : theme.notEnoughCoinsColor;
	}

	public void UseClickedHandler() {
		appController.ChooseTheme(type);
	}

	/// <summary>
	/// With too few coins nothing happens.
	/// </summary>
	public void BuyWithCoinsClickedHandler() {
		if (!appController.HasCoins(theme.coinCost))
			return;

		appController.ReduceCoins(theme.coinCost);
		appController.UnlockTheme(type, true);
	}

	public void BuyWithMoneyClickedHandler() {
		IapManager.instance.BuyProductID(productID);
	}

	/// <summary>
	/// The preview's own popup returns to the theme in use and reopens the list.
	/// </summary>
	public void WholeClickedHandler() {
		appController.ClosePopup(datas.PopupType.THEME);
		appController.PeekIntoTheme(type);
	}
	#endregion
}

}
