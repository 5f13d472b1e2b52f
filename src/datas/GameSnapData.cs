/*
 * Serializable snapshot of a board: cloned blocks and pieces plus piece index, location, score
 * earned and combo values. CopyFromGameData fills only the two lists; the other fields are set
 * elsewhere.
 */
using System;
using System.Collections.Generic;

namespace datas
{
    [Serializable]
    public class GameSnapData
	{
        public List<BlockData> blocks;
        public List<PieceData> pieces;
        public int pieceIndex;
        public int scoreEarned;
        public int pieceLocation;
        public int combo;

		public GameSnapData ()
		{
            this.pieces = new List<PieceData>();
            this.blocks = new List<BlockData>();
		}

        public void CopyFromGameData(GameData gameData)
        {
            // New lists replace the old ones, so references held to an earlier snapshot's lists
            // are unaffected.
            this.blocks = new List<BlockData>();

            for(int i = 0, max = gameData.blocks.Length; i < max; ++i)
            {
                if(gameData.blocks[i] == null)
                {
                    // Empty cells are skipped, so the list is compacted and each block's own x and
                    // y give its cell.
                    continue;
                }

                this.blocks.Add(gameData.blocks[i].Clone());
            }

            this.pieces = new List<PieceData>();

            for(int i = 0, max = gameData.pieces.Count; i < max; ++i)
            {
                this.pieces.Add(gameData.pieces[i].Clone());
            }
        }
	}
}
