// Stand-in for the Unity engine: the host side — scenes, prefabs, the frame loop and input, driven by the example and tests.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameStep = 1f / 60f;

        enum Mode { Normal, Deferred, Asset }

        sealed class PendingInvoke
        {
            public MonoBehaviour Target;
            public string Method;
            public double Due;
        }

        static Mode mode = Mode.Normal;
        internal static int hold; // > 0 while Instantiate builds its copy: messages wait
        internal static bool Live => mode == Mode.Normal && hold == 0;
        internal static bool AssetMode => mode == Mode.Asset;

        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly List<GameObject> sceneRoots = new List<GameObject>();
        static readonly List<GameObject> keptRoots = new List<GameObject>();
        internal static readonly List<Component> live = new List<Component>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static int activeScene = -1;
        static (int index, AsyncOperation op)? pendingLoad;
        static double scaledTime, unscaledTime, fixedAccumulator;

        public static void RegisterScene(int buildIndex, Action build) => scenes[buildIndex] = build;

        // Runs build in asset mode: what it creates is a prefab asset, outside every scene, never messaged.
        public static void RegisterPrefab(string name, Func<GameObject> build) => In(Mode.Asset, () => prefabs[name] = build());

        static void In(Mode m, Action run)
        {
            Mode before = mode;
            mode = m;
            try
            {
                run();
            }
            finally
            {
                mode = before;
            }
        }

        public static GameObject GetPrefab(string name) => name != null && prefabs.TryGetValue(name, out GameObject go) ? go : null;

        public static void LoadScene(int buildIndex)
        {
            if (!scenes.ContainsKey(buildIndex))
                throw new ArgumentException("No scene registered under build index " + buildIndex);
            // The load happens before this returns; Unity's SceneManager.LoadScene finishes a load
            // only in the following frame.
            DoLoad(buildIndex);
        }

        internal static void QueueLoad(int buildIndex, AsyncOperation op)
        {
            if (!scenes.ContainsKey(buildIndex))
            {
                Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded: it is not registered");
                return;
            }
            pendingLoad = (buildIndex, op);
        }

        // Destroys the scene's objects (not the kept ones), builds the new scene with messages
        // deferred, then wakes it: Awake and OnEnable per object, parents before children.
        static void DoLoad(int buildIndex)
        {
            foreach (GameObject root in sceneRoots.ToArray())
                Lifecycle.DestroyNow(root);
            activeScene = buildIndex;
            In(Mode.Deferred, scenes[buildIndex]);
            foreach (GameObject root in sceneRoots.ToArray())
                Lifecycle.Sync(root);
            foreach (GameObject root in keptRoots.ToArray())
                Lifecycle.Sync(root);
        }

        public static void RunFrame()
        {
            Input.keysDown.Clear();
            Input.keysDown.UnionWith(pressed);
            pressed.Clear();

            float dt = FrameStep * Time.timeScale;
            unscaledTime += FrameStep;
            scaledTime += dt;
            Time.frameCount++;
            Time.unscaledDeltaTime = FrameStep;
            Time.deltaTime = dt;
            // Unity smooths this over recent frames; here it simply equals deltaTime.
            Time.smoothDeltaTime = dt;
            Time.time = (float)scaledTime;
            Time.unscaledTime = (float)unscaledTime;

            if (pendingLoad.HasValue)
            {
                var (index, op) = pendingLoad.Value;
                pendingLoad = null;
                DoLoad(index);
                op.progress = 1f;
                op.isDone = true;
            }

            foreach (Component c in live.ToArray())
            {
                if (!c.started && c.enabledSent && !c.destroyed && !c.pendingDestroy && !c.go.pendingDestroy)
                {
                    c.started = true;
                    Lifecycle.Send(c, Msg.Start);
                }
            }

            fixedAccumulator += dt;
            while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                float step = Time.fixedDeltaTime;
                fixedAccumulator -= step;
                Time.deltaTime = step;
                try
                {
                    Physics.Simulate(step);
                }
                catch (Exception e)
                {
                    Lifecycle.Log("Physics.Simulate", null, e);
                }
                Each(Msg.FixedUpdate);
            }
            Time.deltaTime = dt;

            Each(Msg.Update);
            RunInvokes();
            Each(Msg.LateUpdate);

            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch)
                    Lifecycle.DestroyNow(o);
            }
            Input.keysDown.Clear();
        }

        // Frames until that much unscaled time has passed.
        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameStep - 1e-4);
            for (int i = 0; i < frames; i++)
                RunFrame();
        }

        static void Each(Msg msg)
        {
            foreach (Component c in live.ToArray())
            {
                if (!c.started || !c.enabledSent || c.destroyed)
                    continue;
                Lifecycle.Handler h = Lifecycle.Get(c, msg);
                if (h != null)
                    Lifecycle.Call(c, h, msg.ToString(), null);
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay) =>
            invokes.Add(new PendingInvoke { Target = target, Method = method, Due = scaledTime + delay });

        static void RunInvokes()
        {
            List<PendingInvoke> due = invokes.Where(i => i.Due <= scaledTime + 1e-9).OrderBy(i => i.Due).ToList();
            foreach (PendingInvoke i in due)
            {
                invokes.Remove(i);
                if (i.Target.destroyed)
                    continue;
                Lifecycle.Handler h = Lifecycle.Find(i.Target.GetType(), i.Method);
                if (h == null)
                    Debug.LogError("Trying to Invoke method: " + i.Target.GetType().Name + "." + i.Method + " couldn't be called.");
                else
                    Lifecycle.Call(i.Target, h, i.Method, null);
            }
        }

        public static void SetAxis(string name, float value) => Input.axes[name] = value;

        public static void SetAcceleration(Vector3 a) => Input.acceleration = a;

        public static void SetTouches(params Touch[] touches) => Input.touchList = (Touch[])(touches ?? new Touch[0]).Clone();

        public static void PressKey(KeyCode key) => pressed.Add(key);

        public static void PointerDown(GameObject go, int pointerId) =>
            Pointer<IPointerDownHandler>(go, pointerId, "OnPointerDown", (h, e) => h.OnPointerDown(e));

        public static void PointerUp(GameObject go, int pointerId) =>
            Pointer<IPointerUpHandler>(go, pointerId, "OnPointerUp", (h, e) => h.OnPointerUp(e));

        /// <summary>
        /// The click is sent directly; Unity raises OnPointerClick only after a press and release
        /// over the same object.
        /// </summary>
        public static void Click(GameObject go) =>
            Pointer<IPointerClickHandler>(go, -1, "OnPointerClick", (h, e) => h.OnPointerClick(e));

        // As Unity's event system: only to active objects, and to enabled behaviours.
        static void Pointer<T>(GameObject go, int pointerId, string label, Action<T, PointerEventData> send) where T : class
        {
            if (go == null || !go.activeInHierarchy)
                return;
            // Only the given object's components receive the event; Unity's input module also
            // passes it up to the nearest parent with a handler when this object has none.
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is T handler) || c.destroyed || !c.isOn)
                    continue;
                try
                {
                    send(handler, new PointerEventData(null) { pointerId = pointerId });
                }
                catch (Exception e)
                {
                    Lifecycle.Log(label, c, e);
                }
            }
        }

        public static void SetFocus(bool focus) => Broadcast(Msg.OnApplicationFocus, focus);

        public static void Quit() => Broadcast(Msg.OnApplicationQuit, null);

        public static void DrawGizmos() => Broadcast(Msg.OnDrawGizmos, null);

        // To every live script of an active object (gizmos: enabled ones only).
        static void Broadcast(Msg msg, object arg)
        {
            foreach (Component c in live.ToArray())
                if (c.awoken && !c.destroyed && c.go.activeInHierarchy && (c.isOn || msg != Msg.OnDrawGizmos))
                    Lifecycle.Send(c, msg, arg);
        }

        // The first object of that name active in hierarchy, in the scene or the kept set.
        public static GameObject Find(string name)
        {
            var all = new List<Transform>();
            foreach (GameObject root in Roots())
                GameObject.Collect(root, all, false, false);
            // Whole names only; Unity's GameObject.Find also accepts a path separated by '/'.
            return all.Find(t => t.go.objectName == name)?.go;
        }

        public static List<GameObject> Roots() => sceneRoots.Concat(keptRoots).ToList();

        internal static void AddRoot(GameObject go, bool kept)
        {
            if (!go.isAsset)
                (kept ? keptRoots : sceneRoots).Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            RemoveRef(sceneRoots, go);
            RemoveRef(keptRoots, go);
        }

        internal static bool IsKept(GameObject root) => keptRoots.Any(r => ReferenceEquals(r, root));

        internal static void KeepOnLoad(GameObject root)
        {
            if (root.isAsset || IsKept(root))
                return;
            RemoveRef(sceneRoots, root);
            keptRoots.Add(root);
        }

        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int at = list.FindIndex(x => ReferenceEquals(x, item));
            if (at >= 0)
                list.RemoveAt(at);
        }
    }
}
