/*
 * Holds one floating score popup: its value, multiplier, centre, current position, scale and
 * remaining life.
 */
using UnityEngine;

namespace datas
{
	public class FloatingScoreData
	{
		public int score ;
		public Vector2 position ;
        public Vector2 center;
        public float life ;
		public float maxLife ;
        public int multiplier;
        public float scale;

		/// <summary>
		/// Position starts at the centre. life and maxLife both start at 1, and scale starts at 1.
		/// </summary>
		public FloatingScoreData (Vector2 center, int score, int multiplier)
        {
            this.scale = 1;
            this.multiplier = multiplier;
            this.center = center;
            this.position = center;
			this.score = score ;
			this.maxLife = this.life = 1;
		}
	}
}
