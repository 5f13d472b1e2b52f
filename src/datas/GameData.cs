/*
 * Holds the state of one game. Saved fields cover the board size, score, pieces, blocks and
 * statistics; NonSerialized fields cover timers, events, layout and input. For a new game,
 * FirstTimeInitialize resets the saved fields, allocates empty storage and calls Initialize.
 * Initialize runs only once per instance and rebuilds events, the cell position and flag arrays,
 * and the piece holder layout from col, row and numPieces. Blocks live in a flat row-major array
 * indexed y * col + x, and the lookup helpers use the same indexing.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;

namespace datas
{
    [Serializable]
    public class GameData
    {
        public int col;
        public int row;
		public int difficulty ;
        public int score ;
		public int matchesRequired ;
        public int totalPiecesCreated;
        public int numPieces;
		public List<PieceData> pieces ;
        [NonSerialized]
        public int piecePreviousColID = -1;
        /// <summary>
        /// Length col * row with index y * col + x. A null entry is an empty cell.
        /// </summary>
        public BlockData[] blocks ;
        public GameSnapData bestMove;
        public int maxComboNum;
        public int maxComboScore;
        public float sessionTime;
        public int piecesPlayed;
        public bool isTutorial;
        [NonSerialized]
        public float speed ;
		[NonSerialized]
		public Gravity gravity ;
		[NonSerialized]
		public float chanceForDouble ;
		[NonSerialized]
		public float chanceForRandomColor ;
        [NonSerialized]
        public float pieceDifficulty;
		[NonSerialized]
		public GameBlockEvent blockAddedEvent ;
		[NonSerialized]
		public GameBlockEvent blockRemovedEvent ;
		[NonSerialized]
		public GamePieceEvent pieceAddedEvent ;
		[NonSerialized]
		public GamePieceEvent pieceRemovedEvent ;
		[NonSerialized]
		public GameFloatingScoreEvent floatingScoreAddedEvent ;
		[NonSerialized]
		public GameFloatingScoreEvent floatingScoreRemovedEvent ;
		[NonSerialized]
		public UnityEvent gravityChangedEvent ;
		[NonSerialized]
		public UnityEvent scoreChangedEvent ;
		[NonSerialized]
		public float stateTimer ;
		[NonSerialized]
		public float matchSpeed = 1 ;
		[NonSerialized]
		public float removeSpeed = 1 ;
		[NonSerialized]
		public int pointsEarnedLastRound ;
		[NonSerialized]
		public float multiplier ;
        [NonSerialized]
		public Vector2[] cellPositions ;
        [NonSerialized]
		public Vector2[] pieceHolderPositions ;
        [NonSerialized]
        public Vector2 pieceHolderSize;
        [NonSerialized]
		public GameState state ;
        [NonSerialized]
		public float blockMoveSpeed ;
        [NonSerialized]
		public List<FloatingScoreData> scores ;
        [NonSerialized]
		public bool[] cellHighlights ;
        [NonSerialized]
		public bool[] cellFlashes ;
        [NonSerialized]
		public bool[] cellMarks ;
        [NonSerialized]
		public bool isInitialized ;
        [NonSerialized]
		public ParticleManagerData particleManagerData;
        [NonSerialized]
        public PieceData selectedPiece;
        [NonSerialized]
        public bool pieceAvailable;
        [NonSerialized]
        public bool hidePieces;
        [NonSerialized]
        public float showComboTimer;
        [NonSerialized]
        public ABInput input;
        [NonSerialized]
        public bool hideHand;
        [NonSerialized]
        public bool isTest;
        [NonSerialized]
        public bool customGame;
        [NonSerialized]
        public bool comboJustChanged;
        [NonSerialized]
        public float particlesSpeed;
        [NonSerialized]
        public bool isSuccess ;
        [NonSerialized]
        public int tutorialID ;
        [NonSerialized]
        public bool shouldLoopPieces ;
        [NonSerialized]
        public int loopPieceIndex;
        [NonSerialized]
		public List<PieceData> loopPieces ;
        [NonSerialized]
        public bool comboFadeOut;
        [NonSerialized]
		public int startBoostPieceCounter ;
        [NonSerialized]
		public bool isStartBoosting ;
		[NonSerialized]
		public float startBoostSpeed ;
        [NonSerialized]
		public UnityEvent coinEarnedEvent ;
        [NonSerialized]
        public int scoreToShow;
        [NonSerialized]
        public List<int> previousPieceLocations ;
        [NonSerialized]
        public int numPrevLoc ;
        [NonSerialized]
        public int prevLocIndex ;
        [NonSerialized]
        public bool comboStartsFading;

        public GameData()
        {

        }
        
        /// <summary>
        /// blocks starts with every cell null. Because Initialize runs its body only once per
        /// instance, calling this on an already initialized instance resets the saved fields but
        /// keeps the old runtime arrays and their sizes.
        /// </summary>
        public void FirstTimeInitialize(int col, int row, int difficulty, int numMatches, int numPieces)
        {
            this.col = col;
            this.row = row;
            this.piecesPlayed = 0;
            this.score = 0;
            this.sessionTime = 0;
            this.maxComboNum = 0;
            this.maxComboScore = 0;
            this.numPieces = numPieces;
            this.difficulty = difficulty;
            this.matchesRequired = numMatches;
            this.totalPiecesCreated = 0;
            this.particlesSpeed = 0;
            this.blocks = new BlockData[col * row];
            this.pieces = new List<PieceData>();

            this.Initialize();
        }

        public void Initialize()
        {
            // isInitialized is NonSerialized, so both a new and a freshly deserialized instance
            // pass this guard once.
            if(this.isInitialized)
            {
                return;
            }
            this.isInitialized = true;
            this.input = new ABInput();

            // pieces must be non-null here; after FirstTimeInitialize it is empty, and after
            // loading it holds the saved pieces.
            for(int i = 0; i < this.pieces.Count; ++i)
            {
                this.pieces[i].Initialize();
            }

            this.speed = 1;
            this.blockAddedEvent = new GameBlockEvent();
            this.blockRemovedEvent = new GameBlockEvent();
            this.pieceAddedEvent = new GamePieceEvent();
            this.pieceRemovedEvent = new GamePieceEvent();
            this.floatingScoreAddedEvent = new GameFloatingScoreEvent();
            this.floatingScoreRemovedEvent = new GameFloatingScoreEvent();
            this.scoreChangedEvent = new UnityEvent();
            this.gravityChangedEvent = new UnityEvent();
            this.particleManagerData = new ParticleManagerData();
            this.coinEarnedEvent = new UnityEvent();

            this.previousPieceLocations = new List<int>();
            // A fixed list of six slots, each holding -1 until a location is written into it.
            this.numPrevLoc = 6;
            this.prevLocIndex = 0;

            for (int i = 0; i < this.numPrevLoc; ++i)
            {
                this.previousPieceLocations.Add(-1); 
            }

            this.cellPositions = new Vector2[col * row];
            this.cellHighlights = new bool[col * row];
            this.cellFlashes = new bool[col * row];
            this.cellMarks = new bool[col * row];
            this.pieceHolderPositions = new Vector2[numPieces];
            this.scores = new List<FloatingScoreData>();
            this.multiplier = 1;
            this.pointsEarnedLastRound = 0;
            this.blockMoveSpeed = Constants.BLOCK_MOVE_SPEED;
            this.state = GameState.POSITIONING;
            this.gravity = Gravity.NONE;
            this.chanceForDouble = 0;
            this.stateTimer = 0;
            float cellSize = Constants.GRID_SIZE;
            float cellSpace = Constants.CELL_SPACE_BETWEEN;
            // width is the distance between the first and last cell centres, so startX = -width /
            // 2 centres the board on x = 0. Example: with col 9 and step s = cellSize + cellSpace,
            // centres run from -4s to +4s.
            float width = (col - 1) * (cellSize + cellSpace);
            float height = (row - 1) * (cellSize + cellSpace);
            float startX = -width * 0.5f;
            float startY = -height * 0.5f + Constants.GAME_BOARD_OFFSET_Y;

            for (int x = 0; x < col; ++x)
            {
                for (int y = 0; y < row; ++y)
                {
                    // Row 0 gets the smallest y, and each later row sits one step higher.
                    this.cellPositions[y * col + x] = new Vector2(startX + (x) * (cellSize + cellSpace), startY + (y) * (cellSize + cellSpace));
                }
            }

            // Splits the playable width into numPieces slots and centres them. Example: with 2
            // pieces and width W, the spacing is W/2, the total is W/2, and the holders sit at
            // -W/4 and +W/4.
            float pieceSpacing = Constants.REFERENCE_PLAYABLE_WIDTH / numPieces;
            float totalPieceWidth = pieceSpacing * (numPieces-1);
            float startPieceX = -totalPieceWidth * 0.5f;
            // Every holder shares one y, measured up from the bottom edge of the reference height.
            float pieceY = -Constants.REFERENCE_HEIGHT / 2f + Constants.PIECE_START_POSITION_OFFSET_Y;

            for(int i = 0; i < numPieces; ++i)
            {
                this.pieceHolderPositions[i] = new Vector2(startPieceX + pieceSpacing * i, pieceY); 
            }

            this.pieceHolderSize = new Vector2(Constants.REFERENCE_PLAYABLE_WIDTH/3.6f, Constants.REFERENCE_PLAYABLE_WIDTH/3.6f);
        }

        /// <summary>
        /// No bounds check, unlike GetBlock. Example: x 2, y 1 and col 9 give 11.
        /// </summary>
        public int GetBlockID(int x, int y)
        {
            return y * this.col + x;
        }

        /// <summary>
        /// Returns null both for coordinates outside the board and for an empty cell.
        /// </summary>
        public BlockData GetBlock(int x, int y)
        {
            if (x > this.col-1 || x < 0 || y > this.row-1 || y < 0)
            {
                return null;
            }

            return this.blocks[y * this.col + x];
        }

        public Vector2 GetCellPosition(int x, int y)
        {
            // No bounds check; out-of-range coordinates index outside the row or the array.
            return this.cellPositions[y * this.col + x];
        }

        /// <summary>
        /// Entries 0..col-1 of cellPositions are the row 0 cells, whose x values are the column
        /// centres. The strict less-than keeps the lower column on a tie, and a position beyond
        /// either edge returns 0 or col - 1.
        /// </summary>
        public int GetClosestCellColumn(float xPos)
        {
            float closestDistance = Mathf.Abs(this.cellPositions[0].x - xPos);
            int closestColumnIndex = 0 ;

            for (int i = 1; i < this.col; ++i)
            {
                var distance = Mathf.Abs(this.cellPositions[i].x - xPos);
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    closestColumnIndex = i;
                }
            }

            return closestColumnIndex ;
        }

        /// <summary>
        /// Same scan as GetClosestCellColumn, returning the smallest distance instead of its
        /// column.
        /// </summary>
        public float GetClosestCellDistance(float xPos)
        {
            float closestDistance = Mathf.Abs(this.cellPositions[0].x - xPos);

            for (int i = 1; i < this.col; ++i)
            {
                var distance = Mathf.Abs(this.cellPositions[i].x - xPos);
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                }
            }

            return closestDistance;
        }

        /// <summary>
        /// Counts occupied cells, skipping null entries.
        /// </summary>
        public int GetNumBlocks()
        {
            int count = 0 ;
            foreach (BlockData block in this.blocks)
            {
                if (block != null)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// column must be in 0..col-1, since it indexes the row 0 cell positions.
        /// </summary>
        public float GetColumnCellDistance(float pos, int column)
        {
            return Mathf.Abs(pos - this.cellPositions[column].x);
        }

        /// <summary>
        /// Linear search that returns the first piece with a matching containerId, or null.
        /// </summary>
        public PieceData GetPieceWithContainerID(int id)
        {
            for (int i = 0, max = pieces.Count; i < max; ++i)
            {
                if (pieces[i].containerId == id)
                {
                    return pieces[i];
                }
            }
            return null;
        }

        public static GameData ConvertFromString(string value)
        {
            return new GameData();
        }

        /// <summary>
        /// this.blocks must be at least as long as original.blocks. Cloned blocks come back with
        /// cleared marks and timers, and score, state and other fields are not copied.
        /// </summary>
        public void CopyDataFrom(GameData original)
        {
            for(int i = 0, max = original.blocks.Length; i < max; ++i)
            {
                if(original.blocks[i] == null)
                {
                    this.blocks[i] = null;
                }
                else
                {
                    this.blocks[i] = original.blocks[i].Clone();
                }
            }

            // Pieces are replaced rather than merged, so the piece count matches the original.
            pieces.Clear();

            for (int i = 0, max = original.pieces.Count; i < max; ++i)
            {
                pieces.Add(original.pieces[i].Clone());
            }
        }
    }
}
