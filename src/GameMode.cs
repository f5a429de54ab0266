/*
 * GameManager holds one mode as CurrentGameMode and forwards start, end, scoring and
 * rewarded-video events to it. The virtual hooks default to doing nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class GameMode : MonoBehaviour
{
    public abstract void DestroyMode();

    public abstract void GameExit();

    public abstract void GameOver();

	public abstract void GameStart();

    public abstract void InitMode();

	public abstract void OnScoring(Ball b, Hoop h, bool swish);

	public abstract void OnTouchGround(Ball b);

	public virtual void GameOverOrContinue()
	{
	}
    public virtual void OnAcceptRewardedVideo()
    {
    }

    public virtual void OnDeclineRewardedVideo()
    {
    }
}
