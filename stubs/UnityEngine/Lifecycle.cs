// Stand-in for the Unity engine: the life-cycle messages (found by name, private or public) and destruction.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine
{
    internal enum Msg
    {
        Awake, OnEnable, OnDisable, Start, FixedUpdate, Update, LateUpdate, OnDestroy,
        OnApplicationFocus, OnApplicationQuit, OnDrawGizmos, Count,
    }

    internal static class Lifecycle
    {
        // A found method, compiled to a delegate (reflection calls are too slow for every frame).
        internal sealed class Handler
        {
            public readonly Action<Component, object> Run;

            public Handler(MethodInfo m)
            {
                ParameterExpression target = Expression.Parameter(typeof(Component));
                ParameterExpression arg = Expression.Parameter(typeof(object));
                ParameterInfo[] ps = m.GetParameters();
                Expression[] args = ps.Length == 0 ? new Expression[0] : new Expression[] { Expression.Convert(arg, ps[0].ParameterType) };
                Expression call = Expression.Call(Expression.Convert(target, m.DeclaringType), m, args);
                // A method that returns a value is run and its result dropped, so an IEnumerator
                // Start or other iterator message only creates its iterator and none of its body
                // runs; Unity starts such a Start as a coroutine.
                Run = Expression.Lambda<Action<Component, object>>(call, target, arg).Compile();
            }
        }

        static readonly Dictionary<(Type, string), Handler> byName = new Dictionary<(Type, string), Handler>();
        static readonly Dictionary<Type, Handler[]> table = new Dictionary<Type, Handler[]>();

        // The first method of that name with at most one parameter, searched up the class chain.
        internal static Handler Find(Type type, string name)
        {
            if (byName.TryGetValue((type, name), out Handler h))
                return h;
            for (Type t = type; t != null && t != typeof(Object) && h == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                    {
                        h = new Handler(m);
                        break;
                    }
                }
            }
            return byName[(type, name)] = h;
        }

        internal static Handler Get(Component c, Msg msg)
        {
            Type type = c.GetType();
            if (!table.TryGetValue(type, out Handler[] all))
            {
                all = new Handler[(int)Msg.Count];
                for (int i = 0; i < all.Length; i++)
                    all[i] = Find(type, ((Msg)i).ToString());
                table[type] = all;
            }
            return all[(int)msg];
        }

        internal static void Send(Component c, Msg msg, object arg = null)
        {
            Handler h = Get(c, msg);
            if (h != null)
                Call(c, h, msg.ToString(), arg);
        }

        // Exceptions are logged and the loop goes on, as in Unity.
        internal static void Call(Component c, Handler h, string label, object arg)
        {
            try
            {
                h.Run(c, arg);
            }
            catch (Exception e)
            {
                Log(label, c, e);
            }
        }

        /// <summary>
        /// Keeps at most three stack lines, stopping at the first frame of this class or a compiled
        /// lambda; Unity logs the exception with its whole stack.
        /// </summary>
        internal static void Log(string label, Object where, Exception e)
        {
            var lines = new List<string>();
            foreach (string line in (e.StackTrace ?? "").Split('\n'))
            {
                if (line.Contains("UnityEngine.Lifecycle.") || line.Contains("lambda_method") || lines.Count == 3)
                    break;
                lines.Add(line.TrimEnd());
            }
            string stack = string.Join("\n", lines);
            Debug.LogError(e.GetType().Name + " in " + label + " of " + (where is null ? "?" : where.GetType().Name + " on '" + where.name + "'")
                + ": " + e.Message + (stack.Length > 0 ? "\n" + stack : ""));
        }

        // Brings the messages of go's subtree in line with its state: Awake when first active in
        // hierarchy, then OnEnable/OnDisable as the enabled state changes.
        internal static void Sync(GameObject go)
        {
            if (!EngineHost.Live || go.isAsset || go.destroyed)
                return;
            foreach (Component c in go.components.ToArray())
                SyncComponent(c);
            foreach (Transform child in go.transformRef.children.ToArray())
                Sync(child.go);
        }

        internal static void SyncComponent(Component c)
        {
            if (!EngineHost.Live || c.destroyed || c.go.isAsset || c.go.destroyed)
                return;
            if (!c.awoken && c.go.activeInHierarchy)
            {
                c.awoken = true;
                Send(c, Msg.Awake);
            }
            bool want = c.awoken && !c.destroyed && c.isOn && c.go.activeInHierarchy;
            if (want && !c.enabledSent)
            {
                c.enabledSent = true;
                Send(c, Msg.OnEnable);
            }
            else if (!want && c.enabledSent)
            {
                c.enabledSent = false;
                Send(c, Msg.OnDisable);
            }
        }

        internal static void MarkDestroy(Object o)
        {
            if (o is null || o.destroyed || o.pendingDestroy)
                return;
            o.pendingDestroy = true;
            EngineHost.pendingDestroy.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed)
                return;
            if (o is GameObject go)
                DestroyTree(go);
            else if (o is Transform)
                Debug.LogError("Destroying the Transform of '" + o.name + "' is not allowed; destroy the GameObject instead");
            else if (o is Component c)
                DestroyComponent(c);
            else
                o.destroyed = true;
        }

        // OnDisable then OnDestroy (only for what was awoken) over the subtree, then it is gone.
        static void DestroyTree(GameObject go)
        {
            if (go.dying)
                return;
            var all = new List<GameObject>();
            Gather(go, all);
            foreach (GameObject g in all)
                g.dying = g.pendingDestroy = true;
            foreach (GameObject g in all)
                foreach (Component c in g.components.ToArray())
                    if (c.enabledSent)
                    {
                        c.enabledSent = false;
                        Send(c, Msg.OnDisable);
                    }
            foreach (GameObject g in all)
                foreach (Component c in g.components.ToArray())
                    if (c.awoken && !c.destroyed)
                        Send(c, Msg.OnDestroy);
            Transform t = go.transformRef;
            if (t.parentRef is null)
                EngineHost.RemoveRoot(go);
            else
                EngineHost.RemoveRef(t.parentRef.children, t);
            t.parentRef = null;
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                    EngineHost.RemoveRef(EngineHost.live, c);
                }
            }
        }

        static void Gather(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transformRef.children)
                Gather(child.go, into);
        }

        static void DestroyComponent(Component c)
        {
            if (c.enabledSent)
            {
                c.enabledSent = false;
                Send(c, Msg.OnDisable);
            }
            if (c.awoken)
                Send(c, Msg.OnDestroy);
            c.destroyed = true;
            EngineHost.RemoveRef(c.go.components, c);
            EngineHost.RemoveRef(EngineHost.live, c);
        }
    }
}
