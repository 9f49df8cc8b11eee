/*
 * Builds a level scene entirely in code. Build sets world gravity and creates the game, camera and
 * UI controllers. It lays a ground slab, two side barriers and the goal at GoalDistance(level),
 * then builds every in-game window under one screen-sized canvas and hands them to
 * GameUIController. The goal's solid block and its trigger zone share one object with BlockScript,
 * which GameController receives through chained Set calls together with the camera controller, the
 * spawn point and the hit power. Scenes maps build-list index 0 to the menu and each higher index
 * to one level's Build.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// A level's scene (one builder for every level, the goal farther on later levels): the game
    /// controllers, the in-game windows, the cameras, the ground, the goal and the spawn point.
    /// Sounder and TapSource come from the menu (DontDestroyOnLoad); the level's own MainMusic hands
    /// its tracks to the menu's one.
    /// </summary>
    static class LevelScene
    {
        // World units: 6 per metre.
        const float Gravity = -59f;
        /// <summary>
        /// At 6 units per metre, the first goal is 200 m away and each later level adds 50 m.
        /// </summary>
        const float FirstGoalDistance = 1200f;
        const float GoalDistanceStep = 300f;
        /// <summary>
        /// 150 units is 25 m of trigger zone in front of the goal block.
        /// </summary>
        const float ZoneLength = 150f;
        /// <summary>
        /// The road runs from x = -90 to x = 90, which is 30 m wide.
        /// </summary>
        const float RoadHalfWidth = 90f;
        const float HitPower = 0.4f;

        /// <summary>
        /// The distance grows linearly: level 0 gives 1200 units, level 1 gives 1500 and level 4
        /// gives 2400.
        /// </summary>
        public static float GoalDistance(int level) => FirstGoalDistance + GoalDistanceStep * level;

        public static void Build(int level)
        {
            // -59 units/s² is about -9.8 m/s² at 6 units per metre. Physics.gravity is global, so
            // the value stays set until something else changes it.
            Physics.gravity = new Vector3(0, Gravity, 0);

            var main = new GameObject("MainGameController").AddComponent<MainGameController>();
            var game = new GameObject("GameController").AddComponent<GameController>();
            // CameraController is filled in below with its camera list and the listener's follow
            // script.
            var cameras = new GameObject("CameraController").AddComponent<CameraController>();

            // The second camera watches the dummy once the car is in the goal zone.
            var flyCamera = new GameObject("FlyCamera");
            var flyCam = flyCamera.AddComponent<Camera>();
            flyCam.fieldOfView = 70;
            flyCamera.AddComponent<FollowTransformPositionScript>().Offset = new Vector3(-40, 15, -20);
            flyCamera.AddComponent<FollowTransformRotationScript>().speed = 4;
            var listener = new GameObject("AudioListener");
            listener.AddComponent<AudioListener>();
            var listenerFollow = listener.AddComponent<FollowTransformPositionScript>();
            // The fly camera takes slot 1 of the list; slot 0 is left null here.
            cameras.listCamera = new Camera[] { null, flyCam };
            cameras.AudioListiner = listenerFollow;

            var ground = new GameObject("Ground");
            var groundBox = ground.AddComponent<BoxCollider>();
            float goalZ = GoalDistance(level);
            // The box's top face is at y = 0, the height of the spawn point. For level 0 (goalZ
            // 1200) the box is 3000 wide and spans z from -1500 to 2700, leaving 1500 units beyond
            // each end of the road.
            groundBox.center = new Vector3(0, -5, goalZ / 2);
            groundBox.size = new Vector3(3000, 10, goalZ + 3000);

            // Crash barriers along both sides of the road, up to the goal.
            for (int side = -1; side <= 1; side += 2)
            {
                // side is -1 for the left barrier and +1 for the right one.
                var wall = new GameObject(side < 0 ? "LeftBarrier" : "RightBarrier");
                var wallBox = wall.AddComponent<BoxCollider>();
                // With centre 95 and width 10, each barrier's inner face lies at x = ±90, the road
                // edge. The barrier is 0 to 20 high and spans z from -100 to goalZ, for example
                // -100 to 1200 on level 0.
                wallBox.center = new Vector3(side * (RoadHalfWidth + 5), 10, (goalZ - 100) / 2);
                wallBox.size = new Vector3(10, 20, goalZ + 100);
            }

            // The goal: a solid block across the road with the trigger zone before it, on one object.
            var goal = new GameObject("Goal");
            goal.transform.position = new Vector3(0, 0, goalZ);
            var block = goal.AddComponent<BoxCollider>();
            // The block spans z from goalZ to goalZ + 12 and x from -100 to 100, so it reaches the
            // barriers' outer faces. It stands 16 high from the ground.
            block.center = new Vector3(0, 8, 6);
            block.size = new Vector3(2 * RoadHalfWidth + 20, 16, 12);
            // Unity sends trigger messages to the scripts on the object that owns the trigger
            // collider, and BlockScript is added to that same object.
            var zone = goal.AddComponent<BoxCollider>();
            zone.isTrigger = true;
            // The zone covers the last 150 units before the block (goalZ - 150 to goalZ) and
            // exactly the 180-unit road width.
            zone.center = new Vector3(0, 8, -ZoneLength / 2);
            zone.size = new Vector3(2 * RoadHalfWidth, 16, ZoneLength);
            var blockScript = goal.AddComponent<BlockScript>();

            var spawn = new GameObject("SpawnPoint");
            // The spawn point sits on the ground's top face at the start of the road, 1200 or more
            // units short of the goal.
            spawn.transform.position = Vector3.zero;

            // Level 0 asks for tracks named Level1Music1 and Level1Music2, because the number in
            // the track names counts from 1.
            SoundObjects.Music("LevelMusic", "Level" + (level + 1));

            // The values reach GameController under these field names. Each Set returns the
            // component, which is what lets the calls chain here and in the window builders below.
            game.Set("cameraController", cameras)
                .Set("goalBlock", blockScript)
                .Set("SpawnPoint", spawn.transform)
                .Set("hitPower", HitPower);

            var canvas = Ui.Node("Canvas", null);
            // The canvas is sized to the screen as it is when the scene is built.
            canvas.Rect().sizeDelta = new Vector2(Screen.width, Screen.height);
            Transform c = canvas.transform;

            var ui = new GameObject("GameUIController").AddComponent<GameUIController>();
            // The default window's buttons bind to methods on ui and cameras, so both must exist
            // before this call.
            ui.defaultWindow = BuildDefaultWindow(c, ui, cameras);
            ui.navigationWindow = BuildNavigationWindow(c);
            ui.manikinFlyWindow = BuildFlyWindow(c);
            ui.resultWindow = BuildResultWindow(c, ui);
            // This is the menu's settings panel; passing the name PauseWindow gives it the PAUSE
            // title instead of SETTINGS.
            ui.pauseWindow = MenuScene.BuildSettingsWindow(c, "PauseWindow");
            ui.leftWindow = BuildLeftWindow(c, ui);
            // BackWindow is a bare BaseWindow with no children.
            ui.backWindow = Ui.Node("BackWindow", c).AddComponent<BaseWindow>();
            ui.loadingWindow = MenuScene.BuildLoadingWindow(c);
            ui.nitroEffect = BuildNitroEffect(c);

            // MainGameController gets its two controllers last, once each of them is fully set up.
            main.gameController = game;
            main.gameUIController = ui;
        }

        static BaseWindow BuildDefaultWindow(Transform parent, GameUIController ui, CameraController cameras)
        {
            var go = Ui.Node("DefaultWindow", parent);
            // PAUSE calls GameUIController.OpenPause, and CAMERA calls CameraController.NextCamera
            // on the controller built in Build.
            Ui.Button("bPause", go.transform, ui.OpenPause, "PAUSE");
            Ui.Button("bNextCamera", go.transform, cameras.NextCamera, "CAMERA");
            return go.AddComponent<BaseWindow>();
        }

        static NavigationWindow BuildNavigationWindow(Transform parent)
        {
            var go = Ui.Node("NavigationWindow", parent);
            var window = go.AddComponent<NavigationWindow>();
            var distance = Ui.Label("Distance", go.transform, "");
            var speed = Ui.Label("Speed", go.transform, "");
            // The distance and speed labels start empty. The nitro bar is created with 1, whereas
            // the garage's bars in the menu are created with 0.
            var nitroBar = Ui.Bar("NitroImage", go.transform, "Nitro", 1);
            // The gas pedal drives PressGaz and the nitro pedal drives PressNitro, each through
            // its own Pedal component.
            Pedal("Gas", go.transform, window.PressGaz);
            Pedal("Nitro", go.transform, window.PressNitro);
            return window.Set("NitroImage", nitroBar).Set("Distance", distance).Set("Speed", speed);
        }

        /// <summary>
        /// Builds an image named after the pedal's role and attaches a Pedal component. Pointer
        /// down calls press(true) and pointer up calls press(false), so holding Gas keeps PressGaz
        /// at true until release.
        /// </summary>
        static void Pedal(string name, Transform parent, UnityEngine.Events.UnityAction<bool> press)
        {
            var go = Ui.Node(name, parent);
            go.AddComponent<Image>().sprite = Sprite.Create(name + "Pedal");
            go.AddComponent<Pedal>().onPress.AddListener(press);
        }

        static ManikinFlyWindow BuildFlyWindow(Transform parent)
        {
            var go = Ui.Node("ManikinFlyWindow", parent);
            var score = Ui.Label("Score", go.transform, "");
            score.gameObject.AddComponent<ContentSizeFitter>();
            // The shadow label is a child of the score label, so it moves with it. The garage's
            // car name is built the same way.
            var scoreCopy = Ui.Label("ScoreShadow", score.transform, "");
            var copy = score.gameObject.AddComponent<CopyTextScript>();
            // CopyTextScript takes the score text as mytext and the shadow label as CopyToText.
            copy.Set("mytext", score);
            copy.CopyToText = scoreCopy;
            var flyTime = Ui.Label("FlyTime", go.transform, "");
            return go.AddComponent<ManikinFlyWindow>().Set("scoreText", score).Set("flyTimeText", flyTime);
        }

        static ResultWindow BuildResultWindow(Transform parent, GameUIController ui)
        {
            var go = Ui.Node("ResultWindow", parent);
            var window = go.AddComponent<ResultWindow>();
            // Every result element sits under ResultContent, which the window receives as Content.
            var content = Ui.Node("ResultContent", go.transform);
            Transform t = content.transform;
            var title = Ui.Label("Title", t, "RESULTS");
            var hitPoints = Ui.Label("HitPoints", t, "");
            var flyTime = Ui.Label("FlyTime", t, "");
            var line = Ui.Picture("Line", t, null);
            var totalLabel = Ui.Label("TotalLabel", t, "TOTAL");
            var totalScore = Ui.Label("TotalScore", t, "");
            var money = Ui.Money("Coins", t, TypeGoods.Money, "0");
            var diamond = Ui.Money("Diamonds", t, TypeGoods.Diamond, "0");
            // Outside the buttons group, so it can be tapped while the results count up.
            Ui.Button("bSkip", t, window.SkipResults, "SKIP");
            var buttons = Ui.Node("ResultButtons", t);
            // The three buttons share this CanvasGroup, through which the window can fade them or
            // block input to them together.
            var group = buttons.AddComponent<CanvasGroup>();
            Ui.Button("bReplay", buttons.transform, ui.Replay, "REPLAY");
            // Scene 0 is the menu in the build list that Scenes registers.
            Ui.Button("bMenu", buttons.transform, () => ui.LoadLevel(0), "MENU");
            var everplay = Ui.Button("bEverPlay", buttons.transform, ui.ShowEverPlay, "WATCH REPLAY");
            return window
                .Set("Content", content.Rect())
                .Set("Title", title)
                .Set("hitPoints", hitPoints)
                .Set("flyTime", flyTime)
                .Set("line", line.transform)
                .Set("totalLabel", totalLabel)
                .Set("totalScore", totalScore)
                .Set("money", money)
                .Set("diamond", diamond)
                .Set("buttons", group)
                .Set("bEverPlay", everplay.gameObject)
                .Set("OpenResultsSound", (SoundName)"OpenResults")
                .Set("AddScoreSound", (SoundName)"AddScore");
        }

        static LeftWindow BuildLeftWindow(Transform parent, GameUIController ui)
        {
            // The level opens it without its store button (there is no store in a level).
            var go = Ui.Node("LeftWindow", parent);
            Ui.Button("bBack", go.transform, ui.BackPress, "BACK");
            // This button has no click action; the window only receives its GameObject.
            var bMagazine = Ui.Button("bMagazine", go.transform, null, "STORE");
            return go.AddComponent<LeftWindow>().Set("bMagazine", bMagazine.gameObject);
        }

        static NitroEffect BuildNitroEffect(Transform parent)
        {
            var go = Ui.Node("NitroEffect", parent);
            // The effect node covers the whole screen. Its left and right children are handed over
            // as rects together with the parent rect.
            go.Rect().sizeDelta = new Vector2(Screen.width, Screen.height);
            var left = Ui.Node("NitroLeft", go.transform);
            var right = Ui.Node("NitroRight", go.transform);
            return go.AddComponent<NitroEffect>()
                .Set("ParentRect", go.Rect())
                .Set("left", left.Rect())
                .Set("right", right.Rect());
        }
    }

    /// <summary>
    /// The build list: scene 0 the menu, scene N level N-1 for each level in LevelsList.
    /// </summary>
    static class Scenes
    {
        /// <summary>
        /// With three levels this registers scenes 0 to 3; scene 2, for example, builds level 1.
        /// </summary>
        public static void RegisterAll()
        {
            EngineHost.RegisterScene(0, MenuScene.Build);
            for (int i = 0; i < LevelsList.GetCountLevels; i++)
            {
                // The loop variable i is a single variable shared by all iterations. Without this
                // copy, every lambda would build level GetCountLevels.
                int level = i;
                EngineHost.RegisterScene(level + 1, () => LevelScene.Build(level));
            }
        }
    }
}
