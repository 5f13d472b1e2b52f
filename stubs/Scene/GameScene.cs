// Stand-in for the game's Unity scene, which is not rebuilt: makes the objects that loading the
// scene would make (References with its screens, popups, prefabs, camera and themes, LEReferences
// for the level editor, the tutorial data) and the "Main" object carrying the start class.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using references;

/// <summary>
/// Builds the scene's objects; the engine fills every GameObject, component and curve field of the
/// references components, and only what has values is set here. AppMain starts on the first frame.
/// </summary>
public static class GameScene {

	#region Methods
	public static AppMain Load(bool editorEnabled = false) {
		References refs = new GameObject("References").AddComponent<References>();

		refs.cam.orthographic = true;
		refs.cam.orthographicSize = 960;
		refs.cam.gameObject.tag = "MainCamera";
		refs.ssCamera.orthographic = true;
		refs.ssCamera.orthographicSize = 960;
		refs.canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(Constants.REFERENCE_PLAYABLE_WIDTH, Constants.REFERENCE_HEIGHT);

		// Prefabs are only copied; under an inactive holder they get no frame and no tap.
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		AddPrefab<BlockReferences>(refs.blockPrefab, prefabs);
		AddPrefab<SpriteRenderer>(refs.piecePrefab, prefabs);
		AddPrefab<SpriteRenderer>(refs.particlePrefab, prefabs);
		AddPrefab<SpriteRenderer>(refs.handPrefab, prefabs);
		AddPrefab<FloatingScoreReferences>(refs.floatingScorePrefab, prefabs);
		AddPrefab<HighScoreReferences>(refs.highscoreItemPrefab, prefabs);
		ThemeReferences theme = AddPrefab<ThemeReferences>(refs.themePrefab, prefabs);
		// The prices sit in the buy group, which a bought theme hides.
		foreach (Component part in new Component[] { theme.buyWithMoney, theme.buyWithCoins, theme.moneyText, theme.coinsText, theme.orText }) {
			part.transform.SetParent(theme.buyGroup.transform, false);
		}
		AddPrefab<ComingSoonReferences>(refs.comingSoonPrefab, prefabs);
		AddPrefab<Animator>(refs.earnCoinsAnimPrefab, prefabs);

		GameHudReferences hud = refs.gameHud.AddComponent<GameHudReferences>();
		for (int i = 0; i < Constants.NUM_TUTORIALS; i++) {
			GameObject light = new GameObject("light" + i);
			light.AddComponent<Image>();
			light.transform.SetParent(hud.lightsObject.transform, false);
		}
		// The hint and the boost button show and hide with the objects that hold them.
		hud.tutorialText.transform.SetParent(hud.tutorialTextObject.transform, false);
		hud.startBoostButton.transform.SetParent(hud.startBoostObject.transform, false);
		refs.mainMenu.AddComponent<MainMenuReferences>();
		// The end screen's replay is drawn by ssCamera into this texture.
		EndScreenReferences end = refs.endScreen.AddComponent<EndScreenReferences>();
		end.renderTexture = new RenderTexture(540, 960, 24);
		end.shareText.text = "My best move";
		refs.pausePopup.AddComponent<PauseReferences>();
		refs.optionsPopup.AddComponent<OptionsReferences>();
		refs.themePopup.AddComponent<ThemeSelectionReferences>();
		refs.purchasePopup.AddComponent<PurchaseReferences>();
		refs.peekThemePopup.AddComponent<PeekThemeReferences>();
		refs.removeAdsPopup.AddComponent<RemoveAdsReferences>();
		refs.background.AddComponent<SpriteRenderer>();
		refs.bgBottom.AddComponent<SpriteRenderer>();

		EditorScreenReferences editor = new GameObject("LEReferences").AddComponent<LEReferences>().editorScreen.AddComponent<EditorScreenReferences>();
		AddPrefab<Button>(editor.blockPrefab, prefabs);
		AddChildImage(editor.blockPrefab);
		AddPrefab<Toggle>(editor.colorSelector, prefabs);
		editor.colorSelector.AddComponent<Image>();
		AddChildImage(editor.colorSelector);
		// Hidden until the editor screen opens it.
		editor.gameObject.SetActive(false);

		refs.themes = new Theme[] { MakeTheme(ThemeType.DARK, 0, 1f), MakeTheme(ThemeType.LIGHT, 100, 0.8f), MakeTheme(ThemeType.XMAS, 200, 0.6f) };

		refs.tutorials = new TextAsset[Constants.NUM_TUTORIALS];
		for (int i = 0; i < refs.tutorials.Length; i++) {
			refs.tutorials[i] = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Tutorials", "tutorial" + i + ".json")));
		}

		AppMain appMain = new GameObject("Main").AddComponent<AppMain>();
		appMain.editorEnabled = editorEnabled;
		return appMain;
	}

	static T AddPrefab<T>(GameObject prefab, GameObject holder) where T : Component {
		T component = prefab.AddComponent<T>();
		prefab.transform.SetParent(holder.transform, false);
		return component;
	}

	static void AddChildImage(GameObject parent) {
		GameObject child = new GameObject("inner");
		child.AddComponent<Image>();
		child.transform.SetParent(parent.transform, false);
	}

	/// <summary>
	/// A theme of blank sprites, silent clips and plain colours: text colours in one shade per theme,
	/// the block colours red, green, blue, yellow and magenta at that shade.
	/// </summary>
	static Theme MakeTheme(ThemeType type, int coinCost, float shade) {
		Theme theme = new Theme();
		theme.type = type;
		theme.coinCost = coinCost;
		theme.moneyCost = "$0.99";
		theme.startBoostPitchValue = 1.5f;
		theme.startBoostTimeDelay = 0.5f;
		foreach (FieldInfo field in typeof(Theme).GetFields()) {
			if (field.FieldType == typeof(Sprite)) {
				field.SetValue(theme, new Sprite(type + "." + field.Name));
			} else if (field.FieldType == typeof(Color)) {
				field.SetValue(theme, new Color(shade, shade, shade, 1));
			}
		}
		theme.notEnoughCoinsColor = new Color(shade, 0, 0, 1);
		theme.blockColors = new Color[] { new Color(shade, 0, 0, 1), new Color(0, shade, 0, 1), new Color(0, 0, shade, 1), new Color(shade, shade, 0, 1), new Color(shade, 0, shade, 1) };
		theme.blockSprites = new Sprite[(int)datas.BlockColor.COUNT];
		theme.childBlockSprites = new Sprite[(int)datas.BlockColor.COUNT];
		for (int i = 0; i < (int)datas.BlockColor.COUNT; i++) {
			theme.blockSprites[i] = new Sprite(type + ".block" + i);
			theme.childBlockSprites[i] = new Sprite(type + ".childBlock" + i);
		}

		theme.sounds = new SoundArchive();
		foreach (FieldInfo field in typeof(SoundArchive).GetFields()) {
			if (field.FieldType == typeof(AudioClip)) {
				field.SetValue(theme.sounds, Clip(type + "." + field.Name));
			}
		}
		theme.sounds.disappear = new AudioClip[] { Clip(type + ".disappear0"), Clip(type + ".disappear1"), Clip(type + ".disappear2") };
		return theme;
	}

	/// <summary>
	/// A silent clip of a tenth of a second.
	/// </summary>
	static AudioClip Clip(string name) {
		return AudioClip.Create(name, 4410, 1, 44100, false);
	}
	#endregion

}
