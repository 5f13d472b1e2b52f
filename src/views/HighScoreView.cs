using UnityEngine;

namespace views {
/// <summary>
/// One row of the friends' leaderboard: the name, the score of one statistic and the picture of a
/// FriendData, redrawn on its updateEvent. The cover marks the player's own row.
/// </summary>
public class HighScoreView {

	#region Data
	public datas.FriendData friendData;
	public string statisticName;
	public Theme theme;
	public bool isUser;
	#endregion

	#region Views
	public GameObject prefab;
	public GameObject view;
	public references.HighScoreReferences references;
	#endregion

	#region Constructors
	public HighScoreView(datas.FriendData friendData, GameObject prefab, string statisticName) {
		this.friendData = friendData;
		this.prefab = prefab;
		this.statisticName = statisticName;
	}
	#endregion

	#region Methods
	public void Create() {
		view = GameObject.Instantiate(prefab);
		references = view.GetComponent<references.HighScoreReferences>();
		references.cover.gameObject.SetActive(false);

		friendData.updateEvent.AddListener(UpdateHandler);
		UpdateHandler();
	}

	public void Remove() {
		friendData.updateEvent.RemoveListener(UpdateHandler);
		GameObject.Destroy(view);
	}

	/// <summary>
	/// Must come after Create; SetAsUser reapplies it.
	/// </summary>
	public void SetTheme(Theme theme) {
		this.theme = theme;

		references.nameText.color = isUser ? theme.playerNameText : theme.friendNameText;
		references.scoreText.color = isUser ? theme.playerScoreText : theme.friendScoreText;
		references.cover.sprite = isUser ? theme.leaderboardPlayer : theme.leaderboardFriend;
	}

	/// <summary>
	/// Must come after SetTheme.
	/// </summary>
	public void SetAsUser(bool isUser) {
		this.isUser = isUser;
		references.cover.gameObject.SetActive(isUser);
		SetTheme(theme);
	}

	public void UpdateHandler() {
		references.nameText.text = friendData.fullName;
		references.scoreText.text = (statisticName == StatisticNames.WEEKLY_SCORES ? friendData.weeklyScore : friendData.allTimeScore).ToString();

		if (friendData.facebookPicture != null)
			references.image.sprite = friendData.facebookPicture;
	}
	#endregion
}

}
