/*
 * Describes one block on the board. Its grid coordinates and colours are saved; the rest is
 * runtime movement, squash and match/remove animation state. FirstTimeInitialize sets the saved
 * fields and then calls Initialize to reset the runtime state. Clone rebuilds a copy from the
 * saved fields and then copies position, state, piece and motion values.
 */
using System;
using UnityEngine;

namespace datas
{
    [Serializable]
	public class BlockData
    {
        public int x;
        public int y;
        public BlockColor blockColor;
        public BlockColor blockInside;

        [NonSerialized]
        public Vector2 position;
        [NonSerialized]
		public BlockState state ;
        [NonSerialized]
		public bool isMarked ;
        [NonSerialized]
		public float speed ;
        [NonSerialized]
		public float acceleration ;
        [NonSerialized]
		public float squash ;
        [NonSerialized]
		public float squashAmount ;
        [NonSerialized]
		public float squashOffset ;
        [NonSerialized]
		public float matchTimer ;
        [NonSerialized]
		public float removeTimer ;
        [NonSerialized]
		public Vector2 removeDestination ;
        [NonSerialized]
		public Vector2 removeStartPosition ;
        [NonSerialized]
		public float removeDelay ;
        [NonSerialized]
		public float appearTimer ;
        [NonSerialized]
		public Vector2 piecePosition ;
        [NonSerialized]
		public float pieceScale ;

		public BlockData ()
		{
		}

		/// <summary>
		/// Used for a new block; a loaded block gets its saved fields from deserialization and only
		/// needs Initialize.
		/// </summary>
		public void FirstTimeInitialize (int col, int row, BlockColor blockColor, BlockColor blockInside)
        {
            this.x = col;
            this.y = row;
            this.blockColor = blockColor;
            this.blockInside = blockInside;

            this.Initialize() ;
		}

		/// <summary>
		/// Resets state, marking and motion only. Position, timers and removal targets keep their
		/// values.
		/// </summary>
		public void Initialize ()
        {
            this.state = BlockState.WAITING ;
			this.isMarked = false ;
			this.acceleration = Constants.BLOCK_ACCELERATION ;
			this.speed = 0 ;
			this.squash = 0 ;
			this.squashAmount = 0 ;
			this.squashOffset = 0 ;
		}

		/// <summary>
		/// isMarked, matchTimer, removeTimer, removeDelay, removeDestination, removeStartPosition
		/// and appearTimer are not copied. The clone gets isMarked false from Initialize and
		/// defaults for the rest.
		/// </summary>
		public BlockData Clone ()
        {
			BlockData clone = new BlockData () ;
            
            clone.FirstTimeInitialize(this.x, this.y, this.blockColor, this.blockInside);
			clone.position = this.position ;
			clone.state = this.state ;
			clone.piecePosition = this.piecePosition ;
			clone.pieceScale = this.pieceScale ;
			clone.speed = this.speed ;
			clone.acceleration = this.acceleration ;
			clone.squash = this.squash ;
			clone.squashAmount = this.squashAmount ;
			clone.squashOffset = this.squashOffset ;
			return clone;
		}

        /// <summary>
        /// BlockColor.NONE in blockInside means no inner block.
        /// </summary>
        public bool HasBlockInside()
        {
            return !(this.blockInside == BlockColor.NONE);
        }
    }
}
