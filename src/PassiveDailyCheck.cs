/*
 * Tracks a streak of consecutive play days: whenever the app regains focus or resumes, the stored
 * last connection time is compared with now by UTC calendar date, the streak is extended or reset,
 * and now is saved; quitting only saves the time.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PassiveDailyCheck : MonoBehaviour {
	public const string PLAYER_PREFS_LAST_CONNECTION = "LastConnection";

	public void CheckDailyReward() {
		if (PlayerPrefs.HasKey(PLAYER_PREFS_LAST_CONNECTION)) {
			var now = DateTime.UtcNow;
			// If the last visit was on the 10th, adding a day gives the 11th, so a visit on the
			// 11th extends the streak.
			var lastTime = GetLastTime().AddDays(1);
			if (lastTime.Day == now.Day &&
				lastTime.Month == now.Month &&
				lastTime.Year == now.Year) {
				AchievementManager.instance.IncrementPersistentData(AchievementKeys.ConsecutiveDays, 1);
				UIManager.instance.ShowAllMissingSkins();
			}
			else {
				// Reached after a gap of two or more days, which resets the streak, or on a
				// same-day visit, which changes nothing.
				lastTime = GetLastTime();
				if (lastTime.Day != now.Day ||
					lastTime.Month != now.Month ||
					lastTime.Year != now.Year) {
					AchievementManager.instance.SetPersistentData(AchievementKeys.ConsecutiveDays, 0);
				}
			}
		}
		SetLastTimeAsNow();
	}

	DateTime GetLastTime() {
		return DateTime.Parse(PlayerPrefs.GetString(PLAYER_PREFS_LAST_CONNECTION, DateTime.UtcNow.ToString()));
	}

	void OnApplicationFocus(bool isFocus) {
		if (isFocus) {
			CheckDailyReward();
		}
	}

	void OnApplicationPause(bool paused) {
		if (!paused) {
			CheckDailyReward();
		}
	}

	void OnApplicationQuit() {
		SetLastTimeAsNow();
	}

	void SetLastTimeAsNow() {
		PlayerPrefs.SetString(PLAYER_PREFS_LAST_CONNECTION, DateTime.UtcNow.ToString());
	}
}
