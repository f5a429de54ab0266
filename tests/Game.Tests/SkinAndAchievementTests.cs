/*
 * Plays through skins and achievements: the skins screen and its conditions, trying a locked ball
 * after a rewarded video, unlocks earned in play with their queued notices and the menu pop-up,
 * and the daily streak. EndGame and Then build command sequences that end a round back on the
 * menu, and Unlocked checks skins against InventoryManager. StartWith quits, writes saves directly
 * and starts again, so a test can set values such as the last connection time. The theories pin
 * single achievement rules.
 */
using System;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The skins screen, trying a locked skin, achievements unlocking skins through
    /// play with the in-game notice and the menu pop-up, the daily streak; then the rules they
    /// rest on.
    /// </summary>
    public class SkinAndAchievementTests : PlayerSession
    {
        /// <summary>
        /// After a score: time-out, the ball lands, the revive screen is closed, back to the menu.
        /// </summary>
        static readonly string[] EndGame = { "wait 11", "ground", "wait 0.5", "press Revive OnClose", "wait 1.5" };

        /// <summary>
        /// Returns a new array with more appended; the first array is not changed.
        /// </summary>
        static string[] Then(string[] first, params string[] more)
        {
            return first.Concat(more).ToArray();
        }

        static void Unlocked(bool unlocked, params string[] skins)
        {
            foreach (string skin in skins)
                Assert.True(unlocked == InventoryManager.instance.IsUnlocked(skin), skin + (unlocked ? " locked" : " unlocked"));
        }

        /// <summary>
        /// Quits, writes saves as if time had passed, and starts again on them.
        /// </summary>
        void StartWith(Action prefs)
        {
            Commands.Run("quit");
            prefs();
            // The values are saved before Start so that the new run loads them.
            PlayerPrefs.Save();
            Commands.Start(data);
        }

        [Fact]
        public void SkinsScreenShowsSlotsConditionsAndKeepsTheSelection()
        {
            string screen = Run("wait 1", "press btnSkin OnSkin", "wait 0.5", "print");
            // One skin out of 15 gives a fill of 0.067. Locked slots are greyed, and slot 7 is
            // shown as mysterious with a half-transparent black ball.
            Assert.Contains("imgBallNumBar fill 0.067, globalProgressionText \"1/15\"", screen);
            Assert.Contains("SkinSlot#0: ballBackgroundImage, ballImage [DEFAULT], selectedTickObject", screen);
            Assert.Contains("SkinSlot#1: ballBackgroundImage #808080, ballImage [ORANGE] #4C4C4C", screen);
            Assert.Contains("SkinSlot#7: ballBackgroundImage #808080, ballImage [EYE] #000000 alpha 0.5, mysteriousSkin", screen);

            string orange = Run("press SkinSlot#1 OnClickSkin", "wait 0.3", "print");
            // Picking a locked slot shows its condition and progress without moving the selection
            // tick from slot 0.
            Assert.Contains("unlockCondition: ballHead [ORANGE], condBar fill 0, condBarBg, txtCond \"Play 3 games\", txtCondNum \"0/3\"", orange);
            Assert.Contains("SkinSlot#0: ballBackgroundImage, ballImage [DEFAULT], selectedTickObject", orange);
            string eye = Run("press SkinUI OnBack", "press SkinSlot#7 OnClickSkin", "wait 0.3", "print");
            Assert.Contains("unlockCondition: ballHead [EYE], mysteriousSkin, txtCond \"End a game with exactly 5 points\"\n", eye);

            // CLOCK unlocks by letting the ball fall 2 s; selecting it moves the tick.
            Run("press SkinUI OnBack", "press SkinUI OnHome", "wait 1", "press btnPlay OnPlay", "wait 2.3", "press Game OnMenu", "wait 1.5");
            // CLOCK was unlocked by the 2.3 s wait before the first hoop. Picking slot 9 moves the
            // tick there and raises the progress to 2/15.
            string selected = Run("press btnSkin OnSkin", "wait 0.5", "press SkinSlot#9 OnClickSkin", "print");
            Assert.Contains("SkinSlot#0: ballBackgroundImage, ballImage [DEFAULT]\n", selected);
            Assert.Contains("SkinSlot#9: ballBackgroundImage, ballImage [CLOCK], selectedTickObject", selected);
            Assert.Contains("globalProgressionText \"2/15\"", selected);

            Restart();
            // The selection is saved: after a restart it shows on the menu ball and on the skin
            // screen.
            Assert.Contains("imgBall [CLOCK]", Run("wait 1", "print"));
            Assert.Contains("SkinSlot#9: ballBackgroundImage, ballImage [CLOCK], selectedTickObject", Run("press btnSkin OnSkin", "wait 0.5", "print"));
        }

        [Fact]
        public void TryingALockedSkinPlaysOneGameWithItAfterAWatchedVideo()
        {
            Run("wait 1", "press btnSkin OnSkin", "wait 0.5", "press SkinSlot#14 OnClickSkin", "wait 0.3");
            Ads.NativeAds.NextVideoSkipped = true;
            // With the video skipped, TrySkin stays on the skin screen.
            Assert.Contains("state SKIN screens SkinUI", Run("press SkinUI TrySkin", "print"));

            // The second TrySkin, with the video watched, starts a game with the CALENDAR ball
            // while the skin stays locked.
            string game = Run("press SkinUI TrySkin", "wait 0.5", "print");
            Assert.Contains("Ads: ShowRewardedVideo", game);
            Assert.Contains("state GAME screens Game", game);
            Assert.Contains("ball Ball_CALENDAR", game);
            Unlocked(false, "CALENDAR");

            // Back on the menu the chosen ball is back; the next game with it is a second ball played.
            string menu = Run(Then(Then(new[] { "swish" }, EndGame), "print"));
            Assert.Contains("state MENU screens Menu", menu);
            Assert.Contains("imgBall [DEFAULT]", menu);
            // Playing the round counts one game for CALENDAR, and the menu ball returns to
            // DEFAULT.
            Assert.Equal(1, PlayerPrefs.GetInt("Count_CALENDAR"));
            Assert.Contains("ball Ball_DEFAULT", Run("press btnPlay OnPlay", "wait 0.5", "print"));
            // A round with DEFAULT brings the count of different balls played to two, and the menu
            // pop-up announces it.
            Assert.Contains("txtPopTitle \"Play with 2 different balls\"", Run(Then(Then(new[] { "swish" }, EndGame), "print")));
        }

        [Fact]
        public void PlayUnlocksSkinsWithQueuedNoticesAndTheMenuPopUp()
        {
            // Game 1: wait and see, bounces, roof touches, a score after time-out.
            Run("wait 1", "press btnPlay OnPlay");
            // 2.3 s without a hoop unlocks CLOCK and shows its notice during the game.
            Assert.Contains("newBallNotice: imgNewBall [CLOCK]", Run("wait 2.3", "print"));
            // Ten taps are ten bounces, enough for TENNIS; three roof touches then unlock ROCKET.
            Run(Enumerable.Repeat("tap", 10).ToArray());
            Unlocked(true, "TENNIS");
            Run("roof", "roof", "roof");
            Unlocked(true, "ROCKET");
            // Notices queue up: CLOCK is still showing, then TENNIS and ROCKET each take a 4 s
            // turn.
            Assert.Contains("newBallNotice: imgNewBall [CLOCK]", Run("print"));
            Assert.Contains("newBallNotice: imgNewBall [TENNIS]", Run("wait 4", "print"));
            Assert.Contains("newBallNotice: imgNewBall [ROCKET]", Run("wait 4", "print"));
            // The first swish starts the clock and 10 s run it out; the next swish, scored after
            // time-out, unlocks GHOST.
            Run("swish", "wait 10");
            Unlocked(false, "GHOST");
            Run("swish");
            Unlocked(true, "GHOST");
            string menu = Run(Then(new[] { "wait 4" }, Then(EndGame, "print")));
            // Five of 15 skins are unlocked (DEFAULT, CLOCK, TENNIS, ROCKET, GHOST), so the fill
            // is 0.333, and the pop-up shows CLOCK first.
            Assert.Contains("imgSkinFg fill 0.333", menu);
            Assert.Contains("popNewBall: txtPopTitle \"Let the ball fall for 2 seconds before the first basket\", txtPopTitleShape \"Let the ball fall for 2 seconds before the first basket\", imgNewBall [CLOCK]", menu);

            // Game 2: ends on exactly 5 points; crossing a side breaks the run of baskets.
            Run("press Menu OnPopUpClose", "wait 0.6", "press btnPlay OnPlay", "wait 0.5", "rim", "wait 2", "side", "rim", "wait 2", "rim", "wait 2", "swish");
            // Three rims at 1 each and a swish at 2 make exactly 5. EYE waits for the game to end,
            // and the gaps and the side crossing keep LIGHTNING and PORTAL locked.
            Unlocked(false, "EYE", "PORTAL", "LIGHTNING");
            Assert.Contains("score 5 best 6", Run(Then(EndGame, "print")));
            Unlocked(true, "EYE");

            // Game 3: the third game, quick baskets, perfects, a chain, score 22, baskets in a row.
            Run("press Menu OnPopUpClose", "wait 0.6", "press btnPlay OnPlay", "wait 0.5", "swish");
            // The first basket of the third game unlocks ORANGE.
            Unlocked(true, "ORANGE");
            Unlocked(false, "LIGHTNING", "BOWLING", "RAINBOW", "SOCCER", "PLANET", "PORTAL");
            // Each quick swish moves the chain on. The second unlocks LIGHTNING and BOWLING, the
            // third RAINBOW, and the fourth SOCCER, PLANET and PORTAL at 2 + 4 + 8 + 8 = 22.
            Run("wait 0.4", "swish");
            Unlocked(true, "LIGHTNING", "BOWLING");
            Unlocked(false, "RAINBOW");
            Run("wait 0.4", "swish");
            Unlocked(true, "RAINBOW");
            Unlocked(false, "SOCCER", "PLANET", "PORTAL");
            Run("wait 0.4", "swish");
            Unlocked(true, "SOCCER", "PLANET", "PORTAL");
            // Thirteen skins: the five from game one, then EYE, ORANGE, LIGHTNING, BOWLING,
            // RAINBOW, SOCCER, PLANET and PORTAL.
            Assert.Equal(13, InventoryManager.instance.UnlockedSkinCount());
        }

        [Fact]
        public void StartsOnFollowingDaysGrowTheStreakAndUnlockTheCalendar()
        {
            for (int day = 1; day <= 2; day++)
            {
                // Each start finds the last connection one day earlier, so the streak grows by
                // one: 1, then 2.
                StartWith(() => PlayerPrefs.SetString(PassiveDailyCheck.PLAYER_PREFS_LAST_CONNECTION, DateTime.UtcNow.AddDays(-1).ToString()));
                Assert.Equal(day, AchievementManager.instance.GetData(AchievementKeys.ConsecutiveDays));
            }
            string menu = Run("wait 1", "print");
            // Two days in a row unlock CALENDAR: two of 15 skins give 0.133, and the pop-up names
            // the calendar.
            Assert.Contains("imgSkinFg fill 0.133", menu);
            Assert.Contains("txtPopTitle \"Play 2 days in a row\"", menu);
            Assert.Contains("imgNewBall [CALENDAR]", menu);
        }

        [Theory]
        [InlineData(0, 1)]
        [InlineData(2, 0)]
        public void FocusGrowsTheStreakNextDayKeepsItTheSameDayResetsItAfterAGap(int daysAgo, int streak)
        {
            // With focus off, the saves are set to a streak of 1 last seen daysAgo days back, and
            // regaining focus checks them. The same day keeps 1; a two-day gap resets the streak
            // to 0.
            Run("wait 0.5", "focus off");
            PlayerPrefs.SetInt("ConsecutiveDays", 1);
            PlayerPrefs.SetString(PassiveDailyCheck.PLAYER_PREFS_LAST_CONNECTION, DateTime.UtcNow.AddDays(-daysAgo).ToString());
            Run("focus on");
            Assert.Equal(streak, AchievementManager.instance.GetData(AchievementKeys.ConsecutiveDays));
            // CALENDAR needs a streak of 2, so neither row unlocks it.
            Unlocked(streak == 2, "CALENDAR");
        }

        [Theory]
        [InlineData(true, "Play 3 games", "0/3")]
        [InlineData(false, "Play 20 games", "0/20")]
        public void EasierSkinsChoosesTheEasyObjective(bool easier, string description, string progress)
        {
            Run("wait 1");
            GameManager.instance.easierSkins = easier;
            // easierSkins switches the ORANGE objective between 3 and 20 games, so 3 games played
            // unlocks it only with the easy objective.
            Assert.Contains("txtCond \"" + description + "\", txtCondNum \"" + progress + "\"",
                Run("press btnSkin OnSkin", "wait 0.5", "press SkinSlot#1 OnClickSkin", "wait 0.3", "print"));
            AchievementManager.instance.SetPersistentData(AchievementKeys.GamePlayed, 3);
            Unlocked(easier, "ORANGE");
        }

        [Fact]
        public void ValidationIsKeptWhenTheDataDropsAndAcrossRestarts()
        {
            Run("wait 0.5");
            AchievementManager.instance.SetPersistentData(AchievementKeys.Bounce, 10);
            // Dropping the data to 0 after it reached 10 keeps the achievement validated, and the
            // restart shows this is saved. The real state reads 0 while the reported state stays
            // 10.
            AchievementManager.instance.SetPersistentData(AchievementKeys.Bounce, 0);
            Restart();
            Achievement bounces = AchievementManager.instance.GetAchievementForSkin("TENNIS");
            Assert.True(bounces.IsValidated());
            Assert.Equal(0, bounces.GetRealCurrentState());
            Assert.Equal(10, bounces.GetCurrentState());
            Unlocked(true, "TENNIS");
        }

        [Theory]
        [InlineData(AchievementKeys.AllTimeScore, 4, "EYE", false)]
        [InlineData(AchievementKeys.AllTimeScore, 5, "EYE", true)]
        [InlineData(AchievementKeys.TimeBetweenScoring, 1500, "LIGHTNING", true)]
        [InlineData(AchievementKeys.TimeBetweenScoring, 1501, "LIGHTNING", false)]
        public void ExactScoreMustMatchAndTimeBetweenScoresMustNotExceed(AchievementKeys key, int value, string skin, bool unlocked)
        {
            Run("wait 0.5");
            // AllTimeScore must equal 5 for EYE; TimeBetweenScoring unlocks LIGHTNING at 1500 but
            // not above.
            AchievementManager.instance.SetTemporaryData(key, value);
            Unlocked(unlocked, skin);
        }

        [Fact]
        public void SessionValuesOverrideSavedOnesAndAreNotKept()
        {
            Run("wait 0.5");
            AchievementManager m = AchievementManager.instance;
            m.IncrementPersistentData(AchievementKeys.Example, 4);
            m.IncrementPersistentData(AchievementKeys.Example, 1);
            // Saved increments add up: 4 + 1 = 5.
            Assert.Equal(5, m.GetData(AchievementKeys.Example));
            m.IncrementTemporaryData(AchievementKeys.Example, 3);
            // A session value hides the saved one: it reads 3, then 6 after another +3, and back
            // to 5 once the session value is deleted or reset.
            Assert.Equal(3, m.GetData(AchievementKeys.Example));
            m.IncrementTemporaryData(AchievementKeys.Example, 3);
            Assert.Equal(6, m.GetData(AchievementKeys.Example));
            m.DeleteTemporaryData(AchievementKeys.Example);
            Assert.Equal(5, m.GetData(AchievementKeys.Example));
            m.SetTemporaryData(AchievementKeys.Example, 9);
            m.ResetTemporaryData();
            Assert.Equal(5, m.GetData(AchievementKeys.Example));
            m.SetTemporaryData(AchievementKeys.Example, 9);

            // The restart drops the session value 9. The saved 5 is kept until it is deleted,
            // after which the value reads 0.
            Restart();
            m = AchievementManager.instance;
            Assert.Equal(5, m.GetData(AchievementKeys.Example));
            m.DeletePersistentData(AchievementKeys.Example);
            Assert.Equal(0, m.GetData(AchievementKeys.Example));
        }

        [Fact]
        public void LoadDropsUnknownSkinsAndFallsBackToTheDefaultBall()
        {
            StartWith(() =>
            {
                PlayerPrefs.SetString(InventoryManager.PLAYER_PREFS_INVENTORY, "DEFAULT;NOPE;;ORANGE");
                PlayerPrefs.SetString(InventoryManager.PLAYER_PREFS_SELECTED_SKIN, "NOPE");
            });
            InventoryManager inventory = InventoryManager.instance;
            // Only DEFAULT and ORANGE remain: the unknown NOPE and the empty entry are dropped,
            // and the unknown selection falls back to DEFAULT.
            Assert.Equal(2, inventory.UnlockedSkinCount());
            Unlocked(true, "ORANGE");
            Unlocked(false, "NOPE");
            Assert.Equal("DEFAULT", inventory.CurrentBallParameters().Id);
            Assert.Contains("globalProgressionText \"2/15\"", Run("wait 1", "press btnSkin OnSkin", "wait 0.5", "print"));
        }
    }
}
