/*
 * After each hoop slides in, it bobs up and down at its arrival x without end. CreateHoop stores
 * the looping tween in pathTween, and RemoveHoop kills it first, since the path tween would keep
 * rewriting the hoop's position during the exit slide. Spawn height is random between 0 and 5.
 */
using UnityEngine;
using DG.Tweening;

public class MovingHoopsGameMode : NormalLikeWithoutMultGameMode {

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
            h.transform.DOMoveX(rightHoop ? 10f : -10f, 0.5f).SetEase(Ease.OutBack).OnComplete(() => {
                // A coin flip decides whether the hoop dips to y = -1.5 first or rises to y = 8
                // first. Either way the path returns to the arrival point, for example (10, 3) to
                // (10, -1.5) to (10, 8) to (10, 3).
                if(Random.value < .5f) {
                    Vector3[] path = new Vector3[] { h.transform.position,
                                                     new Vector3(h.transform.position.x, -1.5f, 0),
                                                     new Vector3(h.transform.position.x, 8f, 0),
                                                     h.transform.position};
                    // One lap takes a random 1 to 2 s at constant speed and restarts forever (-1
                    // loops), without a jump because the path ends where it began.
                    pathTween = h.transform.DOPath(path, Random.Range(1f,2f), PathType.Linear, PathMode.Sidescroller2D, 10).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
                } else {
                    Vector3[] path = new Vector3[] { h.transform.position,
                                                     new Vector3(h.transform.position.x, 8f, 0),
                                                     new Vector3(h.transform.position.x, -1.5f, 0),
                                                     h.transform.position};
                    pathTween = h.transform.DOPath(path, Random.Range(1f,2f), PathType.Linear, PathMode.Sidescroller2D, 10).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);

                }

            });
            
            currentHoop = h;
            h.EnableColliders(true);
        }
    }

    protected override void RemoveHoop(Hoop hoop) {
        if(pathTween!=null) {
            pathTween.Kill();
        }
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
