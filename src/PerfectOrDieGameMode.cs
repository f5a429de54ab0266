/*
 * Game mode where only swishes keep the run going: every score removes the hoop, flips direction
 * and creates a new hoop 0.3 s later, while a non-swish shot ends the burn and goes to game over
 * or continue.
 */
using DG.Tweening;
using UnityEngine;

public class PerfectOrDieGameMode : NormalLikeWithoutMultGameMode {
	public override void OnScoring(Ball ball, Hoop hoop, bool swish) {
		if (!isGameOver) {
			if (currentBall.IsBurning()) {
				hoop.Burn();
			}
			ChangeDirection();
			DOTween.Sequence().AppendInterval(.3f).AppendCallback(CreateHoop);
			RemoveHoop(hoop);
			if (swish) {
				hoop.Swish();
				currentBall.StartBurn();
				UIManager.instance.FlashScreen(InventoryManager.instance.CurrentBallParameters().OnFireSwishColor);
				UIManager.instance.ShakeScreen();
				ChallengeManager.instance.CurrentChallenge.AddPoints(1);
			}
			else {
				currentBall.StopBurn();
				currentBall.StopSoftBurn();
				GameOverOrContinue();
			}
			SetScore(score + 1);
		}
	}
}
