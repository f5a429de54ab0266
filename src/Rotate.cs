/*
 * Spins the object each frame by eulerAngles times speed, per second.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {
	public Vector3 eulerAngles;
	public float speed;

	void Update() {
		transform.Rotate(eulerAngles * speed * Time.deltaTime);
	}
}
