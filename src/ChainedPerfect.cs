/*
 * Reports the stored ChainedPerfect achievement value as this achievement's current state.
 */
using UnityEngine;

public class ChainedPerfect : Achievement
{
    public override int GetRealCurrentState()
    {
        return AchievementManager.instance.GetData(AchievementKeys.ChainedPerfect);
    }
}
