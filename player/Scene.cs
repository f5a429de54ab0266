/*
 * Builds the Main scene in code, as a loaded Unity scene would be. Each root object is created
 * inactive, given its components and references, passed to Fill, and only then activated, so no
 * Awake runs before its references are set. Skins, achievements, challenges and features come from
 * Assets/Game.json and go through Apply. Game modes, balls and the hoop are built as prefabs under
 * an inactive "Prefabs" root that the game clones from. BuildUI makes the screens, moves children
 * into their containers by the Nest table, adds the Labels texts, and links UIManager and
 * DebugManager to the game screen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Telretor.Application.Screens;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using static Player.Wiring;
using Object = UnityEngine.Object;

namespace Player
{
    /// <summary>
    /// Builds the scenes the way Unity loads them from the scene and prefab files this project
    /// does not have: objects are made inactive, wired, then activated. Content comes from
    /// Assets/Game.json.
    /// </summary>
    public static class Scene
    {
        /// <summary>
        /// Scene builders by name; ToolScenes adds TestGrid and Components.
        /// </summary>
        public static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action> { { "Main", BuildMain } };

        /// <summary>
        /// Filled children moved inside the node that shows them (a Unity scene nests them so).
        /// </summary>
        static readonly string[] Nest = {
            "popNewBall: txtPopTitle txtPopTitleShape imgNewBall",
            "scoreContainer: txtScore txtScoreShade",
            "addScoreContainer: txtAddScore txtAddScoreShade",
            "goodContainer: goodScore goodScoreShade good goodShade",
            "timeOutContainer: timeOut",
            "timerBarContainer: imgBar1 imgBar2",
            "newBallNotice: imgNewBall txtNewBall",
            "nodeChallengeEnd: chellengeEnd",
            "unlockCondition: ballHead condBar condBarBg mysteriousSkin txtCondTitle txtCond txtCondNum",
            "challengePop: txtChaTitle txtChaDesc btnPlay",
            "testModeWindow: abTestDropDown adsSandboxToggle neverswishToggle permaswishToggle pauseButton scoreObject scoreTextPrefab timerObject" };

        /// <summary>
        /// Fixed labels, "path key": the Text there (made if missing) is translated by
        /// LocalizationText.
        /// </summary>
        static readonly string[] Labels = { "Menu/best best", "Menu/btnPlay/play play", "Menu/btnSkin/skins skins",
            "Menu/btnChallenge/challenges challenges", "Menu/btnSet/settings settings", "SettingUI/txtSoundOn on",
            "SettingUI/txtSoundOff off", "SettingUI/txtMusicOn on", "SettingUI/txtMusicOff off", "SettingUI/txtVibrationOn on",
            "SettingUI/txtVibrationOff off", "Game/timeOutContainer/timeOut timeout" };

        /// <summary>
        /// A fresh start: everything reset, saves read from dataDir, the scenes registered, Main loaded
        /// and the app told it runs in front (Unity sends OnApplicationPause/Focus after Awake).
        /// </summary>
        public static void Start(string dataDir)
        {
            // Reset comes first, so a repeated Start builds on an empty host rather than beside
            // the previous run's objects.
            Host.Reset();
            // CreateDirectory does nothing when the directory exists. The full path is resolved
            // against the working directory at this moment.
            Directory.CreateDirectory(dataDir);
            Host.SetDataPath(Path.GetFullPath(dataDir));
            // Builders is read here, so builders added to it (as ToolScenes does) must be added
            // before Start to be registered.
            foreach (KeyValuePair<string, Action> b in Builders)
                Host.RegisterScene(b.Key, b.Value);
            Host.LoadScene("Main");
            Host.Pause(false);
            Host.Focus(true);
        }

        /// <summary>
        /// The path is relative to the executable's directory, not the working directory. A missing
        /// file throws FileNotFoundException and malformed JSON throws JsonException, each before
        /// any object is built.
        /// </summary>
        public static JsonElement Content()
        {
            return JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", "Game.json"))).RootElement;
        }

        /// <summary>
        /// A Canvas root gets a RectTransform when it is made, because UI layout needs one.
        /// </summary>
        internal static GameObject Root(List<GameObject> roots, string name, params Type[] types)
        {
            GameObject go = Array.IndexOf(types, typeof(Canvas)) >= 0 ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            // Deactivating at once means components added below do not get Awake or OnEnable until
            // the object is activated. With roots null, the object is kept out of BuildMain's
            // activation list.
            go.SetActive(false);
            roots?.Add(go);
            foreach (Type t in types)
                go.AddComponent(t);
            return go;
        }

        public static void BuildMain()
        {
            JsonElement json = Content();
            List<GameObject> roots = new List<GameObject>();

            // An orthographic size of 25 gives a view 50 units high, from -25 to 25. This matches
            // the Ground at y -25 and the Roof at y 25 in ModePrefab. The camera sits at z -10, in
            // front of the z 0 plane.
            Camera cam = Root(roots, "Main Camera", typeof(Camera), typeof(PostProcessingBehaviour)).GetComponent<Camera>();
            cam.tag = "MainCamera";
            cam.orthographic = true;
            cam.orthographicSize = 25;
            cam.transform.position = new Vector3(0, 0, -10);
            Root(roots, "EventSystem", typeof(EventSystem));

            // Prefabs: under an inactive root, so they never wake; the game clones them.
            Transform pre = Root(null, "Prefabs").transform;
            Dictionary<string, GameMode> modes = new Dictionary<string, GameMode>();
            // A JSON string is read as a game-mode class name, and an unknown name throws
            // KeyNotFoundException. Any other JSON value builds a fresh ball prefab from that
            // object. The requested type t is not consulted.
            Func<Type, JsonElement, object> resolve = (t, e) => e.ValueKind == JsonValueKind.String ? modes[e.GetString()] : BallPrefab(pre, e);
            // Every concrete GameMode subclass gets one prefab, keyed by its short type name. The
            // modes dictionary has to be complete before the skins below are applied, because
            // resolve reads it.
            foreach (Type m in GameAssembly.GetTypes())
                if (m.IsSubclassOf(typeof(GameMode)) && !m.IsAbstract)
                    modes[m.Name] = ModePrefab(pre, m.Name);

            List<BallParameters> skins = new List<BallParameters>();
            foreach (JsonElement e in json.GetProperty("skins").EnumerateArray())
            {
                // Apply is expected to set Prefab through resolve. The prefab object is then
                // renamed so each skin's ball is told apart: Id X gives "Ball_X". The home sprite
                // is looked up by the same Id.
                BallParameters bp = (BallParameters)Apply(ScriptableObject.CreateInstance<BallParameters>(), e, resolve);
                bp.name = bp.Id;
                bp.Prefab.gameObject.name = "Ball_" + bp.Id;
                bp.homeSprite = (Sprite)Art(typeof(Sprite), bp.Id);
                skins.Add(bp);
            }
            // Achievement and challenge components live under the inactive Prefabs root, so they
            // stay dormant templates. The features below go under FeatureManager, which is
            // activated.
            List<Achievement> achievements = Components<Achievement>(json, "achievements", pre, resolve);
            List<Challenge> challenges = Components<Challenge>(json, "challenges", pre, resolve);

            // Managers
            GameObject features = Root(roots, "FeatureManager", typeof(FeatureManager));
            Components<AbstractFeature>(json, "features", features.transform, resolve);
            GameManager gm = Root(roots, "GameManager", typeof(GameManager)).GetComponent<GameManager>();
            FPSCounter fps = Root(roots, "FPSCounter", typeof(FPSCounter)).GetComponent<FPSCounter>();
            // This needs a GameMode subclass named exactly NormalGameMode, or indexing throws
            // KeyNotFoundException.
            gm.references.NormalGameModePrefab = modes["NormalGameMode"];
            gm.references.fpsCounter = fps;
            gm.references.postProcessBehaviours = new[] { cam.GetComponent<PostProcessingBehaviour>() };
            gm.references.gameCameras = new[] { cam };
            gm.hoopGhostCrop = Child(gm, "HoopGhostCrop").AddComponent<CropWatcher>();
            Root(roots, "InventoryManager", typeof(InventoryManager)).GetComponent<InventoryManager>().references.ballParameters = skins.ToArray();
            Root(roots, "AchievementManager", typeof(AchievementManager)).GetComponent<AchievementManager>().references.achievementPrefabs = achievements;
            Root(roots, "ChallengeManager", typeof(ChallengeManager)).GetComponent<ChallengeManager>().ChallengePrefabList = challenges;
            HoopsManager hoops = Root(roots, "HoopsManager", typeof(HoopsManager)).GetComponent<HoopsManager>();
            hoops.references.hoopPrefab = HoopPrefab(pre);
            hoops.references.poolSize = 5;
            // The net collider is a 3D SphereCollider, kept with the prefabs.
            hoops.references.clothColliderPrefab = Child(pre, "HoopNetCollider").AddComponent<SphereCollider>();
            // Each name must resolve to a component type through Class. These roots carry no
            // further setup here.
            foreach (string name in new[] { "SoundManager", "PurchaseManager", "AdsManager", "OcMessage", "AnalyticsManager", "PassiveDailyCheck", "GameCenterWrapper", "DemoManager" })
                Root(roots, name, Class(name));

            BuildUI(Root(roots, "Canvas", typeof(Canvas), typeof(UIManager)), cam);
            // Fill runs on every root and then on the prefabs, all while still inactive. The roots
            // are then activated in creation order, camera first and Canvas last. The Prefabs root
            // is never activated, so its templates never wake.
            foreach (GameObject root in roots)
                Fill(root);
            Fill(pre.gameObject);
            foreach (GameObject root in roots)
                root.SetActive(true);
        }

        /// <summary>
        /// One component per JSON entry, on its own object under parent, its class named by "class".
        /// </summary>
        static List<T> Components<T>(JsonElement json, string key, Transform parent, Func<Type, JsonElement, object> resolve) where T : Component
        {
            // Each JSON entry needs a "class" property, or GetProperty throws. The component is
            // cast to T, so a class that is not a T throws InvalidCastException.
            List<T> list = new List<T>();
            foreach (JsonElement e in json.GetProperty(key).EnumerateArray())
            {
                string cls = e.GetProperty("class").GetString();
                T c = (T)Child(parent, cls).AddComponent(Class(cls));
                list.Add((T)Apply(c, e, resolve));
            }
            return list;
        }

        /// <summary>
        /// A ball prefab: body, collider, tag "Ball" and the skin class the JSON object names.
        /// </summary>
        static Ball BallPrefab(Transform pre, JsonElement e)
        {
            // Each call makes a new "Ball" child, so every skin gets its own prefab rather than a
            // shared one.
            GameObject go = Child(pre, "Ball");
            go.tag = "Ball";
            Rigidbody2D body = go.AddComponent<Rigidbody2D>();
            go.AddComponent<CircleCollider2D>();
            BallSkin skin = (BallSkin)go.AddComponent(Class(e.GetProperty("class").GetString()));
            skin.references.spriteRenderer = go.AddComponent<SpriteRenderer>();
            // The skin's JSON is applied with a null resolver.
            Apply(skin, e, null);
            // Ball is added after the skin and gets the same Rigidbody2D that was created above.
            Ball ball = go.AddComponent<Ball>();
            ball.references.rigid2d = body;
            return ball;
        }

        static T Collider<T>(Transform parent, string name, string tag) where T : Collider2D
        {
            GameObject go = Child(parent, name);
            go.tag = tag;
            return go.AddComponent<T>();
        }

        static Hoop HoopPrefab(Transform pre)
        {
            // The tags given below are the ones Commands.Tagged searches for. The ring
            // ("HoopEnter") and the border sit on the inner "hoop" transform, which carries the
            // rigidbody and hinge. The zone ("HoopZone") and both panels ("HoopPanel") sit on the
            // outer root.
            Hoop hoop = Child(pre, "Hoop").AddComponent<Hoop>();
            Hoop.EditorReferences r = hoop.references;
            r.hoop = Child(hoop, "hoop").transform;
            r.hoopRigid2d = r.hoop.gameObject.AddComponent<Rigidbody2D>();
            r.hoopJoint = r.hoop.gameObject.AddComponent<HingeJoint2D>();
            Collider<CircleCollider2D>(r.hoop, "Enter", "HoopEnter");
            r.hoopBorderCollider = Collider<BoxCollider2D>(r.hoop, "Border", "Untagged").gameObject;
            GameObject net = Child(r.hoop, "Net");
            r.hoopNet = net.AddComponent<Cloth>();
            r.netRenderer = net.AddComponent<SkinnedMeshRenderer>();
            r.hoopFrontRenderer = Child(r.hoop, "Front").AddComponent<SpriteRenderer>();
            r.hoopBackRenderer = Child(r.hoop, "Back").AddComponent<SpriteRenderer>();
            Collider<BoxCollider2D>(hoop.transform, "Zone", "HoopZone");
            r.panelSide = Collider<BoxCollider2D>(hoop.transform, "PanelSide", "HoopPanel").transform;
            r.panelUp = Collider<BoxCollider2D>(hoop.transform, "PanelUp", "HoopPanel").transform;
            r.supportRenderer = Child(hoop, "Support").AddComponent<SpriteRenderer>();
            // The five renderers are listed together: front, back, support and the two panels.
            r.spriteRenderers = new[] { r.hoopFrontRenderer, r.hoopBackRenderer, r.supportRenderer,
                r.panelSide.gameObject.AddComponent<SpriteRenderer>(), r.panelUp.gameObject.AddComponent<SpriteRenderer>() };
            r.waveContainer = Child(hoop, "Wave").transform;
            r.waveSprite = r.waveContainer.gameObject.AddComponent<SpriteRenderer>();
            return hoop;
        }

        /// <summary>
        /// A game-mode prefab: the mode, the ball start points and its walls.
        /// </summary>
        static GameMode ModePrefab(Transform pre, string cls)
        {
            GameMode mode = (GameMode)Child(pre, cls).AddComponent(Class(cls));
            // Class names starting with "MeteorJam" get left and right start points at x 8 and x
            // -8, with impulses (0, 800) and (600, 600). Other modes get one start point at the
            // origin, raised to y 12 for CutTheRopeMode, with impulses (150, 600) and (200, 1000).
            bool meteor = cls.StartsWith("MeteorJam"), rope = cls == "CutTheRopeMode";
            Set(mode, "references.firstImpulseForce", meteor ? new Vector2(0, 800) : new Vector2(150, 600));
            Set(mode, "references.impulseForce", meteor ? new Vector2(600, 600) : new Vector2(200, 1000));
            if (meteor)
            {
                Set(mode, "references.ballStartRightPosition", Point(mode, "ballStartRightPosition", 8, 0));
                Set(mode, "references.ballStartLeftPosition", Point(mode, "ballStartLeftPosition", -8, 0));
            }
            else
                Set(mode, "references.ballStartPosition", Point(mode, "ballStartPosition", 0, rope ? 12 : 0));

            Walls walls = Child(mode, "Walls").AddComponent<Walls>();
            Set(mode, "references.walls", walls);
            // A side wall's direction points inward: the left wall gets Vector3.right and the
            // right wall gets Vector3.left. leftWall2 and rightWall2 are solid and teleport
            // nowhere.
            walls.references.leftWall = Wall(walls, "leftWall", 0, false, Vector3.right);
            walls.references.rightWall = Wall(walls, "rightWall", 0, false, Vector3.left);
            walls.references.leftWall2 = Wall(walls, "leftWall2", 0, true, Vector3.zero);
            walls.references.rightWall2 = Wall(walls, "rightWall2", 0, true, Vector3.zero);
            // The ground is the line Ball's shadow keeps to; a deadly ground/roof has a trigger too.
            Wall(walls, "Ground", -25, true, Vector3.zero).gameObject.AddComponent<WallGround>();
            Wall(walls, "Roof", 25, true, Vector3.zero).gameObject.AddComponent<WallRoof>();
            // Only DeadlyRoofBottomGameMode gets a second BoxCollider2D on its ground and roof.
            // Commands.Contact collides with the first collider and sends the deadly trigger to
            // the second one.
            if (cls == "DeadlyRoofBottomGameMode")
                foreach (string w in new[] { "Ground", "Roof" })
                {
                    walls.transform.Find(w).gameObject.AddComponent<BoxCollider2D>();
                    walls.transform.Find(w).gameObject.AddComponent<WallDeadly>();
                }
            return mode;
        }

        static Transform Point(GameMode mode, string name, float x, float y)
        {
            Transform t = Child(mode, name).transform;
            t.localPosition = new Vector3(x, y, 0);
            return t;
        }

        /// <summary>
        /// A solid wall (teleport Vector3.zero) or a side wall that teleports the ball across.
        /// </summary>
        static Transform Wall(Walls walls, string name, float y, bool solid, Vector3 teleport)
        {
            // Every wall sits at local x 0. Only y is set here: 0 for the side walls, -25 for the
            // ground and 25 for the roof.
            Transform t = Child(walls, name).transform;
            t.localPosition = new Vector3(0, y, 0);
            t.gameObject.AddComponent<BoxCollider2D>();
            if (!solid)
                t.gameObject.AddComponent<WallSideTeleport>().direction = teleport;
            return t;
        }

        static void BuildUI(GameObject canvas, Camera cam)
        {
            UIManager ui = canvas.GetComponent<UIManager>();
            // Each screen gets its own child of the canvas. Msg and RemoveAd are built but not
            // stored on UIManager, and Commands.Find reaches them by name.
            Func<string, Type, Component> screen = (name, t) => Child(canvas.transform, name, true).AddComponent(t);
            ui.menu = (Menu)screen("Menu", typeof(Menu));
            ui.settingUi = (SettingUI)screen("SettingUI", typeof(SettingUI));
            ui.skinUi = (SkinUI)screen("SkinUI", typeof(SkinUI));
            ui.challengeUi = (ChallengeUI)screen("ChallengeUI", typeof(ChallengeUI));
            ui.game = (Game)screen("Game", typeof(Game));
            ui.revive = (Revive)screen("Revive", typeof(Revive));
            ui.finish = (Finish)screen("Finish", typeof(Finish));
            screen("Msg", typeof(Msg));
            screen("RemoveAd", typeof(RemoveAd));
            ui.settingUi.references.offColor = new Color(0.4f, 0.4f, 0.4f, 1f);

            // Slot templates: inactive children of the lists the screens clone them into.
            SkinSlot skin = Slot<SkinSlot>(ui.skinUi, out ui.skinUi.references.scroll);
            // Unlocked slots are drawn in white. Locked slots are darkened to 0.3 grey, and their
            // background to 0.5 grey.
            ui.skinUi.references.skinSlotPrefab = skin;
            skin.references.unlockedColor = skin.references.unlockedBackgroundColor = Color.white;
            skin.references.lockedColor = new Color(0.3f, 0.3f, 0.3f, 1f);
            skin.references.lockedBackgroundColor = new Color(0.5f, 0.5f, 0.5f, 1f);
            ChallengeSlot challenge = Slot<ChallengeSlot>(ui.challengeUi, out ui.challengeUi.references.scroll);
            ui.challengeUi.references.challengeSlotPrefab = challenge;
            foreach (string level in new[] { "easy:2AFFFF", "medium:FFB402", "hard:FF292B" })
            {
                // Each entry is "level:hex". For example, "easy:2AFFFF" yields p[0] "easy" and the
                // colour #2AFFFF. It sets references.easyColorPattern with the sprite "easy", and
                // references.easyColorPatternCompleted with the sprite "easyCompleted".
                string[] p = level.Split(':');
                Color color;
                ColorUtility.TryParseHtmlString("#" + p[1], out color);
                Set(challenge, "references." + p[0] + "ColorPattern", new ChallengeSlot.ColorPattern { text = color, spBg = (Sprite)Art(typeof(Sprite), p[0]) });
                Set(challenge, "references." + p[0] + "ColorPatternCompleted", new ChallengeSlot.ColorPattern { spBg = (Sprite)Art(typeof(Sprite), p[0] + "Completed") });
            }

            DebugManager debug = Child(canvas.transform, "DebugManager").AddComponent<DebugManager>();
            debug.references.backgroundCamera = cam;
            // The true argument includes inactive screens. DebugManager is not a Screen, so it is
            // added to the list by hand so that it is filled and nested too.
            List<Component> parts = new List<Component>(canvas.GetComponentsInChildren<Telretor.Screens.Screen>(true)) { debug };
            foreach (Component s in parts)
            {
                Fill(s.gameObject);
                foreach (string line in Nest)
                {
                    // Removing the colon leaves the container name first. "scoreContainer:
                    // txtScore txtScoreShade" becomes scoreContainer, txtScore, txtScoreShade.
                    // Every line is tried on every screen, and only a screen holding the container
                    // is changed.
                    string[] names = line.Replace(":", "").Split(' ');
                    Transform node = Deep(s.transform, names[0]);
                    for (int i = 1; node != null && i < names.Length; i++)
                        (s.transform.Find(names[i]) ?? Deep(s.transform, names[i]))?.SetParent(node, false);
                }
            }
            foreach (string label in Labels)
            {
                // "Menu/btnPlay/play play" gives path "Menu/btnPlay/play", parent "Menu/btnPlay"
                // and key "play". Every entry needs a "/" in its path, or Substring receives -1
                // and throws.
                string path = label.Substring(0, label.IndexOf(' ')), parent = path.Substring(0, path.LastIndexOf('/'));
                // An existing node at the path is reused. Otherwise a child named by the last path
                // segment is made under the parent and given a Text.
                Transform t = canvas.transform.Find(path) ?? Child(canvas.transform.Find(parent), path.Substring(parent.Length + 1)).AddComponent<Text>().transform;
                t.gameObject.AddComponent<LocalizationText>().key = label.Substring(path.Length + 1);
            }
            ui.references.mainCamera = cam;
            ui.references.skinObject = ui.skinUi;
            ui.references.challengeObject = ui.challengeUi;
            // These read fields of the Game screen, so they must come after the Fill loop above.
            ui.references.timerBarContainer = (RectTransform)ui.game.timerBarContainer.transform;
            ui.references.pauseObject = ui.game.pauseUi.gameObject;
            ui.references.pauseButton = ui.game.buttons.btnPause.gameObject;
            // The debug window's marketing toggles hide the game's own pause button, score and timer.
            debug.references.pauseButton = ui.game.buttons.btnPause.gameObject.AddComponent<CanvasGroup>();
            // The CanvasGroup added to the pause button is what the debug toggles use to hide it.
            // Commands.Print skips any node whose group alpha is 0.
            debug.references.scoreObject = ui.game.scoreContainer.gameObject;
            debug.references.timerObject = ui.game.timerBarContainer.gameObject;

            // The toggles are set off before any listener is attached, so this assignment fires no
            // callback.
            debug.references.neverswishToggle.isOn = debug.references.permaswishToggle.isOn = debug.references.adsSandboxToggle.isOn = false;
            debug.references.neverswishToggle.onValueChanged.AddListener(debug.CALLBACK_TOGGLE_Neverswish);
            debug.references.permaswishToggle.onValueChanged.AddListener(debug.CALLBACK_TOGGLE_Permaswish);
            debug.references.adsSandboxToggle.onValueChanged.AddListener(debug.CALLBACK_TOGGLE_AdsSandboxMode);
            debug.references.abTestDropDown.onValueChanged.AddListener(debug.CALLBACK_EVENT_OnABTestGroupChanged);
        }

        static T Slot<T>(Component screen, out ScrollRect scroll) where T : Component
        {
            // The hierarchy is screen/scroll/Content/template, with the template named after its
            // type.
            scroll = Child(screen, "scroll").AddComponent<ScrollRect>();
            return Child(Child(scroll, "Content").transform, typeof(T).Name, true).AddComponent<T>();
        }

        /// <summary>
        /// Depth-first, checking each child before that child's descendants and before its later
        /// siblings. It returns the first match, never tests t itself, and returns null when
        /// nothing matches.
        /// </summary>
        public static Transform Deep(Transform t, string name)
        {
            foreach (Transform c in t)
            {
                Transform found = c.name == name ? c : Deep(c, name);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
