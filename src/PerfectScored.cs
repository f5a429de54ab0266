/*
 * Reports achievement progress from the stored PerfectScored counter.
 */
using UnityEngine;

public class PerfectScored : Achievement {
	public override int GetRealCurrentState() {
		return AchievementManager.instance.GetData(AchievementKeys.PerfectScored);
	}
}
