// Stand-in for PlayFab, the game's online back end (accounts, player data, statistics, friends'
// leaderboards, PlayStream events): a small local server whose store is one JSON file in
// $PLAYFAB_STORE_DIR, else Application.persistentDataPath (beside the save). Every login reloads the
// file and every write saves it, so a later start finds what an earlier one wrote. Answers at once.
using System;
using System.Collections.Generic;
using System.IO;
using Facebook.Unity;
using Newtonsoft.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    /// <summary>
    /// The local server; every call but a login and SetTitleData acts for the logged-in player.
    /// </summary>
    public static class PlayFabServer
    {
        /// <summary>
        /// One account and what is kept for it.
        /// </summary>
        public class Player
        {
            public string PlayFabId;
            public string CustomId;
            public string FacebookId;
            public string FullName;
            public Dictionary<string, string> Data = new Dictionary<string, string>();
            public Dictionary<string, int> Statistics = new Dictionary<string, int>();
        }

        /// <summary>
        /// A recorded player event.
        /// </summary>
        public class PlayerEvent
        {
            public string PlayFabId;
            public string EventName;
            public Dictionary<string, object> Body;
        }

        /// <summary>
        /// What the store file holds.
        /// </summary>
        public class StoreData
        {
            public List<Player> Players = new List<Player>();
            public Dictionary<string, string> TitleData = new Dictionary<string, string>();
            public List<PlayerEvent> Events = new List<PlayerEvent>();
        }

        public static StoreData store;
        public static string playerId;

        public static string StorePath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("PLAYFAB_STORE_DIR");
                return Path.Combine(string.IsNullOrEmpty(dir) ? Application.persistentDataPath : dir, "playfab_store.json");
            }
        }

        static Player Current
        {
            get { return store.Players.Find(p => p.PlayFabId == playerId); }
        }

        static void Load()
        {
            store = File.Exists(StorePath) ? JsonConvert.DeserializeObject<StoreData>(File.ReadAllText(StorePath)) : new StoreData();
        }

        static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(StorePath));
            File.WriteAllText(StorePath, JsonConvert.SerializeObject(store, Formatting.Indented));
        }

        static Player NewPlayer()
        {
            Player player = new Player();
            player.PlayFabId = (store.Players.Count + 1).ToString("X16");
            store.Players.Add(player);
            return player;
        }

        /// <summary>
        /// Logs in the player of a custom id (creating one if asked) and answers their id, or null.
        /// </summary>
        public static string LoginWithCustomID(string customId, bool createAccount)
        {
            Load();
            Player player = store.Players.Find(p => p.CustomId == customId);
            if (player == null && createAccount)
            {
                player = NewPlayer();
                player.CustomId = customId;
                Save();
            }
            playerId = player == null ? null : player.PlayFabId;
            return playerId;
        }

        /// <summary>
        /// Logs in the player linked to the token's Facebook user and answers their id, or null when
        /// Facebook does not know the token. An unlinked Facebook user is linked to the player
        /// logged in before (so they keep their data), else gets a new player.
        /// </summary>
        public static string LoginWithFacebook(string accessToken)
        {
            AccessToken token = AccessToken.CurrentAccessToken;
            if (token == null || token.TokenString != accessToken)
            {
                return null;
            }
            Load();
            Player player = store.Players.Find(p => p.FacebookId == token.UserId);
            if (player == null)
            {
                player = store.Players.Find(p => p.PlayFabId == playerId && p.FacebookId == null) ?? NewPlayer();
                player.FacebookId = token.UserId;
                player.FullName = FB.userName;
                Save();
            }
            playerId = player.PlayFabId;
            return playerId;
        }

        public static UserAccountInfo GetAccountInfo()
        {
            Player player = Current;
            UserAccountInfo info = new UserAccountInfo();
            info.PlayFabId = player.PlayFabId;
            if (player.FacebookId != null)
            {
                info.FacebookInfo = new UserFacebookInfo();
                info.FacebookInfo.FacebookId = player.FacebookId;
                info.FacebookInfo.FullName = player.FullName;
            }
            return info;
        }

        public static Dictionary<string, string> GetTitleData()
        {
            return store.TitleData;
        }

        /// <summary>
        /// Stand-in only (tests): sets one title data value in the store file.
        /// </summary>
        public static void SetTitleData(string key, string value)
        {
            Load();
            store.TitleData[key] = value;
            Save();
        }

        public static void UpdateUserData(Dictionary<string, string> data)
        {
            Player player = Current;
            foreach (KeyValuePair<string, string> pair in data)
            {
                player.Data[pair.Key] = pair.Value;
            }
            Save();
        }

        public static Dictionary<string, UserDataRecord> GetUserData(List<string> keys)
        {
            Player player = Current;
            Dictionary<string, UserDataRecord> records = new Dictionary<string, UserDataRecord>();
            string value;
            foreach (string key in keys)
            {
                if (player.Data.TryGetValue(key, out value))
                {
                    UserDataRecord record = new UserDataRecord();
                    record.Value = value;
                    records[key] = record;
                }
            }
            return records;
        }

        /// <summary>
        /// Keeps the last value sent of each statistic, but adds up NumSessions, which the title
        /// aggregates by sum.
        /// </summary>
        public static void UpdatePlayerStatistics(List<string> names, List<int> values)
        {
            Player player = Current;
            for (int i = 0; i < names.Count; i++)
            {
                player.Statistics.TryGetValue(names[i], out int previous);
                player.Statistics[names[i]] = names[i] == "NumSessions" ? previous + values[i] : values[i];
            }
            Save();
        }

        public static List<StatisticValue> GetPlayerStatistics()
        {
            List<StatisticValue> statistics = new List<StatisticValue>();
            foreach (KeyValuePair<string, int> pair in Current.Statistics)
            {
                StatisticValue statistic = new StatisticValue();
                statistic.StatisticName = pair.Key;
                statistic.Value = pair.Value;
                statistics.Add(statistic);
            }
            return statistics;
        }

        /// <summary>
        /// The player's Facebook friends among the known players: the other players linked to
        /// Facebook, if the player is.
        /// </summary>
        public static List<FriendInfo> GetFriendsList()
        {
            List<FriendInfo> friends = new List<FriendInfo>();
            if (Current.FacebookId == null)
            {
                return friends;
            }
            foreach (Player player in store.Players)
            {
                if (player.PlayFabId != playerId && player.FacebookId != null)
                {
                    FriendInfo friend = new FriendInfo();
                    friend.FriendPlayFabId = player.PlayFabId;
                    friend.FacebookInfo = new UserFacebookInfo();
                    friend.FacebookInfo.FacebookId = player.FacebookId;
                    friend.FacebookInfo.FullName = player.FullName;
                    friends.Add(friend);
                }
            }
            return friends;
        }

        /// <summary>
        /// The player and their friends that have the statistic, highest value first.
        /// </summary>
        public static List<PlayerLeaderboardEntry> GetFriendLeaderboard(string statisticName)
        {
            List<string> ids = GetFriendsList().ConvertAll(f => f.FriendPlayFabId);
            ids.Add(playerId);
            List<PlayerLeaderboardEntry> leaderboard = new List<PlayerLeaderboardEntry>();
            int value;
            foreach (Player player in store.Players)
            {
                if (ids.Contains(player.PlayFabId) && player.Statistics.TryGetValue(statisticName, out value))
                {
                    PlayerLeaderboardEntry entry = new PlayerLeaderboardEntry();
                    entry.PlayFabId = player.PlayFabId;
                    entry.StatValue = value;
                    entry.DisplayName = player.FullName;
                    leaderboard.Add(entry);
                }
            }
            leaderboard.Sort((a, b) => b.StatValue.CompareTo(a.StatValue));
            return leaderboard;
        }

        /// <summary>
        /// Records a player event in the store and prints it.
        /// </summary>
        public static void WritePlayerEvent(string eventName, Dictionary<string, object> body)
        {
            PlayerEvent playerEvent = new PlayerEvent();
            playerEvent.PlayFabId = playerId;
            playerEvent.EventName = eventName;
            playerEvent.Body = body;
            store.Events.Add(playerEvent);
            Save();
            Debug.Log("PlayFab event " + eventName + " " + JsonConvert.SerializeObject(body));
        }
    }
}
