// Stand-in for the Unity engine: Instantiate's copy, done as Unity's serializer does it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> plainCache = new Dictionary<Type, bool>();

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (original is null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.go;
            // Unity can also instantiate other objects, such as ScriptableObjects; this stub
            // throws for anything but a GameObject or a component.
            if (src is null)
                throw new ArgumentException("Only a GameObject or a component can be instantiated, not a " + original.GetType().Name);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

            GameObject dst;
            EngineHost.hold++;
            try
            {
                var pairs = new List<(Component, Component)>();
                dst = CopyTree(src, null, map, pairs);
                foreach ((Component from, Component to) in pairs)
                    CopyFields(from, to, map);
                Transform t = dst.transformRef;
                if (parent != null)
                    t.Link(parent);
                else
                {
                    t.localPosition = src.transformRef.position;
                    t.localRotation = src.transformRef.rotation;
                }
            }
            finally
            {
                EngineHost.hold--;
            }
            Lifecycle.Sync(dst);
            return (Object)map[original];
        }

        // New GameObjects with the same names, tags and active flags; each component created fresh.
        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            // Names are copied unchanged; Unity appends "(Clone)" to the name of the copied root.
            var go = new GameObject(src.objectName) { tagName = src.tagName, activeFlag = src.activeFlag };
            if (src.transformRef is RectTransform)
                go.ReplaceTransform();
            map[src] = go;
            foreach (Component c in src.components)
            {
                Component copy = c is Transform ? go.transformRef : go.Attach(c.GetType());
                map[c] = copy;
                pairs.Add((c, copy));
            }
            if (parent != null)
                go.transformRef.Link(parent);
            foreach (Transform child in src.transformRef.children)
                CopyTree(child.go, go.transformRef, map, pairs);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), map));
        }

        // Engine classes: every instance field but [NonSerialized] ones. Game classes: the fields
        // Unity serializes (public or [SerializeField], not readonly, of a serializable type).
        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
                return cached;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    if (t.Assembly == engine || IsSerializedField(f))
                        list.Add(f);
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        internal static bool IsSerializedField(FieldInfo f) =>
            (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsLiteral && IsSerializable(f.FieldType, true);

        static bool IsSerializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer)
                return false;
            if (t.IsArray)
                return allowCollection && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
            if (IsList(t))
                return allowCollection && IsSerializable(t.GetGenericArguments()[0], false);
            if (t.Assembly == engine)
                return t.IsValueType || HasSerializable(t);
            return !IsSystem(t) && HasSerializable(t);
        }

        static bool HasSerializable(Type t) => t.IsDefined(typeof(SerializableAttribute), false);

        static bool IsSystem(Type t) => t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System."));

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        // A struct of primitives only can be shared as it is.
        static bool IsPlain(Type t)
        {
            if (t.IsPrimitive || t.IsEnum)
                return true;
            if (!t.IsValueType)
                return false;
            if (plainCache.TryGetValue(t, out bool plain))
                return plain;
            plainCache[t] = false;
            plain = true;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                plain &= IsPlain(f.FieldType);
            return plainCache[t] = plain;
        }

        // Serializable classes, arrays and lists are copied deep; references to objects of the
        // copied hierarchy point at their copies; everything else stays as it is.
        static object Copy(object v, Dictionary<object, object> map)
        {
            // A null stays null here, whereas Unity's serializer turns a null field of a
            // serializable class into a new instance when it copies.
            if (v is null || v is string)
                return v;
            if (v is Object o)
                return map.TryGetValue(o, out object copyOfObject) ? copyOfObject : o;
            if (v is Delegate d)
                return Rebind(d, map);
            Type t = v.GetType();
            if (IsPlain(t))
                return v;
            if (t.IsValueType)
            {
                foreach (FieldInfo f in Fields(t))
                    f.SetValue(v, Copy(f.GetValue(v), map));
                return v;
            }
            // Through this map, fields that share one object, array or list also share one copy;
            // Unity's serializer stores such values inline, so each field gets its own copy.
            if (map.TryGetValue(v, out object done))
                return done;
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                var a = (Array)v;
                if (IsPlain(t.GetElementType()))
                    return map[v] = a.Clone();
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = n;
                for (int i = 0; i < a.Length; i++)
                    n.SetValue(Copy(a.GetValue(i), map), i);
                return n;
            }
            if (IsList(t))
            {
                var list = (IList)v;
                var n = (IList)Activator.CreateInstance(t, list.Count);
                map[v] = n;
                foreach (object e in list)
                    n.Add(Copy(e, map));
                return n;
            }
            if (!t.IsAbstract && (t.Assembly == engine || !IsSystem(t) && HasSerializable(t)))
            {
                object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true)
                    : RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                CopyFields(v, n, map);
                return n;
            }
            return v;
        }

        // A delegate bound to an object of the copied hierarchy is bound to its copy.
        static Delegate Rebind(Delegate d, Dictionary<object, object> map)
        {
            Delegate[] calls = d.GetInvocationList();
            if (calls.Length > 1)
            {
                Delegate all = null;
                foreach (Delegate call in calls)
                    all = Delegate.Combine(all, Rebind(call, map));
                return all;
            }
            if (d.Target is Object target && map.TryGetValue(target, out object copy))
                return Delegate.CreateDelegate(d.GetType(), copy, d.Method);
            return d;
        }
    }
}
