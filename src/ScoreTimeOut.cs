/*
 * Reports achievement progress from the stored ScoreTimeOut counter.
 */
using UnityEngine;

public class ScoreTimeOut : Achievement {
	public override int GetRealCurrentState() {
		return AchievementManager.instance.GetData(AchievementKeys.ScoreTimeOut);
	}
}
