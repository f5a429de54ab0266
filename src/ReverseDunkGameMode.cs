/*
 * Game mode that sends the ball against the mode's direction and enables one of the two walls
 * depending on that direction, including when play resumes after a rewarded video.
 */
using UnityEngine;

public class ReverseDunkGameMode : NormalLikeWithoutMultGameMode {
	public override void OnAcceptRewardedVideo() {
		base.OnAcceptRewardedVideo();
		if (currentBall != null) {
			currentBall.UpdateBallDirection(-direction);
		}
	}

	public override void SetDirection(int d) {
		direction = d;
		if (direction == NormalLikeGameMode.DIRECTION_LEFT) {
			references.walls.EnableWalls(false, true);
		}
		else {
			references.walls.EnableWalls(true, false);
		}
		if (currentBall != null) {
			currentBall.UpdateBallDirection(-direction);
		}
	}
}
