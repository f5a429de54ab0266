/*
 * Counts each Ball-tagged collision with the roof by adding 1 to the temporary RoofTouch
 * achievement data.
 */
using UnityEngine;


public class WallRoof : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider.CompareTag("Ball"))
        {
			AchievementManager.instance.IncrementTemporaryData(AchievementKeys.RoofTouch, 1);
        }
    }
}
