/*
 * Passes each Ball-tagged collider hitting this wall, with its Ball component, to the parent
 * GameMode's OnTouchGround.
 */
using UnityEngine;


public class WallGround : MonoBehaviour
{
	private void OnCollisionEnter2D(Collision2D other)
	{
		if (other.collider.CompareTag("Ball"))
		{
			Ball b = other.collider.GetComponent<Ball>();
			GameMode gm = GetComponentInParent<GameMode>();
			if (gm != null)
			{
				gm.OnTouchGround(b);
			}
		}
	}
}
