/*
 * Builds the menu scene in code. It creates the MainMenuController first, then an object with two
 * ad components, the persistent sound objects, the garage platform, the camera rig and the
 * listener. Under one screen-sized canvas it adds the swipe area and every window. Each window
 * builder makes a node under the canvas, adds buttons bound to controller or window methods, and
 * passes the parts to the window component by name through chained Set calls. The finished
 * windows, camera mover, swipe image and look point are then stored on the controller, and
 * BuildSettingsWindow and BuildLoadingWindow are public because LevelScene reuses them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Scene 0, the menu, as the editor would have it: the controller, every window it names, the
    /// swipe area, the camera rig over the garage platform, the sound objects, the ads plugin object
    /// and the editor helpers.
    /// </summary>
    static class MenuScene
    {
        public static void Build()
        {
            // First in the hierarchy, so its Awake (PlayerData.Init, the windows' Init) runs first.
            var controller = new GameObject("MainMenuController").AddComponent<MainMenuController>();

            var dordevel = new GameObject("Dordevel");
            dordevel.AddComponent<Dordevel.DordevelAds>();
            dordevel.AddComponent<Dordevel.Dordevel>();

            // A level only calls SoundObjects.Music, so these scenes create Sounder and TapSource
            // here and nowhere else.
            SoundObjects.Build();

            // Platform with the mount point the garage shows the car on, and a pivot gizmo.
            var platform = new GameObject("Platform");
            var mount = new GameObject("CarMount");
            // SetParent with false keeps local values, so CarMount stays at the platform's origin.
            // PlatformScript receives it as parentForCars.
            mount.transform.SetParent(platform.transform, false);
            var pivot = new GameObject("Pivot");
            pivot.transform.SetParent(platform.transform, false);
            // The pivot sits 1 unit up, the same height as PointLookCamera below.
            pivot.transform.localPosition = new Vector3(0, 1, 0);
            pivot.AddComponent<PivotDrawer>();
            var platformScript = platform.AddComponent<PlatformScript>();
            platformScript.Set("parentForCars", mount.transform);

            // Camera rig: the centre turns (swipe), the camera arm moves along its z (pinch, intro)
            // and looks at the point above the platform; the camera itself slides on x in the garage.
            var center = new GameObject("CenterCameraRotation");
            var look = new GameObject("PointLookCamera");
            // The look point is at world height 1, level with the pivot while the platform stays
            // at the origin.
            look.transform.position = new Vector3(0, 1, 0);
            var arm = new GameObject("CameraMove");
            arm.transform.SetParent(center.transform, false);
            // The arm starts 8 up and 60 out along z from the turning centre, so turning the
            // centre swings the arm around it.
            arm.transform.localPosition = new Vector3(0, 8, 60);
            var rotationFollow = arm.AddComponent<FollowTransformRotationScript>();
            rotationFollow.TargetTransform = look.transform;
            rotationFollow.Offset = new Vector3(0, 25, 0);
            rotationFollow.speed = 1;
            var cameraMove = arm.AddComponent<CameraMove>();
            cameraMove.CenterCameraRotation = center.transform;
            // CameraMove receives -10 to 30 as minX/maxX and 20 to 45 as
            // minPositionCameraZ/maxPositionCameraZ. It also gets the centre and, below, the
            // camera transform.
            cameraMove.Set("minX", -10f).Set("maxX", 30f)
                .Set("minPositionCameraZ", 20f).Set("maxPositionCameraZ", 45f);
            var cameraGo = new GameObject("MainCamera");
            // The camera has local position zero, so it starts exactly at the arm.
            cameraGo.transform.SetParent(arm.transform, false);
            cameraGo.AddComponent<Camera>().fieldOfView = 60;
            cameraGo.AddComponent<ImportStandartEffects>();
            cameraMove.cameraTransform = cameraGo.transform;

            var listener = new GameObject("AudioListener");
            listener.AddComponent<AudioListener>();
            // The listener follows the main camera's position, so sound is heard from where the
            // camera is.
            listener.AddComponent<FollowTransformPositionScript>().TargetTransform = cameraGo.transform;

            // The UI.
            var canvas = Ui.Node("Canvas", null);
            canvas.Rect().sizeDelta = new Vector2(Screen.width, Screen.height);
            Transform c = canvas.transform;

            // The swipe area is created before every window. As an earlier sibling on the canvas
            // it is drawn beneath them, and UI raycasts reach it only where no window covers it.
            var swipe = Ui.Picture("SwipeArea", c, null);
            swipe.gameObject.AddComponent<SwipeController>();

            var startWindow = BuildStartWindow(c, controller);
            // This button sits on the canvas itself, after the start window, so it is drawn above
            // that window. The start window receives it as bFastOpen.
            var fast = Ui.Button("bFastOpen", c, controller.FastOpenStart, "FAST");
            startWindow.Set("bFastOpen", fast.gameObject);

            var topWindow = BuildTopWindow(c, controller);
            var downWindow = BuildDownWindow(c, controller);
            var garageWindow = BuildGarageWindow(c, platformScript);
            var leftWindow = BuildLeftWindow(c, controller);
            var storeWindow = BuildStoreWindow(c);
            var settingsWindow = BuildSettingsWindow(c, "SettingsWindow");
            var chooseLevelWindow = BuildChooseLevelWindow(c);
            var popup = BuildNoMoneyPopup(c);
            var loadingWindow = BuildLoadingWindow(c);

            // The debug log is the last UI node, so it draws over every window.
            var debugLog = Ui.Node("DebugLog", c);
            var debugText = debugLog.AddComponent<Text>();
            debugLog.AddComponent<DebugLog>().Set("textDebug", debugText);

            // The controller gets every window at once, after all of them exist.
            controller.startWindow = startWindow;
            controller.topWindow = topWindow;
            controller.downWindow = downWindow;
            controller.garageWindow = garageWindow;
            controller.leftWindow = leftWindow;
            controller.storeWindow = storeWindow;
            controller.settingsWindow = settingsWindow;
            controller.chooseLevelWindow = chooseLevelWindow;
            controller.loadingWindow = loadingWindow;
            controller.noMoneyPopupWindow = popup;
            // The camera mover, the swipe image and the look point go to the controller by field
            // name, the same way the windows receive their parts.
            controller.Set("cameraMove", cameraMove).Set("SwipeImage", swipe).Set("pointLookCamera", look.transform);

            // Editor helpers.
            new GameObject("ScreenShot").AddComponent<ScreenShotScript>();
            // With a zero offset, the copy's parts all sit at its root with scale 1. The example
            // below spreads its parts out instead.
            var copy = TransformShape("CopyTransform", new Vector3(0, 0, 0));
            var example = TransformShape("CopyExample", new Vector3(3, 2, 1));
            // CopyTransformScript on the copy gets the example's root as Example.
            copy.AddComponent<CopyTransformScript>().Example = example.transform;
        }

        /// <summary>
        /// Builds a root at offset with two children. Each child is placed at offset times its
        /// number and scaled by one plus a tenth of the offset. For offset (3,2,1): the root is at
        /// (3,2,1), Part1 is at local (3,2,1), Part2 is at local (6,4,2), and both have scale
        /// (1.3,1.2,1.1).
        /// </summary>
        static GameObject TransformShape(string name, Vector3 offset)
        {
            var root = new GameObject(name);
            root.transform.position = offset;
            for (int i = 0; i < 2; i++)
            {
                var child = new GameObject(name + "Part" + (i + 1));
                child.transform.SetParent(root.transform, false);
                child.transform.localPosition = offset * (i + 1);
                child.transform.localScale = Vector3.one + offset * 0.1f;
            }
            return root;
        }

        static StartWindow BuildStartWindow(Transform parent, MainMenuController controller)
        {
            var go = Ui.Node("StartWindow", parent);
            var logo = Ui.Picture("Logo", go.transform, "Logo");
            var bStart = Ui.Button("bStart", go.transform, controller.OpenMainMenu, "START");
            // The window gets the logo's and the start button's RectTransforms rather than their
            // GameObjects.
            return go.AddComponent<StartWindow>()
                .Set("logo", logo.rectTransform)
                .Set("bStart", bStart.GetComponent<RectTransform>());
        }

        static TopWindow BuildTopWindow(Transform parent, MainMenuController controller)
        {
            var go = Ui.Node("TopWindow", parent);
            Transform t = go.transform;
            var bSetting = Ui.Button("bSetting", t, controller.OpenSettings, "SETTINGS");
            var bMoney = Ui.Money("bMoney", t, TypeGoods.Money, "0");
            // Both the coin display itself and its "+" button open the store, passing
            // TypeGoods.Money as an int. The diamond pair below does the same with
            // TypeGoods.Diamond.
            Ui.AddButton(bMoney.gameObject, () => controller.OpenStore((int)TypeGoods.Money));
            var bMoneyPlus = Ui.Button("bMoneyPlus", t, () => controller.OpenStore((int)TypeGoods.Money), "+");
            var bDiamond = Ui.Money("bDiamond", t, TypeGoods.Diamond, "0");
            Ui.AddButton(bDiamond.gameObject, () => controller.OpenStore((int)TypeGoods.Diamond));
            var bDiamondPlus = Ui.Button("bDiamondPlus", t, () => controller.OpenStore((int)TypeGoods.Diamond), "+");
            return go.AddComponent<TopWindow>()
                .Set("bSetting", bSetting.gameObject)
                .Set("bMoney", bMoney)
                .Set("bDiamond", bDiamond)
                .Set("bMoneyPlus", bMoneyPlus.gameObject)
                .Set("bDiamondPlus", bDiamondPlus.gameObject);
        }

        static DownWindow BuildDownWindow(Transform parent, MainMenuController controller)
        {
            var go = Ui.Node("DownWindow", parent);
            var window = go.AddComponent<DownWindow>();
            Transform t = go.transform;
            var bGarage = Ui.Button("bGarage", t, controller.OpenGarage, "GARAGE");
            // The Important icon is a child of the garage button, so it moves and hides with it.
            var important = Ui.Picture("Important", bGarage.transform, "Important");
            important.gameObject.AddComponent<ImportantIcon>();
            // PLAY calls DownWindow.TryStartPlay and is handed to the window under the name
            // bStart.
            var bPlay = Ui.Button("bPlay", t, window.TryStartPlay, "PLAY");
            bPlay.gameObject.AddComponent<ConversionButton>();
            var trying = Ui.Label("Trying", t, "");
            var timer = Ui.Label("Timer", t, "");
            return window
                .Set("bGarage", bGarage.GetComponent<RectTransform>())
                .Set("bStart", bPlay.GetComponent<RectTransform>())
                .Set("Trying", trying)
                .Set("timerText", timer)
                .Set("icoImportant", important.gameObject);
        }

        static GarageWindow BuildGarageWindow(Transform parent, PlatformScript platform)
        {
            var go = Ui.Node("GarageWindow", parent);
            var window = go.AddComponent<GarageWindow>();
            Transform t = go.transform;

            var name = Ui.Label("CarName", t, "");
            // The car name label has a shadow child kept by CopyTextScript, the same pattern the
            // level's score label uses.
            name.gameObject.AddComponent<ContentSizeFitter>();
            var nameShadow = Ui.Label("CarNameShadow", name.transform, "");
            var copy = name.gameObject.AddComponent<CopyTextScript>();
            copy.Set("mytext", name);
            copy.CopyToText = nameShadow;

            var speed = Param(t, "Speed", "SPEED");
            // The Power parameter is shown to the player under the title NITRO.
            var power = Param(t, "Power", "NITRO");
            var mobility = Param(t, "Mobility", "MOBILITY");

            var bPrev = Ui.Button("bPrev", t, window.PrevCar, "<");
            var bNext = Ui.Button("bNext", t, window.NextCar, ">");
            var bBuy = Ui.Button("bBuy", t, window.TryBuyCar, "BUY");
            // The price display is nested in the buy button and is not passed to the window.
            Ui.Money("CarPrice", bBuy.transform, TypeGoods.Money, "0");

            var shine = Ui.Picture("Shine", t, "Shine");
            // The shine image starts fully transparent (alpha 0).
            shine.color = new Color(1, 1, 1, 0);

            return window
                .Set("paramSpeed", speed)
                .Set("paramPower", power)
                .Set("paramMobility", mobility)
                .Set("bNext", bNext.gameObject)
                .Set("bPrev", bPrev.gameObject)
                .Set("bBuy", bBuy.gameObject)
                .Set("TextName", copy)
                .Set("shineImage", shine)
                .Set("platform", platform)
                .Set("FineBuyCar", (SoundName)"BuyCar")
                .Set("FineUpgrateCar", (SoundName)"UpgradeCar");
        }

        /// <summary>
        /// For Param(t, "Speed", "SPEED") this makes ParamSpeed with SpeedTitle, SpeedBase,
        /// SpeedNow, SpeedMax, SpeedPrice and bUpgradeSpeed. The three bars start at 0 and are
        /// drawn in creation order, so the max bar lies over the current bar, which lies over the
        /// base bar.
        /// </summary>
        static ParamGarageVisual Param(Transform parent, string stat, string title)
        {
            var go = Ui.Node("Param" + stat, parent);
            var param = go.AddComponent<ParamGarageVisual>();
            Ui.Label(stat + "Title", go.transform, title);
            var baseBar = Ui.Bar(stat + "Base", go.transform, "BarBase", 0);
            var upgradeBar = Ui.Bar(stat + "Now", go.transform, "BarNow", 0);
            var maxBar = Ui.Bar(stat + "Max", go.transform, "BarMax", 0);
            var price = Ui.Money(stat + "Price", go.transform, TypeGoods.Money, "");
            // The "+" button is bound to this parameter's own PressBuyButton, so each stat
            // upgrades separately.
            var bUpgrade = Ui.Button("bUpgrade" + stat, go.transform, param.PressBuyButton, "+");
            return param
                .Set("baseFillAmount", baseBar)
                .Set("upgrateFillAmount", upgradeBar)
                .Set("maxFillAmount", maxBar)
                .Set("nextLevelPrice", price)
                .Set("bBuy", bUpgrade);
        }

        static LeftWindow BuildLeftWindow(Transform parent, MainMenuController controller)
        {
            var go = Ui.Node("LeftWindow", parent);
            Ui.Button("bBack", go.transform, controller.BackPress, "BACK");
            // The store opens with 0 passed directly, while the level's copy of this window has no
            // store action.
            var bMagazine = Ui.Button("bMagazine", go.transform, () => controller.OpenStore(0), "STORE");
            return go.AddComponent<LeftWindow>().Set("bMagazine", bMagazine.gameObject);
        }

        static StoreWindow BuildStoreWindow(Transform parent)
        {
            var go = Ui.Node("StoreWindow", parent);
            var window = go.AddComponent<StoreWindow>();
            Transform t = go.transform;

            var tabs = Ui.Node("Tabs", t);
            // The tabs are created in the order COINS, DIAMONDS, MANIKINS under Tabs, which the
            // window receives as parentTrigger.
            Tab(tabs.transform, window, "TabMoney", TypeGoods.Money, "COINS");
            Tab(tabs.transform, window, "TabDiamond", TypeGoods.Diamond, "DIAMONDS");
            Tab(tabs.transform, window, "TabManikin", TypeGoods.Manikin, "MANIKINS");

            var panelGoods = Ui.Node("PanelGoods", t);
            var goods = Ui.Node("Goods", panelGoods.transform);
            var panelRestore = Ui.Node("PanelRestore", t);

            return window
                .Set("panelBRestore", panelRestore.Rect())
                .Set("panelGoods", panelGoods.Rect())
                .Set("parentGoodsItem", goods.transform)
                .Set("parentTrigger", tabs.transform)
                .Set("prefabGoods", EngineHost.GetPrefab("GoodsItem"))
                .Set("FineBuySound", (SoundName)"BuyGoods")
                .Set("BadBuySound", (SoundName)"BadBuy");
        }

        static void Tab(Transform parent, StoreWindow window, string name, TypeGoods type, string label)
        {
            var go = Ui.Node(name, parent);
            var group = go.AddComponent<CanvasGroup>();
            var trigger = go.AddComponent<StoreTrigger>();
            trigger.Set("typeGoods", type).Set("canvasGroup", group);
            // The lambda captures this tab's own trigger, so each tab selects its own goods type.
            Ui.AddButton(go, () => window.ChooseNewTypeGoods(trigger), label);
        }

        /// <summary>
        /// The settings panel (menu settings and the level's pause window share it): music and sound
        /// buttons, each with its ButtonSoundMusic icon changed after the toggle.
        /// </summary>
        public static SettingsWindow BuildSettingsWindow(Transform parent, string name)
        {
            var go = Ui.Node(name, parent);
            var window = go.AddComponent<SettingsWindow>();
            var content = Ui.Node("SettingsContent", go.transform);
            // Only the name SettingsWindow gets the SETTINGS title; any other name, such as the
            // level's PauseWindow, gets PAUSE.
            Ui.Label("SettingsTitle", content.transform, name == "SettingsWindow" ? "SETTINGS" : "PAUSE");
            Toggle(content.transform, "bMusic", true, window.PressMusic);
            Toggle(content.transform, "bSound", false, window.PressSound);
            return window.Set("Content", content.Rect());
        }

        /// <summary>
        /// The icon is the button's own Image. For music, the sprites are MusicOn and MusicOff; for
        /// sound, they are SoundOn and SoundOff.
        /// </summary>
        static void Toggle(Transform parent, string name, bool isMusic, UnityEngine.Events.UnityAction press)
        {
            var button = Ui.Button(name, parent, press);
            var icon = button.GetComponent<Image>();
            var change = button.gameObject.AddComponent<ButtonSoundMusic>();
            string kind = isMusic ? "Music" : "Sound";
            change.Set("ico", icon)
                .Set("On", Sprite.Create(kind + "On"))
                .Set("Off", Sprite.Create(kind + "Off"))
                .Set("isMusic", isMusic);
            // Change is added after the press listener, and UnityEvent calls listeners in the
            // order they were added.
            button.onClick.AddListener(change.Change);
        }

        static ChooseLevelWindow BuildChooseLevelWindow(Transform parent)
        {
            var go = Ui.Node("ChooseLevelWindow", parent);
            var panel = Ui.Node("PanelLevels", go.transform);
            Ui.Label("ChooseTitle", panel.transform, "CHOOSE LEVEL");
            var levels = Ui.Node("Levels", panel.transform);
            return go.AddComponent<ChooseLevelWindow>()
                .Set("panelLevels", panel.Rect())
                .Set("parentForLevels", levels.transform)
                .Set("prefabLevels", EngineHost.GetPrefab("LevelButton"));
        }

        static NoMoneyPopupWindow BuildNoMoneyPopup(Transform parent)
        {
            var go = Ui.Node("NoMoneyPopupWindow", parent);
            var window = go.AddComponent<NoMoneyPopupWindow>();
            var content = Ui.Node("PopupContent", go.transform);
            Ui.Label("PopupMessage", content.transform, "NOT ENOUGH! GO TO THE STORE?");
            // The money display starts with empty text.
            var money = Ui.Money("PopupMoney", content.transform, TypeGoods.Money, "");
            Ui.Button("bYes", content.transform, window.PressYes, "YES");
            Ui.Button("bNo", content.transform, window.PressNo, "NO");
            return window
                .Set("moneyVisualType", money)
                .Set("content", content.Rect())
                .Set("OnOpenSound", (SoundName)"PopupOpen");
        }

        /// <summary>
        /// The loading window is public because the level scene builds the same loading window; its
        /// bar starts at 0.
        /// </summary>
        public static LoadingWindow BuildLoadingWindow(Transform parent)
        {
            var go = Ui.Node("LoadingWindow", parent);
            var text = Ui.Label("LoadingProgress", go.transform, "");
            var bar = Ui.Bar("LoadingBar", go.transform, "LoadingBar", 0);
            return go.AddComponent<LoadingWindow>().Set("progressText", text).Set("progressBar", bar);
        }
    }

    /// <summary>
    /// Sounder, MainMusic and TapSource: built in the menu and kept across scenes by the scripts
    /// (DontDestroyOnLoad).
    /// </summary>
    static class SoundObjects
    {
        public static void Build()
        {
            var sounder = new GameObject("Sounder").AddComponent<Sounder>();
            // Sounder gets five 2D and five 3D sources, the latter built from the pooled Sound3D
            // prefab.
            sounder.Set("Sources2DCount", 5).Set("Sources3DCount", 5)
                .Set("Prefab3DSound", EngineHost.GetPrefab("Sound3D"));

            // The menu music asks for the tracks MenuMusic1 and MenuMusic2.
            Music("MainMusic", "Menu");

            var tap = new GameObject("TapSource");
            var tapSource = tap.AddComponent<AudioSource>();
            // TapSource's AudioSource does not play by itself; it holds the Tap clip.
            tapSource.playOnAwake = false;
            tapSource.clip = Ui.Clip("Tap", 0.2f);
            tap.AddComponent<TapSource>();
        }

        /// <summary>
        /// A MainMusic with two placeholder tracks; a second one (in a level) hands its tracks to
        /// the first and restarts it.
        /// </summary>
        public static void Music(string name, string tracks)
        {
            var go = new GameObject(name);
            var source = go.AddComponent<AudioSource>();
            source.playOnAwake = false;
            // The source loops and does not start on load.
            source.loop = true;
            var music = go.AddComponent<MainMusic>();
            // The clip names join the track prefix with Music1 and Music2. The list is assigned
            // after MainMusic has already been added to the object.
            music.Musics = new[] { Ui.Clip(tracks + "Music1", 120), Ui.Clip(tracks + "Music2", 120) };
        }
    }
}
