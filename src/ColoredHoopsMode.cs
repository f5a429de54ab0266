/*
 * Runs a challenge round: a ball is launched and hoops appear on alternating sides. Each score
 * adds 2^multiplier points to the mode and to the current challenge, refills a countdown timer and
 * speeds up its drain. Consecutive swishes raise the multiplier up to 3, with soft and full burn
 * effects on the ball, and a plain score resets it. InitMode must run before GameStart, because it
 * picks the ball and the timer settings. isGameOver stops GameOver and GameExit from running
 * twice.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class ColoredHoopsMode : GameMode
{
    public static int DIRECTION_LEFT = -1;
    public static int DIRECTION_RIGHT = 1;
    protected int direction = DIRECTION_LEFT;
    [SerializeField]
    public EditorReferences references = new EditorReferences();

    protected Ball currentBall;
    private BallParameters currentBallParameters;
    protected Hoop currentHoop;
    protected bool hasGameStarted = false;
    protected bool isGameOver = false;
    protected int multiplier;
    protected int perfectChain = 0;
    protected int score;
    protected float timer = 10f;
    /// <summary>
    /// Drain rate factor for the timer. It starts at 0 for untimed challenges and at 1 otherwise,
    /// and each score adds 0.1, capped at 6.5.
    /// </summary>
    protected float timerSpeedMultiplier = 1f;
    protected float timerStart = 10f;

    public void ChangeDirection()
    {
        if (direction == DIRECTION_LEFT)
            SetDirection(DIRECTION_RIGHT);
        else
            SetDirection(DIRECTION_LEFT);
    }

    protected virtual void CreateHoop()
    {
        // CreateHoop is also called from delayed sequences, so this guard stops a hoop from
        // appearing after the game has ended.
        if (!isGameOver)
        {
            var left = direction == DIRECTION_LEFT;

            var newHoop = left == false ? HoopsManager.instance.GetNextRight() : HoopsManager.instance.GetNextLeft();
            newHoop.gameObject.SetActive(true);
            newHoop.ResetHoop();
            // The hoop spawns off-screen at x ±15 and a random height in [-5, 15), then slides in
            // to ±10 over half a second.
            newHoop.transform.position = new Vector3(left == false ? 15f : -15f, UnityEngine.Random.Range(-5f, 15f), 0f);
            newHoop.SetHoopCollider(HoopsManager.instance.HoopNetCollider);
            newHoop.transform.DOMoveX(left == false ? 10f : -10f, 0.5f).SetEase(Ease.OutBack);
            currentHoop = newHoop;
            newHoop.EnableColliders(true);
        }
    }

    public override void DestroyMode()
    {
        // A negative Time marks an untimed challenge whose timer bar InitMode hid, so the bar is
        // shown again here.
        if(ChallengeManager.instance.CurrentChallenge.Time < 0f)
            UIManager.instance.references.timerBarContainer.gameObject.SetActive(true);

        if (currentBall != null)
        {
            // GameStart parents the net collider to the ball, so it is detached first; otherwise
            // destroying the ball would destroy the collider with it.
            HoopsManager.instance.HoopNetCollider.transform.SetParent(null);
            Destroy(currentBall.gameObject);
        }
        Destroy(gameObject);
    }

    public override void GameExit()
    {
        if (!isGameOver)
        {
            hasGameStarted = false;
            isGameOver = true;

            UIManager.instance.InitBurn();
            HoopsManager.instance.ResetPool();
            if (currentHoop != null)
            {
                // Kills the hoop's running tweens, such as its slide-in, before RemoveHoop starts
                // the slide-out.
                currentHoop.transform.DOKill();
                RemoveHoop(currentHoop);
            }

            if (currentBall != null)
            {
                currentBall.StopBurn();
                currentBall.StopSoftBurn();
            }

            DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() =>
            {
                UIManager.instance.GameQuit();
            });
        }
    }

    public override void GameOver()
    {
        if (!isGameOver)
        {
            isGameOver = true;
            hasGameStarted = false;
            HoopsManager.instance.ResetPool();
            RemoveHoop(currentHoop);
            UIManager.instance.ShowTimeOut(false);

            currentBall.StopBurn();
            currentBall.StopSoftBurn();

            UIManager.instance.Vignette(true);
            UIManager.instance.SetChainPerfect(0);
            UIManager.instance.ChallengeEnd(ChallengeManager.instance.CurrentChallenge.IsValid());
        }
    }

    public override void GameStart()
    {
        if (!hasGameStarted)
        {
            hasGameStarted = true;
            UIManager.instance.GameStart();

            currentBall = Instantiate(currentBallParameters.Prefab, references.ballStartPosition.position, references.ballStartPosition.rotation);

            // Set after the ball exists so that UpdateBallDirection reaches it. The first hoop
            // therefore comes from the right side.
            SetDirection(DIRECTION_RIGHT);
            HoopsManager.instance.HoopNetCollider.transform.SetParent(currentBall.transform);
            HoopsManager.instance.HoopNetCollider.transform.localPosition = Vector3.zero;

            DOTween.Sequence().AppendInterval(0.2f).AppendCallback(() =>
            {
                currentBall.FirstImpulse(references.firstImpulseForce);
                CreateHoop();
            });
        }
    }

    public override void InitMode()
    {
        HoopsManager.instance.HoopNetCollider.transform.SetParent(null);

        if (currentBall != null)
        {
            Destroy(currentBall.gameObject);
            currentBall = null;
        }

        perfectChain = 0;
        multiplier = 0;
        UIManager.instance.SetChainPerfect(perfectChain);

        // Untimed challenge: the bar is hidden, the drain factor starts at 0 and timerStart is
        // Int32.MaxValue.
        if (ChallengeManager.instance.CurrentChallenge.Time < 0f)
        {
            timerSpeedMultiplier = 0f;
            UIManager.instance.references.timerBarContainer.gameObject.SetActive(false);
            timerStart = Int32.MaxValue;
        }
        else
        {
            timerSpeedMultiplier = 1f;
            timerStart = ChallengeManager.instance.CurrentChallenge.Time;
        }

        // timerStart is assigned above first, because SetTimer clamps to it.
        SetTimer(timerStart);
        SetScore(0);
        SetDirection(DIRECTION_RIGHT);

        isGameOver = false;
        hasGameStarted = false;

        if (ChallengeManager.instance.CurrentChallenge.challengeSpecialBall != null)
            currentBallParameters = ChallengeManager.instance.CurrentChallenge.challengeSpecialBall;
        else
            currentBallParameters = InventoryManager.instance.CurrentBallParameters();
    }

    public override void OnScoring(Ball ball, Hoop hoop, bool swish)
    {
        if (!isGameOver)
        {
            if (currentBall.IsBurning())
            {
                hoop.Burn();
            }

            // The next hoop comes from the other side after 0.3 seconds, while the scored hoop
            // leaves.
            ChangeDirection();
            DOTween.Sequence().AppendInterval(0.3f).AppendCallback(CreateHoop);
            RemoveHoop(hoop);

            if (swish)
            {
                hoop.Swish();

                // Preview of the multiplier after this swish, used only for effects; the
                // multiplier itself is updated further down. Reaching 3 starts a full burn with
                // the fire flash and a shake, reaching 2 a soft burn, and 1 only the normal flash.
                var nextMultiplier = Mathf.Clamp(multiplier + 1, 0, 3);

                switch (nextMultiplier)
                {
                    case 3:
                        currentBall.StartBurn();
                        break;

                    case 2:
                        currentBall.SoftBurn();
                        break;
                }

                if(nextMultiplier == 3)
                {
                    UIManager.instance.FlashScreen(currentBallParameters.OnFireSwishColor);
                    UIManager.instance.ShakeScreen();
                }
                else
                {
                    UIManager.instance.FlashScreen(currentBallParameters.NormalSwishColor);
                }

                perfectChain++;
            }
            else
            {
                // A score without a swish breaks the chain: the multiplier goes back to 0 and the
                // burn effects stop.
                perfectChain = 0;
                multiplier = 0;
                currentBall.StopBurn();
                currentBall.StopSoftBurn();
            }

            UIManager.instance.SetChainPerfect(perfectChain);

            if (AchievementManager.instance.GetData(AchievementKeys.ChainedPerfect) < perfectChain)
                AchievementManager.instance.SetPersistentData(AchievementKeys.ChainedPerfect, perfectChain);

            // Clears the vignette raised when the timer ran out. It uses the multiplier from
            // before this score, so the vignette stays when that value was already 2 or more.
            if (Mathf.Clamp(multiplier + 1, 0, 3) < 3 && timer < Mathf.Epsilon)
            {
                UIManager.instance.Vignette(false);
            }

            if (swish)
            {
                var previousMultiplier = multiplier;
                // Points are 2^multiplier after this update. Swishes starting from 0 give 2, 4, 8
                // and then 8 each, and a plain score gives 1.
                multiplier = Mathf.Clamp(multiplier + 1, 0, 3);
                UIManager.instance.ShowPerfect(currentBall.transform.position, multiplier, previousMultiplier == 2 && multiplier == 3);

                DOTween.Sequence().AppendInterval(0.3f).AppendCallback(() =>
                {
                    UIManager.instance.ShowScorePlus(new Vector3(0, 4.6f, 0), (int)Mathf.Pow(2, multiplier));
                });
            }
            else
            {
                UIManager.instance.ShowScorePlus(new Vector3(0, 4.6f, 0), (int)Mathf.Pow(2, multiplier));
            }

            SetScore(score + (int)Mathf.Pow(2, multiplier));

            // Each score refills the timer, and the line below raises the drain factor. For
            // example, with timerStart 10 the factor is 1.5 after five scores, so a full bar lasts
            // about 6.7 s.
            SetTimer(timerStart);

            timerSpeedMultiplier = Mathf.Clamp(timerSpeedMultiplier + 0.1f, 0f, 6.5f);

            UIManager.instance.ShowTimeOut(false);

            // Called last, because AddPoints may end the game at once when the objective is met.
            ChallengeManager.instance.CurrentChallenge.AddPoints((int)Mathf.Pow(2, multiplier));
        }
    }

    public override void OnTouchGround(Ball b)
    {
        // Ground contact only ends the challenge once the timer is empty; before that, it has no
        // effect here.
        if (timer <= 0f)
        {
            ChallengeManager.instance.ChallengeOver();
        }
    }

    protected void RemoveHoop(Hoop hoop)
    {
        var left = hoop.transform.position.x < 0f;

        // The border collider goes off at once and the net collider after 0.7 s. From 0.5 s the
        // hoop slides to ±30 on the side it is on now.
        hoop.DisableBorderCollider();
        DOTween.Sequence().AppendInterval(0.7f).AppendCallback(() =>
        {
            hoop.RemoveHoopCollider();
        });

        hoop.transform.DOMoveX(left == false ? 30f : -30f, 0.5f).SetDelay(0.5f).OnComplete(() =>
        {
            hoop.EnableColliders(false);
            hoop.RemoveHoopCollider();
            hoop.StopBurn();
            // Two seconds after the hoop has left the screen, it is marked inactive and hidden.
            DOTween.Sequence().AppendInterval(2f).AppendCallback(() =>
            {
                hoop.IsHoopActive = false;
                hoop.gameObject.SetActive(false);
            });
        });
    }

    public virtual void SetDirection(int d)
    {
        direction = d;

        // The enabled wall pair follows the direction, and the ball, once created, is told the new
        // direction too.
        if (direction == DIRECTION_LEFT)
        {
            references.walls.EnableWalls(true, false);
        }
        else
        {
            references.walls.EnableWalls(false, true);
        }

        if (currentBall != null)
            currentBall.UpdateBallDirection(direction);
    }

    public void SetScore(int s)
    {
        score = s;
        UIManager.instance.SetScore(s);
    }

    protected void SetTimer(float t)
    {
        // The timeout UI and vignette fire only on the step from a positive value to zero, so once
        // per run-out.
        if (t <= 0f && timer > 0f)
        {
            UIManager.instance.ShowTimeOut(true);
            UIManager.instance.Vignette(true);
        }

        // The timer is clamped to [0, timerStart].
        timer = Mathf.Clamp(t, 0f, timerStart);
        UIManager.instance.SetTimer(timer, timerStart);
    }

    private void Update()
    {
        UpdateTimer();

        // A tap adds an impulse only while time remains, the game has started, a ball exists and
        // the pointer is not over UI. Each such tap counts toward the Bounce achievement.
        if (timer > 0f && Input.GetMouseButtonDown(0) && !GameManager.instance.IsPointerOverUIObject(Input.mousePosition) && currentBall != null && hasGameStarted)
        {
            currentBall.AddImpulse(references.impulseForce);
            AchievementManager.instance.IncrementPersistentData(AchievementKeys.Bounce, 1);
        }
    }

    protected void UpdateTimer()
    {
        // The timer starts draining only after the first point, scaled by timerSpeedMultiplier.
        if (hasGameStarted && score > 0)
        {
            SetTimer(timer - Time.deltaTime * timerSpeedMultiplier);
        }
    }

    [Serializable]
    public class EditorReferences
    {
        [Header("Game")]
        public Transform ballStartPosition;
        public Vector2 firstImpulseForce;
        public Vector2 impulseForce;
        public Walls walls;
    }
}
