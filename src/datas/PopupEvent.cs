/*
 * Concrete UnityEvent subclass carrying one PopupData argument.
 */
using UnityEngine;
using UnityEngine.Events;

namespace datas
{
	public class PopupEvent : UnityEvent<PopupData>
	{
		public PopupEvent ()
		{

		}
	}
}
