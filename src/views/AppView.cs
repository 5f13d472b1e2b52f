/*
 * Builds the UI screens and popups, then mirrors app data into them by listening to its events.
 * Create constructs them, fetching each popup's data from the controller, subscribes handlers for
 * game start, continue, completion and close, screen changes, popup open and close and theme
 * changes, and applies the current theme; Remove unsubscribes the same handlers. A screen change
 * closes the active screen and opens the one named by appData.currentScreen, popup events are
 * matched to views through their data, and AdvanceTime forwards each frame's delta to the game
 * view, particles, three screens and every registered popup.
 */
using UnityEngine;
using System.Collections.Generic;
using views.ui;

namespace views {
public class AppView : View {

	public datas.AppData appData;
	public AppController appController;

	public GameView gameView;

	#region UI Screens
	public GameScreen activeScreen;
	public MainMenuScreen mainMenuScreen;
	public GameHudScreen gameHudScreen;
	public EndScreen endScreen;
	public EditorScreen editorScreen;
	#endregion

	#region UI Popups
	public PausePopup pausePopup;
	public OptionsPopup optionsPopup;
	public ThemeSelectionPopup themePopup;
	public PurchasePopup purchasePopup;
	public RemoveAdsPopup removeAdsPopup;
	public PeekThemePopup peekThemePopup;
	public List<Popup> popups;
	#endregion

	public SpriteRenderer backgroundRenderer;

	public ParticleViewManager particleViewManager;
	public SpriteRenderer bgBottomRenderer;

	#region Constructors
	/// <summary>
	/// Screens and popups are built later in Create; here the game view and particle manager are
	/// made, with the particle manager's data set before its Create call, after which its view is
	/// renamed.
	/// </summary>
	public AppView(datas.AppData appData, AppController appController) {
		this.appData = appData;
		this.appController = appController;

		gameView = new GameView();
		gameView.gameController = appController.gameController;

		popups = new List<Popup>();

		particleViewManager = new ParticleViewManager();

		particleViewManager.SetData(appData.particleManagerData);
		particleViewManager.Create();

		particleViewManager.view.transform.name = "UIParticles";
	}
	#endregion

	#region Methods
	/// <summary>
	/// Closes the current screen, maps the type to a screen built in Create and opens it; any
	/// unlisted type, NONE included, throws NotImplementedException, which is why
	/// ScreenChangedListener filters NONE out first.
	/// </summary>
	private void OpenScreen(views.ui.ScreenType type) {
		CloseActiveScreen();

		switch(type) {
			case ui.ScreenType.MAIN_MENU:
				activeScreen = mainMenuScreen;
				break;
			case ui.ScreenType.GAME_HUD:
				activeScreen = gameHudScreen;
				// Entering the HUD rebinds the game view to the current active game data.
				gameView.SetGame(appData, appData.activeGameData, appController.gameController);
				break;
			case ui.ScreenType.EDITOR:
				// Requires appData.editorEnabled at Create time, since editorScreen is only built
				// then.
				activeScreen = editorScreen;
				break;
			case ui.ScreenType.END_SCREEN:
				activeScreen = endScreen;
				break;
			default:
				throw new System.NotImplementedException();
		}

		activeScreen.Open();

	}

	/// <summary>
	/// Does nothing when no screen is active, and clears the field after closing so a repeated call
	/// will not close the same screen twice.
	/// </summary>
	private void CloseActiveScreen() {
		if (activeScreen == null)
			return;

		activeScreen.Close();
		activeScreen = null;
	}

	/// <summary>
	/// Order matters: screens, popups and the background renderers must exist before the handlers
	/// are subscribed and ThemeChangedHandler runs, since those handlers use them directly.
	/// </summary>
	public override void Create() {
		mainMenuScreen = new ui.MainMenuScreen();
		mainMenuScreen.Initialize(appController, appData);

		gameHudScreen = new ui.GameHudScreen();
		gameHudScreen.Initialize(appController, appData);

		endScreen = new ui.EndScreen();
		endScreen.Initialize(appController, appData);

		if (appData.editorEnabled) {
			editorScreen = new ui.EditorScreen();
			editorScreen.Initialize(appController, appData);
		}

		backgroundRenderer = references.References.instance.background.GetComponent<SpriteRenderer>();
		bgBottomRenderer = references.References.instance.bgBottom.GetComponent<SpriteRenderer>();

		pausePopup = new ui.PausePopup();
		// Each popup holds the controller's data object for its type; GetPopupView later finds
		// popups by comparing against these same objects.
		pausePopup.popupData = appController.GetPopupData(datas.PopupType.PAUSE);
		pausePopup.Initialize(appController, appData);

		optionsPopup = new OptionsPopup();
		optionsPopup.popupData = appController.GetPopupData(datas.PopupType.OPTIONS);
		optionsPopup.Initialize(appController, appData);

		themePopup = new ThemeSelectionPopup();
		themePopup.popupData = appController.GetPopupData(datas.PopupType.THEME);
		themePopup.Initialize(appController, appData);

		purchasePopup = new PurchasePopup();
		purchasePopup.popupData = appController.GetPopupData(datas.PopupType.PURCHASING);
		purchasePopup.Initialize(appController, appData);

		removeAdsPopup = new RemoveAdsPopup();
		removeAdsPopup.popupData = appController.GetPopupData(datas.PopupType.REMOVE_ADS);
		removeAdsPopup.Initialize(appController, appData);

		peekThemePopup = new PeekThemePopup();
		peekThemePopup.popupData = appController.GetPopupData(datas.PopupType.PEEK_THEME);
		peekThemePopup.Initialize(appController, appData);

		// Only popups added here are ticked by AdvanceTime and found by GetPopupView.
		popups.Add(pausePopup);
		popups.Add(optionsPopup);
		popups.Add(themePopup);
		popups.Add(peekThemePopup);
		popups.Add(purchasePopup);
		popups.Add(removeAdsPopup);

		appData.gameStartedEvent.AddListener(GameStartedHandler);
		appData.gameClosedEvent.AddListener(GameClosedHandler);
		appData.gameContinuedEvent.AddListener(GameContinuedHandler);
		appData.gameCompletedEvent.AddListener(GameCompletedHandler);
		appData.screenChangedEvent.AddListener(ScreenChangedListener);

		appData.popupOpenedEvent.AddListener(PopupOpenedHandler);
		appData.popupClosedEvent.AddListener(PopupClosedHandler);

		appData.themeChangedEvent.AddListener(ThemeChangedHandler);

		// Applies the theme once now, since subscribing the listener does not replay the current
		// theme.
		ThemeChangedHandler();
	}

	/// <summary>
	/// Unsubscribes exactly the handlers Create added; screens, popups and the game view are left
	/// as they are.
	/// </summary>
	public override void Remove() {
		appData.gameStartedEvent.RemoveListener(GameStartedHandler);
		appData.gameClosedEvent.RemoveListener(GameClosedHandler);
		appData.gameContinuedEvent.RemoveListener(GameContinuedHandler);
		appData.gameCompletedEvent.RemoveListener(GameCompletedHandler);
		appData.screenChangedEvent.RemoveListener(ScreenChangedListener);

		appData.popupOpenedEvent.RemoveListener(PopupOpenedHandler);
		appData.popupClosedEvent.RemoveListener(PopupClosedHandler);

		appData.themeChangedEvent.RemoveListener(ThemeChangedHandler);
	}

	public override void AdvanceTime(float dt) {

		gameView.AdvanceTime(dt);
		particleViewManager.AdvanceTime(dt);

		mainMenuScreen.AdvanceTime(dt);
		gameHudScreen.AdvanceTime(dt);
		endScreen.AdvanceTime(dt);

		// The count is read once, so a popup added during the loop is not ticked this frame.
		for (int i = 0, n = popups.Count; i < n; i++)
			popups[i].AdvanceTime(dt);
	}

	/// <summary>
	/// Binds the HUD and game view to the newly active game data before building the game view.
	/// </summary>
	private void GameStartedHandler() {
		gameHudScreen.SetGame(appData.activeGameData);
		gameView.SetGame(appData, appData.activeGameData, appController.gameController);

		gameView.Create();
	}

	/// <summary>
	/// Continuing rebinds exactly as starting does, rebuilding the game view from the current
	/// active game data.
	/// </summary>
	private void GameContinuedHandler() {
		gameHudScreen.SetGame(appData.activeGameData);
		gameView.SetGame(appData, appData.activeGameData, appController.gameController);

		gameView.Create();
	}

	/// <summary>
	/// Clears the HUD's game and removes the game view; closing a game does the same.
	/// </summary>
	private void GameCompletedHandler() {
		gameHudScreen.SetGame(null);
		gameView.Remove();
	}

	private void GameClosedHandler() {
		gameHudScreen.SetGame(null);
		gameView.Remove();
	}

	/// <summary>
	/// Closes the current screen first, so NONE leaves none open; for any other value OpenScreen's
	/// own close call finds nothing active and returns at once.
	/// </summary>
	public void ScreenChangedListener() {
		CloseActiveScreen();

		if (appData.currentScreen == ScreenType.NONE)
			return;	

		OpenScreen(appData.currentScreen);
	}

	/// <summary>
	/// GetPopupView returns null for data that was not registered in Create.
	/// </summary>
	public void PopupOpenedHandler(datas.PopupData popupData) {
		var popupView = GetPopupView(popupData);
		popupView.Open();
	}

	public void PopupClosedHandler(datas.PopupData popupData) {
		var popupView = GetPopupView(popupData);
		popupView.Close();
	}

	/// <summary>
	/// Linear search returning the first popup whose popupData == the argument, or null when none
	/// matches.
	/// </summary>
	public Popup GetPopupView(datas.PopupData popupData) {
		foreach(var popup in popups) {
			if (popup.popupData == popupData)
				return popup;
		}

		return null;
	}

	/// <summary>
	/// Swaps in the theme's background sprite, shows the bottom background only when the theme
	/// supplies a sprite for it, and activates the background object.
	/// </summary>
	public void ThemeChangedHandler() {
		backgroundRenderer.sprite = appData.theme.gameBackground;

		if (appData.theme.bgBottom != null) {
			bgBottomRenderer.gameObject.SetActive(true);
			bgBottomRenderer.sprite = appData.theme.bgBottom;
		} else {
			bgBottomRenderer.gameObject.SetActive(false);
		}

		references.References.instance.background.SetActive(true);
	}

	#endregion
}

}
