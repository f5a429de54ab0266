/*
 * Plays the normal game through player commands and checks score, timer, state and the printed ads
 * calls. The constructor leaves each test on the menu one second after launch. Play presses the
 * play button, and TimeOutAndLand scores a shot, lets the clock run out and lands the ball so that
 * the revive screen is open. Score, State and Timer read the live UIManager, so they reflect the
 * last command run. The theories at the end pin single rules with worked numbers.
 */
using Ads;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The normal game (play, continue, game over, pause, ads pacing), then the rules
    /// they rest on: scoring and the multiplier, the timer, the continue branch, ShowInterstitial,
    /// Ball's perfect window and its lastHoop rule.
    /// </summary>
    public class NormalGameTests : PlayerSession
    {
        public NormalGameTests()
        {
            // Static: a feature may have changed it in an earlier test.
            NormalGameMode.timerSpeedIncrease = 0.1f;
            Run("wait 1");
        }

        static int Score => UIManager.instance.GetScore();
        static UIManager.State State => UIManager.instance.state;
        static float Timer => UIManager.instance.game.imgBar1.fillAmount;

        void Play()
        {
            Run("press btnPlay OnPlay", "wait 0.5");
        }

        /// <summary>
        /// Scores a hoop, lets the time run out and lands the ball: the revive screen opens.
        /// </summary>
        string TimeOutAndLand(string shot = "swish")
        {
            // 9.2 s after one shot lets the clock run out. The ball is grounded only after that,
            // and the half second lets the revive screen come up.
            string printed = Run(shot, "wait 9.2", "ground", "wait 0.5");
            Assert.Equal(UIManager.State.REVIVE, State);
            return printed;
        }

        [Fact]
        public void PlayScoresSwishesAndPanelShotsUntilTimeOut()
        {
            Play();
            string start = Run("print", "tap", "tap");
            Assert.Contains("ball Ball_DEFAULT", start);
            Assert.Contains("hoop at", start);
            Assert.Equal(2, start.Split("[sound] ballTouch").Length - 1);

            Assert.Contains("goodContainer: goodScore \"+2\", goodScoreShade \"+2\", good \"Great\"", Run("swish", "wait 0.35", "print"));
            string second = Run("wait 0.3", "swish", "wait 0.35", "print");
            Assert.Contains("PERFECT x2", second);
            Assert.Contains("txtAddScore \"+4\"", second);
            Assert.Contains("soft-burning", second);
            // Swishes double along the chain: 2, then 4 with PERFECT x2, then 8, so txtScore reads
            // 2 + 4 + 8 = 14.
            string third = Run("wait 0.3", "swish", "wait 0.35", "print");
            Assert.Contains("burning", third.Replace("soft-burning", ""));
            Assert.Contains("good \"Burning!\"", third);
            Assert.Contains("txtScore \"14\"", third);
            // A panel shot adds only 1, making 15 in all, and it clears both the multiplier text
            // and the burning effect.
            string rim = Run("wait 0.3", "rim", "wait 0.35", "print");
            Assert.Contains("txtAddScore \"+1\"", rim);
            Assert.Contains("txtScore \"15\"", rim);
            Assert.DoesNotContain("PERFECT x", rim);
            Assert.DoesNotContain("burning", rim);

            Assert.Contains("ball at x -20.06", Run("side"));

            // Once the clock has run out, the bar is empty and a tap no longer plays the ball
            // touch sound.
            string timeOut = Run("wait 9.5", "print", "tap");
            Assert.Contains("timeOut \"TIME OUT\"", timeOut);
            Assert.Contains("imgBar2 fill 0", timeOut);
            Assert.DoesNotContain("ballTouch", timeOut);
        }

        [Fact]
        public void ContinueBringsANewBallAndTheNextLandingEndsTheGame()
        {
            Play();
            Assert.Contains("[sound] fail", TimeOutAndLand());
            Assert.Contains("Canvas/Revive: action (button)", Run("wait 2", "print"));
            Assert.InRange(UIManager.instance.revive.imgCircle.fillAmount, 0.1f, 0.5f);

            string video = Run("press action OnBuy", "wait 0.5", "print");
            Assert.Contains("Ads: ShowRewardedVideo", video);
            Assert.Contains("ball Ball_DEFAULT", video);
            Assert.DoesNotContain("TIME OUT", video);
            // After the continue, the clock stays full until a hoop is scored.
            Run("wait 3");
            Assert.Equal(1f, Timer);
            Run("swish", "wait 1");
            Assert.True(Timer < 1f);
            Run("wait 9.2", "ground", "wait 1");
            Assert.Equal(UIManager.State.MENU, State);
            // The best score of 6 is the 2 scored before the continue plus the 4 from the swish
            // after it.
            Assert.Equal(6, UIManager.instance.GetBestScore());
        }

        [Fact]
        public void GameOverSavesTheBestScoreAndCountsTheGame()
        {
            Play();
            TimeOutAndLand();
            Assert.Contains("txtTopScore \"2\"", Run("press close OnClose", "wait 1", "print"));
            Assert.Equal(1, GameManager.instance.GameCount());
            // The game count is kept three ways: by GameManager, in the per-ball Count_DEFAULT
            // save, and in the GamePlayed achievement data.
            Assert.Equal(1, PlayerPrefs.GetInt("Count_DEFAULT"));
            Assert.Equal(1, AchievementManager.instance.GetData(AchievementKeys.GamePlayed));

            Restart();
            Assert.Contains("txtTopScore \"2\"", Run("wait 1", "print"));
            Play();
            // A rim shot scores 1, which is under the saved 2, so the top score stays 2 while the
            // counts reach 2.
            TimeOutAndLand("rim");
            Assert.Contains("txtTopScore \"2\"", Run("press close OnClose", "wait 1", "print"));
            Assert.Equal(2, GameManager.instance.GameCount());
            Assert.Equal(2, PlayerPrefs.GetInt("Count_DEFAULT"));
            Assert.Equal(2, AchievementManager.instance.GetData(AchievementKeys.GamePlayed));
        }

        [Fact]
        public void PauseResumeRestartAndBackToMenu()
        {
            // Back to the menu before the first hoop has come.
            Run("press btnPlay OnPlay", "press btnPause PauseGame", "press pauseUi OnMenu", "wait 1");
            Assert.Equal(UIManager.State.MENU, State);
            Play();
            Run("swish", "wait 1", "press btnPause PauseGame");
            // While paused, the time scale is 0 and the bar keeps the value read here through the
            // two seconds waited.
            float paused = Timer;
            Run("wait 2");
            Assert.True(UIManager.instance.game.pauseUi.gameObject.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(paused, Timer);

            Run("press pauseUi ResumeGame", "wait 1");
            Assert.False(UIManager.instance.game.pauseUi.gameObject.activeSelf);
            Assert.True(Timer < paused);

            Run("press btnPause PauseGame", "press pauseUi RestartGame", "wait 1");
            Assert.Equal(UIManager.State.GAME, State);
            // RestartGame starts a fresh round in the game state: the score goes back to 0 and the
            // first swish gives 2.
            Assert.Equal(0, Score);
            Run("swish");
            Assert.Equal(2, Score);

            Run("press btnPause PauseGame", "press pauseUi OnMenu", "wait 1");
            Assert.Equal(UIManager.State.MENU, State);
            // Leaving for the menu drops the game mode and restores normal time after the pause.
            Assert.Null(GameManager.instance.CurrentGameMode);
            Assert.Equal(1f, Time.timeScale);
        }

        /// <summary>
        /// Each side hands out the free hoops after the last one it gave, then null when all are out.
        /// </summary>
        [Fact]
        public void HoopPoolsHandOutEveryFreeHoop()
        {
            foreach (System.Func<Hoop> next in new System.Func<Hoop>[] { HoopsManager.instance.GetNextLeft, HoopsManager.instance.GetNextRight })
            {
                Hoop[] hoops = new Hoop[5];
                for (int i = 0; i < 5; i++)
                    hoops[i] = next();
                // Marking the second and fifth hoops inactive frees them, and they come back in
                // that order. With the other three still taken, the side then hands out null.
                hoops[1].IsHoopActive = hoops[4].IsHoopActive = false;
                Assert.Same(hoops[1], next());
                Assert.Same(hoops[4], next());
                Assert.Null(next());
            }
        }

        [Fact]
        public void ARestartAfterAContinueEndsAsAnyRoundDoes()
        {
            Play();
            TimeOutAndLand();
            // The restart comes from the pause screen during the continued round, and the round it
            // starts still fails on time-out and landing.
            Run("press action OnBuy", "wait 1", "press btnPause PauseGame", "press pauseUi RestartGame", "wait 1");
            Assert.Contains("[sound] fail", TimeOutAndLand());
        }

        [Fact]
        public void AdsShowTheBannerInGameAndAnInterstitialEveryOtherGameUntilRemoved()
        {
            string[] game = { "press btnPlay OnPlay", "wait 1", "press btnPause PauseGame", "press pauseUi OnMenu", "wait 1" };
            string first = Run(game);
            Assert.True(first.IndexOf("Ads: ShowBanner") < first.LastIndexOf("Ads: HideBanner"));
            Assert.DoesNotContain("Ads: ShowInterstitial", first);
            // Interstitials come every other game: none after the first, one after the second,
            // none after the third.
            Assert.Contains("Ads: ShowInterstitial", Run(game));
            Assert.DoesNotContain("Ads: ShowInterstitial", Run(game));

            GameManager.instance.noAds = true;
            string removed = Run(game) + Run(game) + Run("wait 10") + Run(game);
            Assert.DoesNotContain("Ads: ShowBanner", removed);
            Assert.DoesNotContain("Ads: ShowInterstitial", removed);
        }

        [Theory]
        [InlineData("swish swish swish swish", 22, 4)]
        [InlineData("swish swish rim swish", 9, 1)]
        public void SwishesDoubleUpToEightAndAPanelShotScoresOneAndResetsTheChain(string shots, int score, int chain)
        {
            Play();
            // The 0.4 s after each shot lets the next one count on a new hoop. Four swishes give 2
            // + 4 + 8 + 8 = 22 with the chain at 4. A rim in third place scores 1 and restarts the
            // chain: 2 + 4 + 1 + 2 = 9 with PERFECT x1.
            foreach (string shot in shots.Split(' '))
                Run(shot, "wait 0.4");
            Assert.Equal(score, Score);
            Assert.Equal("PERFECT x" + chain, UIManager.instance.game.texts.chainPerfectText.text);
        }

        [Theory]
        [InlineData(0.1f, 1, 1.1f)]
        [InlineData(1f, 7, 6.5f)]
        public void TheTimerRunsFromTheFirstHoopFasterAfterEachCappedAtSixAndAHalf(float increase, int hoops, float speed)
        {
            NormalGameMode.timerSpeedIncrease = increase;
            Play();
            // Three seconds after starting, the bar is still full, because the clock only starts
            // with the first hoop.
            Run("wait 3");
            Assert.Equal(1f, Timer);
            for (int i = 1; i < hoops; i++)
                Run("swish", "wait 0.4");
            Run("swish", "wait 0.5");
            // Speed is 1 plus the increase for each hoop, with a cap. An increase of 0.1 after one
            // hoop gives 1.1; 1.0 after seven hoops would give 8 but stays at 6.5. The expected
            // fill is 1 − speed × 31/60 / 10, which is about 0.943 for 1.1 and 0.664 for 6.5.
            Assert.Equal(1f - speed * 31 / 60f / 10f, Timer, 3);
        }

        [Theory]
        [InlineData(1, 1.1f)]
        [InlineData(15, 1.35f)]
        public void ContinueHalvesTheTimerSpeedButNotBelowOne(int hoops, float speed)
        {
            Play();
            // With the swish inside TimeOutAndLand, the round has the given number of baskets; 15
            // baskets at 0.1 each give a speed of 2.5.
            for (int i = 1; i < hoops; i++)
                Run("swish", "wait 0.4");
            TimeOutAndLand();
            Run("press action OnBuy", "wait 1", "swish", "wait 0.5");
            // The continue halves the speed, with a floor of 1, and the swish after it adds 0.1.
            // So 2.5 → 1.25 → 1.35, and 1.1 → 0.55 → 1 → 1.1.
            Assert.Equal(1f - speed * 31 / 60f / 10f, Timer, 3);
        }

        [Theory]
        [InlineData("wait 5.1")]
        [InlineData("skip")]
        public void TheContinueEndsTheGameWhenClosedRunOutOrTheVideoIsSkipped(string end)
        {
            Play();
            TimeOutAndLand();
            Run("wait 1");
            // This is set only for the skip row, so the rewarded video reports a skip; the other
            // row just lets the revive screen run out.
            NativeAds.NextVideoSkipped = end == "skip";
            Run(end == "skip" ? "press action OnBuy" : end, "wait 1");
            Assert.Equal(UIManager.State.MENU, State);
            Assert.Equal(2, PlayerPrefs.GetInt("best"));
            Assert.Null(GameManager.instance.CurrentGameMode);
        }

        [Theory]
        [InlineData(2, 0, 0, false, false, false)]
        [InlineData(0, 0, 0, false, true, false)]
        [InlineData(2, 10, 0, false, true, false)]
        [InlineData(2, 0, 10, false, false, true)]
        [InlineData(0, 0, 10, false, true, false)]
        [InlineData(0, 10, 0, true, false, false)]
        public void ShowInterstitialNeedsGamesOrTheCooldownElseAsksForAReview(int games, int wait, int ended, bool noAds, bool ad, bool review)
        {
            // Each ended default game adds one to GamesBeforeReview before ShowInterstitial runs.
            for (int i = 0; i < ended; i++)
                GameManager.instance.EndDefaultGame();
            GameManager.instance.noAds = noAds;
            // Argument 2 with no wait and no ended games shows nothing. Argument 0, or a 10 s
            // wait, shows an ad. Ten ended games with argument 2 ask for a review instead and
            // reset GamesBeforeReview to 0. With noAds set, no ad is shown.
            string shown = Run("wait " + wait, "press GameManager ShowInterstitial " + games);
            Assert.Equal(ad, shown.Contains("Ads: ShowInterstitial"));
            Assert.Equal(review, shown.Contains("Ads: Rate"));
            Assert.Equal(review ? 0 : ended, PlayerPrefs.GetInt("GamesBeforeReview"));
            // A due ad restarts the cooldown; games counted since are too few.
            Assert.DoesNotContain("Ads: ShowInterstitial", Run("press GameManager ShowInterstitial 2"));
        }

        [Theory]
        [InlineData("rim 0.2", 2)]
        public void APanelTouchWithinThePerfectWindowStillCountsAsASwish(string shot, int score)
        {
            Play();
            // A rim touch 0.2 s into the shot falls inside the perfect window, so it scores 2
            // instead of 1.
            Run(shot);
            Assert.Equal(score, Score);
        }

        [Fact]
        public void TheSameHoopNeverScoresTwiceInARow()
        {
            Play();
            // The second swish reaches the same hoop at once and adds nothing; after 0.4 s the
            // next swish adds 4, giving 6.
            Run("swish", "swish");
            Assert.Equal(2, Score);
            Run("wait 0.4", "swish");
            Assert.Equal(6, Score);
        }
    }
}
