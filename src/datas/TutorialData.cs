/*
 * Static array of three tutorial hint strings, read by index elsewhere.
 */
using UnityEngine;

namespace datas
{
    public class TutorialData
    {
        public static string[] TEXTS = new string[]
        {
            "Move the block to the board",
            "Match 3 or more colors",
            "Make combos for more points"
        };
    }
}
