/*
 * Singleton that clones one challenge per prefab under itself and tracks the running one. On
 * ChallengeOver it settles success or failure, plays the matching sound and ends the game through
 * GameManager. LoadChallenge sets CurrentChallenge and resets its score before the challenge's
 * mode is created.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChallengeManager : MonoBehaviour
{
    public List<Challenge> ChallengeList = new List<Challenge>();
    public List<Challenge> ChallengePrefabList;
    public Challenge CurrentChallenge;
    private bool hasChallengeStarted = false;

    public static ChallengeManager instance;

    // Use this for initialization
    void Awake()
    {
        instance = this;
        ChallengeList.Clear();

        foreach (var item in ChallengePrefabList)
        {
            var challenge = Instantiate(item);
            challenge.transform.SetParent(transform);
            // Completion is read from saved prefs right after cloning, so
            // GetCompleteChallengeCount also counts challenges finished in earlier sessions.
            challenge.CheckComplete();
            ChallengeList.Add(challenge);
        }
    }

    public void ChallengeOver()
    {
        if (CurrentChallenge.IsValid())
        {
            CurrentChallenge.OnChallengeSucceed();
            SoundManager.Instance.PlayAudio(SoundManager.Instance.applause);
        }
        else
        {
            CurrentChallenge.OnChallengeFail();
            SoundManager.Instance.PlayAudio(SoundManager.Instance.fail);
        }

        GameManager.instance.GameOver();
    }

    public int GetChallengeCount()
    {
        return ChallengeList.Count;
    }

    public int GetCompleteChallengeCount()
    {
        var count = 0;

        foreach (var item in ChallengeList)
        {
            count = item.IsComplete == true ? count + 1 : count;
        }

        return count;
    }

    public void LoadChallenge(Challenge c)
    {
        CurrentChallenge = c;
        CurrentChallenge.OnChallengeStart();

        // The mode is cloned only after CurrentChallenge is set, because ColoredHoopsMode reads
        // CurrentChallenge for its timer and ball.
        GameManager.instance.SelectMode(Instantiate(CurrentChallenge.gameModePrefab));
    }
}
