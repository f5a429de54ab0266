using System;
using UnityEngine;
using Ads;

/// <summary>
/// The game's side of the native ads SDK: banner, interstitials, rewarded videos, the ad removal
/// purchase and the store links. The SDK answers shown ads through OcMessage.
/// </summary>
public class AdsManager : MonoBehaviour
{
    public static AdsManager Instance;

    private Action interstitialCallback;
    private Action<bool> rewardedVideoCallback;

    void Awake()
    {
        Instance = this;
    }

    public void ShowBanner()
    {
        if (!AdsRemoved())
        {
            NativeAds.ShowBanner();
        }
    }

    public void HideBanner()
    {
        NativeAds.HideBanner();
    }

    public bool IsInterReady()
    {
        return NativeAds.IsInterstitialReady();
    }

    /// <summary>
    /// The callback runs when the ad closes or fails. Once ads are removed nothing is shown and it
    /// is not called.
    /// </summary>
    public void ShowInterstitial(Action callback)
    {
        if (!AdsRemoved())
        {
            interstitialCallback = callback;
            NativeAds.ShowInterstitial();
        }
    }

    public bool IsReadyRewardedVideo()
    {
        return NativeAds.IsRewardedVideoReady();
    }

    /// <summary>
    /// The callback gets true when the video was watched, false when it was not.
    /// </summary>
    public void ShowRewardedVideo(Action<bool> callback)
    {
        rewardedVideoCallback = callback;
        NativeAds.ShowRewardedVideo();
    }

    public void InterstitialCallBackSucc()
    {
        InterstitialDone();
    }

    public void InterstitialCallBackFail()
    {
        InterstitialDone();
    }

    public void RewardedVideoCallBackSucc()
    {
        RewardedVideoDone(true);
    }

    public void RewardedVideoCallBackFail()
    {
        RewardedVideoDone(false);
    }

    /// <summary>
    /// Records the removal (GameManager reads it at start) and hides the banner.
    /// </summary>
    public void BuyRemoveAd()
    {
        PlayerPrefs.SetInt("bc.removeAd", 1);
        PlayerPrefs.Save();
        GameManager.instance.noAds = true;
        NativeAds.HideBanner();
    }

    public bool HasRemoveAd()
    {
        return PlayerPrefs.GetInt("bc.removeAd", 0) == 1;
    }

    public void Rate()
    {
        NativeAds.Rate();
    }

    public void ShowMoreGame()
    {
        NativeAds.ShowMoreGames();
    }

    public void OpenFacebook()
    {
        NativeAds.OpenFacebook();
    }

    public void ShowLeaderboard()
    {
        Telretor.Platform.Services.ShowLeaderboards();
    }

    public void ReportEvent(string name, string value, string extra)
    {
        NativeAds.ReportEvent(name, value, extra);
    }

    private bool AdsRemoved()
    {
        return HasRemoveAd() || GameManager.instance.noAds;
    }

    private void InterstitialDone()
    {
        // Cleared first, so a callback that shows another ad keeps its own callback.
        Action callback = interstitialCallback;
        interstitialCallback = null;
        if (callback != null)
        {
            callback();
        }
    }

    private void RewardedVideoDone(bool watched)
    {
        Action<bool> callback = rewardedVideoCallback;
        rewardedVideoCallback = null;
        if (callback != null)
        {
            callback(watched);
        }
    }
}
