/*
 * Pairs a piece category and type with a weight and a difChange value, all set by the constructor.
 */
using UnityEngine;

namespace datas
{
	public class PieceChance
	{
		public PieceType type ;
		public PieceCategory category ;
		public float weight ;
        public float difChange ;

		public PieceChance (PieceCategory category, PieceType type, float weight, float difChange)
		{
			this.category = category ;
			this.type = type ;
			this.weight = weight ;
            this.difChange = difChange ;
		}
	}
}
