/*
 * Holds a column and row count set by its constructor.
 */
using UnityEngine;

namespace datas
{
	public class GridData
    {
        public int col;
        public int row;

		public GridData (int col, int row)
		{
            this.col = col;
            this.row = row;
		}
	}
}
