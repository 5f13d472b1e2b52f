using System;
using System.IO;
using datas;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh engine and save folder for each test; the game is started through the
/// scene stand-in and AppMain and driven with the example host's commands.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected string saveDir;

	protected GameTest()
	{
		Engine.Reset();
		Constants.isRecording = false;
		saveDir = Path.Combine(Path.GetTempPath(), "puzzle-tests", Guid.NewGuid().ToString("N"));
		Application.persistentDataPath = saveDir;
		UnityEngine.Random.InitState(1);
	}

	public void Dispose()
	{
		Engine.Reset();
		if (Directory.Exists(saveDir))
		{
			Directory.Delete(saveDir, true);
		}
	}

	protected AppData appData { get { return Program.main.appData; } }
	protected AppController appController { get { return Program.main.appController; } }
	protected views.AppView appView { get { return Program.main.appView; } }
	protected GameData game { get { return appData.activeGameData; } }

	/// <summary>
	/// Starts the game; with finished tutorials it opens on the main menu.
	/// </summary>
	protected void Start(bool tutorialsFinished = true, bool editor = false)
	{
		if (tutorialsFinished)
		{
			AppData saved = new AppData();
			saved.tutorialsFinished = true;
			saved.tutorialsCompleted = Constants.NUM_TUTORIALS - 1;
			Directory.CreateDirectory(saveDir);
			SaveLoadManager.Save(saved, false);
		}
		Program.Start(editor);
	}

	/// <summary>
	/// Restarts the game on the same save, as quitting and starting anew does.
	/// </summary>
	protected void Restart()
	{
		Engine.Quit();
		Engine.Reset();
		Program.Start(false);
	}

	/// <summary>
	/// A game from the main menu's play button, after its delay: a new one, or the saved one.
	/// </summary>
	protected void Play(string button = "playButton")
	{
		Do("tap " + button);
		Wait(1);
	}

	protected void Do(string line)
	{
		Program.Do(line);
	}

	protected void Wait(float seconds)
	{
		Program.Do("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// Drags the piece of holder index onto the board with its left block over column, and lets go.
	/// </summary>
	protected void Drop(int holder, int column)
	{
		Wait(0.1f);
		PieceData piece = game.GetPieceWithContainerID(holder);
		Vector2 from = game.pieceHolderPositions[holder];
		float offset = (piece.w - 1) * (Constants.GRID_SIZE + Constants.CELL_SPACE_BETWEEN) * 0.5f;
		Do(FormattableString.Invariant($"press {from.x} {from.y}"));
		Do(FormattableString.Invariant($"move {game.GetCellPosition(column, 0).x + offset} {from.y + 200}"));
		Do("release");
	}
}
