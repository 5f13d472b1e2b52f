/// <summary>
/// How a rewarded video ended; only SUCCESS earns the reward.
/// </summary>
public enum WatchVideoResultEnum
{
    SUCCESS, FAILED, SKIPPED, NOT_AVAILABLE
}
