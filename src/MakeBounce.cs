/*
 * Achievement whose progress is AchievementManager's stored Bounce counter.
 */
using UnityEngine;

public class MakeBounce : Achievement
{
    public override int GetRealCurrentState()
    {
        return AchievementManager.instance.GetData(AchievementKeys.Bounce);
    }
}
