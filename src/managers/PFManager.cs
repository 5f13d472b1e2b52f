/*
 * Every method calls PlayFabServer directly and runs its callback or handler before returning, so
 * whatever the caller does next already runs inside the call. The values that other code reads
 * later stay in static fields: playFabId after a successful login, and accountInfo and friends
 * after their fetches. Initialize must come before GetTitleData. It stores the AppData that
 * GetTitleData writes the config values into, and that field stays null until Initialize runs.
 */
using System;
using System.Collections.Generic;
using datas;
using Newtonsoft.Json;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// Login, title data, user data, statistics, friends' leaderboards and player events, through
/// PlayFab. The title data value under TITLE_CONFIG_KEY is a TitleConfig in JSON.
/// </summary>
public static class PFManager
{
    public const string TITLE_CONFIG_KEY = "TitleConfig";

    public static string playFabId;
    public static UserAccountInfo accountInfo;
    /// <summary>
    /// Starts as an empty list so that readers can loop over it before GetFriendsList replaces it.
    /// </summary>
    public static List<FriendInfo> friends = new List<FriendInfo>();

    private static AppData appData;

    public static void Initialize(AppData appData)
    {
        PFManager.appData = appData;
    }

    /// <summary>
    /// Logs in with the device's id, creating the account the first time.
    /// </summary>
    public static void LoginWithCustomID(Action<bool> callback)
    {
        LoginHandler(PlayFabServer.LoginWithCustomID(SystemInfo.deviceUniqueIdentifier, true), callback);
    }

    public static void LoginWithFacebookToken(string token, Action<bool> callback)
    {
        LoginHandler(PlayFabServer.LoginWithFacebook(token), callback);
    }

    /// <summary>
    /// A null id counts as a failed login: playFabId keeps its earlier value and the callback gets
    /// false.
    /// </summary>
    static void LoginHandler(string id, Action<bool> callback)
    {
        if (id != null)
        {
            playFabId = id;
        }
        callback(id != null);
    }

    public static void GetTitleData(Action<bool> callback)
    {
        string json;
        // When the key is missing, AppData keeps its current values and the callback still gets
        // true. Only the three fields below are copied from the config.
        if (PlayFabServer.GetTitleData().TryGetValue(TITLE_CONFIG_KEY, out json))
        {
            TitleConfig config = JsonConvert.DeserializeObject<TitleConfig>(json);
            appData.startBoostCost = config.startBoostCost;
            appData.startBoostPower = config.startBoostPower;
            appData.videoCoinReward = config.videoCoinReward;
        }
        callback(true);
    }

    public static void GetAccountInfo(Action<bool> callback)
    {
        accountInfo = PlayFabServer.GetAccountInfo();
        callback(true);
    }

    public static void GetFriendsList(Action<bool> callback)
    {
        friends = PlayFabServer.GetFriendsList();
        callback(true);
    }

    public static void GetFriendLeaderboard(string statisticName, LeaderboardHandlerDelegate handler)
    {
        // Success is always reported as true. The entries come straight from PlayFabServer.
        handler(statisticName, true, PlayFabServer.GetFriendLeaderboard(statisticName));
    }

    public static void SetUserStatistics(List<string> statisticNames, List<int> values)
    {
        PlayFabServer.UpdatePlayerStatistics(statisticNames, values);
    }

    public static void GetUserStatistics(Action<List<StatisticValue>> callback)
    {
        callback(PlayFabServer.GetPlayerStatistics());
    }

    public static void WritePlayerEvent(string eventName, Dictionary<string, object> body)
    {
        WritePlayerEvent(eventName, body, null);
    }

    /// <summary>
    /// The callback is optional. It gets true once the write call returns, and that value is not
    /// taken from any result.
    /// </summary>
    public static void WritePlayerEvent(string eventName, Dictionary<string, object> body, Action<bool> callback)
    {
        PlayFabServer.WritePlayerEvent(eventName, body);
        if (callback != null)
        {
            callback(true);
        }
    }

    public static void SetUserData(Dictionary<string, string> data)
    {
        PlayFabServer.UpdateUserData(data);
    }

    public static void GetUserData(List<string> keys, Action<bool, Dictionary<string, UserDataRecord>> callback)
    {
        callback(true, PlayFabServer.GetUserData(keys));
    }
}
