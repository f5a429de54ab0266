/*
 * Drives the launch menu through timed waits: half a second in, the progress fills are printed but
 * the play button is not there yet, and a moment later the title sound has played and the button
 * has appeared. The second test walks from the menu to the settings, skins and challenge screens
 * and back, checking the state and the active screen each time.
 */
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The menu at launch and the navigation between the screens.
    /// </summary>
    public class LaunchTests : PlayerSession
    {
        [Fact]
        public void MenuShowsProgressAndRevealsButtonsAfterTheTitle()
        {
            string early = Run("wait 0.5", "print");
            Assert.Contains("txtTopScore \"0\"", early);
            // One skin unlocked out of 15 gives the skin fill 0.067.
            Assert.Contains("imgSkinFg fill 0.067", early);
            Assert.Contains("imgChallengeFg fill 0", early);
            Assert.DoesNotContain("btnPlay (button)", early);

            string late = Run("wait 0.4", "print");
            Assert.Contains("[sound] ballVsShield", late);
            Assert.Contains("btnPlay (button)", late);
            Assert.Contains("play \"PLAY\"", late);
        }

        [Fact]
        public void MenuLeadsToEachScreenAndBackHome()
        {
            Run("wait 1");
            Assert.Contains("state SETTING screens SettingUI", Run("press btnSet OnSet", "wait 0.5", "print"));
            Assert.Contains("state MENU screens Menu", Run("press SettingUI OnHome", "wait 1", "print"));
            Assert.Contains("state SKIN screens SkinUI", Run("press btnSkin OnSkin", "wait 0.5", "print"));
            Assert.Contains("state MENU screens Menu", Run("press SkinUI OnHome", "wait 1", "print"));
            Assert.Contains("state CHALLENGE screens ChallengeUI", Run("press btnChallenge OnChallenge", "wait 0.5", "print"));
            Assert.Contains("state MENU screens Menu", Run("press ChallengeUI OnHome", "wait 1", "print"));
        }
    }
}
