/*
 * Concrete UnityEvent subclass carrying one BlockData argument.
 */
using UnityEngine;
using UnityEngine.Events;

namespace datas
{
	public class GameBlockEvent : UnityEvent<BlockData> 
	{
        public GameBlockEvent()
        {

        }
	}
}
