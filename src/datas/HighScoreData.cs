/*
 * Serializable entry pairing a sprite and a name with a score.
 */
using System;
using UnityEngine;

namespace datas
{
    [Serializable]
	public class HighScoreData
    {
        public Sprite sprite;
        public string name;
        public int score;

        public HighScoreData()
        {

        }
    }
}
