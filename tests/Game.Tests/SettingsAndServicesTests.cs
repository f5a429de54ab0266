/*
 * Covers the settings switches, the remove-ads purchase, the leaderboard and achievement services,
 * the Finish and Msg screens and the demo buttons, mostly through pressed buttons and the log
 * lines they print. Restart checks which choices survive a new start on the same saves.
 * FreshServices writes the private static connectTried flag of Services by reflection, because
 * that flag is kept for the app's life rather than per start.
 */
using System.Reflection;
using Telretor.Platform;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Settings, the ad removal purchase, the platform services and the remaining
    /// screens (Finish, Msg) and DemoManager's buttons.
    /// </summary>
    public class SettingsAndServicesTests : PlayerSession
    {
        /// <summary>
        /// Services keeps whether a connect was tried for the app's life; a fresh app starts without.
        /// </summary>
        static void FreshServices(bool tried = false)
        {
            // The target is null because the field is static. Passing tried = true makes Services
            // behave as if its automatic connect had already been used.
            typeof(Services).GetField("connectTried", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, tried);
        }

        [Fact]
        public void SettingsSwitchesAreColouredKeptAndSoundOffSilencesTheGame()
        {
            string shown = Run("wait 1", "press btnSet OnSet", "wait 0.5", "print");
            // By default each switch is on, with its OFF label greyed in #666666.
            Assert.Contains("txtSoundOn \"ON\", txtSoundOff \"OFF\" #666666, txtMusicOn \"ON\", txtMusicOff \"OFF\" #666666, txtVibrationOn \"ON\", txtVibrationOff \"OFF\" #666666", shown);
            string off = Run("press SettingUI OnSound", "press SettingUI OnMusic", "press SettingUI OnVibration", "print");
            // Pressing all three switches moves the grey onto the ON labels.
            Assert.Contains("txtSoundOn \"ON\" #666666, txtSoundOff \"OFF\", txtMusicOn \"ON\" #666666, txtMusicOff \"OFF\", txtVibrationOn \"ON\" #666666, txtVibrationOff \"OFF\"", off);
            string links = Run("press SettingUI OnRate", "press SettingUI OnTop", "press SettingUI OnMore", "press SettingUI OnFacebook");
            Assert.Contains("[log] Ads: Rate", links);
            Assert.Contains("[log] Leaderboards:", links);
            Assert.Contains("[log] Ads: ShowMoreGames", links);
            Assert.Contains("[log] Ads: OpenFacebook", links);

            Restart();
            string menu = Run("wait 1", "press btnSet OnSet", "wait 0.5", "print");
            // After a restart the sound choice is still kept: neither the menu nor a game, even
            // with a tap, plays any sound.
            Assert.DoesNotContain("[sound]", menu);
            Assert.Contains("txtSoundOn \"ON\" #666666, txtSoundOff \"OFF\", txtMusicOn \"ON\" #666666, txtMusicOff \"OFF\", txtVibrationOn \"ON\" #666666, txtVibrationOff \"OFF\"", menu);
            Assert.False(GameManager.instance.enableVibrations);
            string game = Run("press SettingUI OnPlay", "wait 1", "tap", "print");
            Assert.Contains("state GAME screens Game", game);
            Assert.DoesNotContain("[sound]", game);
        }

        [Fact]
        public void RemoveAdScreenPausesTheGameAndAPaidPurchaseRemovesAdsForGood()
        {
            Run("wait 1", "press btnPlay OnPlay", "wait 0.5");
            // Opening RemoveAd during a game stacks it over the Game screen and freezes time; the
            // score and best are still 0.
            Assert.Contains("screens Game,RemoveAd score 0 best 0 mode NormalGameMode timeScale 0", Run("press RemoveAd OnShow", "wait 0.5", "print"));
            Assert.Contains("[log] RestorePurchases FAIL. Not supported on this platform. Current = Android", Run("press RemoveAd OnRestore"));
            // Makes the next purchase succeed, which sets noAds.
            StoreStandIn.NextPurchasePaid = true;
            Assert.Contains("[log] Ads have been removed!", Run("press RemoveAd OnRemoveAd"));
            Assert.True(GameManager.instance.noAds);
            string closed = Run("press RemoveAd OnClose", "wait 0.5", "print");
            Assert.Contains("state GAME screens Game score 0", closed);
            // Closing the screen resumes the game: the print no longer carries a timeScale field.
            Assert.DoesNotContain("timeScale", closed);

            Restart();
            string again = Run("wait 1", "press btnPlay OnPlay", "wait 0.5");
            // The removal is saved: after a restart noAds is still set and no banner shows when
            // play starts.
            Assert.True(GameManager.instance.noAds);
            Assert.DoesNotContain("Ads: ShowBanner", again);
        }

        [Theory]
        [InlineData("btnSet OnSet", "SettingUI OnAd")]
        [InlineData("btnPlay OnPlay", "RemoveAd OnRemoveAd")]
        public void AnUnpaidPurchaseChangesNothing(string open, string buy)
        {
            Run("wait 1", "press " + open, "wait 0.5");
            // An unpaid purchase fails as cancelled by the user, whether it comes from settings or
            // from the in-game screen. noAds stays false and the banner still appears after a
            // restart.
            Assert.Contains("[log] OnPurchaseFailed: FAIL. Product: 'removeAd', PurchaseFailureReason: UserCancelled", Run("press " + buy));
            Assert.False(GameManager.instance.noAds);
            Assert.False(AdsManager.Instance.HasRemoveAd());

            Restart();
            Assert.Contains("[log] Ads: ShowBanner", Run("wait 1", "press btnPlay OnPlay", "wait 0.5"));
        }

        [Fact]
        public void ServicesAndGameCenterWrapperReportScoresAndShowThem()
        {
            FreshServices();
            Run("wait 0.1");
            bool? reported = null;
            // The callback runs during the call here, so reported is already set on the next line.
            Services.UpdateLeaderboard(0, 42, r => reported = r);
            Assert.True(reported);
            Assert.Contains("[log] Score submission successful", Run("press GameCenterWrapper ReportScore 7"));
            // Each leaderboard keeps its own score: 42 from Services and 7 from the wrapper. The
            // settings button shows the same list.
            Assert.Contains("[log] Leaderboards: LEADERBOARD_ID_PLACEHOLDER=42 Main_Leaderboard=7", Run("press GameCenterWrapper CALLBACK_BUTTON_ShowLeaderboard"));
            Assert.Contains("[log] Leaderboards: LEADERBOARD_ID_PLACEHOLDER=42 Main_Leaderboard=7", Run("press btnSet OnSet", "press SettingUI OnTop"));
        }

        [Fact]
        public void SignedOutAnAutomaticConnectTriesOnceSignedInEveryReportIsKept()
        {
            FreshServices(true);
            Assert.False(Services.State());
            bool? lost = null, first = null, second = null, auto = null;
            string shown = null;
            System.Action<string> log = line => shown = line;
            // While signed out, the report is not passed on and the callback never runs, so lost
            // stays null.
            Services.UpdateAchievement("lost", 10, r => lost = r);
            Assert.Null(lost);
            // Because the automatic connect was already tried, another automatic one answers
            // false; the manual Connect(false) after it signs in.
            Services.Connect(true, s => auto = s);
            Assert.False(auto);
            Services.Connect(false);
            Services.UpdateAchievement("first", 50, r => first = r);
            Services.UpdateAchievement("second", 100, r => second = r);
            // Once signed in, each report succeeds. The list shown holds only these two, not the
            // one made while signed out.
            Assert.True(first);
            Assert.True(second);
            // Debug.Logged is hooked only around ShowAchievements, so shown holds the line it
            // logs.
            Debug.Logged += log;
            Services.ShowAchievements();
            Debug.Logged -= log;
            Assert.Equal("Achievements: first=50 second=100", shown);
        }

        [Fact]
        public void FinishShowsTheRunAndItsButtonsAct()
        {
            Run("wait 1", "press btnPlay OnPlay", "wait 1", "tap", "swish", "wait 0.5");
            // After one swish (score 2), the canvas is switched straight to FINISH, and the top
            // score still reads 0.
            string shown = Run("press Canvas ChangeState FINISH", "wait 1", "print");
            Assert.Contains("state FINISH screens Finish score 2", shown);
            Assert.Contains("Canvas/Finish: imgBg fill 1, imgBgTop, imgBgButtom, score \"2\", topScore \"0\"", shown);
            string buttons = Run("press Finish OnTop", "press Finish OnRate", "press Finish OnMore", "press Finish OnStore", "press Finish OnSound", "press Finish OnFacebook", "press Finish OnVideo");
            // Rate and More games each report their click right after their action, as events 2
            // and 3; the Store and Sound buttons report 4 and 5.
            Assert.Contains("Ads: Rate\n[log] Ads: ReportEvent endgamepage_click 2", buttons.Replace("\r", ""));
            Assert.Contains("Ads: ShowMoreGames\n[log] Ads: ReportEvent endgamepage_click 3", buttons.Replace("\r", ""));
            Assert.Contains("endgamepage_click 5", buttons);
            Assert.Contains("endgamepage_click 4", buttons);
            Assert.Contains("Ads: OpenFacebook", buttons);
            Assert.Contains("Ads: ShowRewardedVideo", buttons);
            Assert.Contains("[log] Leaderboards:", buttons);
            string home = Run("press Finish OnHome", "wait 1", "print");
            // Home goes back to the menu with no game mode, while the score of 2 stays in the
            // print.
            Assert.Contains("state MENU screens Menu score 2 best 0 mode -", home);
        }

        [Fact]
        public void MsgPopUpIsReusedWhileItShows()
        {
            Assert.Contains("screens Menu,Msg", Run("wait 1", "press Msg ShowMsg hello", "wait 0.1", "print"));
            // A second ShowMsg while the pop-up is showing replaces the text in that same pop-up.
            string again = Run("press Msg ShowMsg again", "wait 0.5", "print");
            Assert.Contains("Canvas/Msg: txtMsg \"again\", imgBg", again);
            // Hide closes it, so no Canvas/Msg line is printed.
            Assert.DoesNotContain("Canvas/Msg", Run("press Msg Hide", "wait 0.5", "print"));
        }

        [Fact]
        public void DemoButtonsShowAds()
        {
            // Each DemoManager button logs its matching ads call.
            string ads = Run("wait 1", "press DemoManager FetchBanner", "press DemoManager ShowInterstitial", "press DemoManager ShowVideo");
            Assert.Contains("[log] Ads: ShowBanner", ads);
            Assert.Contains("[log] Ads: ShowInterstitial", ads);
            Assert.Contains("[log] Ads: ShowRewardedVideo", ads);
        }
    }
}
