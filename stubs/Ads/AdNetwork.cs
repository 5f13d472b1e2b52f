// Stand-in for the mobile ad network SDK (rewarded videos, interstitials, banners): nothing is
// fetched or drawn; a rewarded video is always ready and plays to its end, an interstitial opens and
// closes at once, the banner's state is held. Prints a line for each.
using System;
using UnityEngine;

namespace Ads
{
    /// <summary>
    /// The ad network as the game's AdManager reaches it.
    /// </summary>
    public static class AdNetwork
    {
        public static bool isBannerShown;

        /// <summary>
        /// Starts the network; the rewarded video it loads is ready at once.
        /// </summary>
        public static void Initialize(Action<bool> videoAvailabilityChanged)
        {
            Debug.Log("Ads initialized: rewarded video ready");
            videoAvailabilityChanged(true);
        }

        /// <summary>
        /// Plays a rewarded video; answers true when it was watched to the end.
        /// </summary>
        public static void ShowRewardedVideo(Action<bool> finished)
        {
            Debug.Log("Ads rewarded video shown to the end");
            finished(true);
        }

        public static void ShowInterstitial(Action opened, Action closed)
        {
            Debug.Log("Ads interstitial opened");
            opened();
            Debug.Log("Ads interstitial closed");
            closed();
        }

        public static void ShowBanner()
        {
            isBannerShown = true;
            Debug.Log("Ads banner shown");
        }

        public static void HideBanner()
        {
            isBannerShown = false;
            Debug.Log("Ads banner hidden");
        }
    }
}
