/*
 * Concrete UnityEvent subclass carrying one bool argument.
 */
using UnityEngine;
using UnityEngine.Events;

namespace datas
{
	public class FBEvent : UnityEvent<bool>
	{
		public FBEvent ()
		{

		}
	}
}
