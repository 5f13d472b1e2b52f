using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// Answers FBManager.GetPictureByID with the picture of one Facebook user.
/// </summary>
public delegate void PictureHandlerDelegate(string facebookId, bool result, Sprite sprite);

/// <summary>
/// Answers PFManager.GetFriendLeaderboard with the friends' entries of one statistic.
/// </summary>
public delegate void LeaderboardHandlerDelegate(string statisticName, bool result, List<PlayerLeaderboardEntry> leaderboard);
