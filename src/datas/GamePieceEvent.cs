/*
 * Concrete UnityEvent subclass carrying one PieceData argument.
 */
using UnityEngine;
using UnityEngine.Events;

namespace datas
{
	public class GamePieceEvent : UnityEvent<PieceData> 
	{
        public GamePieceEvent()
        {

        }
	}
}
