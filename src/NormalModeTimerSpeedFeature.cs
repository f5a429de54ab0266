/*
 * Overrides NormalGameMode's static timer speed increase when this testing feature is applied.
 */
using UnityEngine;

public class NormalModeTimerSpeedFeature : AbstractFeature
{
    public float timerSpeedIncreseOverride = 0.15f;

    public override void OnApplyTesting()
    {
        NormalGameMode.timerSpeedIncrease = timerSpeedIncreseOverride;
    }

    
}
