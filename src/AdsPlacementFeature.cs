/*
 * When applied, turns on GameManager's flag for showing ads after scoring in normal games.
 */
using UnityEngine;

public class AdsPlacementFeature : AbstractFeature {

    public override void OnApplyTesting() {
        GameManager.instance.showAdsAfterScoreInNormalGame = true;
    }
}
