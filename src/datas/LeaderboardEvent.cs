/*
 * Concrete UnityEvent subclass carrying a string argument and a bool argument.
 */
using UnityEngine;
using UnityEngine.Events;

namespace datas
{
	public class LeaderboardEvent : UnityEvent<string, bool>
	{
		public LeaderboardEvent ()
		{

		}
	}
}
