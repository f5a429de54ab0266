/*
 * Runs a two-tap shooting mode. A ball spawns frozen on the side opposite the hoop; the first tap
 * launches it, and the second pushes it again and sets it burning. After the second tap, touching
 * the ground ends the attempt. Each score flips direction, brings a new hoop in from the other
 * side and respawns the ball facing it. A shared net collider from HoopsManager rides on the live
 * ball and is detached before a ball is destroyed. The isGameOver flag lets the ending paths run
 * only once until InitMode clears it.
 */
using UnityEngine;
using DG.Tweening;

public class MeteorJamMode : GameMode {

    /// <summary>
    /// Tap progress of the current ball: Wait until the first tap, Jump after it, Shoot after the
    /// second. Only in Shoot does a ground touch count as a miss.
    /// </summary>
    public enum GameState {
        Wait,
        Jump,
        Shoot
    }

    [System.Serializable]
    public class EditorReferences {
        [Header("Game")]
        public Transform ballStartRightPosition;
        public Transform ballStartLeftPosition;
        public Vector2 firstImpulseForce;
        public Vector2 impulseForce;
        public Walls walls;
    }

    /// <summary>
    /// Direction names the side the next hoop appears on; the ball spawns at the start position on
    /// the other side.
    /// </summary>
    public static int DIRECTION_LEFT = -1;
    public static int DIRECTION_RIGHT = 1;


    [SerializeField]
    public EditorReferences references = new EditorReferences();

    protected Ball currentBall = null;
    protected BallParameters currentBallParameters = null;
    protected Hoop currentHoop = null;
    protected GameState gameState = GameState.Wait;
    protected bool hasGameStarted = false;

    protected int direction = DIRECTION_LEFT;
    protected bool isAskingRewardedVideo = false;
    protected bool isGameOver = false;
    protected bool isOvertime = false;

    protected int score = 0;

    public void ChangeDirection() {
        if(direction == DIRECTION_LEFT) {
            SetDirection(DIRECTION_RIGHT);
        } else {
            SetDirection(DIRECTION_LEFT);
        }
    }

    public void CreateBall() {

        // Direction LEFT spawns the ball at the right start so it shoots toward a left hoop, and
        // RIGHT does the reverse.
        if(direction == DIRECTION_LEFT) {
            currentBall = GameObject.Instantiate(currentBallParameters.Prefab, references.ballStartRightPosition.position, references.ballStartRightPosition.rotation);
        } else {
            currentBall = GameObject.Instantiate(currentBallParameters.Prefab, references.ballStartLeftPosition.position, references.ballStartLeftPosition.rotation);
        }

        // Kinematic, so gravity does not move the ball while it waits for the first tap.
        currentBall.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        currentBall.UpdateBallDirection(direction);
        // The shared net collider is re-parented to each new ball and reset to its origin and unit
        // scale.
        HoopsManager.instance.HoopNetCollider.transform.SetParent(currentBall.transform);
        HoopsManager.instance.HoopNetCollider.transform.localPosition = Vector3.zero;
        HoopsManager.instance.HoopNetCollider.transform.localScale = Vector3.one;

        // Restarts the tap sequence, so a ground touch is ignored until the second tap.
        gameState = GameState.Wait;
    }

    protected virtual void CreateHoop() {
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
            // Starts off screen at x = ±15 at a random height from -5 to 15, then slides in to x =
            // ±10 over 0.5 s with an overshoot. For example, direction RIGHT places it at (15, y)
            // and moves it to (10, y).
            h.transform.position = new Vector3(rightHoop ? 15f : -15f, Random.Range(-5f, 15f), 0);
            h.SetHoopCollider(HoopsManager.instance.HoopNetCollider);
            h.transform.DOMoveX(rightHoop ? 10f : -10f, 0.5f).SetEase(Ease.OutBack);

            currentHoop = h;
            h.EnableColliders(true);
        }
    }

    public override void DestroyMode() {
        if(currentBall != null) {
            // Detach the shared net collider first, since destroying the ball would also destroy
            // its children.
            HoopsManager.instance.HoopNetCollider.transform.SetParent(null);
            currentBall.StopBurn();
            currentBall.StopSoftBurn();
            Destroy(currentBall.gameObject);
        }
        Destroy(this.gameObject);
    }

    public override void GameExit() {
        // Marks the run over and resets the hoop pool at once, then tells the UI to quit after 0.5
        // s.
        if(!isGameOver) {
            hasGameStarted = false;
            isGameOver = true;
            UIManager.instance.InitBurn();
            HoopsManager.instance.ResetPool();
            if(currentHoop != null) {
                // Kills the hoop's running tweens, such as an unfinished slide-in, before
                // RemoveHoop starts its exit tween.
                currentHoop.transform.DOKill();
                RemoveHoop(currentHoop);
            }

            if(currentBall != null) {
                currentBall.StopBurn();
                currentBall.StopSoftBurn();
            }

            DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() => {
                UIManager.instance.GameQuit();
            });
        }
    }

    public override void GameOver() {
        if(!isGameOver) {
            isGameOver = true;
            hasGameStarted = false;
            HoopsManager.instance.ResetPool();

            if(currentHoop != null) {
                RemoveHoop(currentHoop);
            }

            UIManager.instance.ShowTimeOut(false);
            UIManager.instance.Vignette(true);
            UIManager.instance.SetChainPerfect(0);
            // Passes whether the current challenge is valid to the UI's end handling.
            UIManager.instance.ChallengeEnd(ChallengeManager.instance.CurrentChallenge.IsValid());
        }

    }

    /// <summary>
    /// Called after a missed shot. In overtime the challenge ends at once. Otherwise, on the first
    /// miss of the run, a ready rewarded video is offered, or the challenge ends if no video is
    /// ready.
    /// </summary>
    public override void GameOverOrContinue() {
        if(!isGameOver) {
            if(isOvertime) {
                ChallengeManager.instance.ChallengeOver();
                return;
            }
            // The prompt is offered at most once per run; InitMode clears isAskingRewardedVideo.
            if(!isAskingRewardedVideo) {
                isAskingRewardedVideo = true;
                if(AdsManager.Instance.IsReadyRewardedVideo()) {
                    // Clears the net collider and hoop before the prompt. OnAcceptRewardedVideo
                    // then finds a null hoop and skips its own removal.
                    HoopsManager.instance.HoopNetCollider.transform.SetParent(null);
                    if(currentHoop != null) {
                        RemoveHoop(currentHoop);
                        currentHoop = null;
                    }
                    UIManager.instance.ShowRewardedVideoPrompt();
                } else {
                    ChallengeManager.instance.ChallengeOver();
                }
            }
        }
    }

    public override void GameStart() {
        // Runs once per InitMode, creating the ball before the hoop, both from the current
        // direction.
        if(!hasGameStarted) {
            hasGameStarted = true;

            UIManager.instance.GameStart();
            CreateBall();
            CreateHoop();

        }
    }

    public override void InitMode() {
        // Detach the net collider before destroying any leftover ball so that it survives.
        HoopsManager.instance.HoopNetCollider.transform.SetParent(null);
        if(currentBall != null) {
            Destroy(currentBall.gameObject);
            currentBall = null;
        }
        UIManager.instance.SetChainPerfect(0);
        UIManager.instance.SetTimerBarShow(false);
        SetScore(0);
        // Each run starts with direction RIGHT: the first hoop appears on the right and the ball
        // at the left start.
        SetDirection(DIRECTION_RIGHT);
        hasGameStarted = false;
        isGameOver = false;
        isOvertime = false;
        isAskingRewardedVideo = false;

        // The ball prefab is read on each InitMode, and CreateBall spawns from it.
        currentBallParameters = InventoryManager.instance.CurrentBallParameters();
        UIManager.instance.ShowMeteorJarHelp();
    }

    /// <summary>
    /// Continues after an accepted video. It clears any leftover ball and hoop and rebuilds both
    /// after 0.2 s. It also sets overtime, so the next miss ends the challenge without another
    /// offer.
    /// </summary>
    public override void OnAcceptRewardedVideo() {
        if(currentBall != null) {
            currentBall.StopBurn();
            currentBall.StopSoftBurn();
            Destroy(currentBall.gameObject);
        }

        if(currentHoop != null) {
            RemoveHoop(currentHoop);
        }

        DOTween.Sequence().AppendInterval(0.2f).AppendCallback(() => {
            CreateBall();
            CreateHoop();
        });

        isOvertime = true;
        UIManager.instance.ShowTimeOut(false);

    }

    public override void OnDeclineRewardedVideo() {
        ChallengeManager.instance.ChallengeOver();
    }

    public override void OnScoring(Ball b, Hoop h, bool swish) {
        if(!isGameOver) {
            h.Burn();
            // Direction flips before the delayed CreateHoop runs, so the next hoop comes from the
            // other side. For example, scoring on the right hoop brings the next one in on the
            // left at x = -10.
            ChangeDirection();
            DOTween.Sequence().AppendInterval(0.3f).AppendCallback(() => CreateHoop());
            RemoveHoop(h);
            UIManager.instance.ShowScorePlus(new Vector3(0, 4.6f, 0), 1);
            SetScore(score + 1);
            ChallengeManager.instance.CurrentChallenge.AddPoints(1);

            // The old ball is kept locally and currentBall is cleared. Until the replacement
            // spawns 0.7 s later (a 0.5 s wait plus a 0.2 s shrink), taps and ground touches are
            // ignored.
            Ball ball = currentBall;
            currentBall.StopBurn();
            currentBall = null;
            DOTween.Sequence().AppendInterval(0.5f).Append(ball.transform.DOScale(0, 0.2f)).AppendCallback(() => {
                // Detach the net collider from the shrinking ball before it is destroyed;
                // CreateBall then attaches it to the replacement.
                HoopsManager.instance.HoopNetCollider.transform.SetParent(null);
                HoopsManager.instance.HoopNetCollider.transform.localScale = Vector3.one;

                CreateBall();
                Destroy(ball.gameObject);
            });
        }

    }

    public override void OnTouchGround(Ball b) {
        // Only the live ball after its second tap counts. It shrinks away over 0.7 s before
        // GameOverOrContinue decides the outcome.
        if(b == currentBall && gameState == GameState.Shoot) {
            currentBall.StopBurn();
            currentBall = null;
            HoopsManager.instance.HoopNetCollider.transform.SetParent(null);
            DOTween.Sequence().AppendInterval(0.5f).Append(b.transform.DOScale(0, 0.2f)).AppendCallback(() => {
                Destroy(b.gameObject);
                GameOverOrContinue();
            });

        }
    }

    protected virtual void RemoveHoop(Hoop hoop) {
        // The exit side follows the hoop's x: x >= 0 slides out to +30 over 0.3 s after a 0.2 s
        // delay. The net collider is dropped at 0.7 s and again when the slide ends, and the hoop
        // is deactivated about 1.5 s after the call.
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

    public virtual void SetDirection(int d) {
        direction = d;
        // LEFT enables only the first wall flag and RIGHT only the second; any live ball is also
        // told the new direction.
        if(direction == DIRECTION_LEFT) {
            references.walls.EnableWalls(true, false);
        } else {
            references.walls.EnableWalls(false, true);
        }
        if(currentBall != null) {
            currentBall.UpdateBallDirection(direction);
        }
    }

    public void SetScore(int s) {
        score = s;
        UIManager.instance.SetScore(s);
    }

    void Update() {
        // Taps over UI are ignored. A tap in Wait gives the first impulse, a tap in Jump gives the
        // second and starts the burn, and taps in Shoot do nothing.
        if(Input.GetMouseButtonDown(0)) {
            if(currentBall != null && !GameManager.instance.IsPointerOverUIObject(Input.mousePosition)) {
                if(gameState == GameState.Wait) {
                    currentBall.AddImpulse(references.firstImpulseForce);
                    gameState = GameState.Jump;
                } else if(gameState == GameState.Jump) {
                    currentBall.AddImpulse(references.impulseForce);
                    currentBall.StartBurn();
                    gameState = GameState.Shoot;
                    UIManager.instance.HideMeteorJarHelp();
                }
            }
        }
    }
}
