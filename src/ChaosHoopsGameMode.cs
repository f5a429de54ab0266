/*
 * Game mode variant whose hoops enter tilted and at a random height, then land at a random
 * distance from the center. The more hoops have been created, the closer to the middle they may
 * land. Removal pulls the net collider after 0.2 s and slides the hoop to ±30 on its current side.
 */
using DG.Tweening;
using UnityEngine;

public class ChaosHoopsGameMode : NormalLikeWithoutMultGameMode
{
    private int hoopCount = 0;

    protected override void CreateHoop()
    {
        if (!isGameOver)
        {
            var left = direction == NormalLikeGameMode.DIRECTION_LEFT;

            var newHoop = left == false ? HoopsManager.instance.GetNextRight() : HoopsManager.instance.GetNextLeft();
            newHoop.gameObject.SetActive(true);
            newHoop.transform.position = new Vector3(left == false ? 8.5f : -8.5f, UnityEngine.Random.Range(-1f, 4f), 0f);

            // Uses the integer overload, so the tilt is a whole angle from -30 to 29 degrees.
            var randomAngle = UnityEngine.Random.Range(-30, 30);

            newHoop.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, randomAngle));

            newHoop.ResetHoop();
            newHoop.SetHoopCollider(HoopsManager.instance.HoopNetCollider);
            // innerBound starts at 3.5 and shrinks by 0.5 per hoop, down to 0. Hoop 0 lands at |x|
            // in [3.5, 4.5), hoop 4 in [1.5, 4.5), and hoop 7 and later in [0, 4.5).
            var innerBound = Mathf.Clamp(3.5f - hoopCount * 0.5f, 0, 3.5f);
            newHoop.transform.DOMoveX(left == false ? UnityEngine.Random.Range(innerBound,4.5f) : UnityEngine.Random.Range(-4.5f,-innerBound), 0.5f).SetEase(Ease.OutBack);
            currentHoop = newHoop;
            newHoop.EnableColliders(true);
            // The count only grows, so later hoops keep the widest landing range.
            hoopCount++;
        }
    }

    protected override void RemoveHoop(Hoop hoop)
    {
        var left = hoop.transform.position.x < 0f;

        DOTween.Sequence().AppendInterval(0.2f).AppendCallback(()=> { hoop.RemoveHoopCollider(); });

        hoop.transform.DOMoveX(left == false ? 30f : -30f, 0.3f).SetDelay(0.2f).OnComplete(() =>
        {
            hoop.EnableColliders(false);
            hoop.RemoveHoopCollider();
            hoop.StopBurn();
            DOTween.Sequence().AppendInterval(1f).AppendCallback(() =>
            {
                // The hoop is freed for reuse only one second after it has left the screen, upright
                // again for the other modes that share the pool.
                hoop.transform.rotation = Quaternion.identity;
                hoop.IsHoopActive = false;
                hoop.gameObject.SetActive(false);
            });
        });
    }
}
