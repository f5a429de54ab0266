/*
 * Testing hook that turns off both regular and rewarded ads in GameManager.
 */
using UnityEngine;

public class NoAdsFeature : AbstractFeature {

    public override void OnApplyTesting() {
        GameManager.instance.noAds = true;
        GameManager.instance.noRewarded = true;
    }
}
