using UnityEngine;
using views.ui;

/// <summary>
/// The class the engine starts with the scene: it builds the data, the controller and the view,
/// opens the first screen and advances them every frame. Saves when the app pauses or quits.
/// </summary>
public class AppMain : MonoBehaviour {

	#region Fields
	/// <summary>
	/// Inspector flag: opens the level editor instead of the game.
	/// </summary>
	public bool editorEnabled;

	public datas.AppData appData;
	public AppController appController;
	public views.AppView appView;
	#endregion

	#region Unity lifecycle methods
	void Start() {
		SoundManager.Initialize();

		appData = SaveLoadManager.Load();
		appData.version = Constants.version;
		appData.editorEnabled = editorEnabled;

		appController = new AppController(appData);
		AdManager.Initialize();
		IapManager.Initialize(appController);

		// A new save has no theme of its own yet; the one in use becomes the player's.
		if (appData.unlockedThemes.Count == 0) {
			appController.UnlockTheme(appData.themeType);
		}

		appView = new views.AppView(appData, appController);
		appView.Create();

		SoundManager.PlayMusic(appData.theme.sounds.music);
		SoundManager.SetMute(appData.soundSettings.isSoundMuted, appData.soundSettings.isMusicMuted);

		appController.Initialize(null);

		if (editorEnabled) {
			appController.ChangeScreen(ScreenType.EDITOR);
		} else if (!appData.tutorialsFinished) {
			// StartNewGame opens the HUD itself.
			appController.StartTutorialGame(appData.tutorialsCompleted + 1);
		} else {
			appController.ChangeScreen(ScreenType.MAIN_MENU);
		}
	}

	void Update() {
		float dt = Time.deltaTime;
		SoundManager.AdvanceTime(dt);
		appController.AdvanceTime(dt);
		appView.AdvanceTime(dt);
	}

	void OnApplicationPause(bool paused) {
		if (paused) {
			Save();
		}
	}

	void OnApplicationQuit() {
		Save();
	}
	#endregion

	#region Methods
	/// <summary>
	/// A previewed theme is not the player's: the preview ends, as a tap on it ends it, before the save.
	/// Only a resting board is saved whole, so a game in the middle of a move or of its end first
	/// finishes it.
	/// </summary>
	void Save() {
		if (appController.IsPopupOpen(datas.PopupType.PEEK_THEME)) {
			appView.peekThemePopup.BackgroundClickedHandler();
		}
		appController.gameController.FinishMove();
		appController.SaveApp();
	}
	#endregion

}
