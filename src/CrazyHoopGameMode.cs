/*
 * Runs a hoop mode where the hoop never rests. It keeps hopping between random points on the side
 * the ball is aimed at. CreateHoop takes a pooled hoop for the current direction, places it
 * off-screen at x ±15 and starts the hop loop. MoveHoopToRandomPos then re-schedules itself from
 * each tween's completion until the transform's tweens are killed. RemoveHoop breaks that loop
 * first, then slides the hoop away and hides it.
 */
using UnityEngine;
using DG.Tweening;

public class CrazyHoopGameMode : NormalLikeWithoutMultGameMode
{
    /// <summary>
    /// Each hop lasts a random time between minMoveTime and maxMoveTime seconds, 0.3 to 1 s with
    /// these defaults.
    /// </summary>
    public float maxMoveTime = 1f;
    public float minMoveTime = 0.3f;

    protected override void CreateHoop()
    {
        if (!isGameOver)
        {
            bool isLeftDirection = direction == DIRECTION_LEFT;
            Hoop hoop = !isLeftDirection ? HoopsManager.instance.GetNextRight() : HoopsManager.instance.GetNextLeft();
            hoop.gameObject.SetActive(true);
            hoop.ResetHoop();
            hoop.DisableJointPhysics();
            // The hoop enters from x 15 or -15 at a random height of 0 to 5. That is well outside
            // the hop targets, so the first hop is also its entry.
            hoop.transform.position = new Vector3(!isLeftDirection ? 15f : -15f, Random.Range(0f, 5f), 0f);
            hoop.SetHoopCollider(HoopsManager.instance.HoopNetCollider);
            currentHoop = hoop;
            // Starts the endless hop chain. currentHoop must already point at this hoop because
            // the method moves currentHoop.
            MoveHoopToRandomPos();
            hoop.EnableColliders(true);
        }
    }

    /// <summary>
    /// Facing left picks x in [-3.5, -1.5]; otherwise x is in [1.5, 3.5]. Height is always in [-1,
    /// 5].
    /// </summary>
    private Vector3 GetRandomPosition()
    {
        if (direction == DIRECTION_LEFT)
        {
            return new Vector3(Random.Range(-3.5f, -1.5f), Random.Range(-1f, 5f), 0f);
        }
        return new Vector3(Random.Range(1.5f, 3.5f), Random.Range(-1f, 5f), 0f);
    }

    private void MoveHoopToRandomPos()
    {
        if (currentHoop != null)
        {
            // Killing any running tween first means only one move ever drives the transform.
            currentHoop.transform.DOKill();
            // OutBack overshoots the target slightly. OnComplete calls this method again, so the
            // hoop keeps hopping until DOKill on its transform stops the chain.
            currentHoop.transform.DOMove(GetRandomPosition(), Random.Range(minMoveTime, maxMoveTime)).SetEase(Ease.OutBack).OnComplete(new TweenCallback(MoveHoopToRandomPos));
        }
    }

    protected override void RemoveHoop(Hoop hoop)
    {
        // Stops currentHoop's hop chain; otherwise its OnComplete would keep queuing new moves
        // that fight the exit slide.
        currentHoop.transform.DOKill();
        // A hoop at negative x exits left to -30, any other exits right to +30.
        bool isLeftHoop = hoop.transform.position.x < 0f;
        DOTween.Sequence().AppendInterval(0.2f).AppendCallback(delegate {
            hoop.RemoveHoopCollider();
        });
        hoop.transform.DOMoveX(!isLeftHoop ? 30f : -30f, 0.3f).SetDelay(0.2f).OnComplete(delegate {
            hoop.EnableColliders(false);
            hoop.RemoveHoopCollider();
            hoop.StopBurn();
            DOTween.Sequence().AppendInterval(1f).AppendCallback(delegate {
                hoop.IsHoopActive = false;
                hoop.gameObject.SetActive(false);
            });
        });
    }
}
