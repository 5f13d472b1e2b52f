/// <summary>
/// Names of the player events sent to PlayFab.
/// </summary>
public class EventNames
{
    /// <summary>
    /// Each name is a static string rather than a const, so it is read at run time; all are lower
    /// case with underscores.
    /// </summary>
    public static string GAME_COMPLETED = "game_completed";
    public static string TUTORIAL_PASSED = "tutorial_passed";
    public static string TUTORIAL_FAILED = "tutorial_failed";
    public static string CRASH_REPORT = "crash_report";
    public static string REWARD_AD_CLICKED = "reward_ad_clicked";
    public static string REWARD_AD_SUCCESS = "reward_ad_success";
    public static string TWITTER_CLICKED = "twitter_clicked";
    public static string FACEBOOK_CLICKED = "facebook_clicked";
}
