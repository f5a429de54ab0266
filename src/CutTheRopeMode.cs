/*
 * Runs a mode where the ball hangs from a swinging rope and a tap cuts it loose toward a hoop on
 * the current side. InitMode resets state and reads the ball parameters, then GameStart creates
 * the first ball and hoop. Update releases the ball on a tap. A score flips direction and replaces
 * both hoop and ball. Touching the ground offers one rewarded-video continue, and overtime marks
 * that it has been used. The shared hoop net collider rides on the current ball and is unparented
 * before any ball is destroyed. isGameOver makes the end-of-game paths run once.
 */
using DG.Tweening;
using UnityEngine;

public class CutTheRopeMode : GameMode
{
    /// <summary>
    /// Set to null as soon as the ball scores or lands. That stops Update, OnScoring and
    /// OnTouchGround from acting on it until CreateBall makes a new one.
    /// </summary>
    protected Ball currentBall;
    private BallParameters currentBallParameters;
    protected Hoop currentHoop;
    protected bool hasGameStarted;
    protected bool isAskingRewardedVideo;
    protected bool isGameOver;
    /// <summary>
    /// Set once a rewarded video is accepted, so the next loss ends the challenge without asking
    /// again.
    /// </summary>
    protected bool isOvertime;
    private Tween pendulumTween;
    /// <summary>
    /// Holds the ball's position from the previous frame. ReleaseBall uses it to find the swing
    /// direction.
    /// </summary>
    private Vector3 previousBallPosition;
    protected int score;
    /// <summary>
    /// -1 means left and +1 means right. New hoops spawn on this side.
    /// </summary>
    protected int direction = DIRECTION_LEFT;
    public static int DIRECTION_LEFT = -1;
    public static int DIRECTION_RIGHT = 1;

    [SerializeField]
    public EditorReferences references = new EditorReferences ();

    /// <summary>
    /// Any value other than DIRECTION_LEFT switches to left.
    /// </summary>
    public void ChangeDirection()
    {
        if (direction == DIRECTION_LEFT)
        {
            SetDirection(DIRECTION_RIGHT);
        }
        else
        {
            SetDirection(DIRECTION_LEFT);
        }
    }

    public void CreateBall()
    {
        if (!isGameOver)
        {
            // Resets the pivot so the new ball starts hanging straight down, 3 units below it.
            this.references.ballStartPosition.rotation = Quaternion.identity;

            // The ball is a child of the swinging pivot, so rotating the pivot carries the ball.
            this.currentBall = Instantiate<Ball>(this.currentBallParameters.Prefab, this.references.ballStartPosition.position + Vector3.down * 3f, this.references.ballStartPosition.rotation, this.references.ballStartPosition);
            // Kinematic keeps gravity off while the ball hangs. Update treats kinematic as "still
            // on the rope".
            this.currentBall.GetComponent<Rigidbody2D> ().bodyType = RigidbodyType2D.Kinematic;
            this.currentBall.UpdateBallDirection(this.direction);
            // Kills the shrink tween a previous ReleaseBall left on each rope before restoring
            // scale 1.5.
            this.references.ropeUp.DOKill ();
            this.references.ropeUp.localScale = new Vector3 (0.1f, 1.5f, 0f);
            this.references.ropeDown.DOKill ();
            this.references.ropeDown.localScale = new Vector3 (0.1f, 1.5f, 0f);
            // The net collider follows the new ball at its centre.
            HoopsManager.instance.HoopNetCollider.transform.SetParent(currentBall.transform);
            HoopsManager.instance.HoopNetCollider.transform.localPosition = Vector3.zero;
            HoopsManager.instance.HoopNetCollider.transform.localScale = Vector3.one;
            // The opening swing goes from rest to -50° in 0.5 s. After it the pivot loops -50° →
            // 50° → -50°, 1 s per leg.
            pendulumTween = references.ballStartPosition.DORotate (new Vector3 (0f, 0f, -50f), 0.5f, RotateMode.Fast).SetEase (Ease.OutSine).OnComplete (delegate {
                // The first swing, then the looping swing, is kept in pendulumTween so ReleaseBall
                // can stop it.
                pendulumTween = DOTween.Sequence().Append(references.ballStartPosition.DORotate (new Vector3 (0f, 0f, 50f), 1f, RotateMode.Fast).SetEase (Ease.InOutSine))
                    .Append(references.ballStartPosition.DORotate (new Vector3 (0f, 0f, -50f), 1f, RotateMode.Fast).SetEase (Ease.InOutSine)).SetLoops(-1, LoopType.Restart);
            });
        }
    }

    protected virtual void CreateHoop()
    {
        if (!this.isGameOver)
        {
            bool isLeftDirection = direction == DIRECTION_LEFT;
            Hoop hoop = !isLeftDirection ? HoopsManager.instance.GetNextRight() : HoopsManager.instance.GetNextLeft();
            hoop.gameObject.SetActive(true);
            hoop.ResetHoop();
            // The hoop enters from x ±8.5 at a random height of -3 to 1.5. Over 0.5 s it slides in
            // to a random x of 1.5 to 4.5 on its side.
            hoop.transform.position = new Vector3(!isLeftDirection ? 8.5f : -8.5f, UnityEngine.Random.Range(-3f, 1.5f), 0f);
            hoop.SetHoopCollider(HoopsManager.instance.HoopNetCollider);
            hoop.transform.DOMoveX(!isLeftDirection ? UnityEngine.Random.Range(1.5f, 4.5f) : UnityEngine.Random.Range(-4.5f, -1.5f), 0.5f).SetEase(Ease.OutBack);
            this.currentHoop = hoop;
            hoop.EnableColliders(true);
        }
    }

    public override void DestroyMode()
    {
        // When the current challenge's Time is negative, the timer bar container is reactivated on
        // exit.
        if (ChallengeManager.instance.CurrentChallenge.Time < 0f)
        {
            UIManager.instance.references.timerBarContainer.gameObject.SetActive(true);
        }
        if (this.currentBall != null)
        {
            // Unparents the net collider first. Destroying the ball would otherwise destroy the
            // child collider with it.
            HoopsManager.instance.HoopNetCollider.transform.SetParent(null);
            this.currentBall.StopBurn();
            this.currentBall.StopSoftBurn();
            Destroy(this.currentBall.gameObject);
        }
        Destroy(gameObject);
    }

    public override void GameExit()
    {
        if (!this.isGameOver)
        {
            this.hasGameStarted = false;
            this.isGameOver = true;
            UIManager.instance.InitBurn();
            HoopsManager.instance.ResetPool();
            if (this.currentHoop != null)
            {
                // Stops any entry slide still running, so it does not fight RemoveHoop's exit
                // slide.
                this.currentHoop.transform.DOKill();
                this.RemoveHoop(this.currentHoop);
            }
            if (this.currentBall != null)
            {
                this.currentBall.StopBurn();
                this.currentBall.StopSoftBurn();
            }
            // The 0.5 s wait lets the hoop's exit, which starts 0.2 s in, play before the UI
            // quits.
            DOTween.Sequence().AppendInterval(0.5f).AppendCallback(delegate {
                UIManager.instance.GameQuit();
            });
        }
    }

    public override void GameOver()
    {
        if (!this.isGameOver)
        {
            this.isGameOver = true;
            this.hasGameStarted = false;
            HoopsManager.instance.ResetPool();
            if (this.currentHoop != null)
            {
                this.RemoveHoop(this.currentHoop);
            }
            UIManager.instance.ShowTimeOut(false);
            UIManager.instance.Vignette(true);
            UIManager.instance.SetChainPerfect(0);
            // Reports to the UI whether the challenge counts as valid at the end.
            UIManager.instance.ChallengeEnd(ChallengeManager.instance.CurrentChallenge.IsValid());
        }
    }

    public override void GameOverOrContinue()
    {
        if (!this.isGameOver)
        {
            if (this.isOvertime)
            {
                ChallengeManager.instance.ChallengeOver();
            }
            else if (!this.isAskingRewardedVideo)
            {
                this.isAskingRewardedVideo = true;
                if (AdsManager.Instance.IsReadyRewardedVideo())
                {
                    HoopsManager.instance.HoopNetCollider.transform.SetParent(null);
                    if (this.currentHoop != null)
                    {
                        this.RemoveHoop(this.currentHoop);
                        // Cleared so a later OnAcceptRewardedVideo does not send the same hoop
                        // away again.
                        this.currentHoop = null;
                    }
                    UIManager.instance.ShowRewardedVideoPrompt();
                }
                else
                {
                    ChallengeManager.instance.ChallengeOver();
                }
            }
        }
    }

    public override void GameStart()
    {
        if (!this.hasGameStarted)
        {
            this.hasGameStarted = true;
            UIManager.instance.GameStart();
            this.CreateBall();
            this.CreateHoop();
        }
    }

    /// <summary>
    /// Must run before GameStart, because CreateBall reads currentBallParameters set here.
    /// </summary>
    public override void InitMode()
    {
        HoopsManager.instance.HoopNetCollider.transform.SetParent(null);
        if (this.currentBall != null)
        {
            Destroy(this.currentBall.gameObject);
            this.currentBall = null;
        }
        UIManager.instance.SetChainPerfect(0);
        UIManager.instance.SetTimerBarShow(false);
        SetScore(0);
        // No ball exists at this point, so only the walls change.
        SetDirection(DIRECTION_RIGHT);
        this.hasGameStarted = false;
        this.isGameOver = false;
        this.isOvertime = false;
        this.isAskingRewardedVideo = false;
        this.currentBallParameters = InventoryManager.instance.CurrentBallParameters();
        this.references.help.SetActive(true);
    }

    public override void OnAcceptRewardedVideo()
    {
        // Normally already null after OnTouchGround; this handles a ball still in play.
        if (this.currentBall != null)
        {
            this.currentBall.StopBurn();
            this.currentBall.StopSoftBurn();
            Destroy(this.currentBall.gameObject);
        }
        if (this.currentHoop != null)
        {
            RemoveHoop(this.currentHoop);
        }
        // The new ball and hoop come 0.2 s later, while the old hoop is leaving.
        DOTween.Sequence().AppendInterval(0.2f).AppendCallback(delegate {
            CreateBall();
            CreateHoop();
        });
        this.isOvertime = true;
        UIManager.instance.ShowTimeOut(false);
    }

    public override void OnDeclineRewardedVideo()
    {
        ChallengeManager.instance.ChallengeOver();
    }

    /// <summary>
    /// Ignored after game over or once the ball has already scored or landed. A burning ball sets
    /// the hoop burning.
    /// </summary>
    public override void OnScoring(Ball b, Hoop h, bool swish)
    {
        if (!this.isGameOver && this.currentBall != null)
        {
            if (this.currentBall.IsBurning())
            {
                h.Burn();
            }
            // Direction flips before the delayed CreateHoop, so the next hoop spawns on the
            // opposite side. RemoveHoop picks its exit side from the hoop's own x.
            ChangeDirection();
            DOTween.Sequence().AppendInterval(0.3f).AppendCallback(CreateHoop);
            RemoveHoop(h);
            if (swish)
            {
                h.Swish();
            }
            // On a swish the +1 popup waits 0.3 s; otherwise it shows at once.
            if (swish)
            {
                DOTween.Sequence().AppendInterval(0.3f).AppendCallback(() =>
                {
                    UIManager.instance.ShowScorePlus(new Vector3(0f, 4.6f, 0f), 1);
                });
            }
            else
            {
                UIManager.instance.ShowScorePlus(new Vector3(0f, 4.6f, 0f), 1);
            }
            SetScore(score + 1);
            ChallengeManager.instance.CurrentChallenge.AddPoints(1);
            // The ball is kept in a local because currentBall is cleared at once to block further
            // taps and scores. After 0.5 s it shrinks over 0.2 s. Then the net is unparented
            // before the new ball is made and the old one destroyed.
            var ball = currentBall;
            ball.StopBurn();
            currentBall = null;
            DOTween.Sequence().AppendInterval(0.5f).Append(ball.transform.DOScale(0f, 0.2f)).AppendCallback(() =>
            {
                HoopsManager.instance.HoopNetCollider.transform.SetParent(null);
                CreateBall();
                Destroy(ball.gameObject);
            });
        }
    }

    public override void OnTouchGround(Ball b)
    {
        // Only the ball in play counts. A ball already cleared after scoring is ignored.
        if (b == this.currentBall)
        {
            this.currentBall.StopBurn();
            this.currentBall.StopSoftBurn();
            this.currentBall = null;
            HoopsManager.instance.HoopNetCollider.transform.SetParent(null);
            // Same 0.5 s wait and 0.2 s shrink as a score, then the continue-or-end decision.
            DOTween.Sequence().AppendInterval(0.5f).Append(b.transform.DOScale(0f, 0.2f)).AppendCallback(delegate {
                Destroy(b.gameObject);
                this.GameOverOrContinue();
            });
        }
    }

    /// <summary>
    /// Expects a hanging current ball; Update only calls it when one exists and is kinematic.
    /// </summary>
    public void ReleaseBall()
    {
        // Stops the swing, the first one or the loop, so the pivot stays where the ball left it.
        this.pendulumTween.Kill ();
        this.currentBall.references.rigid2d.bodyType = RigidbodyType2D.Dynamic;
        // Unparents the ball so the pivot no longer carries it once physics takes over.
        this.currentBall.transform.SetParent(null);
        // The push follows the ball's motion since last frame. A ball swinging down-right is
        // pushed down-right with force 10. If it has not moved, the vector is zero and no push is
        // added.
        Vector3 normalized = (this.currentBall.transform.position - this.previousBallPosition).normalized;
        this.currentBall.references.rigid2d.AddForce(normalized * 10f);
        // Both ropes shrink to zero height over 0.1 s.
        this.references.ropeUp.DOScaleY (0f, 0.1f);
        this.references.ropeDown.DOScaleY (0f, 0.1f);
        if (this.references.help.activeSelf)
        {
            this.references.help.SetActive(false);
        }
    }

    /// <summary>
    /// The net collider is removed at 0.2 s, when the 0.3 s slide to x ±30 begins, and again when
    /// the slide ends. One second later the hoop is marked inactive and hidden.
    /// </summary>
    protected void RemoveHoop(Hoop hoop)
    {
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

    /// <summary>
    /// Enables one of the two walls, swapping the pair of flags by direction. A ball in play is
    /// updated to face the new side.
    /// </summary>
    public virtual void SetDirection(int d)
    {
        this.direction = d;
        if (this.direction == DIRECTION_LEFT)
        {
            this.references.walls.EnableWalls(true, false);
        }
        else
        {
            this.references.walls.EnableWalls(false, true);
        }
        if (this.currentBall != null)
        {
            this.currentBall.UpdateBallDirection(this.direction);
        }
    }

    public void SetScore(int s)
    {
        this.score = s;
        UIManager.instance.SetScore(s);
    }

    /// <summary>
    /// The previous position is stored after the release check, so ReleaseBall sees last frame's
    /// position.
    /// </summary>
    private void Update()
    {
        // A tap on UI never releases the ball, and taps before the game starts, or once the ball
        // is released, are ignored.
        if (Input.GetMouseButtonDown(0) && !GameManager.instance.IsPointerOverUIObject(Input.mousePosition) && this.currentBall != null && this.currentBall.references.rigid2d.bodyType == RigidbodyType2D.Kinematic && this.hasGameStarted)
        {
            this.ReleaseBall();
        }
        if (this.currentBall != null)
        {
            this.previousBallPosition = this.currentBall.transform.position;
        }
    }

    [System.Serializable]
    public class EditorReferences
    {
        [Header("Game")]
        public Transform ballStartPosition;
        public Vector2 firstImpulseForce;
        public GameObject help;
        public Vector2 impulseForce;
        public Transform ropeDown;
        public Transform ropeUp;
        public Walls walls;
    }
}
