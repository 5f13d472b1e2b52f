/*
 * Holds a friend's name, two IDs, a picture and two scores, each instance with its own
 * updateEvent.
 */
using UnityEngine;
using UnityEngine.Events;

namespace datas
{
	public class FriendData
	{
		public string fullName ;
		public string facebookID ;
		public string playFabID ;
		public Sprite facebookPicture ;
		public int allTimeScore ;
		public int weeklyScore ;
        public UnityEvent updateEvent;
     

        public FriendData ()
		{
            this.updateEvent = new UnityEvent();
		}
	}
}
