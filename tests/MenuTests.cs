/*
 * Checks the menu scene's windows (main menu, garage, level list, store, settings and popups) by
 * scripting taps, waits and gestures through Play and reading the text After gives for chosen
 * steps. Every fact but the first puts Open in front of its steps through With, so it begins on
 * the main menu. Facts that keep one Play run it more than once and may change its save with
 * EditSave in between. The later run is expected to start from that save, which is how money,
 * attempts and timers are set up and how persistence is checked.
 */
using System;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>The menu scene's jobs, each played from the example's start as a player would.</summary>
    public class MenuTests
    {
        // Skips the camera intro the way a player can: speed it up, then tap the start button.
        static readonly string[] Open = { "tap bFastOpen", "wait 2", "tap bStart" };

        /// <summary>
        /// Puts the given steps after Open; With() on its own only opens the main menu.
        /// </summary>
        static string[] With(params string[] more) => Open.Concat(more).ToArray();

        [Fact]
        public void FirstLaunchPlaysTheIntroAndStartOpensTheMainMenu()
        {
            // Without the skip, the intro is still running after 1.5 s and no start window shows;
            // once the intro is sped up, half a second brings the START button.
            string output = new Play().Run("wait 1.5", "tap bFastOpen", "wait 0.5", "tap bStart");
            Assert.DoesNotContain("StartWindow", Play.After(output, "wait 1.5"));
            Assert.Contains("button bStart [START]", Play.After(output, "wait 0.5"));
            string menu = Play.After(output, "tap bStart");
            Assert.DoesNotContain("StartWindow", menu);
            Assert.Contains("TopWindow", menu);
            Assert.Contains("DownWindow", menu);
        }

        [Fact]
        public void MainMenuShowsMoneyDiamondsAttemptsAndTheAffordableMarker()
        {
            var play = new Play();
            // One speed upgrade comes between the first menu and the return to it, so the garage
            // marker is checked both with coins to spare and without.
            string output = play.Run(With("tap bGarage", "tap bUpgradeSpeed", "tap bBack"));
            string menu = Play.After(output, "tap bStart");
            // A first launch starts with 50 coins, 5 diamonds and all ten attempts.
            Assert.Contains("bMoney [<Ico_Money> | 50]", menu);
            Assert.Contains("bDiamond [<Ico_Diamond> | 5]", menu);
            Assert.Contains("Trying: 10/10", menu);
            Assert.Contains("bGarage [GARAGE | <Important", menu);
            // With 10 coins left nothing is affordable, so the marker is gone.
            Assert.Contains("button bGarage [GARAGE]", Play.After(output, "tap bBack"));
        }

        [Fact]
        public void GarageUpgradesBrowsesAndRefusesWhatIsShort()
        {
            var play = new Play();
            string output = play.Run(With("tap bGarage", "tap bUpgradeSpeed", "tap bNext", "tap bBuy", "tap bNo", "tap bBack"));
            string upgraded = Play.After(output, "tap bUpgradeSpeed");
            // The upgrade cost 40 of the 50 starting coins.
            Assert.Contains("bMoney [<Ico_Money> | 10]", upgraded);
            Assert.Contains("SpeedNow: BarNow fill 0.64", upgraded);
            // The next upgrade costs 150 and the Sedan 500; both are red because the 10 coins left
            // fall short.
            Assert.Contains("Value: 150 (red)", upgraded);
            Assert.Contains("sound: Tap, UpgradeCar", upgraded);
            string next = Play.After(output, "tap bNext");
            Assert.Contains("CarName: Sedan", next);
            Assert.Contains("bBuy [BUY | <Ico_Money> | 500 (red)]", next);
            Assert.Contains("view: platform shows PlatformCar_1", next);
            Assert.Contains("NoMoneyPopupWindow", Play.After(output, "tap bBuy"));
            // Closing the garage for the popup put the owned car back on the platform.
            Assert.Contains("CarName: Hatchback", Play.After(output, "tap bNo"));
            // The unowned car shown on leaving does not become the active one.
            Assert.Equal(0, (int)play.Save()["idActiveCar"]);
        }

        [Fact]
        public void GarageBuysACarUpgradesItToMaxAndMakesItActive()
        {
            var play = new Play();
            // A first run that quits at once; EditSave then gives the next run 100000 coins and
            // 1000 diamonds.
            play.Run("quit");
            play.EditSave(save => { save["Money"] = 100000; save["Diamonds"] = 1000; });
            string output = play.Run(With("tap bGarage", "tap bNext", "tap bBuy",
                "tap bUpgradeSpeed", "tap bUpgradeSpeed", "tap bUpgradeSpeed", "tap bBack"));
            // 100000 less the Sedan's 500, shown as 99 500 with a space between thousands.
            Assert.Contains("bMoney [<Ico_Money> | 99 500]", Play.After(output, "tap bBuy"));
            // The text for the repeated upgrade tap is expected to show the speed at MAX, with its
            // upgrade button gone.
            string max = Play.After(output, "tap bUpgradeSpeed");
            Assert.Contains("Value: MAX", max);
            Assert.DoesNotContain("bUpgradeSpeed", max);
            var save = play.Save();
            // Buying made the Sedan, index 1, the active car, and three upgrades left it at speed
            // level 3.
            Assert.Equal(1, (int)save["idActiveCar"]);
            Assert.Equal(3, (int)save["BoughtCars"][1]["nowSpeedLevel"]);
        }

        [Fact]
        public void ChooseLevelBuysALockedLevelAndPlaysAnOwnedOneForAnAttempt()
        {
            var play = new Play();
            string output = play.Run(With("tap bPlay", "tap Level-2"));
            // Level 2 is locked and costs 300, more than the 50 starting coins.
            Assert.Contains("button Level-2 [CANYON ROAD | <Level_1> | <Ico_Money> | 300]", Play.After(output, "tap bPlay"));
            Assert.Contains("NoMoneyPopupWindow", Play.After(output, "tap Level-2"));

            // With 1000 coins, the first tap on Level 2 buys it for 300 and the second plays it,
            // which leaves 700 coins and 9 attempts.
            play.EditSave(save => save["Money"] = 1000);
            output = play.Run(With("tap bPlay", "tap Level-2", "tap Level-2", "wait 1"));
            Assert.Contains("button Level-2 [CANYON ROAD | <Level_1>]", output);
            Assert.Contains("== level 2 ==", Play.After(output, "wait 1"));
            Assert.Equal(700, (int)play.Save()["Money"]);
            Assert.Equal(9, (int)play.Save()["Manikin"]);
        }

        [Fact]
        public void AttemptsRefillOnTheTimerUpToTenAndCountTimeAway()
        {
            var play = new Play();
            play.Run("quit");
            // With no attempts left, Play brings up the shortage popup with the dummy icon.
            play.EditSave(save => save["Manikin"] = 0);
            string output;
            output = play.Run(With("tap bPlay"));
            string popup = Play.After(output, "tap bPlay");
            Assert.Contains("NoMoneyPopupWindow", popup);
            Assert.Contains("Ico_Manikin", popup);

            // Eight attempts, 100 s left in the period, closed 200 s ago: one period ran out while
            // away and the next has 20 s left.
            play.EditSave(save =>
            {
                save["Manikin"] = 8;
                save["timers"] = Newtonsoft.Json.Linq.JObject.Parse("{\"FewManikin\":{\"period\":120.0,\"timeLeft\":100.0,\"QueueComplite\":[]}}");
                save["LastSave"] = DateTime.Now.AddSeconds(-200);
            });
            // Waiting 20.5 s goes just past the 20 s left, so one more attempt arrives during this
            // run.
            output = play.Run(With("wait 20.5"));
            string menu = Play.After(output, "tap bStart");
            Assert.Contains("Trying: 9/10", menu);
            // The prefix fits a countdown from 00:10 to 00:19, such as the roughly 18 s left once
            // the 2 s of Open have passed.
            Assert.Contains("Timer: 00:1", menu);
            string refilled = Play.After(output, "wait 20.5");
            Assert.Contains("Trying: 10/10", refilled);
            // At ten attempts the timer line is hidden.
            Assert.DoesNotContain("Timer:", refilled);
        }

        [Fact]
        public void StoreListsTheCatalogGoodsByTabAndAPurchaseAnswersUnpaid()
        {
            string output = new Play().Run(With("tap bMoney", "tap TabManikin", "tap DUMMY PACK"));
            string coins = Play.After(output, "tap bMoney");
            Assert.Contains("TabMoney [COINS]", coins);
            // The tab that is not selected is drawn faded; the money button opens the coins tab.
            Assert.Contains("TabDiamond (faded) [DIAMONDS]", coins);
            Assert.Contains("GoodsItem [HANDFUL OF COINS | <Ico_Money> | 500 coins | $0.99]", coins);
            Assert.DoesNotContain("DUMMY PACK", coins);
            Assert.Contains("GoodsItem [DUMMY PACK | <Ico_Manikin> | 10 crash-test dummies | $1.99]", Play.After(output, "tap TabManikin"));
            string bought = Play.After(output, "tap DUMMY PACK");
            Assert.Contains("not paid", bought);
            Assert.Contains("Trying: 10/10", output);
        }

        [Fact]
        public void NoMoneyPopupYesOpensTheStoreOnThatGoodsTab()
        {
            // The Sedan's 500 coins are out of reach, so Buy brings up the popup, and Yes goes to
            // the store on the coins tab.
            string output = new Play().Run(With("tap bGarage", "tap bNext", "tap bBuy", "tap bYes"));
            string store = Play.After(output, "tap bYes");
            Assert.Contains("StoreWindow", store);
            Assert.Contains("TabMoney [COINS]", store);
            Assert.Contains("TabDiamond (faded) [DIAMONDS]", store);
        }

        [Fact]
        public void SettingsToggleMusicAndSoundAndTheIconsFollow()
        {
            var play = new Play();
            string output = play.Run(With("tap bSetting", "tap bMusic", "tap bSound"));
            string music = Play.After(output, "tap bMusic");
            Assert.Contains("music: off", music);
            Assert.Contains("bMusic [<MusicOff>]", music);
            string muted = Play.After(output, "tap bSound");
            Assert.Contains("bSound [<SoundOff>]", muted);
            Assert.Contains("(muted)", muted);
            var save = play.Save();
            // Precision 3 compares the volumes rounded to three decimals.
            Assert.Equal(0, (double)save["musicVolume"], 3);
            Assert.Equal(0, (double)save["soundVolume"], 3);
            // A fresh run on the same Play plays the tap sound muted, so the settings came back
            // from the save.
            Assert.Contains("sound: Tap (muted)", Play.After(play.Run(Open), "tap bStart"));
        }

        [Fact]
        public void BackPressReturnsToTheScreenBeneath()
        {
            // After settings and back comes the garage, then the store opened from inside it; back
            // must land on the garage, not on the main menu.
            string output = new Play().Run(With("tap bSetting", "tap bBack", "tap bGarage", "tap bMagazine", "tap bBack"));
            Assert.Contains("SettingsWindow", Play.After(output, "tap bSetting"));
            Assert.Contains("StoreWindow", Play.After(output, "tap bMagazine"));
            string back = Play.After(output, "tap bBack");
            Assert.Contains("GarageWindow", back);
            Assert.DoesNotContain("StoreWindow", back);
        }

        [Fact]
        public void ProgressIsSavedOnFocusLossAndRestoredAtTheNextStart()
        {
            var play = new Play();
            // Losing focus saves in mid-session: the 10 coins left after the upgrade are stored
            // without a quit, and the next run on the same Play shows them.
            play.Run(With("tap bGarage", "tap bUpgradeSpeed", "focus off"));
            Assert.Equal(10, (int)play.Save()["Money"]);
            string output = play.Run(With());
            Assert.Contains("bMoney [<Ico_Money> | 10]", Play.After(output, "tap bStart"));
        }

        [Fact]
        public void SwipeTurnsTheMenuCameraAndPinchMovesIt()
        {
            string output = new Play().Run(With("swipe SwipeArea 300 0", "wait 1", "swipe SwipeArea 0 0", "pinch OUT",
                "hold SwipeArea", "wait 0.5", "release SwipeArea"));
            // The zero swipe ends the 300-point drag, which must have turned the yaw to a
            // two-digit angle while pitch stays 0 and zoom stays 30.
            Assert.Matches(@"camera turn pitch 0\.0 yaw [1-9]\d\.\d, zoom 30\.0", Play.After(output, "swipe SwipeArea 0 0"));
            // Pinching out brings the zoom down from 30 into the twenties.
            Assert.Matches(@"zoom 2\d\.\d", Play.After(output, "pinch OUT"));
            // A press with no touch under it (a mouse) is no drag to track.
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void TapsUiSoundsAndMusicPlay()
        {
            string output = new Play().Run(With("tap bGarage", "tap bUpgradeSpeed"));
            // A numbered menu track plays at volume 0.1.
            Assert.Matches(@"music: MenuMusic\d at volume 0\.1", output);
            Assert.Contains("sound: Tap", Play.After(output, "tap bGarage"));
            Assert.Contains("UpgradeCar", Play.After(output, "tap bUpgradeSpeed"));
        }

        [Fact]
        public void AdsAndAnalyticsStartAndTheInterstitialShowsOnGarageOpen()
        {
            string output = new Play().Run(With("tap bGarage"));
            // Everything before the first "> " is taken as the text printed before any step runs;
            // with no "> " IndexOf gives -1 and Substring throws.
            string start = output.Substring(0, output.IndexOf("> ", StringComparison.Ordinal));
            Assert.Contains("[ads] banner", start);
            Assert.Contains("[ads] interstitial", start);
            Assert.Contains("[Amplitude] init", start);
            Assert.Contains("interstitial ADMOB_INTERSTITIAL_UNIT_ID shown", Play.After(output, "tap bGarage"));
        }
    }
}
