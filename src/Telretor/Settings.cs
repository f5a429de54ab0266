namespace Telretor
{
    /// <summary>
    /// Platform ids of the game services.
    /// </summary>
    public static class Settings
    {
        private static readonly string[] leaderboards = { GPGSIds.leaderboard_best_score };

        /// <summary>
        /// The leaderboard id by index: 0 is the best score.
        /// </summary>
        public static string GetServicesLeaderboardID(int index)
        {
            return leaderboards[index];
        }
    }
}
