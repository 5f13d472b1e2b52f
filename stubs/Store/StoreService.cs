// Stand-in for the app store's in-app purchasing (Google Play billing as Unity IAP reaches it): a
// catalog price for each product, a purchase that answers unpaid unless a test has let the next one
// through (after its payment sheet has been up for a second of frames), a restore that finds
// nothing (at once). Prints a line for each.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace AppStore
{
    /// <summary>
    /// The store as the game's IapManager reaches it.
    /// </summary>
    public static class StoreService
    {
        public const string PRICE = "$0.99";

        private static bool nextPurchaseAllowed;
        private static int numTransactions;

        /// <summary>
        /// Answers the price text of each product.
        /// </summary>
        public static void Initialize(List<string> productIds, Action<Dictionary<string, string>> initialized)
        {
            Dictionary<string, string> prices = new Dictionary<string, string>();
            foreach (string id in productIds)
            {
                prices[id] = PRICE;
            }
            Debug.Log("Store initialized: " + string.Join(", ", productIds));
            initialized(prices);
        }

        /// <summary>
        /// Stand-in only (tests): the next purchase is paid and goes through.
        /// </summary>
        public static void AllowNextPurchase()
        {
            nextPurchaseAllowed = true;
        }

        /// <summary>
        /// The payment sheet: answers the purchase once SHEET_TIME seconds of frames have passed.
        /// </summary>
        class PaymentSheet : MonoBehaviour
        {
            public float timer = SHEET_TIME;
            public Action answer;

            void Update()
            {
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    Destroy(gameObject);
                    answer();
                }
            }
        }

        public const float SHEET_TIME = 1f;

        /// <summary>
        /// Answers, when the payment sheet closes, the receipt JSON of a paid purchase, or null when
        /// it is not paid.
        /// </summary>
        public static void Purchase(string productId, Action<string> finished)
        {
            new GameObject("payment sheet").AddComponent<PaymentSheet>().answer = () => Answer(productId, finished);
        }

        static void Answer(string productId, Action<string> finished)
        {
            if (!nextPurchaseAllowed)
            {
                Debug.Log("Store purchase " + productId + ": not paid");
                finished(null);
                return;
            }
            nextPurchaseAllowed = false;
            string transactionId = "GPA." + (++numTransactions).ToString("D4");
            Dictionary<string, object> purchase = new Dictionary<string, object>();
            purchase.Add("orderId", transactionId);
            purchase.Add("productId", productId);
            purchase.Add("purchaseState", 0);
            Dictionary<string, string> payload = new Dictionary<string, string>();
            payload.Add("json", JsonConvert.SerializeObject(purchase));
            payload.Add("signature", "");
            Dictionary<string, string> receipt = new Dictionary<string, string>();
            receipt.Add("Store", "GooglePlay");
            receipt.Add("TransactionID", transactionId);
            receipt.Add("Payload", JsonConvert.SerializeObject(payload));
            Debug.Log("Store purchase " + productId + ": paid (" + transactionId + ")");
            finished(JsonConvert.SerializeObject(receipt));
        }

        /// <summary>
        /// Looks for earlier purchases to restore and finds none; answers that it finished.
        /// </summary>
        public static void Restore(Action<bool> finished)
        {
            Debug.Log("Store restore: no purchases found");
            finished(true);
        }
    }
}
