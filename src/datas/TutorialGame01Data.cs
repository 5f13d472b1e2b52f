/*
 * Builds a fixed tutorial game instead of a random one. After the base FirstTimeInitialize call it
 * adds one hand-made TRIANGLE_DOWN piece in container 0, fills chosen board cells with colored
 * blocks, and sets isTutorial. The piece's blocks use exactly BLOCK_MOVE_SPEED, unlike the 80 to
 * 120% spread in GenerateRandom, and are added through PieceData.AddBlock, so each lands at its
 * own coordinates.
 */
using UnityEngine;
using datas;

namespace datas
{
    public class TutorialGame01Data : GameData
    {
        public TutorialGame01Data()
        {
            // Runs first, because the steps after it fill pieces and blocks on the base class.
            FirstTimeInitialize(7, 7, 0, 3, 1);

            var piece = new PieceData();
            piece.containerId = 0;
            // The piece must be initialized before its blocks are added, since AddBlock reads its
            // positions.
            piece.FirstTimeInitialize(3, 2, PieceType.TRIANGLE_DOWN);
            // add blocks to piece
            var block = new BlockData();
            // The four cells are (0,0), (1,0), (2,0) and (1,1), colored A, B, A, B.
            block.FirstTimeInitialize(0, 0, BlockColor.A, BlockColor.NONE);
            block.speed = Constants.BLOCK_MOVE_SPEED;
            block.state = BlockState.IN_PIECE;
            piece.AddBlock(block);
            block = new BlockData();
            block.FirstTimeInitialize(1, 0, BlockColor.B, BlockColor.NONE);
            block.speed = Constants.BLOCK_MOVE_SPEED;
            block.state = BlockState.IN_PIECE;
            piece.AddBlock(block);
            block = new BlockData();
            block.FirstTimeInitialize(2, 0, BlockColor.A, BlockColor.NONE);
            block.speed = Constants.BLOCK_MOVE_SPEED;
            block.state = BlockState.IN_PIECE;
            piece.AddBlock(block);
            block = new BlockData();
            block.FirstTimeInitialize(1, 1, BlockColor.B, BlockColor.NONE);
            block.speed = Constants.BLOCK_MOVE_SPEED;
            block.state = BlockState.IN_PIECE;
            piece.AddBlock(block);

            pieces.Add(piece);

            // Board layout: five blocks at y = 6 with B in the middle, three-wide rows for y = 5
            // down to 3, then a single column at x = 3 for y = 2 down to 0.
            AddBlock(1, 6, BlockColor.A);
            AddBlock(2, 6, BlockColor.A);
            AddBlock(3, 6, BlockColor.B);
            AddBlock(4, 6, BlockColor.A);
            AddBlock(5, 6, BlockColor.A);

            AddBlock(2, 5, BlockColor.B);
            AddBlock(3, 5, BlockColor.C);
            AddBlock(4, 5, BlockColor.B);

            AddBlock(2, 4, BlockColor.C);
            AddBlock(3, 4, BlockColor.A);
            AddBlock(4, 4, BlockColor.C);

            AddBlock(2, 3, BlockColor.C);
            AddBlock(3, 3, BlockColor.A);
            AddBlock(4, 3, BlockColor.C);

            AddBlock(3, 2, BlockColor.B);
            AddBlock(3, 1, BlockColor.A);
            AddBlock(3, 0, BlockColor.C);

            isTutorial = true;
        }

        /// <summary>
        /// Writes a new block into the slot GetBlockID gives for x and y, replacing whatever was
        /// there. Unlike PieceData.AddBlock, it checks neither range nor occupancy, and it leaves
        /// speed and state unset.
        /// </summary>
        public void AddBlock(int x, int y, BlockColor color)
        {
            blocks[GetBlockID(x, y)] = new BlockData();
            blocks[GetBlockID(x, y)].FirstTimeInitialize(x, y, color, BlockColor.NONE);
        }
    }
}
