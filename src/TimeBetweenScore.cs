using UnityEngine;

public class TimeBetweenScore : Achievement {
	public override string GetDescription() {
		// The objective is divided by 1000 for display, so an objective of 1500 puts 1.5 in place
		// of each ^.
		float value = objective / 1000f;
		string desc = description.Replace("^", value.ToString());
		return desc;
	}

	public override int GetRealCurrentState() {
		return AchievementManager.instance.GetData(AchievementKeys.TimeBetweenScoring);
	}

	public override bool IsValid() {
		// Lower is better here: the achievement is met when the recorded value is at or below the
		// objective.
		return GetCurrentState() <= GetObjective();
	}
}
