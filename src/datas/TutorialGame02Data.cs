/*
 * Sets up the same scripted game as TutorialGame01Data: base initialization first, then a single
 * TRIANGLE_DOWN piece in container 0 with fixed A and B colors at fixed speed, then preset board
 * blocks, then isTutorial. Piece blocks go through PieceData.AddBlock, which places each at its
 * own coordinates and sets its position.
 */
using UnityEngine;
using datas;

namespace datas
{
    public class TutorialGame02Data : GameData
    {
        public TutorialGame02Data()
        {
            // Called before anything touches pieces or blocks on the base class.
            FirstTimeInitialize(7, 7, 0, 3, 1);

            var piece = new PieceData();
            piece.containerId = 0;
            // FirstTimeInitialize has to run before AddBlock, because AddBlock reads
            // blockPositions.
            piece.FirstTimeInitialize(3, 2, PieceType.TRIANGLE_DOWN);
            // add blocks to piece
            var block = new BlockData();
            // The cells used are (0,0), (1,0), (2,0) and (1,1), with colors A, B, A, B; cell (0,1)
            // and cell (2,1) stay empty.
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

            // Fills the bottom row at y = 6 from x = 1 to 5, three-wide rows for y = 5 to 3, and a
            // single column at x = 3 above them.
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
        /// Overwrites the slot GetBlockID returns without any range or occupancy check, and sets
        /// only position and color, not speed or state.
        /// </summary>
        public void AddBlock(int x, int y, BlockColor color)
        {
            blocks[GetBlockID(x, y)] = new BlockData();
            blocks[GetBlockID(x, y)].FirstTimeInitialize(x, y, color, BlockColor.NONE);
        }
    }
}
