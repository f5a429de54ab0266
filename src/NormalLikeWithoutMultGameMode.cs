/*
 * A variant of the normal mode without a multiplier. Every score is worth 1 point, and every swish
 * starts a full burn, flash and shake. The base hoop flow and timer refill are kept, and the
 * challenge is credited 1 point per score.
 */
using UnityEngine;
using DG.Tweening;

public class NormalLikeWithoutMultGameMode : NormalLikeGameMode
{

    public override void OnScoring(Ball ball, Hoop hoop, bool swish)
    {
        if(!isGameOver)
        {
            if(currentBall.IsBurning())
            {
                hoop.Burn();
            }

            ChangeDirection();
            DOTween.Sequence().AppendInterval(.3f).AppendCallback(() =>
            {
                CreateHoop();
            });

            RemoveHoop(hoop);

            if(swish)
            {
                hoop.Swish();
                currentBall.StartBurn();
                // The flash color comes from InventoryManager's current ball parameters.
                UIManager.instance.FlashScreen(InventoryManager.instance.CurrentBallParameters().OnFireSwishColor);
                UIManager.instance.ShakeScreen();
                perfectChain++;
            }
            else
            {
                perfectChain = 0;
                currentBall.StopBurn();
                currentBall.StopSoftBurn();
            }

            UIManager.instance.SetChainPerfect(perfectChain);
            
            if(swish)
            {
                // On a swish the +1 popup waits 0.3 s, matching the base mode's delay.
                DOTween.Sequence().AppendInterval(.3f).AppendCallback(() =>
                {
                    UIManager.instance.ShowScorePlus(new Vector3(0f, 4.6f, 0f), 1);
                });
            }
            else
            {
                UIManager.instance.ShowScorePlus(new Vector3(0f, 4.6f, 0f), 1);
            }
            
            SetScore(score + 1);

            if(ChallengeManager.instance.CurrentChallenge.UseNormalGameTimer)
            {
                SetTimer(timerStart);
                timerSpeedMultiplier = Mathf.Clamp(timerSpeedMultiplier + 0.1f, 0f , 6.5f);
                UIManager.instance.ShowTimeOut(false);
            }

            ChallengeManager.instance.CurrentChallenge.AddPoints(1);
        }
    }
}
