/// <summary>
/// Shared string keys naming the game's points, score tables and session count.
/// </summary>
public class StatisticNames
{
    public static string POINTS = "Points";
    public static string ALL_TIME_SCORES = "AllTimeScores";
    public static string WEEKLY_SCORES = "WeeklyScores";
    public static string NUM_SESSIONS = "NumSessions";
}
