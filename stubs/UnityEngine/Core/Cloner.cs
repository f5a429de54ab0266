// Stand-in for Unity's object serialization as Instantiate and scene loading use it (no Unity
// here): which fields are serialized, deep copies with references into the cloned hierarchy
// remapped, and the defaults a deserialized script gets (no null strings, arrays, lists or
// [Serializable] class fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Assembly s_Stubs = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>
        /// Serialized fields: in a stand-in (this assembly) every instance field but [NonSerialized]
        /// ones; in the game's classes public or [SerializeField] fields, not [NonSerialized] nor
        /// readonly, of a type Unity serializes. The core base classes' own state is left out.
        /// </summary>
        private static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] cached))
                return cached;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(Object)
                && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour)
                && t != typeof(Transform) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    if (t.Assembly == s_Stubs || (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && Serialized(f.FieldType))
                        list.Add(f);
                }
            }
            return s_Fields[type] = list.ToArray();
        }

        private static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        private static bool Serialized(Type t)
        {
            if (t.IsArray)
                return t.GetArrayRank() == 1 && Element(t.GetElementType());
            return IsList(t) ? Element(t.GetGenericArguments()[0]) : Element(t);
        }

        private static bool Element(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || t.IsValueType && t.Assembly == s_Stubs || Custom(t);

        /// <summary>A [Serializable] class or struct of the game or the stand-ins.</summary>
        private static bool Custom(Type t) =>
            t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsArray && !typeof(Delegate).IsAssignableFrom(t)
            && !(t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal);

        private static object New(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        /// <summary>
        /// A deep copy: Objects mapped to their clones (others kept), arrays, lists and
        /// [Serializable] values copied, anything else shared.
        /// </summary>
        private static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null)
                return null;
            if (v is Object o)
                return map.TryGetValue(o, out Object clone) ? clone : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 10)
                return v;
            if (v is Array a && a.Rank == 1)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    copy.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (IsList(t))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v)
                    copy.Add(Copy(e, map, depth + 1));
                return copy;
            }
            if (!Custom(t))
                return v;
            object n = t.IsValueType ? RuntimeHelpers.GetObjectValue(v) : New(t);
            CopyFields(v, n, map, depth + 1);
            return n;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), map, depth));
        }

        /// <summary>
        /// What deserializing gives a game class: null strings, arrays, lists and [Serializable]
        /// class fields become "", empty and new instances (nested ones too).
        /// </summary>
        internal static void FillDefaults(object target, Type type, int depth)
        {
            if (depth > 7)
                return;
            foreach (FieldInfo f in Fields(type))
            {
                Type ft = f.FieldType;
                if (f.DeclaringType.Assembly == s_Stubs || typeof(Object).IsAssignableFrom(ft) || ft.IsValueType)
                    continue;
                object v = f.GetValue(target);
                if (v == null)
                {
                    v = ft == typeof(string) ? "" : ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : New(ft);
                    f.SetValue(target, v);
                }
                if (!ft.IsArray && !IsList(ft) && ft != typeof(string))
                    FillDefaults(v, ft, depth + 1);
            }
        }

        /// <summary>
        /// Instantiate: clones the original's whole object (or the asset), places the clone, then
        /// runs Awake/OnEnable if it is active in the hierarchy. Gives the clone of the original.
        /// </summary>
        internal static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>();
            if (source == null)
            {
                var asset = (Object)New(original.GetType());
                CopyFields(original, asset, map, 0);
                FillDefaults(asset, asset.GetType(), 0);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var pairs = new List<(Component from, Component to)>();
            GameObject root = CloneTree(source, map, pairs);
            foreach (var (from, to) in pairs)
            {
                CopyFields(from, to, map, 0);
                FillDefaults(to, to.GetType(), 0);
                if (from is Behaviour b)
                    ((Behaviour)to).m_Enabled = b.m_Enabled;
            }
            root.name = source.name + "(Clone)";
            Transform t = root.transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            if (place)
            {
                t.position = position;
                t.rotation = rotation;
            }
            if (root.activeInHierarchy)
                Engine.HierarchyChanged(root, true);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name) { tag = source.tag, m_ActiveSelf = source.m_ActiveSelf };
            Transform from = source.transform;
            if (from.GetType() != typeof(Transform))
                go.transform.SwapFor((Transform)New(from.GetType()));
            Transform to = go.transform;
            to.m_LocalPosition = from.m_LocalPosition;
            to.m_LocalRotation = from.m_LocalRotation;
            to.m_LocalScale = from.m_LocalScale;
            map[source] = go;
            map[from] = to;
            pairs.Add((from, to));
            foreach (Component c in source.m_Components)
            {
                if (c is Transform)
                    continue;
                var clone = (Component)New(c.GetType());
                go.Attach(clone);
                map[c] = clone;
                pairs.Add((c, clone));
            }
            foreach (Transform child in from.m_Children)
            {
                Transform t = CloneTree(child.gameObject, map, pairs).transform;
                t.m_Parent = to;
                to.m_Children.Add(t);
            }
            return go;
        }
    }
}
