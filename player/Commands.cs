using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Player
{
    /// <summary>
    /// The player's command language, one command a line ("#" starts a comment). Frames are 1/60 s;
    /// every command but wait, print, show and quit runs one frame after acting.
    ///   wait SECONDS                  run frames
    ///   press OBJECT METHOD [ARGS]    what a UI button does: the public method on the object or its
    ///                                 parents (OBJECT: name or path end, clones "SkinSlot#3")
    ///   tap [X Y]                     a tap (screen centre by default)
    ///   swish | rim [SECONDS]         the ball falls through the hoop, clean / off the panel
    ///   ground | roof                 the ball hits the ground / roof
    ///   side [left|right]             the ball crosses a side (a teleport wall)
    ///   deadly [roof|ground]          the ball enters a deadly wall
    ///   focus on|off, pause on|off    the app gains/loses focus, is paused/resumed
    ///   key KEYCODE [on|off]          a key pressed for one frame, or held/released
    ///   scene NAME                    SceneManager.LoadScene
    ///   print                         UI state, score, ball, hoop, the visible UI
    ///   show [OBJECT], call CLASS METHOD [ARGS]   see ToolScenes
    ///   quit                          the app quits (saves written)
    /// </summary>
    public static class Commands
    {
        public const float Dt = 1f / 60f;
        public static TextWriter Out = Console.Out;
        public static bool Quit;

        static readonly HashSet<string> Bars = new HashSet<string> { "imgSkinFg", "imgChallengeFg", "imgBallNumBar", "condBar", "imgBar1", "imgBar2", "imgCircle", "imgBg" };
        static readonly Dictionary<AudioSource, int> plays = new Dictionary<AudioSource, int>();
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static int vibrations;

        /// <summary>
        /// Starts the game on the saves in dataDir, printing log lines as they come.
        /// </summary>
        public static void Start(string dataDir)
        {
            Debug.Logged -= Log;
            Debug.Logged += Log;
            Quit = false;
            plays.Clear();
            Scene.Start(dataDir);
        }

        static void Log(string line)
        {
            Out.WriteLine("[log] " + line);
        }

        public static void Frames(float seconds)
        {
            for (int i = Math.Max(1, (int)Math.Round(seconds / Dt)); i > 0; i--)
            {
                Host.Frame(Dt);
                foreach (AudioSource a in Object.FindObjectsOfType<AudioSource>())
                {
                    int n;
                    plays.TryGetValue(a, out n);
                    if (a.playCount > n)
                        Out.WriteLine("[sound] " + a.name);
                    plays[a] = a.playCount;
                }
                if (Handheld.VibrateCount > vibrations)
                    Out.WriteLine("[vibrate]");
                vibrations = Handheld.VibrateCount;
            }
        }

        public static void Run(string line)
        {
            string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#"))
                return;
            Out.WriteLine("> " + line.Trim());
            try
            {
                Do(w[0], w.Skip(1).ToArray());
            }
            catch (TargetInvocationException e)
            {
                Out.WriteLine("[error] " + e.InnerException);
            }
            catch (Exception e)
            {
                Out.WriteLine("[error] " + e.Message);
            }
        }

        static void Do(string cmd, string[] a)
        {
            // The ad removal is granted only by the store's paid answer, which no command may give.
            if ((cmd == "press" || cmd == "call") && a.Length > 1 && (a[1] == "BuyRemoveAd" || a.Skip(2).Contains("bc.removeAd")))
                throw new InvalidOperationException("refused: only a paid purchase removes the ads");
            switch (cmd)
            {
                case "wait":
                    Frames(float.Parse(a[0], Inv));
                    return;
                case "press":
                    Press(a[0], a[1], a.Skip(2).ToArray());
                    break;
                case "tap":
                    Host.Tap(a.Length == 2 ? new Vector2(float.Parse(a[0], Inv), float.Parse(a[1], Inv)) : new Vector2(Screen.width / 2f, Screen.height / 2f));
                    break;
                case "swish":
                    Pass(false, 0);
                    break;
                case "rim":
                    Pass(true, a.Length > 0 ? float.Parse(a[0], Inv) : 0.35f);
                    break;
                case "ground":
                case "roof":
                    Contact(cmd == "ground" ? "Ground" : "Roof", true);
                    break;
                case "deadly":
                    Contact(a.Length > 0 && a[0] == "ground" ? "Ground" : "Roof", false);
                    break;
                case "side":
                    Side(a.Length > 0 ? a[0] : null);
                    break;
                case "focus":
                    Host.Focus(a[0] == "on");
                    break;
                case "pause":
                    Host.Pause(a[0] == "on");
                    break;
                case "key":
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), a[0], true);
                    Host.HoldKey(key, a.Length < 2 || a[1] == "on");
                    if (a.Length < 2)
                    {
                        Frames(Dt);
                        Host.HoldKey(key, false);
                    }
                    break;
                case "scene":
                    SceneManager.LoadScene(a[0]);
                    break;
                case "quit":
                    Host.Quit();
                    Quit = true;
                    return;
                case "print":
                    Print();
                    return;
                case "show":
                    ToolScenes.Show(a);
                    return;
                case "call":
                    ToolScenes.Call(a);
                    break;
                default:
                    throw new ArgumentException("unknown command " + cmd);
            }
            Frames(Dt);
        }

        /// <summary>
        /// Scene objects in hierarchy order with their paths, the active ones or all under active
        /// roots; a clone is named "Name#k", k counting its namesakes before it ("SkinSlot#3").
        /// </summary>
        public static List<KeyValuePair<string, GameObject>> Objects(bool all = false)
        {
            List<KeyValuePair<string, GameObject>> list = new List<KeyValuePair<string, GameObject>>();
            Walk("", Host.AllGameObjects().Where(g => g.transform.parent == null && g.activeSelf).Select(g => g.transform), all, list);
            return list;
        }

        static void Walk(string path, IEnumerable<Transform> children, bool all, List<KeyValuePair<string, GameObject>> list)
        {
            Dictionary<string, int> clones = new Dictionary<string, int>();
            foreach (Transform t in children.Where(c => all || c.gameObject.activeSelf).ToArray())
            {
                string name = t.name;
                if (name.EndsWith("(Clone)"))
                {
                    name = name.Substring(0, name.Length - 7);
                    int k;
                    clones.TryGetValue(name, out k);
                    clones[name] = k + 1;
                    name += "#" + k;
                }
                list.Add(new KeyValuePair<string, GameObject>(path + name, t.gameObject));
                Walk(path + name + "/", t.Cast<Transform>(), all, list);
            }
        }

        /// <summary>
        /// The first active object whose path is spec or ends with "/" + spec; else an inactive one
        /// (a button may call a hidden screen, e.g. RemoveAd.OnShow).
        /// </summary>
        public static GameObject Find(string spec)
        {
            foreach (bool all in new[] { false, true })
                foreach (KeyValuePair<string, GameObject> p in Objects(all))
                    if (p.Key == spec || p.Key.EndsWith("/" + spec))
                        return p.Value;
            throw new ArgumentException("no object " + spec);
        }

        /// <summary>
        /// What a UI button does: the public method on the object's components, or on its parents'
        /// (a button calls its screen).
        /// </summary>
        static void Press(string spec, string method, string[] args)
        {
            for (Transform t = Find(spec).transform; t != null; t = t.parent)
                foreach (MonoBehaviour c in t.GetComponents<MonoBehaviour>())
                {
                    MethodInfo m = Method(c.GetType(), BindingFlags.Instance, method, args.Length);
                    if (m == null)
                        continue;
                    object r = Invoke(m, c, args);
                    if (m.ReturnType != typeof(void))
                        Out.WriteLine(c.GetType().Name + "." + method + " = " + r);
                    return;
                }
            throw new ArgumentException("no method " + method + " on " + spec + " or its parents");
        }

        /// <summary>
        /// The public method of t (kind: BindingFlags.Instance or Static) of that name that takes
        /// count arguments, the optional ones left out; null if there is none.
        /// </summary>
        internal static MethodInfo Method(Type t, BindingFlags kind, string name, int count)
        {
            return t.GetMethods(BindingFlags.Public | kind)
                .FirstOrDefault(x => x.Name == name && x.GetParameters().Count(p => !p.IsOptional) <= count && x.GetParameters().Length >= count);
        }

        /// <summary>
        /// Calls m on target (null for a static method) with the arguments as written (see
        /// ToolScenes.Parse), the missing optional ones at their defaults.
        /// </summary>
        internal static object Invoke(MethodInfo m, object target, string[] args)
        {
            return m.Invoke(target, m.GetParameters().Select((p, i) => i < args.Length ? ToolScenes.Parse(p.ParameterType, args[i]) : p.DefaultValue).ToArray());
        }

        static T Current<T>(string field) where T : Object
        {
            T v = Wiring.Get(GameManager.instance?.CurrentGameMode, field) as T;
            return v ? v : null;
        }

        static Ball Ball()
        {
            Ball b = Current<Ball>("currentBall");
            return b != null ? b : Object.FindObjectOfType<Ball>() ?? throw new InvalidOperationException("no ball in play");
        }

        static Collider2D Tagged(Component c, string tag)
        {
            return c.GetComponentsInChildren<Collider2D>().First(x => x.CompareTag(tag));
        }

        /// <summary>
        /// A physics message: like SendMessage, but an object with no receiver is no error.
        /// </summary>
        static void Send(Component to, string message, object arg)
        {
            foreach (MonoBehaviour mb in to.GetComponents<MonoBehaviour>())
                for (Type t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    if (t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) != null)
                    {
                        to.SendMessage(message, arg);
                        return;
                    }
        }

        static void Trigger(Collider2D ball, Collider2D other, string message)
        {
            Send(ball, message, other);
            Send(other, message, ball);
        }

        static void Collide(Collider2D ball, Collider2D other)
        {
            Send(ball, "OnCollisionEnter2D", new Collision2D(other));
            Send(other, "OnCollisionEnter2D", new Collision2D(ball));
        }

        /// <summary>
        /// The ball falls through the current hoop: into its zone, (onto its panel, then delay s
        /// later) through the ring, and out.
        /// </summary>
        static void Pass(bool panel, float delay)
        {
            Ball ball = Ball();
            Hoop hoop = Current<Hoop>("currentHoop");
            if (hoop == null || !hoop.gameObject.activeInHierarchy)
                throw new InvalidOperationException("no hoop in play");
            Collider2D me = ball.GetComponent<Collider2D>(), zone = Tagged(hoop, "HoopZone"), ring = Tagged(hoop, "HoopEnter");
            if (!ring.enabled)
                throw new InvalidOperationException("the hoop's colliders are off");
            ball.transform.position = hoop.transform.position + Vector3.up * 2;
            ball.references.rigid2d.velocity = new Vector2(0, -10);
            Trigger(me, zone, "OnTriggerEnter2D");
            if (panel)
            {
                Collide(me, Tagged(hoop, "HoopPanel"));
                Frames(delay);
                ball.references.rigid2d.velocity = new Vector2(0, -10);
            }
            ball.transform.position = hoop.transform.position;
            Trigger(me, ring, "OnTriggerEnter2D");
            Trigger(me, ring, "OnTriggerExit2D");
            Trigger(me, zone, "OnTriggerExit2D");
        }

        static Transform Wall(string name)
        {
            Walls walls = GameManager.instance.CurrentGameMode?.GetComponentInChildren<Walls>();
            Transform t = walls == null ? null : walls.transform.Find(name);
            if (t == null || !t.gameObject.activeInHierarchy)
                throw new InvalidOperationException("no " + name + " in play");
            return t;
        }

        /// <summary>
        /// The ball hits the ground or roof (solid), or enters its deadly trigger.
        /// </summary>
        static void Contact(string name, bool solid)
        {
            Transform wall = Wall(name);
            Ball ball = Ball();
            ball.transform.position = new Vector3(ball.transform.position.x, wall.position.y, 0);
            Collider2D[] cs = wall.GetComponents<Collider2D>();
            if (solid)
                Collide(ball.GetComponent<Collider2D>(), cs[0]);
            else if (cs.Length > 1 && wall.GetComponent<WallDeadly>() != null)
                Trigger(ball.GetComponent<Collider2D>(), cs[1], "OnTriggerEnter2D");
            else
                throw new InvalidOperationException(name + " is not deadly here");
        }

        /// <summary>
        /// The ball crosses a side: the teleport wall there (the active one by default) sends it
        /// across.
        /// </summary>
        static void Side(string side)
        {
            if (side == null)
                side = GameManager.instance.CurrentGameMode.GetComponentInChildren<Walls>().references.leftWall.gameObject.activeSelf ? "left" : "right";
            Transform wall = Wall(side + "Wall");
            Ball ball = Ball();
            ball.transform.position = new Vector3(wall.position.x, ball.transform.position.y, 0);
            Trigger(ball.GetComponent<Collider2D>(), wall.GetComponent<Collider2D>(), "OnTriggerEnter2D");
            Out.WriteLine("ball at x " + ball.transform.position.x.ToString("0.##", Inv));
        }

        static string Xy(Vector3 v)
        {
            return string.Format(Inv, "({0:0.##}, {1:0.##})", v.x, v.y);
        }

        /// <summary>
        /// The state: UI state, score, ball and hoop in play, then the visible UI (transparent or
        /// off-screen nodes left out), one line per parent: texts, bars (fill), images with a
        /// sprite or colour, buttons, and plain markers.
        /// </summary>
        public static void Print()
        {
            UIManager ui = UIManager.instance;
            GameMode mode = GameManager.instance != null ? GameManager.instance.CurrentGameMode : null;
            IEnumerable<string> screens = Object.FindObjectsOfType<Telretor.Screens.Screen>().Where(x => x.states.create).Select(x => x.name);
            Out.WriteLine(string.Format(Inv, "--- t={0:0.00}s scene {1} state {2} screens {3} score {4} best {5} mode {6}{7}",
                Time.time, SceneManager.GetActiveScene().name, ui != null ? ui.state.ToString() : "-", string.Join(",", screens),
                ui != null ? ui.GetScore() : 0, ui != null ? ui.GetBestScore() : 0, mode != null ? mode.GetType().Name : "-",
                Time.timeScale != 1 ? " timeScale " + Time.timeScale : "")
                + (Camera.main != null && Camera.main.transform.eulerAngles.z != 0 ? " camera rolled " + Camera.main.transform.eulerAngles.z.ToString("0", Inv) : ""));
            Ball ball = Current<Ball>("currentBall");
            if (ball != null)
                Out.WriteLine("  ball " + ball.name.Replace("(Clone)", "") + " at " + Xy(ball.transform.position) + " velocity " + Xy(ball.references.rigid2d.velocity)
                    + (ball.IsBurning() ? " burning" : "") + (ball.GetComponent<BallSkin>().references.softburnParticles.isPlaying ? " soft-burning" : ""));
            Hoop hoop = Current<Hoop>("currentHoop");
            if (hoop != null && hoop.gameObject.activeInHierarchy)
                Out.WriteLine("  hoop at " + Xy(hoop.transform.position) + (hoop.transform.eulerAngles.z != 0 ? " tilted " + ((hoop.transform.eulerAngles.z + 180) % 360 - 180).ToString("0", Inv) : ""));
            Dictionary<string, List<string>> lines = new Dictionary<string, List<string>>();
            string hidden = null;
            foreach (KeyValuePair<string, GameObject> p in Objects())
            {
                if (hidden != null && p.Key.StartsWith(hidden))
                    continue;
                CanvasGroup group = p.Value.GetComponent<CanvasGroup>();
                RectTransform rect = p.Value.transform as RectTransform;
                if (group != null && group.alpha <= 0 || rect != null && (Math.Abs(rect.anchoredPosition.x) >= Screen.width || Math.Abs(rect.anchoredPosition.y) >= Screen.height))
                {
                    hidden = p.Key + "/";
                    continue;
                }
                string item = Describe(p.Value), dir = p.Key.Substring(0, Math.Max(0, p.Key.LastIndexOf('/')));
                if (item != null)
                {
                    if (!lines.ContainsKey(dir))
                        lines[dir] = new List<string>();
                    lines[dir].Add(item);
                }
            }
            foreach (KeyValuePair<string, List<string>> line in lines)
                Out.WriteLine("  " + line.Key + ": " + string.Join(", ", line.Value));
        }

        static string Describe(GameObject go)
        {
            Text text = go.GetComponent<Text>();
            Image image = go.GetComponent<Image>();
            Color color = Color.white;
            string s = go.name.Replace("(Clone)", "");
            if (text != null)
            {
                if (text.text == "" && text.color == Color.white)
                    return null;
                s += " \"" + text.text + "\"";
                color = text.color;
            }
            else if (image != null && (Bars.Contains(go.name) || image.sprite != null || image.color != Color.white))
            {
                s += Bars.Contains(go.name) ? " fill " + image.fillAmount.ToString("0.###", Inv) : "";
                s += image.sprite != null ? " [" + image.sprite.name + "]" : "";
                color = image.color;
            }
            else if (go.GetComponent<Telretor.Entities.Button>() != null)
                s += " (button)";
            else if (go.GetComponent<Toggle>() != null)
                s += go.GetComponent<Toggle>().isOn ? " on" : " off";
            else if (go.GetComponent<Dropdown>() != null)
                s += " " + go.GetComponent<Dropdown>().value + " of " + string.Join("|", go.GetComponent<Dropdown>().options.Select(o => o.text));
            else if (go.transform.childCount > 0 || !(go.transform is RectTransform) || go.transform.parent.GetComponent<UIManager>() != null)
                return null;
            return color == Color.white ? s : s + " #" + ColorUtility.ToHtmlStringRGB(color) + (color.a < 1 ? string.Format(Inv, " alpha {0:0.##}", color.a) : "");
        }
    }
}
