// Stand-in for UnityEngine.Social (no Unity here): a sign-in and leaderboard service stand-in.
// Sign-in succeeds; reports are recorded (readable below) and answered true; the UIs log the
// records.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static readonly LocalUser s_LocalUser = new LocalUser();

        /// <summary>
        /// Stand-in record: the last score reported to each leaderboard id.
        /// </summary>
        public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

        /// <summary>
        /// Stand-in record: the last progress reported for each achievement id.
        /// </summary>
        public static readonly Dictionary<string, double> Progress = new Dictionary<string, double>();

        public static ILocalUser localUser => s_LocalUser;

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Scores[board] = score;
            callback?.Invoke(true);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Progress[achievementID] = progress;
            callback?.Invoke(true);
        }

        public static void ShowLeaderboardUI() => Debug.Log("Leaderboards:" + List(Scores));

        public static void ShowAchievementsUI() => Debug.Log("Achievements:" + List(Progress));

        /// <summary>
        /// Signed out, nothing recorded (the host's reset).
        /// </summary>
        internal static void Reset()
        {
            s_LocalUser.authenticated = false;
            Scores.Clear();
            Progress.Clear();
        }

        private static string List<T>(Dictionary<string, T> records) =>
            string.Concat(records.Select(r => " " + r.Key + "=" + r.Value));

        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback?.Invoke(true);
            }
        }
    }
}
