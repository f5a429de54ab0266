/*
 * Wraps Unity's Social API for leaderboards and achievements. Each public call goes through
 * Connect, which signs in when needed and runs the callback with the outcome. The report methods
 * pass automatic true, so repeated score or progress updates prompt sign-in at most once, while
 * the UI methods pass false and always try. The static connectTried flag carries that state across
 * all calls.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Telretor.Platform
{
  public class Services
  {
    private static bool connectTried = false;

    public static void ShowLeaderboard(int index)
    {
      Services.Connect(false, delegate (bool state) {
        if (state)
          return;
      });
    }
    

    public static void ShowLeaderboards()
    {
      Services.Connect(false, delegate (bool state) {
        if (state)
          Social.ShowLeaderboardUI();
      });
    }

    public static void UpdateLeaderboard(int index, long value, System.Action<bool> action = null)
    {
      Services.Connect(true, delegate (bool state) {
        // The caller's action runs only when signed in and then receives the report result; when
        // Connect fails, it is never called. Settings turns the index into a leaderboard ID.
        if (state)
          Social.ReportScore(value, Settings.GetServicesLeaderboardID(index), res => {
            if (action != null)
              action(res);
          });
      });
    }

    public static void ClearLeaderboards()
    {
      Services.Connect(false, delegate (bool state) {
        if (state)
          return;
      });
    }

    public static void ShowAchievements()
    {
      Services.Connect(false, delegate (bool state) {
        if (state)
          Social.ShowAchievementsUI();
      });
    }

    public static void UpdateAchievement(string id, double value, System.Action<bool> action = null)
    {
      Services.Connect(true, delegate (bool state) {
        // As with scores, action is skipped entirely when not signed in.
        if (state)
          Social.ReportProgress(id, value, res => {
            if (action != null)
              action(res);
          });
      });
    }

    public static void ClearAchievements()
    {
      Services.Connect(false, delegate (bool state) {
        if (state)
          return;
      });
    }


    /// <summary>
    /// An automatic request made while signed out is refused with false once any connect has been
    /// tried, so background calls prompt sign-in at most once. A manual request always tries.
    /// </summary>
    public static void Connect(bool automatic, System.Action<bool> action = null)
    {
      if (automatic && Services.connectTried && !Services.State())
      {
        if (action != null)
          action(false);
      }
      else
      {
        // Set before authenticating, so a failed or still-running sign-in already blocks later
        // automatic calls.
        Services.connectTried = true;
        if (Services.State())
        {
          if (action == null)
            return;
          action(true);
        }
        else
          Social.localUser.Authenticate(state => {
            if (action == null)
              return;
            action(state);
          });
      }
    }

    public static void Disconnect()
    {
    }

    public static bool State()
    {
      return Social.localUser.authenticated;
    }
  }

}
