/*
 * Signs the local user in through Unity's Social API at Start. Leaderboard display and score
 * reports do nothing until the callback reports success, and a failed sign-in is only logged.
 */
using UnityEngine;

public class GameCenterWrapper : MonoBehaviour
{ 
    public GameCenterWrapper instance;

    bool isInitialized = false;

    void Awake()
    {
        instance = this;
    }

	void Start ()
    {
       Social.localUser.Authenticate(ProcessAuthentication);
	}

    public void CALLBACK_BUTTON_ShowLeaderboard()
    {
       if (isInitialized)
            Social.ShowLeaderboardUI();
    }

    void ProcessAuthentication(bool success)
    {
        if (success)
        {
            isInitialized = true;
        }
        else
            Debug.LogError("Failed to authenticate");
    }

    public void ReportScore(int score)
    {
        if (isInitialized) 
            Social.ReportScore(score, "Main_Leaderboard", ReportScoreCallback);
    }

    public void ReportScoreCallback(bool success)
    {
        if (success)
        {
            Debug.Log("Score submission successful");
        }
        else
        {
            Debug.Log("Score submission failed");
        }
    }

}
