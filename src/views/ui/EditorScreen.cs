/*
 * Initialize builds both palettes and the three grids from the sliders. It hooks the board sliders
 * to a handler that rebuilds the board grid and the piece sliders to a handler that rebuilds only
 * the piece grids whose size changed. Palette toggles set selectedOuter and selectedInner, and
 * each cell button paints its cell with them. Play and Save both go through CreateGameData. It
 * reads the sliders again, so it relies on every grid having been rebuilt to the current slider
 * sizes. Open only reapplies the theme, because the views outlive Close.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using references;
using datas;

namespace views.ui
{
	/// <summary>
	/// Level editor: a board and two pieces painted cell by cell with an outer and an inner colour,
	/// played as a test game or saved as tutorial JSON. The cells keep their colours between opens.
	/// </summary>
	public class EditorScreen : GameScreen
	{
		public GameObject view;
		public EditorScreenReferences references;

		public List<EditorBlockView> boardCells;
		public List<EditorBlockView> p1Cells;
		public List<EditorBlockView> p2Cells;
		public List<EditorBlockView> palette;

		public BlockColor selectedOuter;
		public BlockColor selectedInner;

		public EditorScreen()
		{
		}

		public override void Initialize(AppController appController, AppData appData)
		{
			this.appController = appController;
			this.appData = appData;

			this.view = LEReferences.instance.editorScreen;
			this.references = this.view.GetComponent<EditorScreenReferences>();

			this.boardCells = new List<EditorBlockView>();
			this.p1Cells = new List<EditorBlockView>();
			this.p2Cells = new List<EditorBlockView>();
			this.palette = new List<EditorBlockView>();
			// These must be set before CreatePalette, which reads them to choose which toggle
			// starts on.
			this.selectedOuter = BlockColor.A;
			this.selectedInner = BlockColor.NONE;

			// The board takes 3 to 9 cells each way and starts at the AppData size. The pieces
			// take 1 to 3 and start at 2 by 2.
			this.SetupSlider(this.references.widthSlider, 3, 9, appData.columns);
			this.SetupSlider(this.references.heightSlider, 3, 9, appData.rows);
			this.SetupSlider(this.references.p1WidthSlider, 1, 3, 2);
			this.SetupSlider(this.references.p1HeightSlider, 1, 3, 2);
			this.SetupSlider(this.references.p2WidthSlider, 1, 3, 2);
			this.SetupSlider(this.references.p2HeightSlider, 1, 3, 2);

			this.references.widthSlider.onValueChanged.AddListener(BoardSizeChangedHandler);
			this.references.heightSlider.onValueChanged.AddListener(BoardSizeChangedHandler);
			this.references.p1WidthSlider.onValueChanged.AddListener(PieceSizeChangedHandler);
			this.references.p1HeightSlider.onValueChanged.AddListener(PieceSizeChangedHandler);
			this.references.p2WidthSlider.onValueChanged.AddListener(PieceSizeChangedHandler);
			this.references.p2HeightSlider.onValueChanged.AddListener(PieceSizeChangedHandler);

			this.references.playButton.onClick.AddListener(PlayClickedHandler);
			this.references.saveButton.onClick.AddListener(SaveClickedHandler);
			this.references.clearButton.onClick.AddListener(ClearClickedHandler);
			this.references.backButton.onClick.AddListener(BackClickedHandler);

			this.CreatePalette(this.references.colorsGroup, this.references.colorsToggleGroup, false);
			this.CreatePalette(this.references.innerColorsGroup, this.references.innerColorsToggleGroup, true);

			// The sliders got their values before any listener was added, so no handler has run
			// yet. Both are called here once to build the first grids. The argument is ignored
			// because the handlers read the sliders themselves.
			this.BoardSizeChangedHandler(0);
			this.PieceSizeChangedHandler(0);

			this.view.SetActive(false);
		}

		public override void Open()
		{
			// The cells are kept as they were; only the theme's colours are applied again.
			this.RefreshColors(this.palette);
			this.RefreshColors(this.boardCells);
			this.RefreshColors(this.p1Cells);
			this.RefreshColors(this.p2Cells);

			this.view.SetActive(true);
		}

		public override void Close()
		{
			this.view.SetActive(false);
		}

		public override void AdvanceTime(float dt)
		{
		}

		private void SetupSlider(Slider slider, int min, int max, int value)
		{
			slider.wholeNumbers = true;
			slider.minValue = min;
			slider.maxValue = max;
			slider.value = value;
		}

		/// <summary>
		/// One toggle a colour A to E plus NONE (colorA .. innerNONE); the outer palette shows the colour
		/// outside, the inner one inside.
		/// </summary>
		private void CreatePalette(VerticalLayoutGroup group, ToggleGroup toggleGroup, bool isInner)
		{
			BlockColor[] colors = { BlockColor.A, BlockColor.B, BlockColor.C, BlockColor.D, BlockColor.E, BlockColor.NONE };
			for (int i = 0; i < colors.Length; i++)
			{
				BlockColor color = colors[i];
				// Each item shows its colour on one side only: outer items put NONE inside, inner
				// items put NONE outside.
				EditorBlockView item = new EditorBlockView(this.appData.theme, isInner ? BlockColor.NONE : color, isInner ? color : BlockColor.NONE, this.references.colorSelector);
				item.Create();
				item.view.transform.SetParent(group.transform, false);
				item.view.name = (isInner ? "inner" : "color") + color;
				this.palette.Add(item);

				Toggle toggle = item.view.GetComponent<Toggle>();
				toggle.group = toggleGroup;
				// Set before the listener is added, so it does not trigger a selection. A starts
				// on in the outer palette and NONE in the inner one.
				toggle.isOn = color == (isInner ? this.selectedInner : this.selectedOuter);
				toggle.onValueChanged.AddListener(isOn =>
				{
					// Switching toggles in the group also turns the old one off; that false event
					// is ignored, so only the new colour is stored.
					if (!isOn)
						return;
					if (isInner)
						this.selectedInner = color;
					else
						this.selectedOuter = color;
				});
			}
		}

		/// <summary>
		/// Makes a w by h grid of cells (boardCell, p1Cell, p2Cell for the host), filled row by row from
		/// the top; a cell that was already at the same place keeps its colours.
		/// </summary>
		private void RebuildGrid(List<EditorBlockView> cells, GridLayoutGroup group, int w, int h)
		{
			// The old width comes from the group before it is changed, and the old height comes
			// from the cell count. On the first build the list is empty, so oldH is 0 and nothing
			// is copied.
			int oldW = group.constraintCount;
			int oldH = oldW > 0 ? cells.Count / oldW : 0;
			// The list is copied because the caller's list is cleared and refilled in place, while
			// the old views are still needed for their colours.
			List<EditorBlockView> oldCells = new List<EditorBlockView>(cells);
			cells.Clear();

			group.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
			group.constraintCount = w;

			for (int row = 0; row < h; row++)
			{
				for (int x = 0; x < w; x++)
				{
					EditorBlockView cell = new EditorBlockView(this.appData.theme, BlockColor.NONE, BlockColor.NONE, this.references.blockPrefab);
					cell.Create();
					cell.view.transform.SetParent(group.transform, false);
					cell.view.name = group.name.Replace("Group", "Cell");
					// cell is declared inside the loop, so each button's lambda paints its own
					// cell.
					cell.button.onClick.AddListener(() => this.Paint(cell));
					// Going from 3 by 2 to 4 by 3, for example, the cell at x 1, row 1 copies
					// oldCells[1 * 3 + 1] = oldCells[4]. Column 3 and row 2 stay blank. Colours
					// stay aligned to the top left.
					if (x < oldW && row < oldH)
					{
						EditorBlockView oldCell = oldCells[row * oldW + x];
						cell.SetColors(oldCell.outer, oldCell.inner);
					}
					cells.Add(cell);
				}
			}

			// The old views are removed only after their colours have been copied.
			for (int i = 0; i < oldCells.Count; i++)
			{
				oldCells[i].Remove();
			}
		}

		private void RefreshColors(List<EditorBlockView> views)
		{
			for (int i = 0; i < views.Count; i++)
			{
				views[i].theme = this.appData.theme;
				// Setting a cell's own colours again redraws it with the new theme.
				views[i].SetColors(views[i].outer, views[i].inner);
			}
		}

		private void Paint(EditorBlockView cell)
		{
			// A cell without an outer colour is empty, so it has no inner colour either.
			cell.SetColors(this.selectedOuter, this.selectedOuter == BlockColor.NONE ? BlockColor.NONE : this.selectedInner);
		}

		private void BoardSizeChangedHandler(float value)
		{
			int w = (int)this.references.widthSlider.value;
			int h = (int)this.references.heightSlider.value;
			this.references.widthText.text = w.ToString();
			this.references.heightText.text = h.ToString();
			this.RebuildGrid(this.boardCells, this.references.boardGroup, w, h);
		}

		private void PieceSizeChangedHandler(float value)
		{
			// Any piece slider updates both grids, and UpdatePieceGrid leaves an unchanged grid as
			// it is.
			this.UpdatePieceGrid(this.p1Cells, this.references.p1Group, this.references.p1WidthSlider, this.references.p1WidthText, this.references.p1HeightSlider, this.references.p1HeightText);
			this.UpdatePieceGrid(this.p2Cells, this.references.p2Group, this.references.p2WidthSlider, this.references.p2WidthText, this.references.p2HeightSlider, this.references.p2HeightText);
		}

		private void UpdatePieceGrid(List<EditorBlockView> cells, GridLayoutGroup group, Slider widthSlider, Text widthText, Slider heightSlider, Text heightText)
		{
			int w = (int)widthSlider.value;
			int h = (int)heightSlider.value;
			widthText.text = w.ToString();
			heightText.text = h.ToString();
			// The width is checked as well as the count, because 2 by 3 and 3 by 2 both have 6
			// cells but need a new layout.
			if (cells.Count != w * h || group.constraintCount != w)
			{
				this.RebuildGrid(cells, group, w, h);
			}
		}

		/// <summary>
		/// The editor shows its top row first, while row 0 of a game is the lowest, so cell i of a
		/// w by h grid is x = i % w, y = h - 1 - i / w. Empty cells give null.
		/// </summary>
		private BlockData CreateBlock(EditorBlockView cell, int i, int w, int h)
		{
			if (cell.outer == BlockColor.NONE)
				return null;

			BlockData block = new BlockData();
			// With w 3 and h 2, for example, i 4 is in the second shown row and becomes x 1, y 0,
			// the lowest game row.
			block.FirstTimeInitialize(i % w, h - 1 - i / w, cell.outer, cell.inner);
			return block;
		}

		private PieceData CreatePiece(List<EditorBlockView> cells, Slider widthSlider, Slider heightSlider, int containerId)
		{
			int w = (int)widthSlider.value;
			int h = (int)heightSlider.value;
			PieceData piece = new PieceData();
			piece.FirstTimeInitialize(w, h, PieceType.NONE);
			piece.containerId = containerId;
			for (int i = 0; i < cells.Count; i++)
			{
				BlockData block = this.CreateBlock(cells[i], i, w, h);
				if (block == null)
					continue;
				// Only piece blocks get a speed and the IN_PIECE state; board blocks keep their
				// defaults.
				block.speed = Constants.BLOCK_MOVE_SPEED;
				block.state = BlockState.IN_PIECE;
				piece.AddBlock(block);
			}
			return piece;
		}

		/// <summary>
		/// The painted board and the two pieces as a new game: 3 matches, 2 pieces, difficulty 0.
		/// </summary>
		public GameData CreateGameData()
		{
			int w = (int)this.references.widthSlider.value;
			int h = (int)this.references.heightSlider.value;
			GameData gameData = new GameData();
			gameData.FirstTimeInitialize(w, h, 0, 3, 2);
			for (int i = 0; i < this.boardCells.Count; i++)
			{
				BlockData block = this.CreateBlock(this.boardCells[i], i, w, h);
				if (block == null)
					continue;
				// A board block is placed at its cell's world position and stored at that cell's
				// id.
				block.position = gameData.GetCellPosition(block.x, block.y);
				gameData.blocks[gameData.GetBlockID(block.x, block.y)] = block;
			}
			// Container ids 0 and 1 put the pieces in the first and second holder.
			gameData.pieces.Add(this.CreatePiece(this.p1Cells, this.references.p1WidthSlider, this.references.p1HeightSlider, 0));
			gameData.pieces.Add(this.CreatePiece(this.p2Cells, this.references.p2WidthSlider, this.references.p2HeightSlider, 1));
			return gameData;
		}

		private void PlayClickedHandler()
		{
			GameData gameData = this.CreateGameData();
			// The game is marked as a test only after it is built, so a saved level does not carry
			// the mark.
			gameData.isTest = true;
			this.appController.StartTestGame(gameData);
		}

		private void SaveClickedHandler()
		{
			// The name has a timestamp down to the second, so each save makes a new file. Two
			// saves in the same second share a name, and the later one replaces the earlier.
			string path = Path.Combine(Application.persistentDataPath, "level_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".json");
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(path, Newtonsoft.Json.JsonConvert.SerializeObject(this.CreateGameData()));
			// The full path is shown in the title so the file can be found on the device.
			this.references.titleText.text = "Saved to " + path;
		}

		private void ClearClickedHandler()
		{
			// Only the colours are reset. Grid sizes, sliders and the palette selection stay as
			// they are.
			List<EditorBlockView>[] grids = { this.boardCells, this.p1Cells, this.p2Cells };
			foreach (List<EditorBlockView> cells in grids)
			{
				for (int i = 0; i < cells.Count; i++)
				{
					cells[i].SetColors(BlockColor.NONE, BlockColor.NONE);
				}
			}
		}

		private void BackClickedHandler()
		{
			// The painted grids are left untouched, so they are still there when the editor opens
			// again.
			this.appController.ChangeScreen(ScreenType.MAIN_MENU);
		}
	}
}
