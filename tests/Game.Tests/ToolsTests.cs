/*
 * Drives the game through the base PlayerSession's scripted commands and checks the text each run
 * prints. The areas covered are game features with their group and install-version rules, the
 * cheat-code test mode, TestGrid's match and fall tools, small utilities and the Components scene.
 * Scripts go to Run as separate strings or to RunAll as one '|'-joined string, and asserts search
 * the returned log for substrings. Grid turns TestGrid's log into a rows-from-the-top array, Build
 * lays out a grid from the same notation, and Packed and Run3 check results on it. Some statics
 * outlive a test, so two tests save or reset one first.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// Features, the debug test mode, the grid test scene, the utilities and the
    /// components of the Components scene; then the rules they rest on.
    /// </summary>
    public class ToolsTests : PlayerSession
    {
        /// <summary>
        /// Starts a game: presses the play button, then a tap and a swish with short waits between;
        /// the '|' separators are what RunAll splits on.
        /// </summary>
        const string Play = "press btnPlay OnPlay|wait 0.5|tap|wait 0.3|swish";

        /// <summary>
        /// Splits one '|'-joined script into the separate command lines Run takes, so Play becomes
        /// five commands and no single command here may contain '|'.
        /// </summary>
        string RunAll(string lines)
        {
            return Run(lines.Split('|'));
        }

        [Fact]
        public void ValidatedFeaturesApplyAtStartTestingOnesForTheirInstallVersion()
        {
            // The static timer increase changes when the testing feature applies and statics
            // outlive the test, so it is saved here and put back in finally even if an assert
            // fails.
            float speedUp = NormalGameMode.timerSpeedIncrease;
            try
            {
                // Validated features act on startup: after a second the fake challenges button is
                // inactive, shown as (off), and the real one is active.
                Assert.Contains("challengesFakeButton=challengesFakeButton (off), challengesRealButton=challengesRealButton}", Run("wait 1", "show ChallengesFeature"));
                Assert.Contains("timerSpeedMultiplier=1.1,", RunAll(Play + "|show NormalGameMode#0"));
                // Storing install version 1.0 and restarting lets the testing feature for that
                // version apply, which the next assert sees as 1.15 instead of the earlier 1.1.
                PlayerPrefs.SetString("App version install", "1.0");
                Restart();
                Assert.Contains("timerSpeedMultiplier=1.15,", RunAll("wait 1|" + Play + "|show NormalGameMode#0"));
            }
            finally
            {
                NormalGameMode.timerSpeedIncrease = speedUp;
            }
        }

        [Fact]
        public void AppliedFeaturesShowInTheGame()
        {
            // ForceApplyTesting applies each feature directly; the 30 frames of 0.05 s below give
            // them 1.5 s to act before play starts.
            Run("press InfiniteSwish ForceApplyTesting", "press NoVibrationFeature ForceApplyTesting", "press NoAdsFeature ForceApplyTesting", "press NoPostProcess ForceApplyTesting");
            for (int i = 0; i < 30; i++)
                Host.Frame(0.05f);
            string game = RunAll(Play + "|wait 0.5|swish|wait 0.5|swish|wait 0.5|print|wait 10|ground|wait 0.5|press Revive OnClose|wait 1");
            // A score of 9, no vibration line, no interstitial call and disabled post processing
            // are how the four applied features show.
            Assert.Contains("score 9 ", game);
            Assert.DoesNotContain("[vibrate]", game);
            Assert.DoesNotContain("ShowInterstitial", game);
            Assert.False(Object.FindObjectOfType<PostProcessingBehaviour>().enabled);
        }

        [Theory]
        [InlineData(null, "1.0", "default", true)]
        [InlineData("Control_1_android", "1.0", "Control_1_android", true)]
        [InlineData("Control_1_android", "1.0", "default", false)]
        [InlineData(null, "2.0", "default", false)]
        public void TestingFeatureRunsOnlyForItsGroupAndInstallVersion(string group, string version, string featureGroup, bool applied)
        {
            // Applying this feature moves the count of games between full-screen ads from 2 to 3,
            // so that value tells whether it applied.
            AdsFrequencyFeature feature = Object.FindObjectOfType<AdsFrequencyFeature>();
            // A null group or version leaves the stored pref as it is. The cases expect that no
            // stored group applies to a default feature, a matching group applies, a different
            // group does not, and install version 2.0 does not.
            if (group != null)
                PlayerPrefs.SetString("ABGroupe", group);
            if (version != null)
                PlayerPrefs.SetString("App version install", version);
            feature.ABGroup = featureGroup;
            feature.ApplyTesting();
            Assert.Equal(applied ? 3 : 2, GameManager.instance.minGameCountBetweenFSAds);
        }

        [Fact]
        public void CheatCodeTurnsTestModeOnWithItsTogglesAndFields()
        {
            // A stored group lets the debug dropdown list it after None, so it is option 1.
            PlayerPrefs.SetString("ABGroupe", "Control_1_android");
            // The key string 7453 sent three times turns test mode on; the skin screen is then
            // opened and printed.
            string on = RunAll("wait 1|press DebugManager CALLBACK_BUTTON_PressKey 7453|press DebugManager CALLBACK_BUTTON_PressKey 7453"
                + "|press DebugManager CALLBACK_BUTTON_PressKey 7453|press btnSkin OnSkin|wait 0.5|print");
            Assert.Contains("globalProgressionText \"15/15\"", on);
            Assert.Contains("abTestDropDown 1 of None|Control_1_android", on);
            Assert.True(GameManager.instance.noAds);
            // With both swish toggles set on, only permaswish stays on (next assert), and the
            // PermaSwish call reports true.
            Assert.Contains("PermaSwish = True", Run("press neverswishToggle set_isOn true", "press permaswishToggle set_isOn true", "press DebugManager PermaSwish"));
            Assert.Contains("neverswishToggle off, permaswishToggle on", Run("press adsSandboxToggle set_isOn true", "print"));
            Assert.Equal(1, PlayerPrefs.GetInt(DebugManager.PLAYER_PREFS_ADS_SANDBOX));
            // FF8000 parses to red 1, green 0x80/255 = 0.502, blue 0; text that is not hex must
            // not keep the orange, and the camera ends at the 0.212 grey checked next.
            Assert.Contains("backgroundColor=RGBA(1.000, 0.502, 0.000", Run("press DebugManager CALLBACK_INPUT_FIELD_SetBackgroundColor FF8000", "show Main Camera"));
            Assert.Contains("backgroundColor=RGBA(0.212, 0.212, 0.212", Run("press DebugManager CALLBACK_INPUT_FIELD_SetBackgroundColor nope", "show Main Camera"));
            Run("press DebugManager CALLBACK_INPUT_FIELD_SetFireBloom 4.5");
            Assert.Equal(4.5f, UIManager.instance.references.maxBloom);
            // After returning home and starting a game, turning the pause, score and timer toggles
            // off must drop btnPause, txtScore and imgBar1 from the printed HUD while the state
            // stays GAME.
            string hud = RunAll("press SkinUI OnHome|wait 1|" + Play + "|press DebugManager CALLBACK_TOGGLE_Pause false"
                + "|press DebugManager CALLBACK_TOGGLE_Score false|press DebugManager CALLBACK_TOGGLE_Timer false|print");
            Assert.Contains("state GAME", hud);
            Assert.DoesNotContain("btnPause", hud);
            Assert.DoesNotContain("txtScore", hud);
            Assert.DoesNotContain("imgBar1", hud);
        }

        [Theory]
        [InlineData("1234567890123456789012345", false, "67890123456789012345")]
        [InlineData("999999999745374537453", true, "9999745374537453")]
        [InlineData("7453745307453", false, "7453745307453")]
        public void CheatBufferKeepsTheLastKeysAndWatchesForTheCode(string keys, bool on, string buffer)
        {
            // Each character is sent as its own key press. The cases expect 25 keys to keep only
            // the last 20, three 7453 in a row to turn test mode on, and a 0 among the repeats to
            // keep it off with all 13 keys kept.
            foreach (char key in keys)
                DebugManager.instance.CALLBACK_BUTTON_PressKey(key.ToString());
            Assert.Equal(on, DebugManager.instance.TestModeEnabled());
            Assert.Contains("cheatCode=\"" + buffer + "\"", Run("show DebugManager"));
        }

        /// <summary>
        /// The grid as TestGrid's Log prints it after the command: rows from the top, "X" for empty.
        /// </summary>
        string[][] Grid(string command)
        {
            // Keeps the text after the first "[log] " (6 characters) up to the first blank line,
            // each row split on spaces: lines "0 X 1" and "2 X 0" give [[0,X,1],[2,X,0]].
            string o = Run("press TestGrid " + command, "press TestGrid Log");
            return o.Substring(o.IndexOf("[log] ") + 6).Split('\n').TakeWhile(l => l.Trim() != "").Select(l => l.Trim().Split(' ')).ToArray();
        }

        /// <summary>
        /// Checks that each of the 10 rows (rows true) or columns has its cells pushed to one end
        /// with no X between them. With toStart trailing Xs are trimmed and any X left is a gap:
        /// column 1X2XXXXXXX leaves 1X2, so false. Columns read top to bottom, so falling to the
        /// bottom means toStart false. Assumes a 10 by 10 grid.
        /// </summary>
        static bool Packed(string[][] g, bool rows, bool toStart)
        {
            for (int i = 0; i < 10; i++)
            {
                string line = string.Concat(Enumerable.Range(0, 10).Select(j => rows ? g[i][j] : g[j][i]));
                if ((toStart ? line.TrimEnd('X') : line.TrimStart('X')).Contains('X'))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Reports whether a non-empty cell starts three equal values stepping (dx, dy) inside a 10
        /// by 10 grid. Only y's upper bound is checked, so dy must be 0 or positive; dx may be -1
        /// for the other diagonal.
        /// </summary>
        static bool Run3(string[][] g, int dx, int dy)
        {
            for (int y = 0; y < 10; y++)
                for (int x = 0; x < 10; x++)
                    if (Enumerable.Range(0, 3).All(k => x + k * dx >= 0 && x + k * dx < 10 && y + k * dy < 10 && g[y + k * dy][x + k * dx] == g[y][x] && g[y][x] != "X"))
                        return true;
            return false;
        }

        [Fact]
        public void TestGridRemovesEachKindOfMatchAndFallsFourWays()
        {
            // A fixed seed makes the scene's random grid the same each run; the next asserts rely
            // on it holding both horizontal and vertical runs of three.
            UnityEngine.Random.InitState(11);
            Assert.Contains("position=[Position](0,0), value=", Run("scene TestGrid", "wait 0.1", "show Cell#0"));
            Assert.True(Run3(Grid("Log"), 1, 0) && Run3(Grid("Log"), 0, 1));
            Assert.False(Run3(Grid("TestHorizontal"), 1, 0));
            Assert.False(Run3(Grid("TestVertical"), 0, 1));
            string[][] g = Grid("TestDiagonal");
            Assert.False(Run3(g, 1, 1) || Run3(g, -1, 1));
            g = Grid("TestClusters");
            // After cluster removal no non-empty cell may still touch two or more orthogonal
            // neighbours of its value; i/10 is the row, i%10 the column.
            Assert.DoesNotContain(Enumerable.Range(0, 100), i => g[i / 10][i % 10] != "X"
                && new[] { (0, 1), (0, -1), (1, 0), (-1, 0) }.Count(d => i / 10 + d.Item1 is >= 0 and < 10 && i % 10 + d.Item2 is >= 0 and < 10 && g[i / 10 + d.Item1][i % 10 + d.Item2] == g[i / 10][i % 10]) >= 2);
            Assert.True(Packed(Grid("FallBottom"), false, false));
            Assert.True(Packed(Grid("FallLeft"), true, true));
            Assert.True(Packed(Grid("FallTop"), false, true));
            Assert.True(Packed(Grid("FallRight"), true, false));
        }

        /// <summary>
        /// Loads the TestGrid scene with the grid given as rows from the top ("0X1/2X0").
        /// </summary>
        void Build(string rows)
        {
            // Rows are reversed so r[0] is the bottom and y grows upward, as Position does:
            // "0X1/2X0" puts 2 at (0,0) and 1 at (2,1). Width comes from the first row, digits
            // become values by subtracting '0', and X slots get no cell.
            Run("scene TestGrid", "wait 0.1");
            TestGrid grid = Object.FindObjectOfType<TestGrid>();
            string[] r = rows.Split('/').Reverse().ToArray();
            grid.InitGrid(r[0].Length, r.Length);
            for (int y = 0; y < r.Length; y++)
                for (int x = 0; x < r[0].Length; x++)
                    if (r[y][x] != 'X')
                        grid.AddCell(new Position(x, y)).SetValue(r[y][x] - '0');
        }

        /// <summary>
        /// On 0002/1212/2102/1221, horizontal removes the top 000, vertical the 2,2,2 in the last
        /// column, diagonal the 1s running down-left from row 1 column 2, and clusters both the 0
        /// and 2 groups. Falls keep cell order, so 1X2 falling left gives 12X.
        /// </summary>
        [Theory]
        [InlineData("0002/1212/2102/1221", "TestHorizontal", "XXX2/1212/2102/1221")]
        [InlineData("0002/1212/2102/1221", "TestVertical", "000X/121X/210X/1221")]
        [InlineData("0002/1212/2102/1221", "TestDiagonal", "0002/12X2/2X02/X221")]
        [InlineData("0002/1212/2102/1221", "TestClusters", "XXXX/121X/210X/1221")]
        [InlineData("101/010/101", "TestDiagonal", "X0X/0X0/X0X")]
        [InlineData("101/010/101", "RemoveDiagonal false", "X0X/0X0/X0X")]
        [InlineData("1X2/XXX/X0X", "FallBottom", "XXX/XXX/102")]
        [InlineData("1X2/XXX/X0X", "FallTop", "102/XXX/XXX")]
        [InlineData("1X2/XXX/X0X", "FallLeft", "12X/XXX/0XX")]
        [InlineData("1X2/XXX/X0X", "FallRight", "X12/XXX/XX0")]
        public void GridRemovesMatchesOfThreeAndFallsKeepingOrder(string rows, string command, string after)
        {
            Build(rows);
            // Rows are joined back with '/' so the result reads in the input's notation.
            Assert.Equal(after, string.Join("/", Grid(command).Select(r => string.Concat(r))));
        }

        [Fact]
        public void ClearingASlotOrMovingFromAnEmptyOneLeavesItEmpty()
        {
            // Assigning null clears the 1 at (0,0), and moving from the empty (2,0) onto (1,0)
            // must empty (1,0) too, leaving XXX.
            Build("12X");
            TestGrid grid = Object.FindObjectOfType<TestGrid>();
            grid[new Position(0, 0)] = null;
            grid.MoveCell(new Position(2, 0), new Position(1, 0));
            Assert.Equal("XXX", string.Concat(Grid("Log")[0]));
        }

        [Fact]
        public void UtilitiesAnswerThroughCalls()
        {
            // lastVibration is private and static and may hold a time from an earlier test;
            // zeroing it lets the first Vibrate log. Two quick calls then log once and a call a
            // second later logs again, two lines in all.
            typeof(VibrationUtils).GetField("lastVibration", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0f);
            string o = RunAll("scene Components|wait 1.1|call PathTools Combine a,b,c.png|call PathTools ExtractFolder a/b/c.png|call Maths FloatToVector2 90"
                + "|call ColorUtils HexToColor 0xFF8000 0.5|call FisherYatesRandom Fisher_Yates_CardDeck_Shuffle a,b,c,d,e|call PlayerPrefsX SetBool flag true"
                + "|call UIUtils ForceRatio Camera 1080 1440|show Camera|call VibrationUtils Vibrate|call VibrationUtils Vibrate|wait 1|call VibrationUtils Vibrate"
                + "|press Pool GetNext|press Pool GetNext|press Pool ResetAll|press Pool GetNext|show Pool");
            Assert.Contains("Combine = \"a/b/c.png\"", o);
            Assert.Contains("ExtractFolder = \"a/b/\"", o);
            // 90 maps to (-1, 0); with 270 giving (1, 0) in the last test, this fixes the angle
            // convention.
            Assert.Contains("FloatToVector2 = (-1.00, 0.00)", o);
            Assert.Contains("HexToColor = RGBA(1.000, 0.502, 0.000, 0.500)", o);
            // The list follows "Shuffle = " (10 characters) to the line end; sorted it must give
            // back a to e, so nothing is lost or duplicated.
            string shuffled = o.Substring(o.IndexOf("Shuffle = ") + 10).Split('\n')[0];
            Assert.Equal("\"a\", \"b\", \"c\", \"d\", \"e\"", string.Join(", ", shuffled.Trim('[', ']', '\r').Split(", ").OrderBy(x => x)));
            // Forcing a 1080:1440 ratio gives a viewport of height 0.75 centred vertically, so y
            // is (1 - 0.75) / 2 = 0.125.
            Assert.Contains("rect=(x:0.00, y:0.12, width:1.00, height:0.75)", o);
            Assert.Equal(2, o.Split("[vibrate]").Length - 1);
            // After two gets, ResetAll and one more get, the pool still has three items and only
            // the last is active.
            Assert.Contains("m_pool=[Item(Clone) (off), Item(Clone) (off), Item(Clone)], ", o);
            // Restarting checks that the SetBool value survives.
            Restart();
            Assert.True(PlayerPrefsX.GetBool("flag"));
        }

        [Fact]
        public void ComponentsSceneShowsEachComponentsEffect()
        {
            // One script exercises every component, and the asserts pick each one's line: the
            // pressed button face moves to y 9, the fill reads 0.25, the title takes the new text,
            // and a second after the flash the bloom is down to 0.01.
            string o = RunAll("scene Components|wait 0.1|press Camera FlashBloom 1|press Button CALLBACK_BUTTON_Press|show Button/Face"
                + "|press FilledButton SetFillAmount 0.25|show FilledButton/Fill|show FilledButton/Shadow|press Title set_text Hi|show Title/Shadow|show Flip"
                + "|wait 1|show Camera|show Badge|show Spinner/Arm|show Spinner/Upright|tap 540 1440|show Cursor|show ParticleSeek|show ParticleSeekOptimized"
                + "|key UpArrow on|wait 0.5|key UpArrow off|show Wheel|show Wheel/Blur|call UIUtils ForceRatio Camera 1080 1440|show Canvas"
                + "|tap|tap|tap|show TapPerSecDisplay|wait 2|show particleAttractorLinear|show FPSDisplay|show");
            Assert.Contains("Button/Face: position (0.00, 9.00", o);
            Assert.Contains("m_FillAmount=0.25", o);
            Assert.Contains("anchors (0.07, 0.50)-(0.93, 0.50)", o);
            Assert.Contains("text=\"Hi\"", o);
            Assert.Contains("mesh: (100.00, -0.00) (100.00, 50.00) (0.00, 50.00) (0.00, -0.00)", o);
            Assert.Contains("intensity=0.01,", o);
            Assert.Contains("Badge: position (0.00, 0.00, 0.00) rotation (0.00, 0.00, 0.00) scale (1.1", o);
            // Arm and Upright both sit 2 units from the centre (1.93² + 0.52² ≈ 4); the arm is
            // turned 105 degrees while Upright keeps zero rotation.
            Assert.Contains("Spinner/Arm: position (-1.93, -0.52, 0.00) rotation (0.00, 0.00, 105.00)", o);
            Assert.Contains("Spinner/Upright: position (-0.52, 1.93, 0.00) rotation (0.00, 0.00, 0.00)", o);
            Assert.Contains("Cursor: position (0.00, 2.50, 0.00)", o);
            // Both seekers steer both particles toward the target (ParticleSeekOptimized keeps a copy).
            Assert.Equal(3, o.Split("velocity=(0.00, 11.83, 0.00)}, {position=(4.00, 5.00, 0.00), velocity=(-11.83, 0.00, 0.00)").Length - 1);
            // After the up arrow is held for 0.5 s the wheel is expected at this angular velocity
            // and its blur float at 0.25.
            Assert.Contains("angularVelocity=(-100.00, 0.00, 0.00)", o);
            Assert.Contains("m_Floats=[[1, 0.25]]", o);
            Assert.Contains("scaleFactor=0.75", o);
            Assert.Contains("TPS 4.0", o);  // the cursor tap and three more within the second
            Assert.Contains("m_Particles=[{position=(0.00, 5.00, 0.00), velocity=(0.00, 0.00, 0.00)}, {position=(0.00, 5.00, 0.00)", o);
            // 16.7 ms is 1000/60, one frame at 60 fps.
            Assert.Contains("16.7 ms (60 fps)", o);
            // The burst is expected gone by the last show and back right after a restart, with one
            // AnalyticsManager, so reloading does not duplicate it, and the spinner turned 9
            // degrees after 0.1 s.
            Assert.DoesNotContain("Burst", o.Substring(o.LastIndexOf("> show")));
            string again = Run("press Snippets CALLBACK_BUTTON_RestartGame", "wait 0.1", "show", "show Spinner");
            Assert.Contains("Burst [ParticleSystem, DestroyParticlesOnComplete]", again);
            Assert.Single(again.Split('\n'), l => l.Trim().StartsWith("AnalyticsManager"));
            Assert.Contains("rotation (0.00, 0.00, 9.00)", again);
        }

        [Fact]
        public void ParticleSeekOptimizedWritesBackOnlyTheLiveParticles()
        {
            Run("scene Components", "wait 0.1");
            // Capping maxParticles at the current count and then keeping one live particle leaves
            // the component's copy larger than the system; the count must stay 1, so only live
            // particles are written back.
            ParticleSystem system = Object.FindObjectOfType<ParticleSeekOptimized>().GetComponent<ParticleSystem>();
            ParticleSystem.MainModule main = system.main;
            main.maxParticles = system.particleCount;
            Run("wait 0.1");
            ParticleSystem.Particle[] live = new ParticleSystem.Particle[1];
            system.GetParticles(live);
            system.SetParticles(live, 1);
            Run("wait 0.1");
            Assert.Equal(1, system.particleCount);
        }

        /// <summary>
        /// With none released, the fourth get grows the pool from three to six; releasing item 1
        /// first lets it be reused, so the size stays three. Every object handed out must be
        /// active.
        /// </summary>
        [Theory]
        [InlineData(4, -1, 6)]
        [InlineData(4, 1, 3)]
        public void PoolReusesAReleasedItemAndGrowsWhenAllAreOut(int gets, int releaseAfterThree, int size)
        {
            Run("scene Components", "wait 0.1");
            ObjectPool pool = Object.FindObjectOfType<ObjectPool>();
            GameObject[] got = new GameObject[gets];
            for (int i = 0; i < gets; i++)
            {
                // Deactivating an object is what returns it to the pool.
                if (i == 3 && releaseAfterThree >= 0)
                    got[releaseAfterThree].SetActive(false);
                got[i] = pool.GetNext();
            }
            Assert.Equal(size, pool.m_pool.Length);
            Assert.All(got, g => Assert.True(g.activeSelf));
        }

        /// <summary>
        /// An empty array gives the empty string and a single part comes back unchanged, with no
        /// separator.
        /// </summary>
        [Theory]
        [InlineData(new string[0], "")]
        [InlineData(new[] { "a" }, "a")]
        public void CombineGivesNothingForNoPartAndTheOnePartAlone(string[] parts, string path)
        {
            Assert.Equal(path, PathTools.Combine(parts));
        }

        [Theory]
        [InlineData(270, 1, 0)]
        public void AngleAndDirectionAreInverses(float angle, float x, float y)
        {
            // 270 degrees maps to (1, 0) and Vector2ToAngle maps it back to 270, each to three
            // decimals.
            Vector2 v = Maths.FloatToVector2(angle);
            Assert.Equal(x, v.x, 3);
            Assert.Equal(y, v.y, 3);
            Assert.Equal(angle, Maths.Vector2ToAngle(new Vector2(x, y)), 3);
        }
    }
}
