/*
 * Registers the "TestGrid" and "Components" scene builders with Scene.Builders when the module
 * loads, and holds the show and call commands, which write to Commands.Out. Each builder makes its
 * objects through Root, Child and Add and gathers its roots in a list. It wires references between
 * components, then sets those roots active. Prefab templates go under a separate "Prefabs" root
 * that is kept out of that list. Show prints objects through Fields and Format, which call each
 * other with a depth that bounds the recursion. Call runs a static method, and Parse turns text
 * arguments into typed values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using static Player.Scene;
using static Player.Wiring;
using Object = UnityEngine.Object;

namespace Player
{
    /// <summary>
    /// The tool scenes: "TestGrid" (the grid test scene TestGrid's comment tells of) and
    /// "Components" (one example of each component made for scenes); and the commands
    /// show [OBJECT] (an object's transform and fields) and call CLASS METHOD [ARGS] (a static
    /// method, as a calling script calls it).
    /// </summary>
    public static class ToolScenes
    {
        /// <summary>
        /// Neither Instance nor Static is set here, because Fields adds them per type. DeclaredOnly
        /// makes each step of the base-type walk return only that type's own fields, so no field is
        /// printed twice.
        /// </summary>
        const BindingFlags Declared = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        /// <summary>
        /// Invariant culture, so floats print and parse with a dot whatever the device's locale.
        /// </summary>
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>
        /// Runs when the module is first used, so both builders are in Scene.Builders before a
        /// scene name is looked up. A builder already registered under either name is replaced.
        /// </summary>
        [ModuleInitializer]
        internal static void Register()
        {
            Scene.Builders["TestGrid"] = BuildTestGrid;
            Scene.Builders["Components"] = BuildComponents;
        }

        /// <summary>
        /// Makes a child named name, placed at (x, y, 0) in the parent's space, and adds T to it.
        /// Child gives the child a RectTransform when the parent has one.
        /// </summary>
        static T Add<T>(Component parent, string name, float x = 0, float y = 0) where T : Component
        {
            GameObject go = Child(parent, name);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// The grid and its cell prefab (GridCell, TestCell, SpriteRenderer) under an inactive root.
        /// </summary>
        static void BuildTestGrid()
        {
            List<GameObject> roots = new List<GameObject>();
            // The prefab root gets a throwaway list, so it is not among the roots set active at
            // the end, and the cell under it stays a template.
            Transform pre = Root(new List<GameObject>(), "Prefabs").transform;
            GameObject cell = Child(pre, "Cell");
            cell.AddComponent<GridCell>();
            cell.AddComponent<TestCell>().spriteRenderer = cell.AddComponent<SpriteRenderer>();
            // The grid's prefab is the GridCell on the template cell. That cell's TestCell already
            // points at the SpriteRenderer on the same object.
            Root(roots, "TestGrid", typeof(TestGrid)).GetComponent<TestGrid>().prefab = cell.GetComponent<GridCell>();
            // Roots are activated only after every reference above is set.
            roots.ForEach(r => r.SetActive(true));
        }

        /// <summary>
        /// Replaces the system's particles with one particle per position, with only the position
        /// set. The count passed is at.Length, so every given particle is used.
        /// </summary>
        static void Particles(ParticleSystem ps, params Vector3[] at)
        {
            ps.SetParticles(at.Select(p => new ParticleSystem.Particle { position = p }).ToArray(), at.Length);
        }

        /// <summary>
        /// A camera with post-processing and a BloomWrapper, a canvas scaled by a CameraCanvasScaler
        /// with the UI components, and world objects: a spinner with an upright child, a
        /// pointer follower, particle systems steered to a target, a burst, a wheel, a pool.
        /// </summary>
        static void BuildComponents()
        {
            List<GameObject> roots = new List<GameObject>();
            Root(roots, "EventSystem", typeof(EventSystem));
            Camera cam = Root(roots, "Camera", typeof(Camera), typeof(PostProcessingBehaviour), typeof(BloomWrapper)).GetComponent<Camera>();
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 0, -10);
            // One profile instance is shared: the chained assignment gives the same object to both
            // PostProcessingBehaviour and BloomWrapper.
            cam.GetComponent<PostProcessingBehaviour>().profile = cam.GetComponent<BloomWrapper>().postProcessingProfile = ScriptableObject.CreateInstance<PostProcessingProfile>();

            Canvas canvas = Root(roots, "Canvas", typeof(Canvas)).GetComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = cam;
            CameraCanvasScaler scaler = canvas.gameObject.AddComponent<CameraCanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(1080, 1920);
            // With CanvasScaler's meaning, a match of 1 weighs only the height of the 1080x1920
            // reference resolution.
            scaler.matchWidthOrHeight = 1;

            CustomButton button = Add<CustomButton>(canvas, "Button");
            // The Button sits on the CustomButton's own object. Its face is an Image child raised
            // 16 units, and the images array holds just that face.
            button.references.button = button.gameObject.AddComponent<Button>();
            button.references.buttonTransform = (RectTransform)Add<Image>(button, "Face", 0, 16).transform;
            button.references.images = new[] { button.references.buttonTransform.GetComponent<Image>() };
            CustomFilledButton filled = Add<CustomFilledButton>(canvas, "FilledButton");
            filled.references.buttonSprite = Add<Image>(filled, "Fill");
            // The cast holds because Child gives a RectTransform under a parent that has one.
            filled.references.shadowSprite = (RectTransform)Child(filled, "Shadow").transform;
            TextThick title = Add<TextThick>(canvas, "Title");
            title.references.text = Add<Text>(title, "Text");
            title.references.textShadow = Add<Text>(title, "Shadow");
            title.references.textThickness = Add<Text>(title, "Thickness");
            RectTransform flip = (RectTransform)Add<Image>(canvas, "Flip").transform;
            flip.sizeDelta = new Vector2(100, 50);
            flip.pivot = Vector2.zero;
            // A 100x50 image pivoted at its bottom-left corner and flipped horizontally by
            // UIFlippable, a mesh modifier, so show Flip has a mesh to print.
            flip.gameObject.AddComponent<UIFlippable>().horizontal = true;
            Add<NewSkinBump>(canvas, "Badge").gameObject.AddComponent<Image>();

            Rotate spinner = Root(roots, "Spinner", typeof(Rotate)).GetComponent<Rotate>();
            spinner.eulerAngles = new Vector3(0, 0, 1);
            spinner.speed = 90;
            // Under the spinner, the LockRotation child sits 2 units out on x and the plain Arm
            // sits 2 units up on y.
            Add<LockRotation>(spinner, "Upright", 2);
            Child(spinner, "Arm").transform.localPosition = new Vector3(0, 2, 0);
            Root(roots, "Cursor", typeof(MouseFollow));
            Transform target = Root(roots, "Target").transform;
            target.position = new Vector3(0, 5, 0);
            // Each seeking type gets its own root, named after the type, with a ParticleSystem.
            // Its target field is set through Set, which finds the field by name at any access
            // level on each of the three types. Two particles are placed, at the origin and at (4,
            // 5, 0).
            foreach (Type t in new[] { typeof(ParticleSeek), typeof(ParticleSeekOptimized), typeof(particleAttractorLinear) })
            {
                GameObject go = Root(roots, t.Name, typeof(ParticleSystem), t);
                Set(go.GetComponent(t), "target", target);
                Particles(go.GetComponent<ParticleSystem>(), Vector3.zero, new Vector3(4, 5, 0));
            }
            ParticleSystem burst = Root(roots, "Burst", typeof(ParticleSystem), typeof(DestroyParticlesOnComplete)).GetComponent<ParticleSystem>();
            // MainModule is a struct, but it writes through to the system, so setting duration on
            // this copy changes the burst.
            ParticleSystem.MainModule main = burst.main;
            main.duration = 2;
            ExampleWheelController wheel = Root(roots, "Wheel", typeof(Rigidbody), typeof(ExampleWheelController)).GetComponent<ExampleWheelController>();
            wheel.acceleration = 500;
            wheel.motionVectorRenderer = Add<Renderer>(wheel, "Blur");

            // An empty pool whose prefab is an Item under a second Prefabs root, which is kept out
            // of roots so the template is not activated with the scene.
            ObjectPool pool = Root(roots, "Pool").AddComponent<ObjectPool>();
            pool.m_pool = new GameObject[0];
            pool.m_prefab = Child(Root(new List<GameObject>(), "Prefabs").transform, "Item");
            pool.reallocationSize = 3;
            // The remaining types each get a root of their own, named after the type, with no
            // further wiring.
            foreach (Type t in new[] { typeof(FPSCounter), typeof(FPSDisplay), typeof(TapPerSecDisplay), typeof(AnalyticsManager), typeof(Snippets) })
                Root(roots, t.Name, t);
            roots.ForEach(r => r.SetActive(true));
        }

        /// <summary>
        /// show: the scene's root objects and their components. show OBJECT (the rest of the line,
        /// e.g. "Main Camera"): its transform, then
        /// each component's fields (and its class's static ones); a graphic with mesh modifiers:
        /// the quad of its rect as they leave it (Unity's UI rebuild); with OnGUI: the frame's labels.
        /// </summary>
        public static void Show(string[] a)
        {
            TextWriter o = Commands.Out;
            if (a.Length == 0)
            {
                // With no arguments, lists every root object that Commands.Objects(true) yields,
                // with its component type names. Skip(1) drops the first component, the Transform.
                foreach (KeyValuePair<string, GameObject> p in Commands.Objects(true).Where(p => p.Value.transform.parent == null))
                    o.WriteLine("  " + p.Key + " [" + string.Join(", ", p.Value.GetComponents<Component>().Skip(1).Select(c => c.GetType().Name)) + "]");
                return;
            }
            // The arguments are joined back with spaces, so a name such as Main Camera needs no
            // quotes.
            string spec = string.Join(" ", a);
            GameObject go = Commands.Find(spec);
            Transform t = go.transform;
            RectTransform r = t as RectTransform;
            // Position and rotation are world values and scale is local. RectTransforms also print
            // their anchored position and anchors.
            o.WriteLine(spec + (go.activeInHierarchy ? "" : " (inactive)") + ": position " + t.position + " rotation " + t.eulerAngles + " scale " + t.localScale
                + (r != null ? " anchored " + r.anchoredPosition + " anchors " + r.anchorMin + "-" + r.anchorMax : ""));
            // Prints one line per component other than the Transform. Depth 0 means the class's
            // static fields are included for game types.
            foreach (Component c in go.GetComponents<Component>().Where(c => !(c is Transform)))
                o.WriteLine("  " + c.GetType().Name + ": " + Fields(c, 0));
            IMeshModifier[] modifiers = go.GetComponents<Component>().OfType<IMeshModifier>().ToArray();
            if (go.GetComponent<Graphic>() != null && modifiers.Length > 0)
            {
                // r is set here because a Graphic needs a RectTransform. The corners go in the
                // order bottom-left, top-left, top-right, bottom-right. For example, the 100x50
                // Flip image pivoted at (0,0) starts as (0,0) (0,50) (100,50) (100,0). Only
                // vertices are added, no triangles, and the modifiers run in component order.
                Rect rect = r.rect;
                VertexHelper vh = new VertexHelper();
                foreach (Vector2 v in new[] { new Vector2(rect.x, rect.y), new Vector2(rect.x, rect.y + rect.height), new Vector2(rect.x + rect.width, rect.y + rect.height), new Vector2(rect.x + rect.width, rect.y) })
                    vh.AddVert(new UIVertex { position = v });
                foreach (IMeshModifier m in modifiers)
                    m.ModifyMesh(vh);
                UIVertex vert = new UIVertex();
                List<string> verts = new List<string>();
                for (int i = 0; i < vh.currentVertCount; i++)
                {
                    vh.PopulateUIVertex(ref vert, i);
                    // Only the x and y of each vertex are printed.
                    verts.Add(((Vector2)vert.position).ToString());
                }
                o.WriteLine("  mesh: " + string.Join(" ", verts));
            }
            // Looks for an OnGUI method of any access on each MonoBehaviour's type. When one
            // exists, the GUI.Labels entries are printed, joined by " | ".
            if (go.GetComponents<MonoBehaviour>().Any(m => m.GetType().GetMethod("OnGUI", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null))
                o.WriteLine("  GUI labels: " + string.Join(" | ", GUI.Labels));
        }

        /// <summary>
        /// Builds name=value pairs for the fields of o, walking up from its type and stopping at
        /// the Unity and .NET root types so engine fields are left out. Static fields are included
        /// only at depth 0 and only for game-assembly types, so nested values don't repeat class
        /// statics. Constants and delegate fields are skipped. Auto-property backing fields lose
        /// their wrapper: "&lt;Speed&gt;k__BackingField" becomes "Speed".
        /// </summary>
        static string Fields(object o, int depth)
        {
            List<string> list = new List<string>();
            for (Type t = o.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(ValueType) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared | BindingFlags.Instance | (depth == 0 && t.Assembly == GameAssembly ? BindingFlags.Static : 0)))
                    if (!f.IsLiteral && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        list.Add(f.Name.Replace("k__BackingField", "").Trim('<', '>') + "=" + Format(f.GetValue(f.IsStatic ? null : o), depth));
            return string.Join(", ", list);
        }

        static string Format(object v, int depth)
        {
            if (v == null)
                return "null";
            if (v is float || v is double)
                return Convert.ToDouble(v).ToString("0.###", Inv);
            if (v is string s)
                return "\"" + s + "\"";
            if (v is Object u)
            {
                // Unity's == reports a destroyed object as null, so a destroyed reference prints
                // "destroyed". A component or GameObject prints its name, with " (off)" when the
                // object itself is inactive.
                GameObject go = u is Component c && c != null ? c.gameObject : u as GameObject;
                if (u == null || go != null)
                    return u == null ? "destroyed" : u.name + (go.activeSelf ? "" : " (off)");
                // Other Unity objects, such as assets, are expanded into their fields down to
                // depth 2. One with no listed fields prints just its name.
                string inner = depth < 2 ? Fields(u, depth + 1) : "";
                return inner == "" ? u.name : "{" + inner + "}";
            }
            if (v is IEnumerable e)
            {
                // Strings were handled above, so only collections reach this point. At most ten
                // items print: for example, 25 items give the first ten, then ", ... 25 in all".
                object[] items = e.Cast<object>().ToArray();
                return "[" + string.Join(", ", items.Take(10).Select(x => Format(x, depth + 1))) + (items.Length > 10 ? ", ... " + items.Length + " in all" : "") + "]";
            }
            Type t = v.GetType();
            // A type with its own ToString, such as Vector3, int or an enum, prints through it.
            // Other structs and classes are expanded into their fields, and past depth 4
            // everything falls back to ToString.
            if (t.GetMethod("ToString", Type.EmptyTypes).DeclaringType != typeof(ValueType) && t.GetMethod("ToString", Type.EmptyTypes).DeclaringType != typeof(object) || depth > 4)
                return v.ToString();
            return "{" + Fields(v, depth + 1) + "}";
        }

        /// <summary>
        /// call CLASS METHOD [ARGS]: the public static method with that many arguments (a generic
        /// one on strings); components are named by object; vectors, arrays and lists are written
        /// "a,b,c"; uints may be hex ("0xFF8000").
        /// </summary>
        public static void Call(string[] a)
        {
            // a[0] names the class and a[1] the method, and the rest are its arguments as text.
            // Commands.Method matches the method by name and argument count.
            string[] args = a.Skip(2).ToArray();
            MethodInfo m = Commands.Method(Class(a[0]), BindingFlags.Static, a[1], args.Length)
                ?? throw new ArgumentException("no static method " + a[1] + " on " + a[0] + " for " + args.Length + " arguments");
            // Every type parameter of a generic method is closed with string, so Foo<T> is called
            // as Foo<string>.
            if (m.IsGenericMethodDefinition)
                m = m.MakeGenericMethod(m.GetGenericArguments().Select(x => typeof(string)).ToArray());
            object r = Commands.Invoke(m, null, args);
            // Prints "Class.Method done" for a void method; otherwise prints the result through
            // Format.
            Commands.Out.WriteLine(a[0] + "." + a[1] + (m.ReturnType == typeof(void) ? " done" : " = " + Format(r, 0)));
        }

        internal static object Parse(Type t, string s)
        {
            // Components are found by object name, and GetComponent gives null when that object
            // lacks one.
            if (typeof(Component).IsAssignableFrom(t))
                return Commands.Find(s).GetComponent(t);
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type item = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
                // Items are split on every comma and parsed one by one, so "1,2,3" gives a
                // three-item int[]. An item can't hold a comma itself, so vectors or lists can't
                // be items.
                foreach (string x in s.Split(','))
                    list.Add(Parse(item, x));
                if (!t.IsArray)
                    return list;
                Array array = Array.CreateInstance(item, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            if (t == typeof(Vector2) || t == typeof(Vector3))
            {
                // A Vector3 may leave out z, so "1,2" gives (1, 2, 0). A Vector2 takes the first
                // two numbers.
                float[] v = s.Split(',').Select(x => float.Parse(x, Inv)).ToArray();
                return t == typeof(Vector2) ? new Vector2(v[0], v[1]) : (object)new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0);
            }
            if (t == typeof(uint) && s.StartsWith("0x"))
                return Convert.ToUInt32(s, 16);
            if (t.IsEnum)
                return Enum.Parse(t, s, true);
            // Everything else converts with invariant culture, so "2.5" reads as a float on any
            // device.
            return t == typeof(string) ? s : Convert.ChangeType(s, t, Inv);
        }
    }
}
