/*
 * Pairs an audio clip with the AudioSource that plays it.
 */
using UnityEngine;

namespace datas
{
	public class AudioData
	{
		public AudioSource source ;
		public AudioClip clip ;

		public AudioData(AudioClip clip)
		{
			this.clip = clip ;
		}

		/// <summary>
		/// source must have been assigned first, because the constructor only sets clip.
		/// </summary>
		public bool HasEnded()
		{
			return !(this.source.isPlaying) ;
		}
	}
}
