/*
 * Plays the challenge list and the challenge modes through the scripted session inherited from
 * PlayerSession. Each test passes commands to Run, such as waits, button presses, taps and ball
 * outcomes like swish, rim or ground, and checks the text it returns, which holds the print dumps
 * and the sound lines. Game state carries over from one Run call to the next within a test, so a
 * test is one continuous play. Launch opens a slot's pop-up and starts that challenge for the
 * calls that follow. Some tests drive ChallengeEndless or Challenge components directly. Others
 * change PlayerPrefs or the challenge list, then Restart to check what a new session loads.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The challenge list and every challenge mode, played from the player.
    /// Slots follow the challenges of Game.json (0 normal timer ... 16 endless).
    /// </summary>
    public class ChallengeTests : PlayerSession
    {
        /// <summary>
        /// Opens the list, the pop-up of the slot and launches it; the mode is in play 0.3 s later.
        /// </summary>
        string Launch(int slot)
        {
            // The "print" after the pop-up opens is part of the returned text, so callers can read
            // the pop-up itself, as the endless test does with its "Beat your best" line; the
            // final wait gives the mode its 0.3 s to start.
            return Run("wait 1", "press btnChallenge OnChallenge", "wait 0.5", "press ChallengeSlot#" + slot + " OnClickChallenge",
                "print", "press btnPlay LaunchChallenge", "wait 0.3");
        }

        static string[] Script(string text)
        {
            // Turns "tap;wait 0.5" into the two commands "tap" and "wait 0.5"; empty parts are
            // kept, so scripts must not end with a semicolon unless Run accepts an empty command.
            return text.Split(';');
        }

        float Fill()
        {
            var game = UIManager.instance.game;
            // imgBar1 is read whenever its object is active; imgBar2 is read otherwise.
            return game.imgBar1.gameObject.activeSelf ? game.imgBar1.fillAmount : game.imgBar2.fillAmount;
        }

        [Fact]
        public void ListLaunchesAChallengeAndItsSuccessIsKept()
        {
            // The list is printed before anything is played, with slot 0's pop-up open, so it
            // shows 0/17 completed and the WARM UP objective of 10.
            string list = Run("wait 1", "press btnChallenge OnChallenge", "wait 0.5", "press ChallengeSlot#0 OnClickChallenge", "print");
            Assert.Contains("globalProgressionText \"0/17\"", list);
            Assert.Contains("imgBallNumBar fill 0,", list);
            Assert.Contains("ChallengeSlot#1: customButton (button), text1 \"2\" #FFB402, text2 \"2\", text3 \"2\", imgBtn [medium]", list);
            Assert.Contains("ChallengeSlot#16: customButton (button), text1 \"17\" #FF292B", list);
            Assert.Contains("txtChaTitle \"WARM UP\", txtChaDesc \"Score <color=#2AFFFFFF>10</color> points\"", list);

            // Right after launching, no mode is set yet ("mode -"); it appears within the next 0.2
            // s, 0.3 s after the press in total, the delay Launch waits.
            Assert.Contains("state GAME screens Game score 0 best 0 mode -", Run("press btnPlay LaunchChallenge", "print"));
            Assert.Contains("mode NormalLikeGameMode", Run("wait 0.2", "print"));
            // Three swishes reach the objective, and the applause comes with the third one.
            Assert.Contains("[sound] applause", Run("tap", "wait 0.5", "swish", "wait 0.5", "swish", "wait 0.5", "swish"));
            // The banner is not up 0.9 s after the last basket but is up by 1.1 s, so it comes
            // about one second after the end.
            Assert.DoesNotContain("CHALLENGE SUCCESS", Run("wait 0.9", "print"));
            Assert.Contains("chellengeEnd \"CHALLENGE SUCCESS\"", Run("wait 0.2", "print"));
            // The banner is still up 5.8 s after the basket (0.9 + 0.2 + 4.7), and the list is
            // back by 6.1 s.
            Assert.DoesNotContain("state CHALLENGE", Run("wait 4.7", "print"));

            string back = Run("wait 0.3", "print");
            Assert.Contains("state CHALLENGE screens ChallengeUI", back);
            Assert.Contains("globalProgressionText \"1/17\"", back);
            Assert.Contains("text1 \"1\", text2 \"1\", text3 \"1\", imgBtn [easyCompleted]", back);
            Assert.DoesNotContain("challengePop", back);

            // A fresh session must still show slot 0 completed, so the success was stored, not
            // only held in memory.
            Restart();
            Assert.Contains("imgBtn [easyCompleted]", Run("wait 1", "press btnChallenge OnChallenge", "wait 0.5", "print"));
            Assert.Equal(1, ChallengeManager.instance.GetCompleteChallengeCount());
        }

        /// <summary>
        /// Each mode to success: prefix, then step count times; expect ("!" = must not) is read in
        /// the print after the prefix. The banner follows 1 s after the end, the camera back upright.
        /// </summary>
        [Theory]
        [InlineData(2, "NormalLikeGameMode", "tap;wait 30;ground", "swish;wait 0.5", 4, "!imgBar")]
        [InlineData(3, "ColoredHoopsMode", "tap;wait 0.5", "swish;wait 0.5", 3, null)]
        [InlineData(4, "NormalLikeWithoutMultGameMode", "tap;wait 0.5", "swish;wait 0.5", 10, null)]
        [InlineData(5, "ChaosHoopsGameMode", "tap;wait 0.5", "swish;wait 0.5", 8, "tilted")]
        [InlineData(6, "CrazyHoopGameMode", "tap;wait 0.5", "swish;wait 0.5", 8, null)]
        [InlineData(7, "CutTheRopeMode", "wait 0.8;tap", "swish;wait 0.8;tap", 5, null)]
        [InlineData(8, "DeadlyRoofBottomGameMode", "tap;wait 0.5", "swish;wait 0.5", 10, null)]
        [InlineData(9, "MeteorJamMode", "tap;tap", "swish;wait 0.8;tap;tap", 5, "velocity (12, 12) burning")]
        [InlineData(10, "MeteorJamWithMovingHoopsGameMode", "tap;tap", "swish;wait 0.8;tap;tap", 5, "burning")]
        [InlineData(11, "MovingHoopsGameMode", "tap;wait 0.5", "swish;wait 0.5", 10, null)]
        [InlineData(12, "NoPerfectNoPointsGameMode", "tap;wait 0.5;rim;wait 0.5", "swish;wait 0.5", 5, "score 0 ")]
        [InlineData(13, "PerfectOrDieGameMode", "tap;wait 0.5", "swish;wait 0.5", 5, null)]
        [InlineData(14, "ReverseDunkGameMode", "tap;wait 0.5", "swish;wait 0.5", 8, "velocity (-3, 12)")]
        [InlineData(15, "RevertedCameraGameMode", "tap;wait 0.5", "swish;wait 0.5", 8, "camera rolled 180")]
        public void EachModePlaysToSuccess(int slot, string mode, string prefix, string step, int count, string expect)
        {
            Launch(slot);
            string play = Run(Script(prefix + ";print"));
            Assert.Contains("mode " + mode, play);
            // A leading "!" makes the rest a text that must not appear; null checks only the mode
            // name.
            if (expect != null && expect.StartsWith("!"))
                Assert.DoesNotContain(expect.Substring(1), play);
            else if (expect != null)
                Assert.Contains(expect, play);
            // Repeat and SelectMany flatten the step count times, so "swish;wait 0.5" with count 4
            // becomes eight commands run in one call.
            Assert.Contains("[sound] applause", Run(Enumerable.Repeat(step, count).SelectMany(Script).ToArray()));
            string end = Run("wait 1.1", "print");
            Assert.Contains("chellengeEnd \"CHALLENGE SUCCESS\"", end);
            Assert.DoesNotContain("camera rolled", end);
        }

        /// <summary>
        /// Deadly roof and ground, a meteor shot and a rope ball lost on the ground, a plain basket
        /// in PerfectOrDie: each offers the continue; once it is used the next miss fails.
        /// </summary>
        [Theory]
        [InlineData(8, "tap;wait 0.5;deadly roof", "wait 0.5;deadly ground")]
        [InlineData(9, "tap;tap;ground;wait 0.8", "tap;tap;ground;wait 0.8")]
        [InlineData(7, "wait 0.8;tap;ground;wait 0.8", "tap;ground;wait 0.8")]
        [InlineData(13, "tap;wait 0.5;rim;wait 0.1", "wait 0.5;rim;wait 0.1")]
        public void MissesOfferOneContinueThenFail(int slot, string miss, string again)
        {
            Launch(slot);
            Assert.Contains("state REVIVE screens Game,Revive", Run(Script(miss + ";print")));
            // OnBuy spends the one continue; the same kind of miss then gives the fail sound
            // instead of reopening the continue offer.
            Assert.Contains("[sound] fail", Run(Script("press Revive OnBuy;wait 0.5;" + again + ";print")));
            Assert.False(UIManager.instance.revive.states.create);
            Assert.Contains("chellengeEnd \"CHALLENGE FAIL\"", Run("wait 1.1", "print"));
        }

        /// <summary>
        /// The pause menu's exit before the first hoop has come, or while the continue is offered.
        /// </summary>
        [Theory]
        [InlineData(0, "print")]
        [InlineData(3, "print")]
        [InlineData(7, "wait 0.8;tap;ground;wait 0.8")]
        [InlineData(9, "tap;tap;ground;wait 0.8")]
        public void ExitWithoutAHoopInPlayGoesBackToTheMenu(int slot, string before)
        {
            Launch(slot);
            // Pauses, exits through the pause menu, then waits 1 s so the return to the menu is
            // complete before the state is read.
            Run(Script(before + ";press btnPause PauseGame;press pauseUi OnMenu;wait 1"));
            Assert.Equal(UIManager.State.MENU, UIManager.instance.state);
        }

        [Fact]
        public void RopeReleasedInTheFirstSwingStopsItAndIsReleasedOnce()
        {
            Launch(7);
            // The cast holds because slot 7 starts CutTheRopeMode, as in the
            // EachModePlaysToSuccess row.
            CutTheRopeMode mode = (CutTheRopeMode)GameManager.instance.CurrentGameMode;
            Run("tap", "wait 1");
            float angle = mode.references.ballStartPosition.eulerAngles.z;
            Rigidbody2D ball = Object.FindObjectOfType<Ball>().GetComponent<Rigidbody2D>();
            Vector2 velocity = ball.velocity;
            // The engine would have moved the flying ball.
            ball.transform.position += new Vector3(1, -1, 0);
            // A second tap after the ball has been released must leave its velocity and the rope's
            // start angle unchanged.
            Run("tap", "wait 1");
            Assert.Equal(velocity, ball.velocity);
            Assert.Equal(angle, mode.references.ballStartPosition.eulerAngles.z);
        }

        [Fact]
        public void ChaosHoopsAreUprightAgainInTheNextMode()
        {
            Launch(5);
            Run(Script("tap;wait 0.5" + string.Concat(Enumerable.Repeat(";swish;wait 0.5", 8))));
            // The 7 s wait covers the banner and the return to the list (about 6.1 s after the
            // last basket); slot 4 is then opened straight from the list.
            Run("wait 7", "press ChallengeSlot#4 OnClickChallenge", "press btnPlay LaunchChallenge", "wait 0.3", "tap", "wait 0.5");
            // Prints after each of five baskets, so any tilt in the new mode would show in one of
            // the dumps.
            string next = Run(Script(string.Concat(Enumerable.Repeat("swish;wait 0.5;print;", 5))));
            Assert.Contains("mode NormalLikeWithoutMultGameMode", next);
            Assert.DoesNotContain("tilted", next);
        }

        [Fact]
        public void FixedTimeKeepsRunningAndContinueTakesThePointsBack()
        {
            BallParameters special = InventoryManager.instance.references.ballParameters[1];
            // Gives challenge 1 the ball parameters at index 1, whose prefab name must appear in
            // the ball line once the continue is used.
            ChallengeManager.instance.ChallengeList[1].challengeSpecialBall = special;
            Launch(1);
            Run("tap", "wait 0.5", "swish", "wait 0.5", "swish", "wait 0.5", "swish", "wait 3");
            // Three baskets give 14 points, and about 4.5 s after the first tap the bar is between
            // 0.8 and 0.9 full.
            Assert.Equal(14, UIManager.instance.GetScore());
            Assert.InRange(Fill(), 0.8f, 0.9f);
            Assert.Contains("state REVIVE", Run("wait 27", "ground", "print"));

            Assert.Contains("ball " + special.Prefab.name + " at", Run("press Revive OnBuy", "wait 0.5", "print"));
            // The continue takes the points back to 0 and refills the bar almost to full.
            Assert.Equal(0, UIManager.instance.GetScore());
            Assert.InRange(Fill(), 0.95f, 1f);
            // 14 + 16 would reach 30: the points taken back keep the challenge open.
            Assert.DoesNotContain("applause", Run("swish", "wait 0.5", "swish", "wait 0.5"));
            // Two baskets give 16, which is below the objective of 30 by itself, so the challenge
            // stays open.
            Assert.Equal(16, UIManager.instance.GetScore());

            // Once the continue has been used, the ground hit after the timer runs out fails at
            // once, with no second offer.
            string over = Run("wait 31", "ground", "wait 1.1", "print");
            Assert.Contains("[sound] fail", over);
            Assert.DoesNotContain("REVIVE screens Game,Revive", over);
            Assert.Contains("chellengeEnd \"CHALLENGE FAIL\"", over);
            // The end node leads back to the list with slot 1's pop-up open, and the failure
            // leaves the count at 0/17.
            string back = Run("press nodeChallengeEnd OnClickChallengeEnd", "print");
            Assert.Contains("state CHALLENGE", back);
            Assert.Contains("txtChaTitle \"AGAINST THE CLOCK\"", back);
            Assert.Contains("globalProgressionText \"0/17\"", back);
        }

        [Fact]
        public void EndlessContinueHalvesTheTimerSpeedAndTheBestBecomesTheObjective()
        {
            Assert.Contains("Beat your best: <color=#FF292BFF>0</color>", Launch(16));
            Run(Script("tap;wait 0.5" + string.Concat(Enumerable.Repeat(";swish;wait 0.5", 10))));
            // Ten baskets give 70 points.
            Assert.Equal(70, UIManager.instance.GetScore());
            Assert.Contains("state REVIVE", Run("wait 6", "ground", "print"));

            // Speed 2 after ten baskets, halved to 1: 2 s take a fifth of the bar.
            Run("press Revive OnBuy", "wait 0.2");
            Run("wait 2");
            Assert.InRange(Fill(), 0.77f, 0.83f);
            // The run ends above the stored best of 0, so it counts as a success.
            Assert.Contains("[sound] applause", Run("wait 9", "ground"));
            Assert.Contains("chellengeEnd \"CHALLENGE SUCCESS\"", Run("wait 1.1", "print"));
            // After about 5 s the list is back, and the pop-up now shows the new best as the
            // objective.
            Assert.Contains("Beat your best: <color=#FF292BFF>70</color>", Run("wait 5", "press ChallengeSlot#16 OnClickChallenge", "print"));
            Assert.Equal(70, PlayerPrefs.GetInt("ChallengeEndless"));
        }

        [Fact]
        public void EndlessClosedOnTheReviveScreenRecordsItsSuccess()
        {
            Launch(16);
            Run(Script("tap;wait 0.5;swish;wait 0.5;swish;wait 6;ground"));
            // Closing the continue offer instead of buying it ends the run, and it succeeds
            // because 14 or so points beat a best of 0.
            Assert.Contains("[sound] applause", Run("press Revive OnClose", "wait 1.1"));
            Assert.Equal(1, ChallengeManager.instance.GetCompleteChallengeCount());
        }

        [Fact]
        public void EndlessIsValidOnlyAboveTheBestOfTheRunStart()
        {
            PlayerPrefs.SetInt("ChallengeEndless", 5);
            ChallengeEndless endless = new GameObject("endless").AddComponent<ChallengeEndless>();
            Assert.Equal(5, endless.Objective);
            // OnChallengeStart takes the stored best, 5, as the mark to pass.
            endless.OnChallengeStart();
            endless.AddPoints(5);
            // Equalling the best is not enough: 5 points against a best of 5 is not valid.
            Assert.False(endless.IsValid());
            endless.AddPoints(1);
            // 6 passes 5, and the new best of 6 becomes both the objective and the stored value at
            // once.
            Assert.True(endless.IsValid());
            Assert.Equal(6, endless.Objective);
            Assert.Equal(6, PlayerPrefs.GetInt("ChallengeEndless"));

            // A new start uses the best of 6, so 6 points are no longer valid.
            endless.OnChallengeStart();
            endless.AddPoints(6);
            Assert.False(endless.IsValid());
            Assert.Equal(6, endless.Objective);
        }

        [Theory]
        [InlineData(3, "FFFFFFFF")]
        public void DescriptionColoursEveryObjectiveMarkByDifficulty(int difficulty, string color)
        {
            Challenge c = new GameObject("c").AddComponent<Challenge>();
            // Every "^" in the description is replaced by the objective wrapped in the
            // difficulty's colour; difficulty 3 gives FFFFFFFF.
            c.Description = "^ of ^";
            c.Objective = 7;
            c.difficulty = (Challenge.Difficulty)difficulty;
            Assert.Equal("<color=#" + color + ">7</color> of <color=#" + color + ">7</color>", c.GetDescription());
        }

        [Fact]
        public void ManagerCountsEveryChallengeAndAnyStoredCompletion()
        {
            Assert.Equal(17, ChallengeManager.instance.GetChallengeCount());
            Assert.Equal(0, ChallengeManager.instance.GetCompleteChallengeCount());
            // The stored value is 0, yet challenge 3 counts as complete after the restart, so the
            // key's presence alone marks the completion.
            PlayerPrefs.SetInt("challenge_colored", 0);
            Restart();
            Assert.Equal(1, ChallengeManager.instance.GetCompleteChallengeCount());
            Assert.True(ChallengeManager.instance.ChallengeList[3].IsComplete);
            Assert.Contains("ChallengeSlot#3: customButton (button), text1 \"4\", text2 \"4\", text3 \"4\", imgBtn [easyCompleted]",
                Run("wait 1", "press btnChallenge OnChallenge", "wait 0.5", "print"));
        }
    }
}
