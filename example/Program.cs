// A short example host that runs the game from typed commands: it builds the scene through the scene
// stand-in, runs frames of 1/60 s and reads one command a line from standard input (see Usage).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using datas;

/// <summary>
/// The host: arguments --editor, --save DIR (or GAME_SAVE_DIR), --seed N.
/// </summary>
public static class Program
{
	/// <summary>
	/// One frame lasts 1/60 s, so "wait 0.5" runs RoundToInt(0.5 / DT) = 30 frames, and Start's 30
	/// frames cover half a second.
	/// </summary>
	const float DT = 1f / 60f;
	const string Usage = "commands: tap NAME [INDEX] | press X Y | move X Y | release | slider NAME VALUE | toggle NAME | wait SECONDS | show | quit";
	public static AppMain main;
	/// <summary>
	/// Kept between commands, so release reports the screen point of the last press or move as no
	/// longer held.
	/// </summary>
	static Vector3 pointer;

	public static void Main(string[] args)
	{
		// With the invariant culture, float.Parse and int.Parse read "0.5" with a dot, and printed
		// numbers use dots, whatever the machine's locale.
		System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
		bool editor = false;
		// --save and --seed take the following argument and skip it with ++i.
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--editor") editor = true;
			else if (args[i] == "--save") Application.persistentDataPath = args[++i];
			else if (args[i] == "--seed") UnityEngine.Random.InitState(int.Parse(args[++i]));
		}
		Start(editor);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			// Each command is echoed before its own output, so the printed lines can be matched to
			// their commands.
			Console.WriteLine("> " + line.Trim());
			if (w[0] == "quit") break;
			// A missing argument throws IndexOutOfRangeException and a bad number throws
			// FormatException. Both print Usage, and the loop goes on. Any other exception is not
			// caught.
			try { Command(w); }
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) { Console.WriteLine(Usage); }
		}
		Engine.Quit();
	}

	/// <summary>
	/// Builds the scene and runs the first frames, which start the game.
	/// </summary>
	public static void Start(bool editor)
	{
		// The scene must exist before any command, since commands use Camera.main, the References
		// and main.
		main = GameScene.Load(editor);
		Run(30);
	}

	/// <summary>
	/// Runs one command line as the host reads it (the tests type theirs through here).
	/// </summary>
	public static void Do(string line)
	{
		// No exception is caught here, so a malformed line throws to the caller instead of
		// printing Usage.
		Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
	}

	public static void Run(int frames)
	{
		for (int i = 0; i < frames; i++) Engine.Step(DT);
	}

	static void Command(string[] w)
	{
		// Commands that act on the scene break out to the 30 frames at the end. wait, show and
		// unknown words return without them.
		switch (w[0])
		{
			case "tap":
				// Only interactable buttons count. With no index given, -1 is passed, so a name
				// that is unique is enough.
				Button button = Find<Button>(w[1], w.Length > 2 ? int.Parse(w[2]) : -1, b => b.interactable);
				if (button != null) button.onClick.Invoke();
				break;
			case "press": case "move": case "release":
				// X and Y are world coordinates at z 0, turned into a screen point through the
				// main camera.
				if (w[0] != "release") pointer = Camera.main.WorldToScreenPoint(new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0));
				Input.SetPointer(pointer, w[0] != "release");
				break;
			case "slider":
				Slider slider = Find<Slider>(w[1], -1, s => true);
				if (slider != null) slider.value = float.Parse(w[2]);
				break;
			case "toggle":
				Toggle toggle = Find<Toggle>(w[1], -1, t => true);
				if (toggle != null) toggle.isOn = !toggle.isOn;
				break;
			case "wait":
				// Seconds are rounded to whole frames: 1 s gives 60 frames, and 0.01 s gives 0.6,
				// which rounds to 1.
				Run(Mathf.RoundToInt(float.Parse(w[1]) / DT));
				return;
			case "show":
				Show();
				return;
			default:
				Console.WriteLine(Usage);
				return;
		}
		// Lets the scene react for half a second before the next command.
		Run(30);
	}

	/// <summary>
	/// The active component named name (the index-th among several); lists the candidates otherwise.
	/// </summary>
	static T Find<T>(string name, int index, Func<T, bool> usable) where T : Component
	{
		// The usable filter runs first, so the names listed on failure are only those of usable
		// components.
		T[] all = UnityEngine.Object.FindObjectsOfType<T>().Where(usable).ToArray();
		T[] found = all.Where(c => c.name == name).ToArray();
		// A unique match is returned for index -1 or 0. With two matches and no index, the method
		// falls through to the message.
		if (found.Length == 1 && index <= 0) return found[0];
		if (index >= 0 && index < found.Length) return found[index];
		Console.WriteLine(found.Length == 0 ? "no active " + typeof(T).Name + " named " + name + "; active: " + string.Join(", ", all.Select(c => c.name).Distinct())
			: found.Length + " named " + name + "; give an index 0.." + (found.Length - 1));
		return null;
	}

	static void Show()
	{
		AppData appData = main.appData;
		var refs = references.References.instance;
		// Each screen and popup type maps to its root object, so only the texts of what is open
		// get printed.
		var screens = new Dictionary<views.ui.ScreenType, GameObject> {
			{ views.ui.ScreenType.MAIN_MENU, refs.mainMenu }, { views.ui.ScreenType.GAME_HUD, refs.gameHud },
			{ views.ui.ScreenType.END_SCREEN, refs.endScreen }, { views.ui.ScreenType.EDITOR, LEReferences.instance.editorScreen } };
		var popups = new Dictionary<PopupType, GameObject> {
			{ PopupType.PAUSE, refs.pausePopup }, { PopupType.OPTIONS, refs.optionsPopup }, { PopupType.THEME, refs.themePopup },
			{ PopupType.PURCHASING, refs.purchasePopup }, { PopupType.REMOVE_ADS, refs.removeAdsPopup }, { PopupType.PEEK_THEME, refs.peekThemePopup } };
		Console.WriteLine("screen: " + appData.currentScreen + "  popups: " + string.Join(", ", appData.activePopups.Select(p => p.type)));
		var open = new List<GameObject>();
		if (screens.TryGetValue(appData.currentScreen, out GameObject screen)) open.Add(screen);
		// Popup types missing from the map are skipped rather than throwing.
		open.AddRange(appData.activePopups.Where(p => popups.ContainsKey(p.type)).Select(p => popups[p.type]));
		foreach (GameObject go in open) PrintTexts(go.transform);
		Console.WriteLine("coins: " + appData.coins + "  high score: " + appData.highScore + "  theme: " + appData.themeType);

		GameData game = appData.activeGameData;
		if (game == null || game.cellPositions == null) return;
		Console.WriteLine("game: " + game.state + "  score: " + game.score + "  pieces played: " + game.piecesPlayed + (game.isTutorial ? "  tutorial " + game.tutorialID : ""));
		// Row row - 1 is printed first. Each row ends with its world y, and the columns line gives
		// each world x, for use with press.
		for (int y = game.row - 1; y >= 0; y--)
		{
			string row = "";
			for (int x = 0; x < game.col; x++) row += Cell(game.GetBlock(x, y));
			Console.WriteLine("  " + row + "   row " + y + " y=" + game.GetCellPosition(0, y).y);
		}
		Console.WriteLine("  columns x: " + string.Join(" ", Enumerable.Range(0, game.col).Select(x => game.GetCellPosition(x, 0).x)));
		foreach (PieceData piece in game.pieces)
		{
			Console.WriteLine("piece in holder " + piece.containerId + ": " + piece.w + "x" + piece.h + " " + piece.pieceType
				+ " [" + string.Join(" ", piece.blocks.Where(b => b != null).Select(b => b.x + "," + b.y + "=" + Cell(b))) + "]"
				+ " at (" + piece.startPosition.x + ", " + piece.startPosition.y + ")"
				+ " holder (" + game.pieceHolderPositions[piece.containerId].x + ", " + game.pieceHolderPositions[piece.containerId].y + ")");
		}
	}

	static char Cell(BlockData block)
	{
		if (block == null) return '.';
		// The colour's enum value becomes a letter: 0 gives 'A', 1 gives 'B'. It is lower case
		// when a block is inside.
		char c = (char)('A' + (int)block.blockColor);
		return block.HasBlockInside() ? char.ToLower(c) : c;
	}

	static void PrintTexts(Transform t)
	{
		// An object switched off by its own flag hides its whole subtree, children included.
		if (!t.gameObject.activeSelf) return;
		Text text = t.GetComponent<Text>();
		if (text != null && !string.IsNullOrEmpty(text.text)) Console.WriteLine("  " + t.name + ": " + text.text);
		for (int i = 0; i < t.childCount; i++) PrintTexts(t.GetChild(i));
	}
}
