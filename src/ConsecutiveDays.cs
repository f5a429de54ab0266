/*
 * Reports the stored ConsecutiveDays achievement value as this achievement's current state.
 */
using UnityEngine;

public class ConsecutiveDays : Achievement
{
    public override int GetRealCurrentState()
    {
        return AchievementManager.instance.GetData(AchievementKeys.ConsecutiveDays);
    }
}
