/*
 * Serializable mute flags and music and effect volumes, both volumes defaulting to 1.
 */
using System;
using UnityEngine;

namespace datas
{
    [Serializable]
    public class SoundSettings
    {
        public bool isSoundMuted = false;
        public bool isMusicMuted = false;

        public float mscVolume = 1f;
        public float sfxVolume = 1f;
    }
}
