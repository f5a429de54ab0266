/// <summary>
/// Holds the string identifier of the best score leaderboard as a constant.
/// </summary>
public static class GPGSIds
{
	public const string leaderboard_best_score = "LEADERBOARD_ID_PLACEHOLDER";
}
