/*
 * Reports achievement progress from the stored GamePlayed counter.
 */
using UnityEngine;

public class PlayXGames : Achievement {
	public override int GetRealCurrentState() {
		return AchievementManager.instance.GetData(AchievementKeys.GamePlayed);
	}
}
