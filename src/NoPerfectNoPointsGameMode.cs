/*
 * Awards points only for swishes. A swish adds one point, sets the ball burning, and flashes and
 * shakes the screen; any other score gives no points and puts the fire out. Either way, direction
 * flips and a new hoop follows.
 */
using UnityEngine;
using DG.Tweening;

public class NoPerfectNoPointsGameMode : NormalLikeWithoutMultGameMode {
    public override void OnScoring(Ball ball, Hoop hoop, bool swish) {
        if(!isGameOver) {

            // Checked before this shot changes the burn, so the hoop burns only when the ball was
            // already burning.
            if(currentBall.IsBurning()) {
                hoop.Burn();
            }

            ChangeDirection();
            DOTween.Sequence().AppendInterval(0.3f).AppendCallback(() => CreateHoop());
            RemoveHoop(hoop);

            if(swish) {
                hoop.Swish();
                currentBall.StartBurn();
                UIManager.instance.FlashScreen(InventoryManager.instance.CurrentBallParameters().OnFireSwishColor);
                UIManager.instance.ShakeScreen();
                ChallengeManager.instance.CurrentChallenge.AddPoints(1);
                SetScore(score + 1);
            } else {
                currentBall.StopBurn();
                currentBall.StopSoftBurn();
            }
        }
    }
}
