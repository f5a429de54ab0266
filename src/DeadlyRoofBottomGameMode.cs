/*
 * Spawns each hoop for the current direction at x ±8.5 and a random height of -1 to 3.5. Over 0.5
 * s the hoop slides in to the fixed x of ±4.5 with a small overshoot.
 */
using UnityEngine;
using DG.Tweening;

public class DeadlyRoofBottomGameMode : NormalLikeWithoutMultGameMode
{
    protected override void CreateHoop()
    {
        if (!isGameOver)
        {
            bool isLeftDirection = direction == DIRECTION_LEFT;
            Hoop hoop = !isLeftDirection ? HoopsManager.instance.GetNextRight() : HoopsManager.instance.GetNextLeft();
            hoop.gameObject.SetActive(true);
            hoop.ResetHoop();
            hoop.transform.position = new Vector3(!isLeftDirection ? 8.5f : -8.5f, UnityEngine.Random.Range(-1f, 3.5f), 0f);
            hoop.SetHoopCollider(HoopsManager.instance.HoopNetCollider);
            hoop.transform.DOMoveX(!isLeftDirection ? 4.5f : -4.5f, 0.5f).SetEase(Ease.OutBack);
            currentHoop = hoop;
            hoop.EnableColliders(true);
        }
    }
}
