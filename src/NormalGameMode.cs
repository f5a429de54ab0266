using System;
using UnityEngine;
using DG.Tweening;
using System.Collections;

/// <summary>
/// Default game mode. Manages player input, timer, score, hoop spawn, hoop tween and direction
/// </summary>
public class NormalGameMode : GameMode
{
    /// <summary>
    /// The editor references. It contains the various references needed by the mode that needs accessing from the Unity editor
    /// </summary>
    [SerializeField]
    public EditorReferences references = new EditorReferences();

    [Serializable]
    public class EditorReferences
    {
        /// <summary>
        /// The ball starting position.
        /// </summary>
        [Header("Game")]
        public Transform ballStartPosition;

        /// <summary>
        /// The force to apply to the ball when the game starts.
        /// </summary>
        public Vector2 firstImpulseForce;

        /// <summary>
        /// The ball impulse force.
        /// </summary>
        public Vector2 impulseForce;

        /// <summary>
        /// The walls.
        /// </summary>
        public Walls walls;
    }

    /// <summary>
    /// The timer.
    /// </summary>
    protected float timer = 10.0f;

    /// <summary>
    /// The initial timer value.
    /// </summary>
    protected float timerStart = 10.0f;

    /// <summary>
    /// The jump to hoop direction. See constants DIRECTION_LEFT, DIRECTION_RIGHT.
    /// </summary>
    protected int direction = DIRECTION_LEFT;

    /// <summary>
    /// The current ball.
    /// </summary>
    protected Ball currentBall;

    /// <summary>
    /// The current hoop.
    /// </summary>
    protected Hoop currentHoop;

    /// <summary>
    /// Timer speed multiplier. It increases on each hoop scored
    /// </summary>
    protected float timerSpeedMultiplier = 1.0f;

    /// <summary>
    /// Number of hoop scored in a row
    /// </summary>
    protected int multiplier = 0;

    /// <summary>
    /// Timestamp of the last hoop scored
    /// </summary>
    protected float lastPointTime = -1;

    /// <summary>
    /// The number of perfect (hoop swished) in a row
    /// </summary>
    protected int perfectChain = 0;

    /// <summary>
    /// Time when the first hoop is scored
    /// </summary>
    protected float startTime;

    /// <summary>
    /// The best score value.
    /// </summary>
    protected int bestScore;

    /// <summary>
    /// Tween for hoop spawn. It's necessary to delay the hoop spawn when a ball is removed
    /// </summary>
    private Tween nextHoopTween;

    /// <summary>
    /// The hoop to jump direction. See constants DIRECTION_LEFT, DIRECTION_RIGHT.
    /// </summary>
    public static int DIRECTION_LEFT = -1;

    /// <summary>
    /// The hoop to jump direction. See constants DIRECTION_LEFT, DIRECTION_RIGHT.
    /// </summary>
    public static int DIRECTION_RIGHT = 1;

    public static float timerSpeedIncrease = 0.1f;

    /// <summary>
    /// The score.
    /// </summary>
    protected int score;

    /// <summary>
    /// The score required to start the timer countdown
    /// </summary>
    protected int scoreRequiredForTimer;

    /// <summary>
    /// True if the game has started, false otherwise
    /// </summary>
    protected bool hasGameStarted;

    /// <summary>
    /// True if game is over, false otherwise
    /// </summary>
    protected bool isGameOver;

    /// <summary>
    /// True if the entrance is overtime, false otherwise
    /// </summary>
    protected bool isOvertime;

    /// <summary>
    /// Ongoing maximum of swishes in a row
    /// </summary>
    protected int maxSwishCombo;

    /// <summary>
    /// Ongoing swish in a row
    /// </summary>
    protected int swishCombo;

    /// <summary>
    /// Total number of hoop swished
    /// </summary>
    protected int totalSwish;

    /// <summary>
    /// Total number of hoop scored
    /// </summary>
    protected int totalHoop;

    /// <summary>
    /// True if mode is asking for rewarded video, false otherwise
    /// </summary>
    protected bool isAskingRewardedVideo;

    /// <summary>
    /// Time when the game starts. Used to know how much time the player took to score the first hoop
    /// </summary>
    protected float gameStartTime;

    /// <summary>
    /// Coroutine started when the game starts. If the player doesn't score a hoop before it ends,
    /// the data for the achievement 'Wait And See' is set
    /// </summary>
    private Coroutine timerBeforeScoringCoroutine;

    /// <summary>
    /// Changes the jump direction and repositionates the walls accordingly
    /// </summary>
    public virtual void ChangeDirection()
    {
        // Any value other than DIRECTION_LEFT is treated as right, so the direction flips to left.
        if (direction == DIRECTION_LEFT)
        {
            SetDirection(DIRECTION_RIGHT);
        }
        else
        {
            SetDirection(DIRECTION_LEFT);
        }
    }

    /// <summary>
    /// Creates a new hoop.
    /// </summary>
    protected virtual void CreateHoop()
    {
        bool left = (direction == DIRECTION_LEFT);
        Hoop hoop = left ? HoopsManager.instance.GetNextLeft() : HoopsManager.instance.GetNextRight();

        //hoop init
        hoop.gameObject.SetActive(true);
        hoop.ResetHoop();
        // Hoops start offscreen at x = ±15 and slide in to ±10; the height is random between -5
        // and 15.
        hoop.transform.position = new Vector3(left ? -15.0f : 15.0f, UnityEngine.Random.Range(-5.0f, 15.0f));
        //assign a trigger for the hoop's net
        hoop.SetHoopCollider(HoopsManager.instance.HoopNetCollider);
        //tween hoop transition
        hoop.transform.DOMoveX((left ? -10.0f : 10.0f), 0.5f).SetEase(Ease.OutBack);

        currentHoop = hoop;
        hoop.EnableColliders(true);
    }

    public override void DestroyMode()
    {
        //remove the ball, the ball trigger and hide the gameObject
        if (currentBall != null)
        {
            // Detaches the shared net trigger first so it survives the ball being destroyed.
            HoopsManager.instance.HoopNetCollider.transform.SetParent(null);
            UnityEngine.Object.Destroy(currentBall.gameObject);
        }
        gameObject.SetActive(false);
    }

    public override void GameExit()
    {
        // GameExit and GameOver share isGameOver, so whichever runs first wins and the other does
        // nothing.
        if (isGameOver) return;
        hasGameStarted = false;
        isGameOver = true;
        UIManager.instance.InitBurn();

        HoopsManager.instance.ResetPool();

        // Stops the hoop's entry tween before sending it away, so the two moves do not fight over
        // its position.
        if (currentHoop != null)
        {
            currentHoop.transform.DOKill();
            RemoveHoop(currentHoop, false);
        }
        if (nextHoopTween != null)
        {
            nextHoopTween.Kill();
        }

        if (currentBall != null)
        {
            currentBall.StopBurn();
            currentBall.StopSoftBurn();
        }

        // Gives the hoop half a second to slide out before the UI leaves the game, unless a
        // restart has begun a new round by then.
        DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() =>
        {
            if (isGameOver) UIManager.instance.GameQuit();
        });
    }

    public override void GameOver()
    {
        if (isGameOver) return;
        isGameOver = true;

        AchievementManager.instance.SetTemporaryData(AchievementKeys.AllTimeScore, score);
        HoopsManager.instance.ResetPool();

        UIManager.instance.ShowTimeOut(false);

        if (currentBall != null)
        {
            currentBall.StopBurn();
            currentBall.StopSoftBurn();
        }
        UIManager.instance.Vignette(true);

        RemoveHoop(currentHoop, true);

        hasGameStarted = false;
        UIManager.instance.SetChainPerfect(0);

        InventoryManager.instance.AddGameWithCurrentSkin();

        // The best score is only written to PlayerPrefs when it is beaten.
        if (score > bestScore)
        {
            bestScore = score;
            PlayerPrefs.SetInt("best", bestScore);
        }

        UIManager.instance.SetBestScore(bestScore);
        GameManager.instance.EndDefaultGame();

        UIManager.instance.GameOver();
    }

    public override void GameStart()
    {
        if (hasGameStarted) return;
        AchievementManager.instance.ResetTemporaryData();
        AchievementManager.instance.IncrementPersistentData(AchievementKeys.GamePlayed, 1);
        gameStartTime = Time.time;
        hasGameStarted = true;

        currentBall = Instantiate(InventoryManager.instance.CurrentBallParameters().Prefab, references.ballStartPosition.position, references.ballStartPosition.rotation);

        //update ball direction so the trail gets properly instantiated
        currentBall.UpdateBallDirection(direction);

        //since the hoops are far away from the ball when it starts falling, we need to put the trigger at the ball location
        HoopsManager.instance.HoopNetCollider.transform.SetParent(currentBall.transform);
        // The trigger sits on the ball until the first hoop is created; CreateHoop then moves it
        // onto that hoop.
        HoopsManager.instance.HoopNetCollider.transform.localPosition = Vector3.zero;

        // The short delay lets the new ball settle before it is launched and the first hoop slides
        // in.
        DOTween.Sequence().AppendInterval(0.2f).AppendCallback(() =>
        {
            currentBall.FirstImpulse(references.firstImpulseForce);
            CreateHoop();
        });
        // Set again here; the value is the same as above since no time passes within one call.
        gameStartTime = Time.time;

        // If no hoop is scored within two seconds, OnScoring does not stop this and the 'Wait And
        // See' data is recorded.
        timerBeforeScoringCoroutine = StartCoroutine(TimerBeforeScoringCoroutine());
    }

    /// <summary>
    /// Waits before setting the data for the achievement 'Wait And See'
    /// </summary>
    IEnumerator TimerBeforeScoringCoroutine()
    {
        yield return new WaitForSeconds(2.0f);
        AchievementManager.instance.SetTemporaryData(AchievementKeys.WaitAndSee, 1);
    }

    public override void InitMode()
    {
        //remove the trigger from the ball to prevent triggering score
        HoopsManager.instance.HoopNetCollider.transform.SetParent(null);

        if (currentBall != null)
        {
            Destroy(currentBall.gameObject);
            currentBall = null;
        }

        //reset values
        perfectChain = 0;
        UIManager.instance.SetChainPerfect(perfectChain);
        timerSpeedMultiplier = 1.0f;
        multiplier = 0;
        lastPointTime = -1;
        SetTimer(timerStart);
        SetScore(0);

        // Every round starts towards the right hoop.
        SetDirection(DIRECTION_RIGHT);

        hasGameStarted = false;
        isGameOver = false;
        isOvertime = false;
        isAskingRewardedVideo = false;
        scoreRequiredForTimer = 0;

        maxSwishCombo = 0;
        swishCombo = 0;
        totalSwish = 0;
        totalHoop = 0;

        // Read on every init, so a best score saved in an earlier game is shown again.
        bestScore = PlayerPrefs.GetInt("best", 0);
    }

    public override void OnAcceptRewardedVideo()
    {
        currentBall = Instantiate(InventoryManager.instance.CurrentBallParameters().Prefab, references.ballStartPosition.position, references.ballStartPosition.rotation);

        //update ball direction so the trail gets properly instantiated
        currentBall.UpdateBallDirection(direction);

        //since the hoops are far away from the ball when it starts falling, we need to put the trigger at the ball location
        HoopsManager.instance.HoopNetCollider.transform.SetParent(currentBall.transform);
        HoopsManager.instance.HoopNetCollider.transform.localPosition = Vector3.zero;

        DOTween.Sequence().AppendInterval(0.2f).AppendCallback(() =>
        {
            currentBall.FirstImpulse(references.firstImpulseForce);
            CreateHoop();
        });

        isOvertime = true;
        // The continue halves the countdown speed but never drops below normal speed, e.g. 3.0x
        // becomes 1.5x and 1.6x becomes 1.0x.
        timerSpeedMultiplier = Mathf.Clamp(timerSpeedMultiplier/2.0f, 1.0f, 6.5f);
        // The timer stays frozen until the player scores once more after the continue, because
        // UpdateTimer waits for score to pass this value.
        scoreRequiredForTimer = score;
        SetTimer(timerStart);
        UIManager.instance.ShowTimeOut(false);
    }

    public override void OnDeclineRewardedVideo()
    {
        GameManager.instance.GameOver();
    }

    /// <summary>
    /// Called when a ball scores a hoop
    /// </summary>
    /// <param name="ball">Ball</param>
    /// <param name="hoop">Hoop</param>
    /// <param name="swish">True if swish</param>
    public override void OnScoring(Ball ball, Hoop hoop, bool swish)
    {
        if (isGameOver) return;

        //if the ball is burning propagate it to the new hoop
        if (currentBall.IsBurning())
        {
            hoop.Burn();
        }

        ChangeDirection();

        //schedule the next hoop
        if (nextHoopTween != null)
        {
            nextHoopTween.Kill();
        }

        // Any earlier pending spawn is killed first, so quick successive scores never create two
        // hoops at once.
        nextHoopTween = DOTween.Sequence().AppendInterval(0.3f).AppendCallback(() =>
        {
            CreateHoop();
        });

        //remove the old hoop from the scene
        RemoveHoop(hoop, true);

        //a swish diplays additional effects, a normal score tries to stop any existing effect on the ball
        if (swish)
        {
            hoop.Swish();
            // Preview of the multiplier after this swish, capped at 3; the field itself is only
            // incremented further down, so effects here and the vignette check below both look one
            // step ahead. Example: multiplier 2 gives 3 and starts the full burn.
            int newMultiplier = Mathf.Clamp(multiplier + 1, 0, 3);
            switch (newMultiplier)
            {
                case 3:
                    currentBall.StartBurn();
                    break;
                case 2:
                    currentBall.SoftBurn();
                    break;
            }

            // Screnn effects on scoring depending of the state of the ball
            if (newMultiplier == 3)
            {
                UIManager.instance.FlashScreen(InventoryManager.instance.CurrentBallParameters().OnFireSwishColor);
                UIManager.instance.ShakeScreen();
                if (GameManager.instance.enableVibrations)
                {
                    VibrationUtils.Vibrate();
                }
            }
            else
            {
                UIManager.instance.FlashScreen(InventoryManager.instance.CurrentBallParameters().NormalSwishColor);
            }

            perfectChain++;
        }
        else
        {
            perfectChain = 0;
            multiplier = 0;
            currentBall.StopBurn();
            currentBall.StopSoftBurn();
        }

        UIManager.instance.SetChainPerfect(perfectChain);
        // Only stores the perfect chain when it beats the value already recorded for the
        // achievement.
        if (AchievementManager.instance.GetData(AchievementKeys.ChainedPerfect) < perfectChain)
        {
            AchievementManager.instance.SetPersistentData(AchievementKeys.ChainedPerfect, perfectChain);
        }

        // Uses multiplier + 1 before this swish's increment further down, so the vignette is
        // cleared after time-out unless the ball is about to be on fire (a third swish in a row);
        // non-swish scores have already reset multiplier to 0 and so always clear it.
        if (Mathf.Clamp(multiplier + 1, 0, 3) < 3 && timer < Mathf.Epsilon)
        {
            UIManager.instance.Vignette(false);
        }

        //swish specific process
        if (swish)
        {
            totalSwish++;
            swishCombo++;
            if (swishCombo > maxSwishCombo)
            {
                maxSwishCombo = swishCombo;
            }

            //update the score multiplier - used for burn state
            var oldMultiplier = multiplier;
            // Capped at 3, so a non-infinite swish is worth at most 2^3 = 8 points; after one, two
            // and three swishes in a row it gives 2, 4 and 8.
            multiplier = Mathf.Clamp(multiplier + 1, 0, 3);

            //Show swish text depending of swish type
            if (GameManager.instance.infiniteSwish)
            {
                // Show swish chain
                UIManager.instance.ShowPerfect(currentBall.transform.position, swishCombo + 1, oldMultiplier == 2 && multiplier == 3);
                DOTween.Sequence().AppendInterval(0.3f).AppendCallback(() =>
                {
                    UIManager.instance.ShowScorePlus(new Vector3(0f, 4.6f, 0f), swishCombo + 1);
                });
            }
            else
            {
                // Show swish multiplier
                UIManager.instance.ShowPerfect(currentBall.transform.position, multiplier, oldMultiplier == 2 && multiplier == 3);
                DOTween.Sequence().AppendInterval(0.3f).AppendCallback(() =>
                {
                    UIManager.instance.ShowScorePlus(new Vector3(0f, 4.6f, 0f), (int)Mathf.Pow(2, multiplier));
                });
            }
        }
        else
        {
            if (GameManager.instance.infiniteSwish)
            {
                UIManager.instance.ShowScorePlus(new Vector3(0f, 4.6f, 0f), 1);
            }
            else
            {
                UIManager.instance.ShowScorePlus(new Vector3(0f, 4.6f, 0f), (int)Mathf.Pow(2, multiplier));
            }
            swishCombo = 0;
        }

        // Update score
        if (GameManager.instance.infiniteSwish)
        {
            // Infinite mode: 1 point plus the running swish combo, which is 0 after a plain score.
            // Example: the third swish in a row gives 1 + 3 = 4.
            SetScore(score + 1 + swishCombo);
        }
        else
        {
            // Plain scores reset multiplier to 0 first, so they add 2^0 = 1.
            SetScore(score + (int)Mathf.Pow(2, multiplier));
        }

        AchievementManager.instance.IncrementTemporaryData(AchievementKeys.ScoreWithoutTeleport, 1);
        // Counts hoops scored while the timer was already at zero, i.e. while the ball was still
        // falling after time-out.
        if (timer <= 0)
        {
            AchievementManager.instance.IncrementTemporaryData(AchievementKeys.ScoreTimeOut, 1);
        }

        // lastPointTime is -1 until the first hoop, so the time between scores is recorded only
        // from the second hoop on, in milliseconds.
        if (lastPointTime > 0)
        {
            AchievementManager.instance.SetTemporaryData(AchievementKeys.TimeBetweenScoring, Mathf.FloorToInt((Time.time - lastPointTime) * 1000.0f));
        }
        lastPointTime = Time.time;

        AchievementManager.instance.SetTemporaryData(AchievementKeys.GameScore, score);

        SetTimer(timerStart);
        // Each hoop speeds the countdown by timerSpeedIncrease, capped at 6.5x; after 10 hoops
        // from 1.0 it runs at 2.0x.
        timerSpeedMultiplier = Mathf.Clamp(timerSpeedMultiplier + timerSpeedIncrease, 0.0f, 6.5f);
        UIManager.instance.ShowTimeOut(false);

        totalHoop++;

        // Scoring any hoop cancels the pending 'Wait And See' coroutine; later hoops find it
        // already null.
        if (timerBeforeScoringCoroutine != null)
        {
            StopCoroutine(timerBeforeScoringCoroutine);
            timerBeforeScoringCoroutine = null;
        }
    }

    public override void OnTouchGround(Ball b)
    {
        if (isGameOver) return;

        // Touching the ground only matters after time-out; before that the ball may bounce off the
        // floor freely.
        if (timer <= 0.0f)
        {
            // Only one continue per round: after a continue isOvertime is set, so the next
            // time-out ending ends the game.
            if (isOvertime)
            {
                GameManager.instance.GameOver();
            }
            else
            {
                // Guards against several ground contacts in a row opening the rewarded-video
                // prompt more than once.
                if (isAskingRewardedVideo) return;
                isAskingRewardedVideo = true;
                //remove the trigger from the ball to prevent it from auto scoring, also destroy the ball
                HoopsManager.instance.HoopNetCollider.transform.SetParent(null);
                currentBall.StopBurn();
                currentBall.StopSoftBurn();
                Destroy(currentBall.gameObject);

                RemoveHoop(currentHoop);

                UIManager.instance.ShowRewardedVideoPrompt();
            }
        }
    }

    /// <summary>
    /// Removes the hoop.
    /// </summary>
    /// <param name="hoop">Hoop.</param>
    /// <param name="delay">If set to <c>true</c> add delay.</param>
    protected virtual void RemoveHoop(Hoop hoop, bool delay = true)
    {
        // The side is taken from the current x position, so a hoop at exactly x = 0 would slide
        // off to the right.
        var isHoopOnLeft = (hoop.transform.position.x < 0);

        // The delayed path lets the score effects play before the hoop slides away; the quick path
        // is used on exit.
        if (delay == true)
        {
            hoop.DisableBorderCollider();
            DOTween.Sequence().AppendInterval(0.7f).AppendCallback(() =>
            {
                hoop.RemoveHoopCollider();
            });
            hoop.transform.
                DOMoveX(isHoopOnLeft ? -30.0f : 30.0f, 0.3f).
                SetDelay(0.2f).
                OnComplete(
                () =>
                {
                    hoop.EnableColliders(false);
                    hoop.RemoveHoopCollider();
                    hoop.StopBurn();
                    DOTween.Sequence().AppendInterval(1.2f).AppendCallback(() => 
                    {
                        // The hoop only goes back to the pool after it has slid away and the extra
                        // wait has passed.
                        hoop.IsHoopActive = false;
                        hoop.gameObject.SetActive(false);
                    });
                });
        }
        else
        {
            hoop.DisableBorderCollider();
            DOTween.Sequence().AppendInterval(0.2f).AppendCallback(() =>
            {
                hoop.RemoveHoopCollider();
            });
            hoop.transform.
                DOMoveX(isHoopOnLeft ? -30.0f : 30.0f, 0.3f).
                OnComplete(
                () =>
                {
                    hoop.EnableColliders(false);
                    hoop.RemoveHoopCollider();
                    hoop.StopBurn();
                    DOTween.Sequence().AppendInterval(0.2f).AppendCallback(() =>
                    {
                        hoop.IsHoopActive = false;
                        hoop.gameObject.SetActive(false);
                    });
                });
        }
    }

    /// <summary>
    /// Change the jump direction, moves the walls and update ball trail direction
    /// </summary>
    /// <param name="d">jump direction</param>
    private void SetDirection(int d)
    {
        direction = d;
        if (direction == DIRECTION_LEFT)
        {
            // Only the wall on the side matching the direction is enabled.
            references.walls.EnableWalls(true, false);
        }
        else
        {
            references.walls.EnableWalls(false, true);
        }
        if (currentBall != null)
        {
            currentBall.UpdateBallDirection(direction);
        }
    }

    /// <summary>
    /// Sets the score.
    /// </summary>
    /// <param name="s">score</param>
    public virtual void SetScore(int s)
    {
        score = s;
        UIManager.instance.SetScore(s);
    }

    /// <summary>
    /// Sets the timer.
    /// </summary>
    /// <param name="t">Time value</param>
    protected virtual void SetTimer(float t)
    {
        // Reacts only on the transition into zero, so vibration and the time-out banner fire once
        // and not on every frame after expiry.
        if (t <= 0.0f && timer > 0)
        {
            if (GameManager.instance.enableVibrations)
            {
                VibrationUtils.Vibrate();
            }
            UIManager.instance.ShowTimeOut(true);
            if (multiplier < 3)
            {
                UIManager.instance.Vignette(true);
            }
        }

        // Keeps the timer within 0..timerStart, so the subtraction in UpdateTimer never makes it
        // negative and the checks for "timer <= 0" elsewhere see exactly 0.
        timer = Mathf.Clamp(t, 0.0f, timerStart);
        UIManager.instance.SetTimer(timer, timerStart);
    }

    private void Update()
    {
        UpdateTimer();

        // Once time is out, taps no longer bounce the ball, so it falls and OnTouchGround ends the
        // round or offers the continue.
        if (timer <= 0) return;
        if (Input.GetMouseButtonDown(0))
        {
            if (UIManager.instance.IsGameOver() == false)
            {
                if (currentBall != null)
                {
                    if (hasGameStarted)
                    {
                        currentBall.AddImpulse(references.impulseForce);
                        AchievementManager.instance.IncrementPersistentData(AchievementKeys.Bounce, 1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Updates the timer.
    /// </summary>
    protected virtual void UpdateTimer()
    {
        if (hasGameStarted == false)
        {
            return;
        }

        // The countdown only runs after the first hoop of a round (scoreRequiredForTimer starts at
        // 0) or the first hoop after a continue.
        if (score <= scoreRequiredForTimer)
        {
            return;
        }

        SetTimer(timer - Time.deltaTime * timerSpeedMultiplier);
    }


}
