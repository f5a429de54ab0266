/*
 * Loads saved settings and counters in Awake, builds the inactive normal game mode in Start, and
 * forwards start, end, scoring and rewarded-video events to the current GameMode. Game ends drive
 * an interstitial pacing rule that combines a game count with a cooldown timer and falls back to a
 * review prompt. CurrentGameMode is set by StartDefaultGame or SelectMode and is cleared only by
 * OnExitGameMode.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
    protected bool canStart = false;
    protected bool _challengeOpened;
    protected int bestScore;
    public bool easierSkins = true;
    public bool enableVibrations = true;
    public bool enableCrossPromotion = false;
    public bool enablePerformanceAdjustement = false;
    /// <summary>
    /// Static, so it stays false across scene reloads after the first Awake.
    /// </summary>
    protected static bool first_launch = true;
    public CropWatcher hoopGhostCrop;
    public bool infiniteSwish = false;
    public GameMode CurrentGameMode;
    public GameMode NormalGameMode;
    protected int normalGameCount;
    public static GameManager normalGameManager;

    /// <summary>
    /// Counts games ended since the last pacing trigger. It is reset whenever the rule fires, even
    /// with noAds set.
    /// </summary>
    private int nbPartiesBeforeInterstitial = 0;
    private int nbPartiesBeforeReview = 0;
    public int minGameCountBetweenFSAds = 2;
    private bool isTryingSkin = false;
    
    public bool noAds;
    public bool noRewarded;
    public int minChallengeCountBetweenFSAds = 100;
    /// <summary>
    /// Time.time after which the cooldown has expired; zero or less means the cooldown is not set
    /// yet.
    /// </summary>
    private float nextInterstitialTime = 0.0f;
    public int minTimeBetweenTwoFSAds = 10;
    private int minGameCountBetweenReview = 10;
    public bool showAdsAfterScoreInNormalGame = false;
    
    [SerializeField]
    public EditorReferences references = new EditorReferences();
    public static GameManager instance;

    [System.Serializable]
    public class EditorReferences
    {
        [Header("Game")]
        public GameMode NormalGameModePrefab;
        public FPSCounter fpsCounter;

        public PostProcessingBehaviour[] postProcessBehaviours;
        public Camera[] gameCameras;
    }
    
    /// <summary>
    /// Raycasts through every UI raycaster of the current EventSystem at the screen point and
    /// reports any hit, so the scene needs an EventSystem.
    /// </summary>
    public virtual bool IsPointerOverUIObject(Vector3 mousePosition)
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(mousePosition.x, mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    void Awake()
    {
        instance = this;

        // A saved flag of 1 skips banner hiding and interstitial display, but the pacing counters
        // still advance.
        if (PlayerPrefs.HasKey("bc.removeAd") && PlayerPrefs.GetInt("bc.removeAd") == 1)
        {
            noAds = true;
        }

        enableVibrations = PlayerPrefsX.GetBool("Vibrations", true);

        nbPartiesBeforeReview = PlayerPrefs.GetInt("GamesBeforeReview", 0);
        normalGameCount = PlayerPrefs.GetInt("gameCount", 0);
        
        Input.multiTouchEnabled = false;
        Application.targetFrameRate = 60;

        if (first_launch)
        {
            first_launch = false;
        }
    }
	
    void OnDestroy()
    {
        // Kills every running DOTween tween, not only this object's.
        DOTween.KillAll();    
    }

    /// <summary>
    /// Counts a finished normal game toward the review prompt and the total game count, and saves
    /// both at once.
    /// </summary>
    public void EndDefaultGame()
    {
        nbPartiesBeforeReview++;
        PlayerPrefs.SetInt("GamesBeforeReview", nbPartiesBeforeReview);

        normalGameCount++;
        PlayerPrefs.SetInt("gameCount", normalGameCount);

        if ( (normalGameCount == 2) || (normalGameCount == 10) || (normalGameCount == 100) || (normalGameCount == 1000) )
        {
        }
    }
    
    public void GameExit()
    {
        // When ads are not deferred to after the score screen, each normal-mode exit counts as a
        // game and may show an interstitial before the mode handles the exit.
        if (!showAdsAfterScoreInNormalGame && this.CurrentGameMode == NormalGameMode)
        {
            nbPartiesBeforeInterstitial++;
            ShowInterstitial(minGameCountBetweenFSAds);
        }

        if (this.CurrentGameMode != null)
        {
            this.CurrentGameMode.GameExit();
        }
    }
    
    public void GameOver()
    {                
        if (!showAdsAfterScoreInNormalGame && this.CurrentGameMode == NormalGameMode)
        {
            nbPartiesBeforeInterstitial++;
            ShowInterstitial(minGameCountBetweenFSAds);
        }

        if (this.CurrentGameMode != null)
        {
            this.CurrentGameMode.GameOver();
        }
    }


    public void GameStart()
    {
        if (this.CurrentGameMode != null)
        {
            this.CurrentGameMode.GameStart();
        }
    }

    public int GameCount()
    {
        return normalGameCount;
    }

    public void HideBanner()
    {
        if (!noAds)
        {
            AdsManager.Instance.HideBanner();
        }
    }

    public void OnAcceptRewardedVideo()
    {
        if (this.CurrentGameMode != null)
        {
            this.CurrentGameMode.OnAcceptRewardedVideo();
        }
    }

	public void OnBallEnterHoop(Ball ball, Hoop hoop, bool swish)
	{
        if (this.CurrentGameMode != null)
        {
            this.CurrentGameMode.OnScoring(ball, hoop, swish);
        }
	}

    public void OnDeclineRewardedVideo()
    {
        if (this.CurrentGameMode != null)
        {
            this.CurrentGameMode.OnDeclineRewardedVideo();
        }
    }

    public void OnExitGameMode()
    {
        // Normal games are counted here only when showAdsAfterScoreInNormalGame is set, because
        // otherwise GameExit or GameOver already counted them. Other modes use the larger
        // challenge threshold.
        if (this.CurrentGameMode == NormalGameMode)
        {
            if (showAdsAfterScoreInNormalGame)
            {
                nbPartiesBeforeInterstitial++;
                ShowInterstitial(minGameCountBetweenFSAds);
            }
        }
        else
        {
            nbPartiesBeforeInterstitial++;
            ShowInterstitial(minChallengeCountBetweenFSAds);
        }

        if (this.CurrentGameMode != null)
        {
            // Clearing CurrentGameMode lets StartDefaultGame run again.
            this.CurrentGameMode.DestroyMode();
            this.CurrentGameMode = null;
        }

        if (isTryingSkin)
        {
            // A trial skin set by TrySkinInNextGame is replaced by the saved selection once its
            // game is left.
            InventoryManager.instance.LoadSelectedSkin();
            isTryingSkin = false;
        }

        if (enableCrossPromotion)
        {
        }
    }

    public void PauseAllElements()
    {
        // A time scale of 0 also freezes FPSCounter's averaging.
        Time.timeScale = 0;
    }

    private void resetNextInterstitialTime()
    {
        nextInterstitialTime = Time.time + minTimeBetweenTwoFSAds;
    }

    public void ResumeAllElements()
    {
        Time.timeScale = 1;
    }

    public void SelectMode(GameMode gameMode)
    {
        this.CurrentGameMode = gameMode;
        this.CurrentGameMode.InitMode();
        this.CurrentGameMode.GameStart();
    }

    public void ShowBanner()
    {
    }

    /// <summary>
    /// Shows an interstitial when an ad is ready, the cooldown is set, and either the cooldown has
    /// expired or enough games have passed; otherwise it prompts a review after 10 games. With the
    /// 10 s cooldown from Start and a threshold of 2, an ad can show at 5 s after two games without
    /// restarting the timer, while one shown at 12 s moves the timer to 22 s.
    /// </summary>
    public void ShowInterstitial(int minGameCountBetweenAds)
    {
        bool show = false;

        if (nextInterstitialTime > 0
            && (nextInterstitialTime < Time.time || nbPartiesBeforeInterstitial >= minGameCountBetweenAds)
            && AdsManager.Instance.IsInterReady())
        {
            show = true;

            if (!noAds)
            {
                AdsManager.Instance.ShowInterstitial(null);
            }

            nbPartiesBeforeInterstitial = 0;
        }
        else if (nbPartiesBeforeReview >= minGameCountBetweenReview)
        {
            NativeReviewRequest.RequestReview();
            nbPartiesBeforeReview = 0;
            PlayerPrefs.SetInt("GamesBeforeReview", nbPartiesBeforeReview);
        }

        // Restarts the cooldown only when it had expired and an ad was shown, or when it was never
        // set.
        if (nextInterstitialTime <= 0 || nextInterstitialTime < Time.time)
        {
            if (show || nextInterstitialTime <= 0)
            {
                resetNextInterstitialTime();
            }
        }

    }

    void Start()
    {
        bestScore = PlayerPrefs.GetInt("best", 0);
        ShowBanner();
        // Starts the first cooldown, so the time branch of ShowInterstitial waits
        // minTimeBetweenTwoFSAds seconds from here.
        resetNextInterstitialTime();

        // Created once and kept inactive until StartDefaultGame turns it on.
        this.NormalGameMode = Instantiate(references.NormalGameModePrefab, Vector3.zero, Quaternion.identity);
        this.NormalGameMode.gameObject.SetActive(false);
    }

    public void StartDefaultGame()
    {        
        if (this.CurrentGameMode == null)
        {
            // Disables all listed post-processing when the smoothed rate is under 30 FPS; nothing
            // in this class turns it back on.
            if (enablePerformanceAdjustement && references.fpsCounter.GetCurrentFPS() < 30.0f)
            {
                foreach (PostProcessingBehaviour pp in references.postProcessBehaviours)
                {
                    pp.enabled = false;
                }
            }

            this.NormalGameMode.gameObject.SetActive(true);
            this.CurrentGameMode = this.NormalGameMode;
            this.CurrentGameMode.InitMode();
            this.CurrentGameMode.GameStart();
        }
    }

    public bool ChallengeOpened
    {
        get
        {
            return _challengeOpened;
        }

        set
        {
            _challengeOpened = value;
        }
    }

    public void TrySkinInNextGame(string id)
    {
        // If a mode is already running, the start below does nothing, yet the trial flag stays set
        // until the next OnExitGameMode.
        isTryingSkin = true;
        InventoryManager.instance.SelectTemporarySkin(id);
        StartDefaultGame();
    }
}
