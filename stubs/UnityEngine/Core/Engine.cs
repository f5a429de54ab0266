// Stand-in for Unity's player loop and SceneManager (no Unity here): the live objects, message
// calls by name, the frame step (Start, Update, coroutines, LateUpdate, OnGUI, destroys, scene
// load) and the Host controls the player and the tests drive it with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes =
            new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static string activeScene = "", pendingScene;

        private static readonly Dictionary<(Type, string, bool), MethodInfo> s_Methods =
            new Dictionary<(Type, string, bool), MethodInfo>();

        /// <summary>
        /// The most-derived method of that name (any visibility) below MonoBehaviour or
        /// ScriptableObject, without parameters or, when withArg, preferably with one.
        /// </summary>
        private static MethodInfo Find(Type type, string name, bool withArg)
        {
            if (s_Methods.TryGetValue((type, name, withArg), out MethodInfo found))
                return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != null; t = t.BaseType)
            {
                MethodInfo none = null, one = null;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                        continue;
                    int n = m.GetParameters().Length;
                    if (n == 0)
                        none = m;
                    else if (n == 1)
                        one = m;
                }
                found = withArg ? one ?? none : none;
            }
            return s_Methods[(type, name, withArg)] = found;
        }

        /// <summary>
        /// Calls the message method if the target has one (exceptions are logged, as Unity does);
        /// one that returns an IEnumerator runs as a coroutine. True when there was a method.
        /// </summary>
        internal static bool Send(Object target, string name, object arg = null, bool withArg = false)
        {
            MethodInfo m = Find(target.GetType(), name, withArg);
            if (m == null)
                return false;
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator routine && target is MonoBehaviour mb)
                    mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        /// <summary>
        /// The object went active (Awake/OnEnable down the hierarchy) or inactive (OnDisable,
        /// coroutines stopped).
        /// </summary>
        internal static void HierarchyChanged(GameObject go, bool active)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (active && !go.activeInHierarchy)
                    return;
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                {
                    if (active)
                        mb.Activated();
                    else
                        mb.Deactivated(true);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf && (!active || child.gameObject.activeInHierarchy))
                    HierarchyChanged(child.gameObject, active);
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in coroutines)
                if (co.m_Owner == owner && (routine == null || co.m_Routine == routine))
                    co.m_Done = true;
        }

        /// <summary>
        /// OnDisable (if active) then OnDestroy; the object, its components and children are gone.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
                return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                    HierarchyChanged(go, false);
                SendDestroy(go);
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
                MarkDestroyed(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    mb.Deactivated(true);
                    if (mb.m_Awoken)
                        Send(mb, "OnDestroy");
                }
                c.m_GameObject.m_Components.Remove(c);
                Forget(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void SendDestroy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed)
                    Send(mb, "OnDestroy");
            foreach (Transform child in go.transform.m_Children.ToArray())
                SendDestroy(child.gameObject);
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.m_Components)
                Forget(c);
            foreach (Transform child in go.transform.m_Children)
                MarkDestroyed(child.gameObject);
        }

        private static void Forget(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb)
            {
                mb.m_Live = false;
                StopCoroutines(mb, null);
                invokes.RemoveAll(i => i.owner == mb);
            }
        }

        /// <summary>
        /// Unloads the scene's objects (not DontDestroyOnLoad ones) and runs the scene's builder.
        /// </summary>
        internal static void LoadNow(string name)
        {
            int index = scenes.FindIndex(s => s.name == name);
            if (index < 0)
                throw new ArgumentException("Scene '" + name + "' is not registered.");
            foreach (GameObject go in objects.ToArray())
                if (go.transform.m_Parent == null && !go.m_Persistent)
                    DestroyNow(go);
            activeScene = name;
            Time.levelLoadTime = Time.time;
            scenes[index].build();
        }

        internal static void RunFrame()
        {
            MonoBehaviour[] list = behaviours.ToArray();
            foreach (MonoBehaviour mb in list)
            {
                if (mb.m_Live && !mb.m_Started)
                {
                    mb.m_Started = true;
                    Send(mb, "Start");
                }
            }
            Call(list, "Update");
            foreach (Coroutine co in coroutines.ToArray())
                if (co.Ready)
                    co.Step();
            coroutines.RemoveAll(c => c.m_Done);
            foreach (var call in invokes.ToArray())
            {
                if (call.time <= Time.time && invokes.Remove(call))
                    Send(call.owner, call.method);
            }
            Call(list, "LateUpdate");
            Call(list, "OnGUI");
            for (int i = destroys.FindIndex(d => d.time <= Time.time); i >= 0; i = destroys.FindIndex(d => d.time <= Time.time))
            {
                Object obj = destroys[i].obj;
                destroys.RemoveAt(i);
                DestroyNow(obj);
            }
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadNow(scene);
            }
            behaviours.RemoveAll(b => b.m_Destroyed);
        }

        private static void Call(MonoBehaviour[] list, string message)
        {
            foreach (MonoBehaviour mb in list)
                if (mb.m_Live && mb.m_Started)
                    Send(mb, message);
        }

        /// <summary>
        /// The message to every MonoBehaviour of the objects active in the hierarchy.
        /// </summary>
        internal static void Broadcast(string message, object arg, bool withArg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.m_Destroyed && mb.gameObject.activeInHierarchy)
                    Send(mb, message, arg, withArg);
        }
    }

    /// <summary>
    /// Host controls (not Unity API): what the Unity player does around the game's scripts. Used
    /// by the player and the tests only.
    /// </summary>
    public static class Host
    {
        private static double s_Time, s_UnscaledTime;

        /// <summary>Registers the builder of a scene.</summary>
        public static void RegisterScene(string name, Action build)
        {
            Engine.scenes.RemoveAll(s => s.name == name);
            Engine.scenes.Add((name, build));
        }

        /// <summary>Loads a scene at once (the first start): unload, then the scene's builder.</summary>
        public static void LoadScene(string name) => Engine.LoadNow(name);

        /// <summary>
        /// One frame of dt seconds: time advances (deltaTime scaled by timeScale), then Start of the
        /// newly live scripts, Update, coroutines and Invokes, LateUpdate, OnGUI, the destroys due
        /// and a pending scene load; one-frame input is cleared after.
        /// </summary>
        public static void Frame(float dt = 1f / 60f)
        {
            Time.frameCount++;
            s_UnscaledTime += dt;
            s_Time += dt * Time.timeScale;
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime = (float)s_UnscaledTime;
            Time.deltaTime = dt * Time.timeScale;
            Time.time = (float)s_Time;
            Input.BeginFrame();
            GUI.BeginFrame();
            Engine.RunFrame();
            Input.EndFrame();
        }

        /// <summary>A tap at a screen position: pressed during the next frame.</summary>
        public static void Tap(Vector2 screenPos) => Input.Tap(screenPos);

        /// <summary>Presses or releases a key as the next frame starts.</summary>
        public static void HoldKey(KeyCode key, bool down) => Input.HoldKey(key, down);

        public static void Focus(bool focus) => Engine.Broadcast("OnApplicationFocus", focus, true);

        public static void Pause(bool pause) => Engine.Broadcast("OnApplicationPause", pause, true);

        /// <summary>OnApplicationQuit to every behaviour, then PlayerPrefs are saved.</summary>
        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit", null, false);
            PlayerPrefs.Save();
        }

        /// <summary>Sets Application.persistentDataPath and reads PlayerPrefs from there.</summary>
        public static void SetDataPath(string path)
        {
            Application.persistentDataPath = path;
            PlayerPrefs.Reload();
        }

        /// <summary>
        /// Destroys every object (DontDestroyOnLoad ones too, with OnDisable/OnDestroy), time back
        /// to 0, timeScale 1, input and the stand-ins' records cleared; registered scenes stay.
        /// </summary>
        public static void Reset()
        {
            while (Engine.objects.Count > 0)
                Engine.DestroyNow(Engine.objects[0].transform.root.gameObject);
            Engine.behaviours.Clear();
            Engine.coroutines.Clear();
            Engine.invokes.Clear();
            Engine.destroys.Clear();
            Engine.pendingScene = null;
            Engine.activeScene = "";
            s_Time = s_UnscaledTime = 0;
            Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = Time.levelLoadTime = 0f;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            Input.Reset();
            PartsHost.Reset();
        }

        /// <summary>Every live GameObject, in creation order.</summary>
        public static GameObject[] AllGameObjects() => Engine.objects.ToArray();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public class SceneManager
    {
        public static Scene GetActiveScene() =>
            new Scene { name = Engine.activeScene };

        /// <summary>Loads the scene at the end of the current frame.</summary>
        public static void LoadScene(string sceneName)
        {
            if (Engine.scenes.FindIndex(s => s.name == sceneName) < 0)
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            else
                Engine.pendingScene = sceneName;
        }
    }
}
