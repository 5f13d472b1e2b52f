/*
 * Plain holder for a purchase JSON string and its signature, with no logic.
 */
using UnityEngine;

namespace datas
{
    public class UnityIapGooglePlayPayload
    {
        public string json;
        public string signature;
    }
}
