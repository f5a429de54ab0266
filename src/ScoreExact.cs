/*
 * Completes only when the all-time score equals the objective exactly, not when it goes past it.
 */
using UnityEngine;

public class ScoreExact : Achievement {
	public override int GetRealCurrentState() {
		return AchievementManager.instance.GetData(AchievementKeys.AllTimeScore);
	}

	public override bool IsValid() {
		return GetCurrentState() == GetObjective();
	}
}
