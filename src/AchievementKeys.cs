/// <summary>
/// Names the achievement kinds, from score and play totals to specific actions.
/// </summary>
public enum AchievementKeys
{
	AllTimeScore,
	GameScore,
	ConsecutiveDays,
	GamePlayed,
	PerfectScored,
	ChainedPerfect,
	BasketScored,
	PlayedSkins,
	Example,
	RoofTouch,
	ScoreWithoutTeleport,
	Bounce,
	ScoreTimeOut,
	TimeBetweenScoring,
	WaitAndSee
}
