/*
 * Describes a piece as a w-by-h grid of optional blocks stored row-major, and builds random pieces
 * from a weighted table. The static constructor fills pieceChances once. GenerateRandom picks a
 * type from that table unless one is given, looks up the type's fixed shape table, maps each
 * nonzero cell to a color, and adds blocks through FirstTimeInitialize and AddBlock. Initialize
 * computes blockPositions, which AddBlock and GetBlockPosition read, so it must run before blocks
 * are added. It must also run again after deserialization, because blockPositions is not
 * serialized. Clone rebuilds a piece the same way and copies the tween fields.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

namespace datas
{
	[Serializable]
	public class PieceData
	{
		/// <summary>
		/// Grid width and height in cells; blocks and blockPositions both hold w*h entries indexed
		/// y*w + x.
		/// </summary>
		public int w;
		public int h;

		/// <summary>
		/// Copied by Clone and set directly by the tutorial games; this class never reads it
		/// otherwise.
		/// </summary>
		public int containerId;
		public PieceType pieceType;
		/// <summary>
		/// Row-major cell array where a null entry marks an empty cell, which GetBlockCount and
		/// HasBlockOnColumn rely on.
		/// </summary>
		public BlockData[] blocks;

		/// <summary>
		/// Marked NonSerialized, so these stay at their defaults after loading; Clone copies them
		/// by hand.
		/// </summary>
		[NonSerialized]public Vector2 startPosition,destPosition;
		/// <summary>
		/// Scale values copied alongside the positions in Clone; nothing in this class reads them.
		/// </summary>
		[NonSerialized]public float startScale, destScale;
		/// <summary>
		/// Local centers of each cell, filled by Initialize and null until it runs.
		/// </summary>
		[NonSerialized]public Vector2[] blockPositions;

        /// <summary>
        /// Shared weighted table that GetRandomPieceTypeFromWeights and GetCategoryOfType search in
        /// list order; each entry's effective weight is weight + difChange * difficulty.
        /// </summary>
        public static List<PieceChance> pieceChances;
        /// <summary>
        /// Builds the table once, before the class is first used. List order matters because the
        /// roulette walk returns the first entry whose running total reaches the roll. Example:
        /// ONE_PIECE has weight 8 and difChange -2, so at difficulty 1 it weighs 6, while
        /// BIG_SQUARE_1 with 2 and 3.25 grows to 5.25, so big pieces become likelier as difficulty
        /// rises.
        /// </summary>
        static PieceData()
        {
            var chances = new List<PieceChance>();
            chances.Add(PC(PieceCategory.SMALL,PieceType.ONE_PIECE,8.0f,-2));
            
            chances.Add(PC(PieceCategory.SMALL,PieceType.TWO_PIECE_HORIZONTAL_1,2.0f,-0.5f));
            chances.Add(PC(PieceCategory.SMALL,PieceType.TWO_PIECE_HORIZONTAL_2,2.0f,-0.5f));
            chances.Add(PC(PieceCategory.SMALL,PieceType.TWO_PIECE_VERTICAL_1,2.0f,-0.5f));
            chances.Add(PC(PieceCategory.SMALL,PieceType.TWO_PIECE_VERTICAL_2,2.0f,-0.5f));
            
            chances.Add(PC(PieceCategory.SMALL,PieceType.TRI_TOP_LEFT,2.5f,-0.5f));
            chances.Add(PC(PieceCategory.SMALL,PieceType.TRI_TOP_RIGHT,1.5f,-0.5f));
            chances.Add(PC(PieceCategory.SMALL,PieceType.TRI_BOT_LEFT,2.5f,-0.5f));
            chances.Add(PC(PieceCategory.SMALL,PieceType.TRI_BOT_RIGHT,2.5f,-0.5f));

            // Calls the PieceChance constructor directly, which is the same thing PC does.
            chances.Add(new PieceChance(PieceCategory.SMALL,PieceType.TWO_LINES_SMALL_VERTICAL,2.0f,-0.5f));
            
            chances.Add(PC(PieceCategory.M1,PieceType.SQUARE_1,3,0));
            chances.Add(PC(PieceCategory.M3,PieceType.SQUARE_2,3,0));
            chances.Add(PC(PieceCategory.M2,PieceType.SQUARE_3,3,0));

            chances.Add(PC(PieceCategory.M1,PieceType.Z_LEFT,3,0));
            chances.Add(PC(PieceCategory.M2,PieceType.Z_RIGHT,3,0));
            chances.Add(PC(PieceCategory.M1,PieceType.N_LEFT,3,0));
            chances.Add(PC(PieceCategory.M2,PieceType.N_RIGHT,3,0));


            chances.Add(PC(PieceCategory.M1,PieceType.LINE_HORIZONTAL,3,1));
            chances.Add(PC(PieceCategory.M3,PieceType.LINE_VERTICAL,3,1));
            
            chances.Add(PC(PieceCategory.M1,PieceType.TRIANGLE_DOWN,3.5f,0.5f));
            chances.Add(PC(PieceCategory.M3,PieceType.TRIANGLE_UP,2f,0.5f));
            chances.Add(PC(PieceCategory.M2,PieceType.TRIANGLE_LEFT,3.25f,0.5f));
            chances.Add(PC(PieceCategory.M3,PieceType.TRIANGLE_RIGHT,3.25f,0.5f));

            chances.Add(PC(PieceCategory.M1,PieceType.L_BOT_LEFT,2.5f,0));
            chances.Add(PC(PieceCategory.M3,PieceType.L_BOT_RIGHT,2.5f,0));
            chances.Add(PC(PieceCategory.M2,PieceType.L_TOP_LEFT,4.25f,0));
            chances.Add(PC(PieceCategory.M3,PieceType.L_TOP_RIGHT,4.25f,0));
            
            chances.Add(PC(PieceCategory.M1,PieceType.HOOK_BOT_LEFT,1.5f,0));
            chances.Add(PC(PieceCategory.M3,PieceType.HOOK_BOT_RIGHT,1.5f,0));
            chances.Add(PC(PieceCategory.M2,PieceType.HOOK_TOP_LEFT,2.5f,0));
            chances.Add(PC(PieceCategory.M3,PieceType.HOOK_TOP_RIGHT,2.5f,0));
            
            chances.Add(PC(PieceCategory.M1,PieceType.BIG_L_BOT_LEFT,1f,1.5f));
            chances.Add(PC(PieceCategory.M3,PieceType.BIG_L_BOT_RIGHT,1f,1.5f));
            chances.Add(PC(PieceCategory.M1,PieceType.BIG_L_TOP_LEFT,3f,-0.5f));
            chances.Add(PC(PieceCategory.M3,PieceType.BIG_L_TOP_RIGHT,3f,-0.5f));

            chances.Add(PC(PieceCategory.M2,PieceType.BIG_T_DOWN,3,0));
            chances.Add(PC(PieceCategory.M3,PieceType.BIG_T_UP,5f,0));

            chances.Add(PC(PieceCategory.M1,PieceType.PLUS,8.0f,-2));
            chances.Add(PC(PieceCategory.M2,PieceType.TWO_LINES_VERTICAL,2.0f,-0.5f));
            chances.Add(PC(PieceCategory.M1,PieceType.SPACESHIP_UP,3,1));
            chances.Add(PC(PieceCategory.M2,PieceType.SPACESHIP_DOWN,3,1));

            chances.Add(PC(PieceCategory.BIG,PieceType.U_TOP,4f,1));
            chances.Add(PC(PieceCategory.BIG,PieceType.U_DOWN,1.5f,1));
            chances.Add(PC(PieceCategory.BIG,PieceType.U_LEFT,1.5f,0.5f));
            chances.Add(PC(PieceCategory.BIG,PieceType.U_RIGHT,1.5f,0.5f));
            
            
            chances.Add(PC(PieceCategory.BIG,PieceType.BIG_SQUARE_1,2,3.25f));
            chances.Add(PC(PieceCategory.BIG,PieceType.BIG_SQUARE_2,1,2.5f));
            chances.Add(PC(PieceCategory.BIG,PieceType.BIG_SQUARE_3,2,3.25f));
            
            chances.Add(PC(PieceCategory.BIG,PieceType.BIG_SQUARE_EMPTY_INSIDE_1,1.5f,3.0f));
            chances.Add(PC(PieceCategory.BIG,PieceType.BIG_SQUARE_EMPTY_INSIDE_2,1.5f,3.0f));
            
            chances.Add(PC(PieceCategory.BIG,PieceType.TWO_LINES_BIG_VERTICAL,2.0f,-0.5f));
            
            pieceChances = chances;

        }
		public PieceData ()
		{
		
		}

		/// <summary>
		/// Sets size and type, replaces blocks with an all-null array of w*h entries, then computes
		/// positions; any blocks already present are dropped.
		/// </summary>
		public void FirstTimeInitialize(int w, int h, PieceType pieceType)
		{
			this.w = w;
			this.h = h;

			this.pieceType = pieceType;
			this.blocks = new BlockData[w * h];

			Initialize();
		}

		/// <summary>
		/// Lays cell centers out on a grid centered at the origin, one step of GRID_SIZE +
		/// CELL_SPACE_BETWEEN apart. Example: with w = 3 and step s, sw = 2s and sx = -s, so the
		/// columns sit at -s, 0 and s; with w = 1, sw = 0 and the single column sits at 0. Row y =
		/// 0 gets the smallest y.
		/// </summary>
		public void Initialize()
		{
			var size = Constants.GRID_SIZE;
			var space = Constants.CELL_SPACE_BETWEEN;

			var sw = (w-1)*(size+space);
			var sh = (h-1)*(size+space);

			var sx = -sw*0.5f;
			var sy = -sh*0.5f;

			blockPositions = new Vector2[w*h];
			for(int x=0; x<w; x++)
			{
				for(int y=0; y<h; y++)
				{
					blockPositions[y*w + x] = new Vector2(sx + x*(size+space), sy + y*(size+space));
				}
			}
		}

        public static PieceChance PC(PieceCategory category,PieceType type,float weight,float difChange)
        {
            return new PieceChance(category, type, weight, difChange);
        }

		/// <summary>
		/// Places a block at its own x and y, and silently ignores it when the cell lies outside
		/// the grid or is already taken, so the first block added to a cell wins. It also sets the
		/// block's position from blockPositions, so Initialize must already have built that array.
		/// </summary>
		public void AddBlock(BlockData block)
		{
			if(block.x >= w || block.y >= h || block.x < 0 || block.y < 0)
			{
				return;
			}
			if(GetBlock(block.x, block.y) != null)
			{
				return;
			}

			blocks[ block.y * w + block.x ] = block;
			block.position = GetBlockPosition(block.x,block.y);
		}

		/// <summary>
		/// There is no bounds check: x must be in 0..w-1 and y in 0..h-1, and blockPositions must
		/// exist.
		/// </summary>
		public Vector2 GetBlockPosition(int x, int y)
		{
			return blockPositions[y*w + x];
		}
		
		/// <summary>
		/// Same index and range rule as GetBlockPosition; returns null for an empty cell.
		/// </summary>
		public BlockData GetBlock(int x, int y)
		{
			return blocks[ y * w + x ];
		}

		/// <summary>
		/// Builds a fresh piece of the same size and type and adds a Clone of each non-null block
		/// at that block's coordinates. It copies containerId and the non-serialized tween values,
		/// while blockPositions is recomputed rather than copied.
		/// </summary>
		public PieceData Clone()
		{
			var clone = new PieceData();
			clone.FirstTimeInitialize(w, h, pieceType);

			clone.containerId = containerId;

			foreach(var block in blocks)
			{
				if (block == null)
				{
					continue;
				}
				clone.AddBlock(block.Clone());
			}

			clone.startPosition = startPosition;
			clone.destPosition = destPosition;
			clone.startScale = startScale;
			clone.destScale = destScale;
			return clone;
		}

        /// <summary>
        /// Creates a new piece from a fixed shape table. When setType is NONE, the type is drawn by
        /// weight using pieceDifficulty and except, and any type without a table below throws
        /// NotImplementedException. chanceForRandomColor and chanceForDouble are compared against a
        /// roll in 0..1, so a value of 0 disables each effect.
        /// </summary>
        public static PieceData GenerateRandom(float chanceForDouble,float chanceForRandomColor,float pieceDifficulty, PieceCategory except,PieceType setType = PieceType.NONE)
        {
            int w;
            int h;
            int[] blocks;

            PieceType type = setType;
            if (type == PieceType.NONE)
            {
                type = GetRandomPieceTypeFromWeights(pieceDifficulty, except);
            }
            
            // Each table is row-major and w*h long, and its first listed row becomes y = 0. A 0
            // means an empty cell, and any other value n picks the nth color of the shuffled color
            // list, so equal numbers in one table share a color.
            switch (type)
            {
                case PieceType.ONE_PIECE:
                    w = 1;
                    h = 1;
                    blocks = new int[] {
                        1,
                    };
                    break;

                case PieceType.SQUARE_1:
                    w = 2;
                    h = 2;
                    blocks = new int[]
                    {
                        2, 1,
                        1, 2,
                    };
                    break;
                case PieceType.SQUARE_2:
                    w = 2;
                    h = 2;
                    blocks = new int[]
                    {
                        2, 1,
                        2, 1,
                    };
                    break;
                case PieceType.SQUARE_3:
                    w = 2;
                    h = 2;
                    blocks = new int[]
                    {
                        2, 2,
                        1, 1,
                    };
                    break;
                
                case PieceType.Z_RIGHT:
                    w = 3;
                    h = 2;
                    blocks = new int[]
                    {
                        1, 1, 0,
                        0, 2, 2,
                    };
                    break;


                case PieceType.Z_LEFT:
                    w = 3;
                    h = 2;
                    blocks = new int[]
                    {
                        0, 1, 2,
                        2, 1, 0,
                    };
                    break;

                case PieceType.N_LEFT:
                    w = 2;
                    h = 3;
                    blocks = new int[]
                    {
                        1, 0,
                        2, 1,
                        0, 3,
                    };
                    break;

                case PieceType.N_RIGHT:
                    w = 2;
                    h = 3;
                    blocks = new int[]
                    {
                        0, 2,
                        3, 1,
                        2, 0,
                    };
                    break;

                case PieceType.LINE_HORIZONTAL:
                    w = 4;
                    h = 1;
                    blocks = new int[]
                    {
                        1, 2, 2, 1
                    };
                    break;

                case PieceType.LINE_VERTICAL:
                    w = 1;
                    h = 4;
                    blocks = new int[]
                    {
                        2,
                        2,
                        1,
                        1,
                    };
                    break;

                case PieceType.L_BOT_LEFT:
                    w = 2;
                    h = 3;
                    blocks = new int[]
                    {
                        1, 0,
                        2, 0,
                        1, 2,
                    };
                    break;

                case PieceType.L_BOT_RIGHT:
                    w = 2;
                    h = 3;
                    blocks = new int[]
                    {
                        0, 3,
                        0, 2,
                        1, 2,
                    };
                    break;

                case PieceType.L_TOP_LEFT:
                    w = 2;
                    h = 3;
                    blocks = new int[]
                    {
                        2, 2,
                        1, 0,
                        1, 0,
                    };
                    break;

                case PieceType.L_TOP_RIGHT:
                    w = 2;
                    h = 3;
                    blocks = new int[]
                    {
                        1, 3,
                        0, 1,
                        0, 2,
                    };
                    break;

                case PieceType.HOOK_BOT_LEFT:
                    w = 3;
                    h = 3;
                    blocks = new int[]
                    {
                        3, 0, 0,
                        3, 0, 1,
                        2, 2, 1,
                    };
                    break;

                case PieceType.HOOK_BOT_RIGHT:
                    w = 3;
                    h = 3;
                    blocks = new int[]
                    {
                        0, 0, 3,
                        2, 0, 3,
                        2, 1, 1,
                    };
                    break;

                case PieceType.HOOK_TOP_LEFT:
                    w = 3;
                    h = 3;
                    blocks = new int[]
                    {
                        3, 3, 2,
                        2, 0, 1,
                        1, 0, 0,
                    };
                    break;

                case PieceType.HOOK_TOP_RIGHT:
                    w = 3;
                    h = 3;
                    blocks = new int[]
                    {
                        2, 3, 3,
                        1, 0, 2,
                        0, 0, 1,
                    };
                    break;

                // These tables use values up to 5, so BlockColor.COUNT must be at least 5 for
                // blockKeys[blocks[i] - 1] to stay in range.
                case PieceType.BIG_L_BOT_LEFT:
                    w = 3;
                    h = 3;
                    blocks = new int[]
                    {
                        5, 0, 0,
                        4, 0, 0,
                        3, 2, 1,
                    };
                    break;

                case PieceType.BIG_L_BOT_RIGHT:
                    w = 3;
                    h = 3;
                    blocks = new int[]
                    {
                        0, 0, 5,
                        0, 0, 4,
                        1, 2, 3,
                    };
                    break;

                case PieceType.BIG_L_TOP_LEFT:
                    w = 3;
                    h = 3;
                    blocks = new int[]
                    {
                        3, 1, 1,
                        2, 0, 0,
                        2, 0, 0,
                    };
                    break;

                case PieceType.BIG_L_TOP_RIGHT:
                    w = 3;
                    h = 3;
                    blocks = new int[]
                    {
                        1, 1, 3,
                        0, 0, 2,
                        0, 0, 2,
                    };
                    break;



                case PieceType.TRIANGLE_DOWN:
                    w = 3;
                    h = 2;
                    blocks = new int[]
                    {
                        0, 1, 0,
                        2, 1, 2,
                    };
                    break;

                case PieceType.TRIANGLE_UP:
                    w = 3;
                    h = 2;
                    blocks = new int[]
                    {
                        1, 2, 3,
                        0, 2, 0,
                    };
                    break;

                case PieceType.TRIANGLE_LEFT:
                    w = 2;
                    h = 3;
                    blocks = new int[]
                    {
                        0, 1,
                        1, 2,
                        0, 3,
                    };
                    break;

                case PieceType.TRIANGLE_RIGHT:
                    w = 2;
                    h = 3;
                    blocks = new int[]
                    {
                        1, 0,
                        2, 2,
                        3, 0,
                    };
                    break;


                case PieceType.BIG_SQUARE_1:
                    w = 3;
                    h = 3;
                    blocks = new int[]
                    {
                        1, 1, 2,
                        2, 3, 2,
                        2, 1, 1,
                    };
                    break;

                case PieceType.BIG_SQUARE_2:
                    w = 3;
                    h = 3;
                    blocks = new int[]
                    {
                        3, 1, 1,
                        2, 3, 1,
                        2, 2, 3,
                    };
                    break;

                case PieceType.BIG_SQUARE_3:
                    w = 3;
                    h = 3;
                    blocks = new int[]
                    {
                        1, 4, 2,
                        2, 4, 3,
                        1, 2, 3,
                    };
                    break;

                case PieceType.BIG_SQUARE_EMPTY_INSIDE_1:
                    w = 3;
                    h = 3;
                    blocks = new int[]
                    {
                        1, 2, 3,
                        2, 0, 2,
                        3, 2, 1,
                    };
                    break;

                case PieceType.BIG_SQUARE_EMPTY_INSIDE_2:
                    w = 3;
                    h = 3;
                    blocks = new int[]
                    {
                        1, 2, 3,
                        3, 0, 2,
                        2, 3, 1,
                    };
                    break;





                case PieceType.TRI_BOT_LEFT:
                    w = 2;
                    h = 2;
                    blocks = new int[]
                    {
                        1, 0,
                        2, 3,
                    };
                    break;

                case PieceType.TRI_BOT_RIGHT:
                    w = 2;
                    h = 2;
                    blocks = new int[]
                    {
                        0, 1,
                        3, 2,
                    };
                    break;

                case PieceType.TRI_TOP_LEFT:
                    w = 2;
                    h = 2;
                    blocks = new int[]
                    {
                        1, 2,
                        1, 0,
                    };
                    break;

                case PieceType.TRI_TOP_RIGHT:
                    w = 2;
                    h = 2;
                    blocks = new int[]
                    {
                        2, 1,
                        0, 1,
                    };
                    break;

                case PieceType.TWO_PIECE_HORIZONTAL_1:
                    w = 2;
                    h = 1;
                    blocks = new int[]
                    {
                        1,2
                    };
                    break;
                case PieceType.TWO_PIECE_HORIZONTAL_2:
                    w = 2;
                    h = 1;
                    blocks = new int[]
                    {
                        1,1
                    };
                    break;
                case PieceType.TWO_PIECE_VERTICAL_1:
                    w = 1;
                    h = 2;
                    blocks = new int[]
                    {
                        1,
                        1,
                    };
                    break;
                case PieceType.TWO_PIECE_VERTICAL_2:
                    w = 1;
                    h = 2;
                    blocks = new int[]
                    {
                        1,
                        2,
                    };
                    break;

            case PieceType.PLUS:
                    w = 3;
                    h = 3;
                    blocks = new int[]
                    {
                        0, 1, 0,
                        2, 2, 2,
                        0, 1, 0,
                    };
                    break;

                case PieceType.U_TOP:
                    w = 3;
                    h = 2;
                    blocks = new int[]
                    {
                        1, 0, 1,
                        3, 3, 1,
                    };
                    break;

                case PieceType.U_DOWN:
                    w = 3;
                    h = 2;
                    blocks = new int[]
                    {
                        3, 2, 3,
                        1, 0, 1,
                    };
                    break;

                case PieceType.U_LEFT:
                    w = 2;
                    h = 3;
                    blocks = new int[]
                    {
                        1, 2,
                        0, 3,
                        1, 2,
                    };
                    break;

                case PieceType.U_RIGHT:
                    w = 2;
                    h = 3;
                    blocks = new int[]
                    {
                        1, 3,
                        2, 0,
                        1, 3,
                    };
                    break;

                case PieceType.BIG_T_UP:
                    w = 3;
                    h = 3;
                    blocks = new int[]
                    {
                        1, 0, 1,
                        2, 0, 2,
                        3, 4, 3,
                    };
                    break;

                case PieceType.BIG_T_DOWN:
                    w = 3;
                    h = 3;
                    blocks = new int[]
                    {
                        2, 3, 2,
                        2, 0, 2,
                        1, 0, 1,
                    };
                    break;
                     
                 case PieceType.TWO_LINES_BIG_VERTICAL:
                    w = 3;
                    h = 3;
                    blocks = new int[]
                    {
                        1, 0, 3,
                        2, 0, 2,
                        3, 0, 1,
                    };
                    break;
                     
                 case PieceType.TWO_LINES_VERTICAL:
                    w = 3;
                    h = 2;
                    blocks = new int[]
                    {
                        1, 0, 2,
                        2, 0, 1,
                    };
                    break;
                     
                 case PieceType.TWO_LINES_SMALL_VERTICAL:
                    w = 3;
                    h = 1;
                    blocks = new int[]
                    {
                        1, 0, 2,
                    };
                    break;

                case PieceType.SPACESHIP_UP:
                    w = 3;
                    h = 3;
                    blocks = new int[]
                    {
                        0, 1, 0,
                        2, 1, 3,
                        2, 0, 3,
                    };
                    break;

                case PieceType.SPACESHIP_DOWN:
                    w = 3;
                    h = 3;
                    blocks = new int[]
                    {
                        3, 0, 3,
                        1, 1, 1,
                        0, 2, 0,
                    };
                    break;

                default:
                    throw new System.NotImplementedException();
            }

            int availableColorCount = (int)BlockColor.COUNT;
            int colorCount = availableColorCount;
            
            List<BlockColor> blockKeys = new List<BlockColor>();
            for (int i = 0; i < availableColorCount; i++)
                blockKeys.Add((BlockColor)i);
            while (blockKeys.Count > colorCount) {
                blockKeys.RemoveAt(UnityEngine.Random.Range(0,blockKeys.Count));
            }
            // The comparer returns a random -1, 0 or 1 instead of a real ordering, so the sort
            // leaves the colors in a random order. This is why a shape's numbers map to different
            // colors on each call. Example: a roll of 0.2 gives RoundToInt(0.6) = 1.
            blockKeys.Sort((a,b)=>
            {
                return Mathf.RoundToInt(1f-2*UnityEngine.Random.Range(0,1f));
            });
            
            var piece = new PieceData();
            // FirstTimeInitialize creates the empty block array and the positions that AddBlock
            // below needs.
            piece.FirstTimeInitialize(w, h, type);
            piece.pieceType = type;
            for (int i = 0; i < blocks.Length; i++)
            {
                // Zero cells stay null in the piece.
                if (blocks[i] == 0)
                {
                    continue;
                }

                BlockColor blockColor;
                // With probability chanceForRandomColor the cell ignores the table and takes any
                // of the colorCount colors, so cells with matching numbers may end up different.
                if(UnityEngine.Random.Range(0,1f) < chanceForRandomColor)
                {
                    blockColor = blockKeys[UnityEngine.Random.Range(0,colorCount)];
                }
                else
                {
                    // Table values are 1-based, hence the minus one.
                    blockColor = blockKeys[blocks[i] - 1];
                }
                var block = new BlockData();
				// Converts the flat index back to coordinates. Example: w = 3 and i = 4 give bx =
				// 1 and by = 1.
				var bx = i%w;
				var by = i/w;
                block.FirstTimeInitialize(bx,by,blockColor,BlockColor.NONE);
                // Each block gets its own speed between 80% and 120% of BLOCK_MOVE_SPEED.
                block.speed = UnityEngine.Random.Range(Constants.BLOCK_MOVE_SPEED * 0.8f , Constants.BLOCK_MOVE_SPEED * 1.2f);
                block.state=BlockState.IN_PIECE;

                // A double block gets an inner color drawn from every color except its outer one,
                // so the two always differ. This needs at least two colors, since otherwise
                // keyList is empty after the removal.
                if(UnityEngine.Random.Range(0,1f) < chanceForDouble)
                {
                    var keyList = new List<BlockColor>();
                    foreach(var key in blockKeys)
                    {
                        keyList.Add(key);
                    }
                    keyList.Remove(block.blockColor);
                    block.blockInside = keyList[UnityEngine.Random.Range(0,keyList.Count)];
                }
                piece.AddBlock(block);
            }

            return piece;
        }



        static BlockColor GetRandomBlockColor()
        {
            return (BlockColor)UnityEngine.Random.Range(0, (int)BlockColor.COUNT);
        }

	    #region helpers

        /// <summary>
        /// Counts the non-null cells, which is the number of blocks the piece holds.
        /// </summary>
        public int GetBlockCount()
        {
            int count = 0;
            for (int i = 0; i < blocks.Length; i++)
            {
                if (blocks[i] != null)
                {
                    count++;
                }
            }
            return count;
        }

				/// <summary>
				/// Returns true when any cell in column x is filled; x must lie in 0..w-1.
				/// </summary>
				public bool HasBlockOnColumn(int x)
				{
					for(int y=0; y<h; y++)
					{
						if(GetBlock(x,y) != null)
						{
							return true;
						}
					}
					return false;
				}

		#endregion
        /// <summary>
        /// Roulette selection over effective weights, skipping entries whose category equals
        /// except. The first pass sums the weights and a roll is taken in 0..total. The second pass
        /// adds the same values in the same order until the running sum reaches the roll. Example:
        /// entries weighing 2 and 3 give a total of 5, and a roll of 3.5 passes 2, then reaches 5
        /// and returns the second. No table entry has category NONE, so passing NONE excludes
        /// nothing.
        /// </summary>
        public static PieceType GetRandomPieceTypeFromWeights(float difficulty,PieceCategory except)
        {
            float weightTotal = 0.0f;
            int i = 0;
            int count = pieceChances.Count;

            for (i = 0; i < count; ++i)
            {
                if (pieceChances[i].category == except)
                {
                    continue;
                }
                weightTotal += pieceChances[i].weight + pieceChances[i].difChange * difficulty;
            }

            float currentWeight = UnityEngine.Random.Range(0, weightTotal);
            float currentWeightTotal = 0.0f;

            for (i = 0; i < count; ++i)
            {
                if (pieceChances[i].category == except)
                {
                    continue;
                }
                currentWeightTotal += pieceChances[i].weight + pieceChances[i].difChange * difficulty;
                if (currentWeightTotal >= currentWeight)
                {
                    return pieceChances[i].type;
                }
            }

            // Reached when no entry contributes, for example when every entry's category equals
            // except.
            throw new Exception("Something terrible happened.");
        }

        /// <summary>
        /// Linear search of the table that returns the category of the first matching entry, or
        /// NONE when the type is not listed.
        /// </summary>
        public static PieceCategory GetCategoryOfType(PieceType type)
        {
            for (int i = 0, imax = pieceChances.Count; i < imax; ++i)
            {
                if (pieceChances[i].type == type)
                {
                    return pieceChances[i].category;
                }
            }
            return PieceCategory.NONE;
        }

        /// <summary>
        /// Gives the full footprint with one spacing per cell, which is one step wider than the
        /// center-to-center span from Initialize. Example: w = 3 gives 3 steps across, while the
        /// outer centers are 2 steps apart.
        /// </summary>
        public static Vector2 GetPieceSize(PieceData pieceData)
        {
            return new Vector2(
                pieceData.w * (Constants.GRID_SIZE + Constants.CELL_SPACE_BETWEEN),
                pieceData.h * (Constants.GRID_SIZE + Constants.CELL_SPACE_BETWEEN)
            );
        }
    }
}
