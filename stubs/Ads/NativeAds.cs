// Stand-in for the native ads SDK bridge (an ad service; none here): logs each call. Ads are always
// ready, and a shown ad answers at once the way the native SDK does, by a message to the scene
// object named "OcMessage".
using UnityEngine;

namespace Ads
{
    public static class NativeAds
    {
        /// <summary>
        /// Set by a test: the next rewarded video is skipped instead of watched.
        /// </summary>
        public static bool NextVideoSkipped;

        public static void ShowBanner()
        {
            Debug.Log("Ads: ShowBanner");
        }

        public static void HideBanner()
        {
            Debug.Log("Ads: HideBanner");
        }

        public static bool IsInterstitialReady()
        {
            return true;
        }

        public static void ShowInterstitial()
        {
            Debug.Log("Ads: ShowInterstitial");
            Answer("interstitialAdCallBack");
        }

        public static bool IsRewardedVideoReady()
        {
            return true;
        }

        public static void ShowRewardedVideo()
        {
            Debug.Log("Ads: ShowRewardedVideo");
            bool skipped = NextVideoSkipped;
            NextVideoSkipped = false;
            Answer(skipped ? "videoCallBackFail" : "videoCallBack");
        }

        public static void Rate()
        {
            Debug.Log("Ads: Rate");
        }

        public static void ShowMoreGames()
        {
            Debug.Log("Ads: ShowMoreGames");
        }

        public static void OpenFacebook()
        {
            Debug.Log("Ads: OpenFacebook");
        }

        public static void ReportEvent(string name, string value, string extra)
        {
            Debug.Log("Ads: ReportEvent " + name + " " + value + " " + extra);
        }

        private static void Answer(string message)
        {
            GameObject.Find("OcMessage").SendMessage(message);
        }
    }
}
