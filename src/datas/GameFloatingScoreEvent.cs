/*
 * Concrete UnityEvent subclass carrying one FloatingScoreData argument.
 */
using UnityEngine;
using UnityEngine.Events;

namespace datas
{
	public class GameFloatingScoreEvent : UnityEvent<FloatingScoreData>
	{
		public GameFloatingScoreEvent ()
		{
		}
	}
}
