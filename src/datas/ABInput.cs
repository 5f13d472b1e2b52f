/*
 * Holds one pointer's state: whether it is down, was down or was up, and its position.
 */
using UnityEngine;

namespace datas
{
	public class ABInput
	{
		public bool isDown ;
		public bool wasDown ;
		public bool wasUp ;
		public Vector2 position ;

		public ABInput ()
		{

		}
	}
}
