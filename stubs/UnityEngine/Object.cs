// Stand-in for the Unity engine: Object, the base of every engine object (name, identity, Instantiate, Destroy, finding).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;

        [NonSerialized] internal string objectName = "";
        /// <summary>
        /// Ids count up from one here for every object; Unity gives objects made at runtime
        /// negative ids.
        /// </summary>
        [NonSerialized] internal readonly int instanceId = ++nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal bool pendingDestroy;

        // A component's name is its GameObject's.
        public string name
        {
            // Reading the name of a destroyed object still works here, where Unity throws.
            get { return this is Component c && !(c.go is null) ? c.go.objectName : objectName; }
            set
            {
                if (this is Component c && !(c.go is null))
                    c.go.objectName = value;
                else
                    objectName = value;
            }
        }

        public int GetInstanceID() => instanceId;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        // A destroyed object equals null, as in Unity.
        internal static bool IsDead(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool deadA = IsDead(a), deadB = IsDead(b);
            return deadA || deadB ? deadA && deadB : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsDead(this);

        public override int GetHashCode() => instanceId;

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent);

        // Marked now, removed at the end of the frame.
        public static void Destroy(Object obj) => Lifecycle.MarkDestroy(obj);

        public static void DestroyImmediate(Object obj) => Lifecycle.DestroyNow(obj);

        /// <summary>
        /// Any object is accepted and its root kept; Unity only applies this to root GameObjects or
        /// their components, and warns otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.go;
            if (!(go is null))
                EngineHost.KeepOnLoad(go.transformRef.root.go);
        }

        public static T FindObjectOfType<T>()
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        // Live objects active in hierarchy, of the loaded scene and the DontDestroyOnLoad set.
        public static T[] FindObjectsOfType<T>()
        {
            var found = new List<T>();
            foreach (Component c in EngineHost.live)
            {
                if (c.destroyed || !c.go.activeInHierarchy)
                    continue;
                if (c is T t)
                    found.Add(t);
                else if (c is Transform && c.go is T g)
                    found.Add(g);
            }
            return found.ToArray();
        }
    }
}
