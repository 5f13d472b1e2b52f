/*
 * Plain holder for three integer settings, with no logic or serialization attribute.
 */
using UnityEngine;

namespace datas
{
    public class TitleConfig
    {
        public int startBoostCost;
        public int startBoostPower;
        public int videoCoinReward;
    }
}
