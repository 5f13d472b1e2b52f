/*
 * Shows the finished game's score, high score and best combo, and loops a replay of the best move
 * until the screen closes. Open fills the texts and sets the replay state. Close tears the replay
 * down and starts the fade. AdvanceTime drives both 0.5 s transitions and, while the screen is
 * open and a best move exists, steps AdvanceReplay. AdvanceReplay builds the replay through
 * CreateReplay, drops the piece, renders the screenshot camera every frame and counts frames while
 * recording. The share button switches the loop to one recorded cycle, whose frame count goes to
 * the share sheet.
 */
using UnityEngine;
using UnityEngine.UI;
using references;
using datas;

namespace views.ui
{
	/// <summary>
	/// Game over screen: the finished game's score, the high score and its best move, which replays
	/// in a loop on a game of its own drawn through the screenshot camera, and can be recorded and
	/// shared.
	/// </summary>
	public class EndScreen : GameScreen
	{
		/// <summary>
		/// Seconds between building a replay and placing the best move's piece.
		/// </summary>
		const float REPLAY_START_DELAY = 0.5f;
		/// <summary>
		/// Seconds the settled board stays on screen before the loop rebuilds the replay.
		/// </summary>
		const float REPLAY_END_DELAY = 1f;

		public GameObject view;
		public EndScreenReferences references;

		public EndScreenState state;
		public float stateTimer;

		/// <summary>
		/// Animator trigger hashes, filled once in Initialize before any trigger is set.
		/// </summary>
		public int OPEN_STARTED;
		public int OPEN_COMPLETED;
		public int CLOSE_STARTED;
		public int CLOSE_COMPLETED;

		public bool isOpening;
		public bool isClosing;

		/// <summary>
		/// Set to 0.5 by both Open and Close and counted down in AdvanceTime; reaching zero ends
		/// whichever transition is running.
		/// </summary>
		public float transitionTimer;
		/// <summary>
		/// While false, AdvanceTime does nothing; only the end of a close sets it back to false.
		/// </summary>
		public bool isActive;

		public GameData replayData;
		public GameController replayController;
		public GameView replayView;
		/// <summary>
		/// Makes the piece drop once per cycle; CreateReplay resets it.
		/// </summary>
		public bool replayPiecePlaced;
		/// <summary>
		/// Counted only in the RECORD state and handed to the share sheet.
		/// </summary>
		public int recordedFrames;

		public EndScreen()
		{
		}

		public override void Initialize(AppController appController, AppData appData)
		{
			this.appController = appController;
			this.appData = appData;

			this.view = References.instance.endScreen;
			this.references = this.view.GetComponent<EndScreenReferences>();

			this.references.tryAgainButton.onClick.AddListener(TryAgainClickedHandler);
			this.references.backButton.onClick.AddListener(BackClickedHandler);
			this.references.shareButton.onClick.AddListener(ShareClickedHandler);
			this.references.rewatchButton.onClick.AddListener(RewatchClickedHandler);

			OPEN_STARTED = Animator.StringToHash("OpenStarted");
			OPEN_COMPLETED = Animator.StringToHash("OpenCompleted");
			CLOSE_STARTED = Animator.StringToHash("CloseStarted");
			CLOSE_COMPLETED = Animator.StringToHash("CloseCompleted");

			// The camera draws into this screen's texture; AdvanceReplay calls Render by hand each
			// frame.
			References.instance.ssCamera.targetTexture = this.references.renderTexture;

			this.appData.themeChangedEvent.AddListener(ThemeChangedHandler);

			view.SetActive(false);
			// Applies the current theme now, since the listener only catches later changes.
			ThemeChangedHandler();
		}

		public override void Open()
		{
			isActive = true;
			isOpening = true;
			isClosing = false;
			this.transitionTimer = 0.5f;

			GameData gameData = this.appData.oldGameData;
			this.references.scoreText.text = gameData.score.ToString();
			this.references.highScoreText.text = this.appData.highScore.ToString();
			// Needs a positive score, so a 0 score matching a 0 high score shows no ribbon.
			this.references.highScoreRibbon.SetActive(gameData.score > 0 && gameData.score == this.appData.highScore);

			GameSnapData bestMove = gameData.bestMove;
			this.references.comboItem.SetActive(bestMove != null);
			if (bestMove != null)
			{
				this.references.comboText.text = bestMove.scoreEarned.ToString();
				this.references.comboMulText.text = "x" + bestMove.combo;
				this.references.comboNameText.text = GetComboName(bestMove.combo);
			}

			// The replay is built on the first frame.
			this.state = EndScreenState.LOOP_START;

			this.view.SetActive(true);
			this.references.animator.SetTrigger(OPEN_STARTED);
		}

		public override void Close()
		{
			isClosing = true;
			isOpening = false;
			this.transitionTimer = 0.5f;

			// The replay is gone before the fade ends; the closing branch of AdvanceTime returns
			// early, so the nulled replay fields are never stepped.
			this.RemoveReplay();
			Constants.isRecording = false;

			this.references.animator.SetTrigger(CLOSE_STARTED);
		}

		public override void AdvanceTime(float dt)
		{
			if (!isActive)
				return;

			if (isOpening)
			{
				transitionTimer -= dt;
				if (transitionTimer <= 0)
				{
					isOpening = false;
					this.references.animator.SetTrigger(OPEN_COMPLETED);
				}
			}
			else if (isClosing)
			{
				transitionTimer -= dt;
				if (transitionTimer <= 0)
				{
					isClosing = false;
					isActive = false;
					this.references.animator.SetTrigger(CLOSE_COMPLETED);
					view.SetActive(false);
				}
				// Keeps AdvanceReplay from running during the fade, after Close has removed the
				// replay.
				return;
			}

			// Without a best move, no replay is ever built, and a share or rewatch click only
			// changes the state.
			if (this.appData.oldGameData.bestMove != null)
			{
				this.AdvanceReplay(dt);
			}
		}

		/// <summary>
		/// START builds the replay, the piece drops after a pause, and once the move has settled
		/// (WAITING again, or ENDING) the replay holds still for a pause before it starts again. The
		/// replay's controller is stopped there, before it could go on to the end of a game.
		/// </summary>
		private void AdvanceReplay(float dt)
		{
			// Recording is read from the enum's order: any state at or after RECORD_START counts
			// as recording.
			bool recording = this.state >= EndScreenState.RECORD_START;
			switch (this.state)
			{
				case EndScreenState.LOOP_START:
				case EndScreenState.RECORD_START:
					this.CreateReplay();
					this.stateTimer = REPLAY_START_DELAY;
					this.recordedFrames = 0;
					Constants.isRecording = recording;
					this.state = recording ? EndScreenState.RECORD : EndScreenState.LOOP;
					break;
				case EndScreenState.LOOP:
				case EndScreenState.RECORD:
					this.stateTimer -= dt;
					// With the 0.5 s delay, the piece drops about 30 frames in at 60 fps.
					if (!this.replayPiecePlaced && this.stateTimer <= 0)
					{
						GameSnapData bestMove = this.appData.oldGameData.bestMove;
						this.replayPiecePlaced = true;
						// The index points into the piece list CreateReplay filled from the
						// snapshot, in the same order.
						this.replayController.PlacePiece(this.replayData.pieces[bestMove.pieceIndex], bestMove.pieceLocation);
					}
					// The controller runs every frame, also before the drop.
					this.replayController.AdvanceTime(dt);
					if (this.replayPiecePlaced && (this.replayData.state == GameState.WAITING || this.replayData.state >= GameState.ENDING))
					{
						this.stateTimer = REPLAY_END_DELAY;
						// A recorded cycle ends here, opening the share sheet with the frames
						// counted so far; the end pause then leads back to LOOP_START, so later
						// cycles loop without recording.
						this.state = recording ? EndScreenState.RECORD_END : EndScreenState.LOOP_END;
						if (recording)
						{
							Constants.isRecording = false;
							Share.ShareSheet.Open(this.recordedFrames, this.references.shareText.text);
						}
					}
					break;
				case EndScreenState.LOOP_END:
				case EndScreenState.RECORD_END:
					this.stateTimer -= dt;
					if (this.stateTimer <= 0)
					{
						// Both end states restart as a plain loop, so each share click records one
						// cycle.
						this.state = EndScreenState.LOOP_START;
					}
					break;
			}

			// View and camera run in every state, so the texture keeps updating through both
			// pauses.
			this.replayView.AdvanceTime(dt);
			References.instance.ssCamera.Render();
			if (this.state == EndScreenState.RECORD)
			{
				// The frame on which RECORD turns into RECORD_END is not counted, because the
				// state has already changed.
				this.recordedFrames++;
			}
		}

		/// <summary>
		/// A game of the finished game's size holding the best move's snapshot, on a controller of
		/// its own with no AppController (no coins, no end of game) and fake particles, and a view
		/// that reads no input.
		/// </summary>
		private void CreateReplay()
		{
			// Drops the previous cycle's view, so each loop starts from an empty replay.
			this.RemoveReplay();

			GameData gameData = this.appData.oldGameData;
			GameSnapData bestMove = gameData.bestMove;
			this.replayData = new GameData();
			this.replayData.FirstTimeInitialize(gameData.col, gameData.row, gameData.difficulty, gameData.matchesRequired, gameData.numPieces);
			foreach (BlockData block in bestMove.blocks)
			{
				// Each snapshot block goes into the slot GetBlockID gives for its x and y in the
				// new grid.
				this.replayData.blocks[this.replayData.GetBlockID(block.x, block.y)] = block.Clone();
			}
			foreach (PieceData piece in bestMove.pieces)
			{
				this.replayData.pieces.Add(piece.Clone());
			}

			this.replayController = new GameController();
			this.replayController.SetGame(null, this.appData, this.replayData);
			this.replayController.SetGravity(Gravity.UP);
			this.replayController.particleController.SetFake(true);
			this.replayPiecePlaced = false;

			this.replayView = new views.GameView();
			this.replayView.readInput = false;
			this.replayView.SetGame(this.appData, this.replayData, this.replayController);
			this.replayView.Create();
		}

		private void RemoveReplay()
		{
			if (this.replayView != null)
			{
				// Fields are nulled even when there was no view, so a later CreateReplay starts
				// from nothing.
				this.replayView.Remove();
			}
			this.replayView = null;
			this.replayController = null;
			this.replayData = null;
		}

		private static string GetComboName(int combo)
		{
			// For example, a combo of 0 gives NICE, 4 or 5 give AMAZING, and 6 or more give
			// INCREDIBLE.
			if (combo <= 1)
				return "NICE";
			if (combo == 2)
				return "GREAT";
			if (combo == 3)
				return "AWESOME";
			if (combo <= 5)
				return "AMAZING";
			return "INCREDIBLE";
		}

		private void TryAgainClickedHandler()
		{
			// Both navigation buttons clear the finished game before leaving this screen.
			appController.ClearOldGame();
			appController.ChangeScreen(ScreenType.NONE);
			appController.StartOrContinueStandardGame(0.6f);

			SoundManager.PlaySFX(appData.theme.sounds.play, 0.5f);
		}

		private void BackClickedHandler()
		{
			appController.ClearOldGame();
			appController.ChangeScreen(ScreenType.MAIN_MENU);

			SoundManager.PlaySFX(appData.theme.sounds.back, 1);
		}

		private void ShareClickedHandler()
		{
			// The next AdvanceReplay rebuilds the replay and records it from its start.
			this.state = EndScreenState.RECORD_START;
		}

		private void RewatchClickedHandler()
		{
			// Restarting during a recording sets Constants.isRecording back to false on the next
			// frame, and no share sheet opens.
			this.state = EndScreenState.LOOP_START;
		}

		public void ThemeChangedHandler()
		{
			Theme t = appData.theme;

			references.logo.sprite = t.logo;
			references.background.sprite = t.mainMenuBackground;
			references.scoreIcon.sprite = t.scoreIcon;
			references.allTimeIcon.sprite = t.allTime;
			references.allTimeIcon.color = t.highScoreIconColor;

			references.tryAgainButton.image.sprite = t.restart;
			references.shareButton.image.sprite = t.share;
			references.rewatchButton.image.sprite = t.endScreenReplay;
			references.backButton.image.sprite = t.endScreenHome;

			references.scoreText.color = t.scoreColor;
			references.highScoreText.color = t.highScoreColor;
			references.comboText.color = t.comboTextColor;
			references.comboMulText.color = t.comboTextColor;
			references.comboNameText.color = t.comboTextColor;
		}
	}
}
