// Stand-in for PlayFab's client models (PlayFab.ClientModels): the shapes the local PlayFab server
// stand-in answers with, named as the game reads them.
namespace PlayFab.ClientModels
{
    /// <summary>
    /// A player's linked Facebook account.
    /// </summary>
    public class UserFacebookInfo
    {
        public string FacebookId;
        public string FullName;
    }

    /// <summary>
    /// The logged-in player's account; FacebookInfo is null until a Facebook account is linked.
    /// </summary>
    public class UserAccountInfo
    {
        public string PlayFabId;
        public UserFacebookInfo FacebookInfo;
    }

    /// <summary>
    /// A friend of the logged-in player.
    /// </summary>
    public class FriendInfo
    {
        public string FriendPlayFabId;
        public UserFacebookInfo FacebookInfo;
    }

    /// <summary>
    /// One row of a leaderboard.
    /// </summary>
    public class PlayerLeaderboardEntry
    {
        public string PlayFabId;
        public int StatValue;
        public string DisplayName;
    }

    /// <summary>
    /// One statistic of the logged-in player.
    /// </summary>
    public class StatisticValue
    {
        public string StatisticName;
        public int Value;
    }

    /// <summary>
    /// One user data value.
    /// </summary>
    public class UserDataRecord
    {
        public string Value;
    }
}
