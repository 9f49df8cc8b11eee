// Stand-in for the Unity engine: GameObject (components, activation, tags, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver,
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Transform transformRef;
        [NonSerialized] internal bool activeFlag = true;
        [NonSerialized] internal string tagName = "Untagged";
        [NonSerialized] internal readonly bool isAsset;
        [NonSerialized] internal bool dying;

        public GameObject(string name)
        {
            objectName = name;
            isAsset = EngineHost.AssetMode;
            Attach(typeof(Transform));
            EngineHost.AddRoot(this, false);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
                AddComponent(type);
        }

        public Transform transform => transformRef;

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws for a tag that is not defined
        /// in the project.
        /// </summary>
        public string tag { get => tagName; set => tagName = value; }

        /// <summary>
        /// A tag that is not defined just compares unequal here; Unity treats such a tag as an
        /// error.
        /// </summary>
        public bool CompareTag(string tag) => tagName == tag;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformRef; !(t is null); t = t.parentRef)
                    if (!t.go.activeFlag)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value)
                return;
            activeFlag = value;
            Lifecycle.Sync(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
                return transformRef;
            if (componentType == typeof(RectTransform))
            {
                if (!(transformRef is RectTransform))
                    ReplaceTransform();
                return transformRef;
            }
            // Only RequireComponent is read; a second component of a type marked
            // DisallowMultipleComponent is still added here, where Unity refuses it.
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1 })
                    if (needed != null && !needed.IsAbstract && GetComponent(needed) is null)
                        AddComponent(needed);
            }
            Component c = Attach(componentType);
            Lifecycle.SyncComponent(c);
            return c;
        }

        // Creates and attaches a component without any message.
        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is Transform t)
                transformRef = t;
            if (!isAsset)
                EngineHost.live.Add(c);
            return c;
        }

        // Adding a RectTransform replaces the plain Transform, keeping its place and values.
        internal void ReplaceTransform()
        {
            Transform old = transformRef;
            var rt = (RectTransform)Activator.CreateInstance(typeof(RectTransform), true);
            rt.go = this;
            rt.localPosition = old.localPosition;
            rt.localRotation = old.localRotation;
            rt.localScale = old.localScale;
            rt.parentRef = old.parentRef;
            rt.children.AddRange(old.children);
            foreach (Transform child in rt.children)
                child.parentRef = rt;
            if (!(old.parentRef is null))
                old.parentRef.children[old.parentRef.children.IndexOf(old)] = rt;
            components[components.IndexOf(old)] = rt;
            transformRef = rt;
            old.destroyed = true;
            if (!isAsset)
            {
                EngineHost.RemoveRef(EngineHost.live, old);
                EngineHost.live.Add(rt);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t)
                    return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components)
                if (c is T t)
                    found.Add(t);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, found, includeInactive, true);
            return found.Count > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, found, includeInactive, false);
            return found.ToArray();
        }

        // Depth-first, self first; inactive objects are skipped unless asked for.
        internal static void Collect<T>(GameObject go, List<T> into, bool includeInactive, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            foreach (Component c in go.components)
            {
                if (c is T t)
                {
                    into.Add(t);
                    if (firstOnly)
                        return;
                }
            }
            foreach (Transform child in go.transformRef.children)
            {
                Collect(child.go, into, includeInactive, firstOnly);
                if (firstOnly && into.Count > 0)
                    return;
            }
        }

        // Calls the named method on every script of this object (disabled ones too), if the object is active.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component c in components.ToArray())
                {
                    Lifecycle.Handler h = Lifecycle.Find(c.GetType(), methodName);
                    if (h == null || c.destroyed)
                        continue;
                    received = true;
                    Lifecycle.Call(c, h, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
