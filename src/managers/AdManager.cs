using System;
using Ads;
using UnityEngine.Events;

/// <summary>
/// Banners, interstitials and rewarded videos, through the ad network. videoAvailabilityChangedEvent
/// exists from the start so that screens can listen before Initialize.
/// </summary>
public static class AdManager
{
    public static bool isVideoAvailable;
    public static UnityEvent videoAvailabilityChangedEvent = new UnityEvent();

    public static void Initialize()
    {
        AdNetwork.Initialize(VideoAvailabilityChangedHandler);
    }

    static void VideoAvailabilityChangedHandler(bool available)
    {
        isVideoAvailable = available;
        videoAvailabilityChangedEvent.Invoke();
    }

    public static void ShowBanner()
    {
        AdNetwork.ShowBanner();
    }

    public static void HideBanner()
    {
        AdNetwork.HideBanner();
    }

    /// <summary>
    /// The game's sound is turned down while the ad shows.
    /// </summary>
    public static void ShowInterstitialAd()
    {
        AdNetwork.ShowInterstitial(SoundManager.AdOpened, SoundManager.AdClosed);
    }

    public static void ShowRewardVideo(Action<WatchVideoResultEnum> callback)
    {
        if (!isVideoAvailable)
        {
            callback(WatchVideoResultEnum.NOT_AVAILABLE);
            return;
        }
        AdNetwork.ShowRewardedVideo(completed => callback(completed ? WatchVideoResultEnum.SUCCESS : WatchVideoResultEnum.SKIPPED));
    }
}
