/*
 * Boots the game's menu scene once in the test process and checks the rules that money, the save,
 * timers, the store, the menu, touch input, tilt steering and body-part hits keep, calling the
 * game's classes directly instead of through a separate process. BootedMenu is an xunit collection
 * fixture: it points the save at a new temporary folder, registers the example's prefabs and
 * scenes and loads scene 0. Each RulesTests instance then starts from a fresh save, and Reload
 * re-reads the stored save as a later start would. Every test in the collection shares static game
 * state, so they run one at a time, and tests that change shared flags, input or scene objects put
 * them back before they finish.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game's menu scene booted once in this process, as the example builds it; the rules the
    /// jobs rest on are checked on the scripts' own classes, each test from a fresh save.
    /// </summary>
    public sealed class BootedMenu
    {
        public BootedMenu()
        {
            string folder = Path.Combine(Path.GetTempPath(), "crash-test-rules-" + Guid.NewGuid().ToString("N"));
            // The variable must be set before anything reads the save, so every run of the fixture
            // writes its PlayerPrefs to a folder of its own.
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", folder);
            Example.Prefabs.RegisterAll();
            Example.Scenes.RegisterAll();
            EngineHost.LoadScene(0);
            // A tenth of a second of game time lets the scene's start-up scripts run before any
            // test reads their state.
            EngineHost.RunSeconds(0.1f);
        }

        public static void FreshSave()
        {
            PlayerPrefs.DeleteAll();
            // Nulls the private static _current by reflection before Init, so Init does not find
            // the save already held in memory.
            typeof(PlayerData).GetField("_current", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            PlayerData.Init();
        }

        /// <summary>Reads the save back as the next start does.</summary>
        public static void Reload()
        {
            typeof(PlayerData).GetField("_current", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            PlayerData.Init();
        }
    }

    /// <summary>
    /// The collection fixture builds BootedMenu once for every class in "Rules", and parallel runs
    /// are turned off because the tests share the game's static state.
    /// </summary>
    [CollectionDefinition("Rules", DisableParallelization = true)]
    public class RulesCollection : ICollectionFixture<BootedMenu>
    {
    }

    [Collection("Rules")]
    public class RulesTests
    {
        /// <summary>
        /// xunit makes a new instance for each test, so every test starts from a deleted and
        /// re-initialised save.
        /// </summary>
        public RulesTests() => BootedMenu.FreshSave();

        [Fact]
        public void RemoveMoneyRefusesWhatIsShortAndEventsFollowEveryChange()
        {
            int removed = 0, added = 0;
            Action<int, TypeGoods> onRemove = (count, type) => removed += count;
            Action<int, TypeGoods> onAdd = (count, type) => added += count;
            PlayerData.RemoveMoneyEvent += onRemove;
            PlayerData.AddMoneyEvent += onAdd;
            try
            {
                // The fresh save holds 50 money, so asking for 51 is refused, leaves the balance
                // alone and raises no remove event.
                Assert.False(PlayerData.RemoveMoney(51, TypeGoods.Money));
                Assert.Equal(50, PlayerData.GetNowMoney());
                Assert.Equal(0, removed);
                Assert.True(PlayerData.RemoveMoney(50, TypeGoods.Money));
                Assert.Equal(0, PlayerData.GetNowMoney());
                // Diamonds start at 5, as 5 + 7 = 12 shows, so removing 6 is refused. The removed
                // total stays 50, so refused calls raise no event.
                Assert.False(PlayerData.RemoveMoney(6, TypeGoods.Diamond));
                PlayerData.AddMoney(7, TypeGoods.Diamond);
                Assert.Equal(12, PlayerData.GetNowDiamond());
                Assert.Equal(50, removed);
                Assert.Equal(7, added);
            }
            finally
            {
                // The handlers are static events, so they are detached even when an assert fails,
                // or later tests would still add to these counters.
                PlayerData.RemoveMoneyEvent -= onRemove;
                PlayerData.AddMoneyEvent -= onAdd;
            }
        }

        [Fact]
        public void SaveRoundTripKeepsCarsDatesAndRunningTimers()
        {
            PlayerData.BuyCar(1);
            PlayerData.IdActiveCar = 1;
            TimerBase.AddTimer("Test", new Timer(120, 100));
            EngineHost.RunSeconds(30);
            PlayerData.Save();
            BootedMenu.Reload();

            Assert.Equal(1, PlayerData.IdActiveCar);
            Assert.NotNull(PlayerData.GetBoughtCar(1));
            // The save time is written by Save and must come back within a few seconds of now.
            Assert.InRange((DateTime.Now - PlayerData.GetLastSaveTime).TotalSeconds, 0, 5);
            Timer timer = TimerBase.GetTimer("Test");
            Assert.Equal(1, timer.GetCurrentMinutes);
            // The asserts fit 100 seconds left that count down: 100 - 30 = 70 seconds, read as 1
            // minute and 9 to 10 seconds once rounding is allowed for.
            Assert.InRange(timer.GetCurrentSeconds, 9, 10);
        }

        [Fact]
        public void TimersCountPeriodsInTheGameAndTheTimeAwayOnce()
        {
            TimerBase.AddTimer("Test", new Timer(120, 120));
            // Adding under a key already in use does not replace the timer; the asserts below
            // still show the 120-second period.
            TimerBase.AddTimer("Test", new Timer(5, 5));
            EngineHost.RunSeconds(125);
            Timer timer = TimerBase.GetTimer("Test");
            Assert.Single(timer.QueueComplite);
            Assert.Equal(1, timer.GetCurrentMinutes);
            // After 125 s: one period of 120 ends, and 5 s into the next leaves 115 s, which is
            // 1:54 to 1:55.
            Assert.InRange(timer.GetCurrentSeconds, 54, 55);
            timer.QueueComplite.Clear();

            // Closed for five minutes: the save is dated back, then focus returns twice.
            PlayerData.Save();
            string data = PlayerPrefs.GetString("Data");
            var save = Newtonsoft.Json.Linq.JObject.Parse(data);
            // Dating LastSave 300 s back takes 300 s off the remaining 115: one period ends at
            // 115, another at 235, and 65 s into the third leaves 55 s. Two completions and 0:55
            // are expected, and the second load must not count the absence again.
            save["LastSave"] = DateTime.Now.AddSeconds(-300);
            PlayerPrefs.SetString("Data", save.ToString());
            BootedMenu.Reload();
            TimerBase.LoadFromPlayerSaveData();
            TimerBase.LoadFromPlayerSaveData();
            timer = TimerBase.GetTimer("Test");
            Assert.Equal(2, timer.QueueComplite.Count);
            Assert.Equal(0, timer.GetCurrentMinutes);
            Assert.InRange(timer.GetCurrentSeconds, 54, 56);

            TimerBase.RemoveTimer("Test");
            // RemoveTimer drops the key, so this timer does not carry into other tests that share
            // TimerBase.
            Assert.Null(TimerBase.GetTimer("Test"));
        }

        [Fact]
        public void AttemptsStopAtTenForFreeManikinsAndTheRefillTimerFollowsThem()
        {
            PlayerData.RemoveMoney(2, TypeGoods.Manikin);
            // Going below the maximum starts the refill timer.
            Assert.NotNull(TimerBase.GetTimer(MagicNumbers.TimerFewManikin));

            // The rewarded video pays three free manikins; only two fit under ten.
            AdData.ShowVideoAd("free_manikins", Store.BuyComplite);
            Assert.Equal(10, PlayerData.GetNowManikin());
            // Reaching ten stops the refill timer. A second payout at the cap leaves the count at
            // ten.
            Assert.Null(TimerBase.GetTimer(MagicNumbers.TimerFewManikin));
            Store.BuyComplite("free_manikins");
            Assert.Equal(10, PlayerData.GetNowManikin());
        }

        [Fact]
        public void APaidPurchaseAddsItsGoodsOnlyWhenTheStorePays()
        {
            Store.BuyGoods("money_small");
            // With TestPurchasesPay off, the store does not pay and the balance stays at 50. With
            // it on, the same product adds 500.
            Assert.Equal(50, PlayerData.GetNowMoney());
            UnityPurchasing.TestPurchasesPay = true;
            try
            {
                Store.BuyGoods("money_small");
            }
            finally
            {
                // The flag is static and shared, so it is reset even if the purchase throws.
                UnityPurchasing.TestPurchasesPay = false;
            }
            Assert.Equal(550, PlayerData.GetNowMoney());
        }

        [Fact]
        public void BackWithOnlyTheFirstScreenOnTheStackStaysThere()
        {
            // Only the opening screen is on the stack, so Back must do nothing rather than throw.
            Assert.Null(Record.Exception(() => MainMenuController.current.BackPress()));
        }

        [Fact]
        public void SwipeFollowsItsOwnFingerAndSharedAxesOutliveADisabledController()
        {
            var first = new GameObject("TestSwipe1").AddComponent<SwipeController>();
            var second = new GameObject("TestSwipe2").AddComponent<SwipeController>();
            EngineHost.RunFrame();
            second.enabled = false;
            // The "Mouse X" axis must stay registered while one controller that shares it is
            // disabled.
            Assert.True(CrossPlatformInputManager.AxisExists("Mouse X"));

            // Finger 3 is the only touch, so it stands at index 0; it moves by a tenth of the screen.
            EngineHost.SetTouches(new Touch { fingerId = 3, position = new Vector2(100, 100), phase = TouchPhase.Began });
            EngineHost.PointerDown(first.gameObject, 3);
            EngineHost.SetTouches(new Touch { fingerId = 3, position = new Vector2(100 + Screen.width / 10f, 100), phase = TouchPhase.Moved });
            EngineHost.RunFrame();
            float turn = CrossPlatformInputManager.GetAxis("Mouse X");
            EngineHost.PointerUp(first.gameObject, 3);
            EngineHost.SetTouches();
            // Both objects are destroyed and a frame is run so they do not stay in the shared
            // scene for later tests.
            UnityEngine.Object.Destroy(first.gameObject);
            UnityEngine.Object.Destroy(second.gameObject);
            EngineHost.RunFrame();
            Assert.InRange(turn, 13.7f, 13.8f);
        }

        [Fact]
        public void ControlLogicIgnoresPedalsUntilControlIsCaughtAndSteersFromTheCalibratedTilt()
        {
            ControlLogic.CatchControl(false);
            // Until control is caught, gas reads 0 and nitro is refused even when pressed.
            Assert.Equal(0, ControlLogic.GetGasInputAccess(true));
            Assert.False(ControlLogic.GetNitroInputAccess(true));

            // Calibrated holding the phone tilted towards the player: that pose is neutral.
            EngineHost.SetAcceleration(new Vector3(0, -0.5f, -0.866f));
            ControlLogic.CalibrateAccelerometer();
            EngineHost.RunFrame();
            Assert.Equal(1, ControlLogic.GetGasInputAccess(true));
            Assert.True(ControlLogic.GetNitroInputAccess(true));
            // The repeated calls let the steering value settle before it is read.
            for (int i = 0; i < 300; i++)
                ControlLogic.GetSteerAngle();
            Assert.InRange(ControlLogic.GetSteerAngle(), -0.01f, 0.01f);

            // The rotation maps a sideways tilt of 0.3 from the flat pose into the calibrated
            // pose, so only the sideways part should steer.
            EngineHost.SetAcceleration(Quaternion.FromToRotation(new Vector3(0, 0, -1), new Vector3(0, -0.5f, -0.866f)) * new Vector3(0.3f, 0, -0.95f));
            for (int i = 0; i < 300; i++)
                ControlLogic.GetSteerAngle();
            Assert.InRange(ControlLogic.GetSteerAngle(), 0.55f, 0.65f);
            // Flat acceleration and released control are restored for the tests that follow.
            EngineHost.SetAcceleration(new Vector3(0, 0, -1));
            ControlLogic.CatchControl(false);
        }

        [Fact]
        public void BodyPartHitsScoreBetweenTheMinimumAndTheCapAndEndFlight()
        {
            // The prefab registry outlives each test, so "TestPart" is registered only once.
            if (EngineHost.GetPrefab("TestPart") == null)
                EngineHost.RegisterPrefab("TestPart", () =>
                {
                    var part = new GameObject("TestPart");
                    part.AddComponent<Rigidbody>();
                    part.AddComponent<BoxCollider>();
                    part.AddComponent<ManikinHitDetecter>().bodyPart = "Head";
                    return part;
                });
            var ground = new GameObject("TestGround").AddComponent<BoxCollider>();
            ground.size = new Vector3(1000, 1, 1000);
            ground.transform.position = new Vector3(0, -1000, 0);

            // Drops a head part just above the ground's top face at the given speed. Only parts
            // with a HitEvent listener are expected to score.
            ManikinHitDetecter Drop(float x, float speed, bool listened)
            {
                var part = UnityEngine.Object.Instantiate(EngineHost.GetPrefab("TestPart")).GetComponent<ManikinHitDetecter>();
                part.transform.position = new Vector3(x, -998.5f, 0);
                part.GetComponent<Rigidbody>().velocity = new Vector3(0, -speed, 0);
                if (listened)
                    part.HitEvent += (name, at) => { };
                return part;
            }
            // Head: mass 5, hits from 1000 to 8000 of impulse, cost 500.
            var weak = Drop(-100, 100, true);
            var middle = Drop(0, 900, true);
            var hard = Drop(100, 5000, true);
            var unheard = Drop(200, 5000, false);
            EngineHost.RunSeconds(0.05f);

            // The asserts fit impulse = mass × speed on a linear scale: 5 × 100 = 500 is under
            // 1000 and scores 0. 5 × 900 = 4500 gives (4500 - 1000) / 7000 × 500 = 250. 5 × 5000 =
            // 25000 is capped at 500.
            Assert.Equal(0, weak.nowScore);
            Assert.InRange(middle.nowScore, 230, 270);
            Assert.Equal(500, hard.nowScore, 3);
            Assert.False(hard.IsFly);
            Assert.Equal(0, unheard.nowScore);

            // Sending the part upwards off the ground must put it back into flight.
            hard.GetComponent<Rigidbody>().velocity = new Vector3(0, 300, 0);
            EngineHost.RunSeconds(0.1f);
            Assert.True(hard.IsFly);
            foreach (var part in new[] { weak, middle, hard, unheard })
                UnityEngine.Object.Destroy(part.gameObject);
            UnityEngine.Object.Destroy(ground.gameObject);
            EngineHost.RunFrame();
        }
    }
}
