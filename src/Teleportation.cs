/*
 * Reports achievement progress from the stored ScoreWithoutTeleport counter.
 */
using UnityEngine;

public class Teleportation : Achievement {
	public override int GetRealCurrentState() {
		return AchievementManager.instance.GetData(AchievementKeys.ScoreWithoutTeleport);
	}
}
