/*
 * Testing hook that sets GameManager's performance-adjustment flag to true.
 */
using UnityEngine;

public class NoPostProcess : AbstractFeature {

    public override void OnApplyTesting() {
        GameManager.instance.enablePerformanceAdjustement = true;
    }
}
