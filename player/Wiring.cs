/*
 * Reflection helpers for building scenes in code. Field, Set and Get reach fields of any access by
 * walking base types, and Set follows dotted paths into nested values. Fill gives the game's
 * components what Unity's serializer would: empty strings, arrays and lists instead of null,
 * filled [Serializable] members, and children or blank assets for missing references of the types
 * Plain picks. Apply and Value copy a JSON object onto an object field by field. Unity object
 * references are left to a resolver from the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player
{
    /// <summary>
    /// Reflection helpers of the scene builder: what Unity's serializer gives a scene object
    /// (empty strings, arrays and lists, nested [Serializable] objects), plain child objects for
    /// the references a scene would fill, and Game.json content set on objects by field name.
    /// </summary>
    public static class Wiring
    {
        /// <summary>
        /// DeclaredOnly, so a base class's private field is reached only by walking BaseType, as
        /// Field and Serialized do.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
        /// <summary>
        /// Game types are told apart by this assembly. Class resolves names in it, and Fill and
        /// FillObject touch only its components and [Serializable] types.
        /// </summary>
        public static readonly Assembly GameAssembly = typeof(GameManager).Assembly;

        /// <summary>
        /// Objects made for these fields start inactive: the code shows them (Create, SetActive).
        /// </summary>
        static readonly HashSet<string> Hidden = new HashSet<string> {
            "popNewBall", "newBallNotice", "pauseUi", "challengePop", "unlockCondition", "meteorJarGameHelp",
            "nodeChallengeEnd", "testModeWindow", "challengesRealButton", "help", "selectedTickObject", "mysteriousSkin" };

        public static Type Class(string name)
        {
            // Assembly.GetType needs the full name, namespace included. An unknown name throws
            // rather than returning null.
            return GameAssembly.GetType(name) ?? throw new ArgumentException("no class " + name);
        }

        public static GameObject Child(Component parent, string name, bool inactive = false)
        {
            // Under a RectTransform parent the child gets a RectTransform too, which the builders'
            // casts rely on.
            GameObject go = parent.transform is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            // With worldPositionStays false, the child keeps local position zero under its parent.
            go.transform.SetParent(parent.transform, false);
            go.SetActive(!inactive);
            return go;
        }

        public static FieldInfo Field(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                // The most derived declaration wins when a base class has a field of the same
                // name. Returns null when no type in the chain has the field.
                FieldInfo f = t.GetField(name, Any);
                if (f != null)
                    return f;
            }
            return null;
        }

        /// <summary>
        /// Sets a field by a dotted path, e.g. "references.walls".
        /// </summary>
        public static void Set(object o, string path, object value)
        {
            // For "references.walls", walls is set on the value of references. Longer paths
            // recurse the same way.
            int dot = path.IndexOf('.');
            FieldInfo f = Field(o.GetType(), dot < 0 ? path : path.Substring(0, dot));
            if (dot < 0)
                f.SetValue(o, value);
            else
            {
                object inner = f.GetValue(o);
                Set(inner, path.Substring(dot + 1), value);
                // Written back because the inner value may be a struct: GetValue returns a boxed
                // copy, and the change would otherwise be lost.
                f.SetValue(o, inner);
            }
        }

        public static object Get(object o, string name)
        {
            // Returns null for a null object or a missing field.
            return o == null ? null : Field(o.GetType(), name)?.GetValue(o);
        }

        static IEnumerable<FieldInfo> Serialized(Type t)
        {
            // Yields the fields that pass Unity's serialization tests: public or [SerializeField],
            // not [NonSerialized], and not readonly. The walk stops at MonoBehaviour, so Unity's
            // own base fields are left alone.
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Any))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly)
                        yield return f;
        }

        static bool Plain(Type t)
        {
            // These types get a placeholder when null: the listed engine types, plus anything in
            // the UnityEngine.UI or Telretor.Entities namespaces.
            return t == typeof(GameObject) || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(CanvasGroup)
                || t == typeof(AudioSource) || t == typeof(SpriteRenderer) || t == typeof(SkinnedMeshRenderer) || t == typeof(ParticleSystem)
                || t == typeof(Animator) || t == typeof(Sprite) || t == typeof(Material) || t == typeof(AudioClip)
                || t.Namespace == "UnityEngine.UI" || t.Namespace == "Telretor.Entities";
        }

        /// <summary>
        /// Fills every game component under root the way a scene would hold it; null references of
        /// plain types get a child object named after the field (art gets a blank placeholder).
        /// </summary>
        public static void Fill(GameObject root)
        {
            // Each MonoBehaviour is filled once. The passes repeat because filling can add
            // children with new game components, and they stop after a pass finds none. Inactive
            // objects are included.
            HashSet<MonoBehaviour> seen = new HashSet<MonoBehaviour>();
            for (bool more = true; more; )
            {
                more = false;
                foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
                    if (mb.GetType().Assembly == GameAssembly && seen.Add(mb))
                    {
                        FillObject(mb, mb.gameObject);
                        more = true;
                    }
            }
        }

        static object FillObject(object o, GameObject owner)
        {
            foreach (FieldInfo f in Serialized(o.GetType()))
            {
                Type t = f.FieldType;
                object v = f.GetValue(o);
                // Only null values are replaced, so anything set before Fill is kept.
                if (t == typeof(string) && v == null)
                    f.SetValue(o, "");
                else if (t.IsArray && v == null)
                    f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && v == null)
                    f.SetValue(o, Activator.CreateInstance(t));
                else if (typeof(Object).IsAssignableFrom(t) && (v as Object) == null && Plain(t))
                    f.SetValue(o, Make(t, f.Name, owner));
                else if (t.Assembly == GameAssembly && !t.IsEnum && t.IsDefined(typeof(SerializableAttribute)))
                    f.SetValue(o, FillObject(v ?? Activator.CreateInstance(t), owner));
            }
            return o;
        }

        /// <summary>
        /// Blank art (Sprite, Material, AudioClip...) named as given.
        /// </summary>
        public static Object Art(Type t, string name)
        {
            // The true argument lets a non-public parameterless constructor be used.
            Object art = (Object)Activator.CreateInstance(t, true);
            art.name = name;
            return art;
        }

        static Object Make(Type t, string name, GameObject owner)
        {
            // An asset type gets a blank named after the field. A component or GameObject gets a
            // child of the owner named after the field, inactive when that name is in Hidden.
            if (!typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject))
                return Art(t, name);
            GameObject go = Child(owner.transform, name, Hidden.Contains(name));
            // Returns the GameObject itself, its transform for Transform or RectTransform fields,
            // or otherwise a new component of the field's type on the child.
            return t == typeof(GameObject) ? go : t == typeof(Transform) || t == typeof(RectTransform) ? go.transform : (Object)go.AddComponent(t);
        }

        /// <summary>
        /// Sets the fields named in a JSON object ("class" names the type and is skipped).
        /// resolve turns a reference to a UnityEngine.Object (a name or an object) into one.
        /// </summary>
        public static object Apply(object o, JsonElement json, Func<Type, JsonElement, object> resolve)
        {
            foreach (JsonProperty p in json.EnumerateObject())
            {
                if (p.Name == "class")
                    continue;
                // An unknown field name throws, naming both the type and the field.
                FieldInfo f = Field(o.GetType(), p.Name) ?? throw new ArgumentException(o.GetType().Name + " has no field " + p.Name);
                // The current value is passed on, so a nested object is updated rather than
                // replaced.
                f.SetValue(o, Value(f.FieldType, p.Value, f.GetValue(o), resolve));
            }
            return o;
        }

        static object Value(Type t, JsonElement e, object current, Func<Type, JsonElement, object> resolve)
        {
            if (e.ValueKind == JsonValueKind.Null)
                return null;
            if (t == typeof(string))
                return e.GetString();
            if (t == typeof(bool))
                return e.GetBoolean();
            if (t == typeof(int))
                return e.GetInt32();
            if (t == typeof(float))
                return e.GetSingle();
            // Enum names are case-sensitive here, unlike in ToolScenes.Parse.
            if (t.IsEnum)
                return Enum.Parse(t, e.GetString());
            if (t == typeof(Color))
            {
                Color c;
                // Reads HTML color strings such as "#FF8000" or color names.
                ColorUtility.TryParseHtmlString(e.GetString(), out c);
                return c;
            }
            // A Vector2 is written as a two-number array, [x, y].
            if (t == typeof(Vector2))
                return new Vector2(e[0].GetSingle(), e[1].GetSingle());
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type item = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                // Arrays are sized from the JSON up front and filled by index, while lists grow by
                // Add. Items get no current value, so each nested item is a new instance.
                IList list = t.IsArray ? Array.CreateInstance(item, e.GetArrayLength()) : (IList)Activator.CreateInstance(t);
                int i = 0;
                foreach (JsonElement x in e.EnumerateArray())
                {
                    object v = Value(item, x, null, resolve);
                    if (t.IsArray)
                        list[i++] = v;
                    else
                        list.Add(v);
                }
                return list;
            }
            if (typeof(Object).IsAssignableFrom(t))
                return resolve(t, e);
            // Any other type is a nested JSON object, applied to the current value or to a new
            // instance.
            return Apply(current ?? Activator.CreateInstance(t), e, resolve);
        }
    }
}
