/*
 * Achievement whose progress is the GameScore counter read from AchievementManager.
 */
using UnityEngine;

public class AllTimeScore : Achievement
{
    public override int GetRealCurrentState()
    {
        return AchievementManager.instance.GetData(AchievementKeys.GameScore);
    }
}
