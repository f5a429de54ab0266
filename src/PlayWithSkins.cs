/*
 * Reports achievement progress from the stored PlayedSkins counter.
 */
using UnityEngine;

public class PlayWithSkins : Achievement {
	public override int GetRealCurrentState() {
		return AchievementManager.instance.GetData(AchievementKeys.PlayedSkins);
	}
}
