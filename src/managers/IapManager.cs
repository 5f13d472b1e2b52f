/*
 * Sells ad removal and themes through StoreService. Initialize creates the one instance, keeps the
 * AppController and asks the store about every key of prices; when the store answers, the returned
 * prices are copied in and initializedEvent fires. BuyProductID sets isProcessing and passes the
 * store a callback that routes the receipt to PurchaseHandler. PurchaseHandler grants the bought
 * item through AppController and then clears isProcessing. Initialize must run before any
 * purchase, because instance and appController are only set there.
 */
using System;
using System.Collections.Generic;
using AppStore;
using datas;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// In-app purchases (ad removal, themes) through the store. prices holds an entry for every
/// product from the start ("" until the store answers).
/// </summary>
public class IapManager
{
    public const string REMOVE_AD_ID = "com.example.puzzlegame.removeads";
    public const string LIGHT_THEME_ID = "com.example.puzzlegame.theme.light";
    public const string XMAS_THEME_ID = "com.example.puzzlegame.theme.xmas";

    public static IapManager instance;
    public static bool isProcessing;
    public static Dictionary<string, string> prices = new Dictionary<string, string>
    {
        { REMOVE_AD_ID, "" }, { LIGHT_THEME_ID, "" }, { XMAS_THEME_ID, "" }
    };

    public UnityEvent initializedEvent = new UnityEvent();
    private AppController appController;

    public static void Initialize(AppController appController)
    {
        instance = new IapManager();
        isProcessing = false;
        instance.appController = appController;
        // The keys are copied into a new list, so the store is asked about exactly the three
        // products known at this point.
        StoreService.Initialize(new List<string>(prices.Keys), instance.StoreInitializedHandler);
    }

    /// <summary>
    /// The product sold for a theme, null for one that is not sold for money.
    /// </summary>
    public static string GetProductIDForTheme(ThemeType type)
    {
        switch (type)
        {
            case ThemeType.LIGHT: return LIGHT_THEME_ID;
            case ThemeType.XMAS: return XMAS_THEME_ID;
            default: return null;
        }
    }

    void StoreInitializedHandler(Dictionary<string, string> storePrices)
    {
        foreach (KeyValuePair<string, string> pair in storePrices)
        {
            // A key the store returns is added even if prices lacked it; a product the store
            // leaves out keeps its "".
            prices[pair.Key] = pair.Value;
        }
        initializedEvent.Invoke();
    }

    public void BuyProductID(string productId)
    {
        isProcessing = true;
        StoreService.Purchase(productId, receipt => PurchaseHandler(productId, receipt));
    }

    /// <summary>
    /// A paid purchase (receipt not null) grants what was bought; an unpaid one grants nothing.
    /// </summary>
    void PurchaseHandler(string productId, string receiptJson)
    {
        if (receiptJson != null)
        {
            UnityIapReceipt receipt = JsonConvert.DeserializeObject<UnityIapReceipt>(receiptJson);
            // Payload is itself a JSON string, so it is parsed a second time, and here it is used
            // only for the log line.
            UnityIapGooglePlayPayload payload = JsonConvert.DeserializeObject<UnityIapGooglePlayPayload>(receipt.Payload);
            Debug.Log("Purchase completed: " + productId + " " + receipt.Store + " " + receipt.TransactionID + " " + payload.json);
            if (productId == REMOVE_AD_ID)
            {
                appController.ProcessAdRemovalBought();
            }
            // Each theme is checked, so every theme that maps to the product is unlocked;
            // REMOVE_AD_ID matches no theme.
            foreach (ThemeType type in Enum.GetValues(typeof(ThemeType)))
            {
                if (GetProductIDForTheme(type) == productId)
                {
                    appController.UnlockTheme(type, true);
                }
            }
        }
        else
        {
            Debug.Log("Purchase failed: " + productId);
        }
        isProcessing = false;
    }

    public void RestorePurchases()
    {
        StoreService.Restore(result => Debug.Log("Restore purchases finished: " + result));
    }
}
