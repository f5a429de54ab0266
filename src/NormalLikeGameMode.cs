/*
 * Runs one challenge round of the hoop game. The ball bounces between side walls, and each hoop
 * slides in from the side the ball is heading toward. InitMode must run before GameStart, because
 * it picks the timer rules and the ball parameters that GameStart uses. Taps push the ball while
 * time remains. Scoring flips the direction, spawns the next hoop, grows the swish multiplier and
 * refills the normal timer. Running out of time leaves the ball to fall; touching the ground then
 * offers one rewarded-video continue before the challenge ends.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class NormalLikeGameMode : GameMode
{
    protected Ball currentBall;
    /// <summary>
    /// Set in InitMode, either from the challenge's special ball or from the inventory; GameStart
    /// and OnAcceptRewardedVideo instantiate its prefab.
    /// </summary>
    BallParameters currentBallParameters;
    protected Hoop currentHoop;
    /// <summary>
    /// Side the next hoop appears on; it always holds DIRECTION_LEFT or DIRECTION_RIGHT.
    /// </summary>
    protected int direction = DIRECTION_LEFT;

    [SerializeField]
    public EditorReferences references = new EditorReferences();

    /// <summary>
    /// Stays false until the first tap or a continue, and the countdown in UpdateTimer does not run
    /// until then.
    /// </summary>
    protected bool hasBounce = false;
    protected bool hasGameStarted = false;
    protected bool isAskingRewardedVideo = false;
    protected bool isGameOver = false;
    /// <summary>
    /// Set after the one allowed rewarded-video continue, so the next failure ends the challenge
    /// directly.
    /// </summary>
    protected bool isOvertime = false;
    /// <summary>
    /// Swish level from 0 to 3; each score is worth 2 to the power of this value.
    /// </summary>
    protected int multiplier = 0;
    protected int perfectChain = 0;
    protected int score = 0;
    protected int scoreRequiredForTimer = 0;
    protected float timer = 10;
    protected float timerSpeedMultiplier = 1;
    protected float timerStart = 10;

    public static int DIRECTION_LEFT = -1;
    public static int DIRECTION_RIGHT = 1;

    /// <summary>
    /// Any value other than DIRECTION_LEFT switches to left.
    /// </summary>
    public void ChangeDirection()
    {
        if(direction == DIRECTION_LEFT)
        {
            SetDirection(DIRECTION_RIGHT);
        } else
        {
            SetDirection(DIRECTION_LEFT);
        }
    }

    /// <summary>
    /// Skipped after game over, so the delayed calls from GameStart and OnScoring cannot spawn a
    /// hoop once the round has ended.
    /// </summary>
    protected virtual void CreateHoop()
    {
        if(!isGameOver)
        {
            bool isDirectionLeft = direction == DIRECTION_LEFT;
            Hoop nextHoop = (isDirectionLeft ? HoopsManager.instance.GetNextLeft() : HoopsManager.instance.GetNextRight());
            nextHoop.gameObject.SetActive(true);
            nextHoop.ResetHoop();

            // Starts off screen at x = ±15 at a random height of 0–5, then eases in to x = ±10
            // over 0.5 s.
            nextHoop.transform.position = new Vector3((isDirectionLeft ? -15f : 15f), UnityEngine.Random.Range(0f, 5f), 0);
            nextHoop.SetHoopCollider(HoopsManager.instance.HoopNetCollider);
            nextHoop.transform.DOMoveX((isDirectionLeft ? -10f : 10f), 0.5f).SetEase(Ease.OutBack);

            currentHoop = nextHoop;
            nextHoop.EnableColliders(true);
        }
    }

    public override void DestroyMode()
    {
        // For infinite-time challenges, the case in which InitMode calls SetTimerBarShow(false),
        // the container is made active again before the mode is torn down.
        if(ChallengeManager.instance.CurrentChallenge.Time < 0)
        {
            UIManager.instance.references.timerBarContainer.gameObject.SetActive(true);
        }

        if(currentBall != null)
        {
            // The shared net collider is unparented first, so it is not destroyed along with the
            // ball it was attached to.
            HoopsManager.instance.HoopNetCollider.transform.SetParent(null);
            Destroy(currentBall.gameObject);
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// Quit path: it ends the round like GameOver, then waits 0.5 s before calling
    /// UIManager.GameQuit.
    /// </summary>
    public override void GameExit()
    {
        if(!isGameOver)
        {
            hasGameStarted = false;
            isGameOver = true;

            UIManager.instance.InitBurn();

            HoopsManager.instance.ResetPool();

            if(currentHoop != null)
            {
                // Kills the hoop's running slide-in tween, so RemoveHoop's slide-out is not fought
                // by it.
                currentHoop.transform.DOKill();
                RemoveHoop(currentHoop);
            }

            if(currentBall != null)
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
        if(!isGameOver)
        {
            isGameOver = true;
            hasGameStarted = false;

            HoopsManager.instance.ResetPool();

            if(currentHoop != null)
            {
                RemoveHoop(currentHoop);
            }

            UIManager.instance.ShowTimeOut(false);

            if(currentBall != null)
            {
                currentBall.StopBurn();
                currentBall.StopSoftBurn();
            }

            UIManager.instance.Vignette(true);
            UIManager.instance.SetChainPerfect(0);

            // Reports to the UI whether the challenge's goal was met.
            UIManager.instance.ChallengeEnd(ChallengeManager.instance.CurrentChallenge.IsValid());
        }
    }

    /// <summary>
    /// Decides between ending and offering the single continue. isAskingRewardedVideo stops
    /// repeated ground touches from prompting twice.
    /// </summary>
    public override void GameOverOrContinue()
    {
        if(!isGameOver)
        {
            if(isOvertime)
            {
                ChallengeManager.instance.ChallengeOver();
                return;
            }

            if(!isAskingRewardedVideo)
            {
                isAskingRewardedVideo = true;
                if(AdsManager.Instance.IsReadyRewardedVideo())
                {
                    // The ball is replaced if the video is accepted, so the net collider is
                    // detached from it now.
                    HoopsManager.instance.HoopNetCollider.transform.SetParent(null);

                    if(currentHoop != null)
                    {
                        RemoveHoop(currentHoop);
                        currentHoop = null;
                    }

                    UIManager.instance.ShowRewardedVideoPrompt();
                } else
                {
                    ChallengeManager.instance.ChallengeOver();
                }
            }
        }
    }

    /// <summary>
    /// Requires InitMode first, because currentBallParameters must already be set.
    /// </summary>
    public override void GameStart()
    {
        if(!hasGameStarted)
        {
            hasGameStarted = true;

            UIManager.instance.GameStart();

            currentBall = Instantiate(currentBallParameters.Prefab, references.ballStartPosition.position, references.ballStartPosition.rotation);

            SetDirection(DIRECTION_RIGHT);

            // The net collider follows the ball at zero offset and unit scale.
            HoopsManager.instance.HoopNetCollider.transform.SetParent(currentBall.transform);
            HoopsManager.instance.HoopNetCollider.transform.localPosition = Vector3.zero;
            HoopsManager.instance.HoopNetCollider.transform.localScale = Vector3.one;

            // After 0.2 s the ball gets its first push and the first hoop appears.
            DOTween.Sequence().AppendInterval(.2f).AppendCallback(() =>
            {
                currentBall.FirstImpulse(references.firstImpulseForce);
                CreateHoop();
            });
        }
    }

    public override void InitMode()
    {
        HoopsManager.instance.HoopNetCollider.transform.SetParent(null);

        if(currentBall != null)
        {
            Destroy(currentBall.gameObject);
            currentBall = null;
        }

        perfectChain = 0;
        multiplier = 0;
        UIManager.instance.SetChainPerfect(perfectChain);

        // There are three timer setups: the normal timer starts at 10 s at speed 1; a negative
        // challenge Time means infinite time, with speed 0 and a start of Int32.MaxValue so it
        // never runs out; any other Time becomes the countdown length.
        if(ChallengeManager.instance.CurrentChallenge.UseNormalGameTimer)
        {
            UIManager.instance.SetTimerBarShow(true);
            timerSpeedMultiplier = 1;
            timerStart = 10;
        }
        else if(ChallengeManager.instance.CurrentChallenge.Time < 0) // Infinite time
        {
            timerSpeedMultiplier = 0;
            UIManager.instance.SetTimerBarShow(false);
            timerStart = Int32.MaxValue;
        } else
        {
            timerSpeedMultiplier = 1;
            timerStart = ChallengeManager.instance.CurrentChallenge.Time;
            UIManager.instance.SetTimerBarShow(true);
        }

        // timerStart must already be set, because SetTimer clamps to it.
        SetTimer(timerStart);
        SetScore(0);
        SetDirection(DIRECTION_RIGHT);

        isGameOver = false;
        hasGameStarted = false;
        hasBounce = false;
        isOvertime = false;
        isAskingRewardedVideo = false;

        if(ChallengeManager.instance.CurrentChallenge.challengeSpecialBall != null)
        {
            currentBallParameters = ChallengeManager.instance.CurrentChallenge.challengeSpecialBall;
        } else
        {
            currentBallParameters = InventoryManager.instance.CurrentBallParameters();
        }
    }


    /// <summary>
    /// Continue after the video: a fresh ball is spawned at the start position, keeping the current
    /// direction.
    /// </summary>
    public override void OnAcceptRewardedVideo()
    {
        if(currentBall != null)
        {
            currentBall.StopBurn();
            currentBall.StopSoftBurn();
            Destroy(currentBall.gameObject);
        }

        currentBall = Instantiate(currentBallParameters.Prefab, references.ballStartPosition.position, references.ballStartPosition.rotation);
        currentBall.UpdateBallDirection(direction);

        HoopsManager.instance.HoopNetCollider.transform.SetParent(currentBall.transform);
        HoopsManager.instance.HoopNetCollider.transform.localPosition = Vector3.zero;
        HoopsManager.instance.HoopNetCollider.transform.localScale = Vector3.one;

        if(currentHoop != null)
        {
            RemoveHoop(currentHoop);
        }

        // As in GameStart, the push and the new hoop wait briefly (0.3 s here) after the ball is
        // spawned.
        DOTween.Sequence().AppendInterval(.3f).AppendCallback(() =>
        {
            currentBall.FirstImpulse(references.firstImpulseForce);
            CreateHoop();
        });
        isOvertime = true;

        if(ChallengeManager.instance.CurrentChallenge.UseNormalGameTimer)
        {
            // Halves the accumulated speed but never goes below 1; for example 3.0 becomes 1.5,
            // and 1.6 becomes 0.8, which is raised to 1.
            timerSpeedMultiplier = Mathf.Clamp(timerSpeedMultiplier / 2f, 1f, 6.5f);
        }

        if(ChallengeManager.instance.CurrentChallenge.ResetOnContinue)
        {
            // Takes the round's points back out of the challenge before the score is zeroed.
            ChallengeManager.instance.CurrentChallenge.AddPoints(-score);
            score = 0;
            SetScore(0);
        }

        // Setting hasBounce starts the countdown at once, without waiting for a tap.
        hasBounce = true;
        scoreRequiredForTimer = score;

        SetTimer(timerStart);
        UIManager.instance.ShowTimeOut(false);
    }

    public override void OnDeclineRewardedVideo()
    {
        ChallengeManager.instance.ChallengeOver();
    }

    /// <summary>
    /// The scored hoop leaves while the next one spawns 0.3 s later on the opposite side.
    /// </summary>
    public override void OnScoring(Ball ball, Hoop hoop, bool swish)
    {
        if(!isGameOver)
        {
            if(currentBall.IsBurning())
            {
                hoop.Burn();
            }

            ChangeDirection();
            DOTween.Sequence().AppendInterval(.3f).AppendCallback(() =>
            {
                CreateHoop();
            });

            RemoveHoop(hoop);

            if(swish)
            {
                hoop.Swish();
                // This is the level this swish reaches: 2 starts a soft burn and 3 starts a full
                // burn with a screen shake.
                int nextMultiplier = Mathf.Clamp(multiplier + 1, 0, 3);
                switch(nextMultiplier)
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
                } else
                {
                    UIManager.instance.FlashScreen(currentBallParameters.NormalSwishColor);
                }

                perfectChain++;
            }
            else
            {
                // A plain score breaks the chain and drops the multiplier and the burn effects.
                perfectChain = 0;
                multiplier = 0;
                currentBall.StopBurn();
                currentBall.StopSoftBurn();
            }

            UIManager.instance.SetChainPerfect(perfectChain);

            if(AchievementManager.instance.GetData(AchievementKeys.ChainedPerfect) < perfectChain)
            {
                AchievementManager.instance.SetPersistentData(AchievementKeys.ChainedPerfect, perfectChain);
            }

            // Tested before multiplier is updated. With the timer at zero the vignette clears
            // unless the multiplier was already 2 or more; after a plain score, multiplier is
            // already 0, so it always clears.
            if(Mathf.Clamp(multiplier + 1, 0, 3) < 3 && timer < Mathf.Epsilon)
            {
                UIManager.instance.Vignette(false);
            }

            if(swish)
            {
                // Example: one swish takes the multiplier from 0 to 1 for 2 points, a second gives
                // 4, and the third and later give 8. A plain score gives 1.
                int prevMultiplier = multiplier;
                multiplier = Mathf.Clamp(multiplier + 1, 0, 3);

                // The last argument is true only on the swish that reaches level 3 from level 2.
                UIManager.instance.ShowPerfect(currentBall.transform.position, multiplier, (prevMultiplier == 2 && multiplier == 3));
                DOTween.Sequence().AppendInterval(.3f).AppendCallback(() =>
                {
                    // The lambda reads multiplier when it runs 0.3 s later, not the value at
                    // scheduling time.
                    UIManager.instance.ShowScorePlus(new Vector3(0f, 4.6f, 0f), (int)Mathf.Pow(2, multiplier));
                });
            } else
            {
                UIManager.instance.ShowScorePlus(new Vector3(0f, 4.6f, 0f), (int)Mathf.Pow(2, multiplier));
            }

            SetScore(score + (int)Mathf.Pow(2, multiplier));

            if(ChallengeManager.instance.CurrentChallenge.UseNormalGameTimer)
            {
                SetTimer(timerStart);
                // Every score with the normal timer refills the timer and speeds the countdown by
                // 0.1, up to 6.5; after 20 scores from 1 it runs at 3.0×.
                timerSpeedMultiplier = Mathf.Clamp(timerSpeedMultiplier + 0.1f, 0f , 6.5f);
                UIManager.instance.ShowTimeOut(false);
            }

            ChallengeManager.instance.CurrentChallenge.AddPoints((int)Mathf.Pow(2, multiplier));
        }
    }

    /// <summary>
    /// Touching the ground only matters once time is up; before that, the ball just keeps bouncing.
    /// </summary>
    public override void OnTouchGround(Ball b)
    {
        if(timer <= 0)
        {
            GameOverOrContinue();
        }
    }
    /// <summary>
    /// Slides the hoop off on its own side to x = ±30. The border collider is disabled at once, and
    /// the net collider is removed at 0.7 s and again when the slide ends. The hoop is deactivated
    /// 1.2 s after the slide completes, about 1.7 s after the call.
    /// </summary>
    protected virtual void RemoveHoop(Hoop hoop)
    {
        bool isLeft = hoop.transform.position.x < 0;
        hoop.DisableBorderCollider();
        DOTween.Sequence().AppendInterval(.7f).AppendCallback(() =>
        {
            hoop.RemoveHoopCollider();
        });
        hoop.transform.DOMoveX((isLeft ? -30 : +30), 0.3f).SetDelay(0.2f).OnComplete(() => {
            hoop.EnableColliders(false);
            hoop.RemoveHoopCollider();
            hoop.StopBurn();

            DOTween.Sequence().AppendInterval(1.2f).AppendCallback(() =>
            {
                hoop.IsHoopActive = false;
                hoop.gameObject.SetActive(false);
            });
        });
    }

    public virtual void SetDirection(int d)
    {
        direction = d;
        if(direction == DIRECTION_LEFT)
        {
            // Left direction passes (true, false) to EnableWalls, and right passes (false, true).
            references.walls.EnableWalls(true, false);
        } else
        {
            references.walls.EnableWalls(false, true);
        }

        if(currentBall != null)
        {
            currentBall.UpdateBallDirection(direction);
        }
    }

    public void SetScore(int s)
    {
        score = s;
        UIManager.instance.SetScore(s);
    }

    /// <summary>
    /// The timeout UI and vignette trigger only when the timer goes from above zero to zero or
    /// below. For example, 0.01 minus a 0.02 step gives −0.01: the timeout shows and the timer is
    /// clamped to 0.
    /// </summary>
    protected void SetTimer(float t)
    {
        if(t <= 0 && timer > 0)
        {
            UIManager.instance.ShowTimeOut(true);
            UIManager.instance.Vignette(true);
        }

        timer = Mathf.Clamp(t, 0, timerStart);
        UIManager.instance.SetTimer(timer, timerStart);
    }


    protected virtual void Update()
    {
        UpdateTimer();

        // A tap pushes the ball only with time left, the round started, a ball present and the UI
        // not in game over. Each push counts toward the Bounce achievement.
        if(timer > 0 && Input.GetMouseButtonDown(0) && !UIManager.instance.IsGameOver() && currentBall != null && hasGameStarted)
        {
            hasBounce = true;
            currentBall.AddImpulse(references.impulseForce);

            AchievementManager.instance.IncrementPersistentData(AchievementKeys.Bounce, 1);
        }
    }

    protected virtual void UpdateTimer()
    {
        if(hasGameStarted && hasBounce)
        {
            // Time drains at deltaTime × timerSpeedMultiplier; a multiplier of 0 (infinite time)
            // freezes it.
            SetTimer(timer - Time.deltaTime * timerSpeedMultiplier);
        }
    }

    /// <summary>
    /// Scene references and impulse vectors set in the inspector.
    /// </summary>
    [System.Serializable]
    public class EditorReferences
    {
        [Header("Game")]
        public Transform ballStartPosition;
        public Vector2 firstImpulseForce = Vector2.zero;
        public Vector2 impulseForce = Vector2.zero;
        public Walls walls;
    }
}
