/*
 * Lets UI buttons trigger ads. The Fetch and Show methods call the same AdsManager calls, with a
 * null callback for interstitials and rewarded videos.
 */
using UnityEngine;

public class DemoManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; the last instance to wake wins.
    /// </summary>
    public static DemoManager instance;

    void Awake()
    {
        instance = this;
    }

    public void FetchBanner()
    {
        AdsManager.Instance.ShowBanner();
    }

    public void FetchInterstitial()
    {
        AdsManager.Instance.ShowInterstitial(null);
    }

    public void FetchVideo()
    {
        AdsManager.Instance.ShowRewardedVideo(null);
    }

    public void ShowBanner()
    {
        AdsManager.Instance.ShowBanner();
    }

    public void ShowInterstitial()
    {
        AdsManager.Instance.ShowInterstitial(null);
    }

    public void ShowVideo()
    {
        AdsManager.Instance.ShowRewardedVideo(null);
    }
}
