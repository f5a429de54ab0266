/*
 * Achievement tracking the BasketScored counter, which Ball increments by one per basket.
 */
using UnityEngine;

public class BasketScored : Achievement
{
    public override int GetRealCurrentState()
    {
        return AchievementManager.instance.GetData(AchievementKeys.BasketScored);
    }
}
