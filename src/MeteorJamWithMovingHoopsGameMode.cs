/*
 * Plays like MeteorJamMode, but each hoop spawns with its joint physics disabled and at a lower
 * random height, 0 to 5 instead of -5 to 15. Hoop removal keeps the base timings: it slides out to
 * x = ±30 and is deactivated about 1.5 s after the call.
 */
using UnityEngine;
using DG.Tweening;

public class MeteorJamWithMovingHoopsGameMode : MeteorJamMode {

    private Tween pathTween;

    protected override void CreateHoop() {
        if(!isGameOver) {
            bool rightHoop = direction != DIRECTION_LEFT;

            Hoop h;
            if(rightHoop) {
                h = HoopsManager.instance.GetNextRight();
            } else {
                h = HoopsManager.instance.GetNextLeft();
            }

            h.gameObject.SetActive(true);
            h.ResetHoop();
            h.DisableJointPhysics();
            h.transform.position = new Vector3(rightHoop ? 15f : -15f, Random.Range(0f, 5f), 0);
            h.SetHoopCollider(HoopsManager.instance.HoopNetCollider);
            h.transform.DOMoveX(rightHoop ? 10f : -10f, 0.5f).SetEase(Ease.OutBack);

            currentHoop = h;
            h.EnableColliders(true);
        }
    }

    protected override void RemoveHoop(Hoop hoop) {
        if(pathTween!=null) {
            pathTween.Kill();
        }
        // A hoop at x = 10 leaves toward +30, and one at x = -10 toward -30.
        bool goingRight = hoop.transform.position.x >= 0;

        hoop.DisableBorderCollider();
        DOTween.Sequence().AppendInterval(0.7f).AppendCallback(() => {
            hoop.RemoveHoopCollider();
        });
        hoop.transform.DOMoveX(goingRight ? 30 : -30, 0.3f).SetDelay(0.2f).OnComplete(() => {
            hoop.EnableColliders(false);
            hoop.RemoveHoopCollider();
            hoop.StopBurn();
            DOTween.Sequence().AppendInterval(1f).AppendCallback(() => {
                hoop.IsHoopActive = false;
                hoop.gameObject.SetActive(false);
            });
        });
    }
}
