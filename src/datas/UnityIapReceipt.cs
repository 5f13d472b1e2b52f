/*
 * Plain holder for a store name, a transaction id and a payload string.
 */
using UnityEngine;

namespace datas
{
    public class UnityIapReceipt
    {
        public string Store;
        public string TransactionID;
        public string Payload;
    }
}
