using UnityEngine;

/// <summary>
/// Open-ended challenge whose Objective is the stored best score. Adding points never ends it.
/// </summary>
public class ChallengeEndless : Challenge
{
    public string ScorePlayerPrefKey = "ChallengeEndless";
    private int best;

    public override void AddPoints(int points)
    {
        score += points;

        // Whenever the best score is beaten, Objective and the stored best both follow the current
        // score.
        if (score > PlayerPrefs.GetInt(ScorePlayerPrefKey, 0))
        {
            Objective = score;
            PlayerPrefs.SetInt(ScorePlayerPrefKey, score);
        }
    }
	
    void Awake()
    {
        Objective = PlayerPrefs.GetInt(ScorePlayerPrefKey, 0);
    }

    public override void OnChallengeStart()
    {
        base.OnChallengeStart();
        best = Objective;
    }

    public override bool IsValid()
    {
        // Success needs a score strictly above the best stored when the run started, not equal to it.
        return score > best;
    }
}
