/*
 * Plays the first level through the scripted Play harness and checks each stage against the text
 * After picks out for one step. LevelRun is an xUnit class fixture, so xUnit makes its run once
 * and shares it with every LevelTests fact. Each fact reads its own step of that run, so changing
 * a command or its spelling in LevelRun shifts what every fact sees. LevelControlTests starts a
 * fresh Play in each fact, for jobs that need other input: tilting, pausing and replaying.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>One level played through once: start, drive, crash, flight and results.</summary>
    public sealed class LevelRun
    {
        /// <summary>
        /// Public so that facts can read the save this run left behind, through Play.Save().
        /// </summary>
        public readonly Play Play = new Play();
        /// <summary>
        /// Everything the scripted run printed, set once in the constructor and only read after
        /// that.
        /// </summary>
        public readonly string Output;

        public LevelRun()
        {
            // Skips the intro and opens level 1, gives it a second, then holds gas for 3 s and
            // nitro for 1 s. It waits 3 s to reach the goal and 14 s for the flight, skips to the
            // results, taps the recording button and returns to the menu with a 2 s wait. The
            // waits 1 and 1.0, and 3 and 3.0, are written differently so that each step has its
            // own command text for After.
            Output = Play.Run("tap bFastOpen", "wait 2", "tap bStart", "tap bPlay", "tap Level-1", "wait 1",
                "hold Gas", "wait 3", "hold Nitro", "wait 1.0", "wait 3.0", "wait 14", "tap bSkip", "tap bEverPlay",
                "tap bMenu", "wait 2");
        }

        /// <summary>
        /// Tests.Play is spelled out because inside this class the name Play means the field, not
        /// the type that has the static After.
        /// </summary>
        public string After(string command) => Tests.Play.After(Output, command);
    }

    public class LevelTests : IClassFixture<LevelRun>
    {
        readonly LevelRun run;

        public LevelTests(LevelRun run) => this.run = run;

        /// <summary>
        /// Takes the first group of the pattern and drops the spaces, since large numbers are
        /// printed with a space between thousands: "99 500" becomes 99500. With no match the group
        /// is empty, so int.Parse throws and the fact fails.
        /// </summary>
        static int Number(string screen, string pattern) => int.Parse(Regex.Match(screen, pattern).Groups[1].Value.Replace(" ", ""));

        [Fact]
        public void LevelStartsWithTheCarAtTheSpawnAndShowsDistanceAndSpeed()
        {
            // The first step after choosing the level is the one-second wait, so this is the
            // level's opening screen.
            string start = run.After("wait 1");
            Assert.Contains("== level 1 ==", start);
            Assert.Contains("Speed: 0 km/h", start);
            Assert.True(Number(start, @"Distance: (\d+) m") > 100);
            Assert.Contains("camera CarCamera fov 80", start);
        }

        [Fact]
        public void GasReachesTheSpeedCapAndNitroGoesPastItDrainingTheBar()
        {
            string gas = run.After("wait 3");
            // After three seconds of gas the speed should sit at its cap; the range allows a few
            // km/h either way.
            Assert.InRange(Number(gas, @"Speed: (\d+) km/h"), 78, 84);
            string nitro = run.After("wait 1.0");
            Assert.True(Number(nitro, @"Speed: (\d+) km/h") > 90);
            // Invariant culture keeps the decimal point readable on machines whose locale uses a
            // comma.
            double fill = double.Parse(Regex.Match(nitro, @"Nitro fill ([\d.]+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
            // One second of nitro must have started draining the bar without emptying it.
            Assert.InRange(fill, 0.01, 0.9);
            Assert.Contains("fov 90", nitro);
            Assert.Contains("nitro streaks", nitro);
        }

        [Fact]
        public void EnteringTheGoalBringsSlowMotionTheFlyCameraAndBreaksTheGlass()
        {
            // The three seconds after the nitro carry the car into the goal.
            string crash = run.After("wait 3.0");
            Assert.Contains("ManikinFlyWindow", crash);
            Assert.Contains("camera FlyCamera", crash);
            Assert.Contains("slow motion", crash);
            Assert.Contains("glass broken", crash);
            Assert.Contains("Glass", crash);
        }

        [Fact]
        public void TheThrownDummyScoresByBodyPartHitsWhileFlyTimeGrows()
        {
            Assert.Contains("HitManikin", run.After("wait 14"));
            string results = run.After("tap bSkip");
            // The pattern takes spaced digits up to the end of the line, so a score such as 1 250
            // is read whole.
            Assert.True(Number(results, @"Hit points: +([\d ]+)\n") > 0);
            // The flight time must be at least one second, shown with two decimals.
            Assert.Matches(@"Fly time: [1-9]\d*\.\d\d sec", results);
        }

        [Fact]
        public void ResultsAddTheRewardsSaveThemAndLeadBackToTheMenu()
        {
            string results = run.After("tap bSkip");
            int score = Number(results, @"Hit points: +([\d ]+)\n");
            double sec = double.Parse(Regex.Match(results, @"Fly time: ([\d.]+) sec").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
            // For a shown time of 5.00 s and 2000 points, the check below allows from (int)(5.99 ×
            // 10) − 1 = 58 up to (int)(6.01 × 10) + 1 = 61 coins.
            int coins = Number(results, @"Ico_Money\n +text Value: ([\d ]+)\n");
            // (fly time + 1) x score / 200, as GameController counts it; the shown time is rounded.
            Assert.InRange(coins, (int)((sec + 0.99) * score / 200) - 1, (int)((sec + 1.01) * score / 200) + 1);
            Assert.Contains("bReplay [REPLAY]", results);
            // The results offer a replay but no back button.
            Assert.DoesNotContain("bBack", results);
            Assert.Contains("[Everyplay] play the last recording", run.After("tap bEverPlay"));
            string menu = run.After("wait 2");
            Assert.Contains("== menu ==", menu);
            Assert.DoesNotContain("StartWindow", menu);
            // A first launch starts at 50 coins, so the menu and the save must both hold 50 plus
            // this reward.
            Assert.Contains("bMoney [<Ico_Money> | " + (50 + coins) + "]", menu);
            // Playing the level used one of the ten attempts.
            Assert.Contains("Trying: 9/10", menu);
            Assert.Equal(50 + coins, (int)run.Play.Save()["Money"]);
        }
    }

    /// <summary>Jobs of the level scene that need their own run.</summary>
    public class LevelControlTests
    {
        /// <summary>
        /// The same opening as LevelRun, ending one second into level 1.
        /// </summary>
        static readonly string[] ToLevel = { "tap bFastOpen", "wait 2", "tap bStart", "tap bPlay", "tap Level-1", "wait 1" };

        [Fact]
        public void TiltSteersTheCar()
        {
            // Drives forward for a second, then holds the tilt for 1.5 s; the heading must then
            // read some degrees to the right.
            string output = new Play().Run(ToLevel.Concat(new[] { "axis Vertical 1", "wait 1.0", "tilt 0.4 0 -0.9", "wait 1.5" }).ToArray());
            Assert.Matches(@"heading \d+° right", Tests.Play.After(output, "wait 1.5"));
        }

        [Fact]
        public void PauseFreezesTheGameAndBackResumesIt()
        {
            string output = new Play().Run(ToLevel.Concat(new[] { "hold Gas", "wait 1.0", "tap bPause", "wait 2", "tap bBack", "tap bNextCamera" }).ToArray());
            string paused = Tests.Play.After(output, "tap bPause");
            Assert.Contains("PauseWindow", paused);
            Assert.Contains("LeftWindow\n  button bBack [BACK]", paused);
            Assert.Contains("[Everyplay] pause recording", paused);
            // The view line taken just after pausing must be unchanged two seconds later, which
            // shows that the game froze.
            string view = Regex.Match(paused, "view: .*").Value;
            Assert.Equal(view, Regex.Match(Tests.Play.After(output, "wait 2"), "view: .*").Value);
            string resumed = Tests.Play.After(output, "tap bBack");
            Assert.Contains("DefaultWindow", resumed);
            Assert.Contains("[Everyplay] resume recording", resumed);
            // After resuming, the next-camera button still works and switches to the fly camera.
            Assert.Contains("camera FlyCamera", Tests.Play.After(output, "tap bNextCamera"));
        }

        [Fact]
        public void ReplayLoadsTheLevelAgain()
        {
            // Longer gas and nitro phases and an 18 s wait take the car through the goal and the
            // flight before the skip and the replay.
            string output = new Play().Run(ToLevel.Concat(new[] { "hold Gas", "wait 4", "hold Nitro", "wait 18", "tap bSkip", "tap bReplay", "wait 1" }).ToArray());
            string again = Tests.Play.After(output, "wait 1");
            Assert.Contains("== level 1 ==", again);
            Assert.Contains("Speed: 0 km/h", again);
            // Replaying also shows the interstitial ad.
            Assert.Contains("interstitial ADMOB_INTERSTITIAL_UNIT_ID shown", Tests.Play.After(output, "tap bReplay"));
        }
    }
}
