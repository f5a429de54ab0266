/*
 * Game mode played upside down: the main camera is rolled 180° on init and reset on teardown.
 */
using UnityEngine;

public class RevertedCameraGameMode : NormalLikeWithoutMultGameMode {
	public override void DestroyMode() {
		base.DestroyMode();
		Camera.main.transform.eulerAngles = new Vector3(0f, 0f, 0f);
	}

	public override void InitMode() {
		base.InitMode();
		Camera.main.transform.eulerAngles = new Vector3(0f, 0f, 180f);
	}
}
