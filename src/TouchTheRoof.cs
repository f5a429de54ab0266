/*
 * Reports achievement progress from the stored RoofTouch counter.
 */
using UnityEngine;

public class TouchTheRoof : Achievement {
	public override int GetRealCurrentState() {
		return AchievementManager.instance.GetData(AchievementKeys.RoofTouch);
	}
}
