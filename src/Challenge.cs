/*
 * Base challenge that holds its settings and a running score. After points are added or set, it
 * ends the run through ChallengeManager as soon as IsValid holds. Completion is saved under
 * ChallengeId and read back by CheckComplete.
 */
using UnityEngine;

public class Challenge : MonoBehaviour
{
    public string ChallengeId;
    public BallParameters challengeSpecialBall;
    public string Description;
    public Difficulty difficulty;
    public GameMode gameModePrefab;
    public bool IsComplete;
    public int Objective;
    public bool ResetOnContinue;
    public float Time;
    public string Title;
    public bool UseNormalGameTimer;

    protected int score;

    public virtual void AddPoints(int points)
    {
        score += points;

        // The check runs after every change, so the challenge ends on the very call that reaches
        // Objective.
        if (IsValid())
            ChallengeManager.instance.ChallengeOver();
    }

    public void CheckComplete()
    {
        IsComplete = PlayerPrefs.HasKey(ChallengeId);
    }

    public virtual string GetDescription()
    {
        var color = "FFFFFFFF";
        switch (difficulty) {
            case Difficulty.Easy: color = "2AFFFFFF"; break;
            case Difficulty.Medium: color = "FFB402FF"; break;
            case Difficulty.Hard: color = "FF292BFF"; break;
        }

        // Each '^' in Description becomes Objective wrapped in a color tag for the difficulty. For
        // example, Medium with Objective 20 turns 'Score ^' into 'Score
        // <color=#FFB402FF>20</color>'.
        var description = Description.Replace("^", string.Format("<color=#{0}>{1}</color>", color, Objective.ToString()));

        return description;
    }

    public virtual string GetTitle()
    {
        return Title;
    }

    public virtual bool IsValid()
    {
        return score >= Objective;
    }

    public virtual void OnChallengeFail()
    {
    }

    public virtual void OnChallengeStart()
    {
        score = 0;
    }

    public virtual void OnChallengeSucceed()
    {
        IsComplete = true;
        PlayerPrefsX.SetBool(ChallengeId, true);
    }

    public virtual void SetPoints(int points)
    {
        score = points;

        if (IsValid())
            ChallengeManager.instance.ChallengeOver();
    }

    public enum Difficulty
    {
        Easy,
        Medium,
        Hard
    };
}
