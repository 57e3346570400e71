// Stand-in for Unity's engine: the player loop (frames, messages, scenes) and its host API,
// plus Application, Time, Input and GUI.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

// The tests read what the stand-ins recorded (an Animator's state); NGUI's replacement finds
// inspector-wired methods the way the engine finds messages.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Game.Tests")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("NGUI")]

namespace UnityEngine
{
    public static class Player
    {
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<Animator> animators = new List<Animator>();
        private static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        private static int deferDepth;
        private static string pendingLoad;
        private static AsyncOperation pendingLoadOperation;
        private static string pressedGui;
        internal static string activeGui;
        internal static Vector2 touch;
        internal static int frame;
        internal static double time;
        internal static float deltaTime = 1f / 60f;

        public static string CurrentScene { get; private set; }

        public static float Time
        {
            get { return (float)time; }
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        internal static bool HasScene(string name)
        {
            return name != null && scenes.ContainsKey(name);
        }

        // Destroys all but the DontDestroyOnLoad objects, then builds the scene; Awake runs after the builder.
        public static void LoadScene(string name)
        {
            Action build;
            if (name == null || !scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject root in new List<GameObject>(roots))
            {
                if (!root.keepOnLoad)
                    Object.DestroyNow(root);
            }
            CurrentScene = name;
            BeginDefer();
            try
            {
                build();
            }
            finally
            {
                EndDefer();
            }
        }

        internal static void RequestLoad(string name, AsyncOperation operation)
        {
            pendingLoad = name;
            pendingLoadOperation = operation;
        }

        public static void Frame()
        {
            frame++;
            // Each frame advances time by exactly 1/targetFrameRate, or by 1/60 when no rate is
            // set, whereas Unity measures the real elapsed time.
            deltaTime = Application.targetFrameRate <= 0 ? 1f / 60f : 1f / Application.targetFrameRate;
            time += deltaTime;
            behaviours.RemoveAll(b => !b.IsAlive());
            List<MonoBehaviour> list = new List<MonoBehaviour>(behaviours);

            foreach (MonoBehaviour b in list)
            {
                if (b.awoken && !b.started && Runs(b))
                {
                    b.started = true;
                    IEnumerator routine = CallMessage(b, "Start") as IEnumerator;
                    if (routine != null)
                        StartCoroutine(b, routine);
                }
            }
            // No LateUpdate pass follows the Update pass, unlike Unity, which calls LateUpdate
            // after all Update calls of the frame.
            foreach (MonoBehaviour b in list)
            {
                if (b.started && Runs(b))
                    CallMessage(b, "Update");
            }
            // FixedUpdate runs exactly once per frame, after Update, whereas Unity runs it on its
            // own fixed timestep before Update, zero or several times a frame.
            foreach (MonoBehaviour b in list)
            {
                if (b.started && Runs(b))
                    CallMessage(b, "FixedUpdate");
            }
            foreach (Animator a in new List<Animator>(animators))
            {
                if (!a.Advance(deltaTime))
                    animators.Remove(a);
            }
            RunInvokes();
            RunCoroutines();
            activeGui = pressedGui;
            pressedGui = null;
            // OnGUI is called once per frame, whereas Unity calls it several times a frame, once
            // for each GUI event such as layout and repaint.
            foreach (MonoBehaviour b in list)
            {
                if (b.started && Runs(b))
                    CallMessage(b, "OnGUI");
            }
            activeGui = null;
            RunDestroys();
            if (pendingLoad != null)
            {
                string name = pendingLoad;
                AsyncOperation operation = pendingLoadOperation;
                pendingLoad = null;
                pendingLoadOperation = null;
                LoadScene(name);
                if (operation != null)
                    operation.done = true;
            }
        }

        public static void Run(float seconds)
        {
            double end = time + seconds;
            while (time + 1e-6 < end)
                Frame();
        }

        public static void Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogWarning("Click: object is missing or inactive");
                return;
            }
            foreach (Component c in new List<Component>(go.components))
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && b.enabled)
                    CallMessage(b, "OnClick");
            }
        }

        public static void SetTouch(Vector2 position)
        {
            touch = position;
        }

        public static void PressGui(string label)
        {
            pressedGui = label;
        }

        // SendMessage: every component with a method of that name (0 or 1 parameter).
        public static void Send(GameObject go, string method, string arg)
        {
            bool received = false;
            if (go != null && go.activeInHierarchy)
            {
                foreach (Component c in new List<Component>(go.components))
                {
                    MethodInfo m = FindMethod(c.GetType(), method, -1);
                    if (m == null)
                        continue;
                    received = true;
                    ParameterInfo[] parameters = m.GetParameters();
                    object[] args = null;
                    if (parameters.Length == 1)
                    {
                        Type type = parameters[0].ParameterType;
                        args = new object[] { arg == null || type.IsAssignableFrom(typeof(string)) ? arg : Convert.ChangeType(arg, type, CultureInfo.InvariantCulture) };
                    }
                    Call(c, m, args);
                }
            }
            if (!received)
                Debug.LogError("SendMessage " + method + " has no receiver!");
        }

        public static void Quit()
        {
            foreach (MonoBehaviour b in new List<MonoBehaviour>(behaviours))
            {
                if (b.IsAlive())
                    CallMessage(b, "OnApplicationQuit");
            }
        }

        public static void Reset()
        {
            foreach (GameObject root in new List<GameObject>(roots))
                Object.DestroyNow(root);
            roots.Clear();
            behaviours.Clear();
            pendingAwake.Clear();
            coroutines.Clear();
            invokes.Clear();
            animators.Clear();
            destroys.Clear();
            deferDepth = 0;
            pendingLoad = null;
            pendingLoadOperation = null;
            pressedGui = null;
            activeGui = null;
            touch = new Vector2(0f, 0f);
            frame = 0;
            time = 0;
            Application.targetFrameRate = -1;
            deltaTime = 1f / 60f;
            CurrentScene = null;
            PlayerPrefs.ClearCache();
            Resources.ClearCache();
        }

        public static GameObject Find(string nameOrPath)
        {
            return FindObject(nameOrPath, true);
        }

        public static List<GameObject> Roots()
        {
            return new List<GameObject>(roots);
        }

        // ---- object lookup ----

        internal static GameObject FindObject(string path, bool includeInactive)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            bool rooted = path.StartsWith("/");
            string[] parts = (rooted ? path.Substring(1) : path).Split('/');
            foreach (GameObject root in roots)
            {
                GameObject found = rooted
                    ? (root.name == parts[0] && (includeInactive || root.active) ? Descend(root, parts, 1, includeInactive) : null)
                    : Search(root, parts, includeInactive);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static GameObject Search(GameObject go, string[] parts, bool includeInactive)
        {
            if (!includeInactive && !go.active)
                return null;
            if (go.name == parts[0])
            {
                GameObject found = Descend(go, parts, 1, includeInactive);
                if (found != null)
                    return found;
            }
            foreach (Transform child in go.transform.children)
            {
                GameObject found = Search(child.gameObject, parts, includeInactive);
                if (found != null)
                    return found;
            }
            return null;
        }

        internal static GameObject Descend(GameObject go, string[] parts, int index, bool includeInactive)
        {
            if (index == parts.Length)
                return go;
            foreach (Transform child in go.transform.children)
            {
                if (child.gameObject.name == parts[index] && (includeInactive || child.gameObject.active))
                {
                    GameObject found = Descend(child.gameObject, parts, index + 1, includeInactive);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        // ---- Awake ----

        internal static void BeginDefer()
        {
            deferDepth++;
        }

        internal static void EndDefer()
        {
            if (--deferDepth > 0)
                return;
            while (pendingAwake.Count > 0)
            {
                List<MonoBehaviour> list = new List<MonoBehaviour>(pendingAwake);
                pendingAwake.Clear();
                foreach (MonoBehaviour b in list)
                    Awake(b);
            }
        }

        internal static void Added(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null || c.gameObject.template)
                return;
            behaviours.Add(b);
            if (deferDepth > 0)
                pendingAwake.Add(b);
            else
                Awake(b);
        }

        // The object became active: components that never had Awake get it now.
        internal static void RequestAwake(GameObject go)
        {
            List<Component> found = new List<Component>();
            GameObject.Collect(go, typeof(MonoBehaviour), found, false);
            foreach (Component c in found)
            {
                MonoBehaviour b = (MonoBehaviour)c;
                if (b.awoken)
                    continue;
                if (deferDepth > 0)
                    pendingAwake.Add(b);
                else
                    Awake(b);
            }
        }

        private static void Awake(MonoBehaviour b)
        {
            if (b.awoken || !b.IsAlive() || b.gameObject.template || !b.gameObject.activeInHierarchy)
                return;
            b.awoken = true;
            CallMessage(b, "Awake");
        }

        private static bool Runs(MonoBehaviour b)
        {
            return b.IsAlive() && b.enabled && b.gameObject.activeInHierarchy;
        }

        // ---- reflection ----

        // Instance method by name, private and inherited ones included; args < 0 means 0 or 1 parameter.
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            (Type, string, int) key = (type, name, args);
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int count = m.GetParameters().Length;
                    if (m.Name == name && !m.IsGenericMethodDefinition && (args < 0 ? count <= 1 : count == args))
                    {
                        found = m;
                        break;
                    }
                }
            }
            methods[key] = found;
            return found;
        }

        private static object CallMessage(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name, 0);
            return m == null ? null : Call(b, m, null);
        }

        // Exceptions from scripts are logged and the player goes on, as in Unity.
        internal static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                return null;
            }
        }

        // ---- coroutines and invokes ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
                return null;
            if (!owner.IsAlive() || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static void StopCoroutines(GameObject go)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.done || c.owner.gameObject == null)
                    continue;
                for (Transform t = c.owner.transform; t != null; t = t.parentTransform)
                {
                    if (t.gameObject == go)
                    {
                        c.Stop();
                        break;
                    }
                }
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine c in new List<Coroutine>(coroutines))
            {
                if (c.done)
                    continue;
                if (!c.OwnerAlive())
                    c.Stop();
                else if (c.Ready())
                    c.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            if (FindMethod(owner.GetType(), method, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            Invocation inv = new Invocation();
            inv.owner = owner;
            inv.method = method;
            inv.due = time + delay;
            inv.rate = rate;
            invokes.Add(inv);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (Invocation inv in invokes)
            {
                if (inv.owner == owner && inv.method == method)
                    inv.cancelled = true;
            }
            invokes.RemoveAll(inv => inv.cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Exists(inv => !inv.cancelled && inv.owner == owner && inv.method == method);
        }

        private static void RunInvokes()
        {
            foreach (Invocation inv in new List<Invocation>(invokes))
            {
                if (inv.cancelled || !inv.owner.IsAlive())
                {
                    inv.cancelled = true;
                    continue;
                }
                if (!inv.owner.gameObject.activeInHierarchy || time + 1e-6 < inv.due)
                    continue;
                MethodInfo m = FindMethod(inv.owner.GetType(), inv.method, 0);
                if (inv.rate < 0f)
                {
                    inv.cancelled = true;
                    Call(inv.owner, m, null);
                    continue;
                }
                // Repeating: rate 0 runs every frame; otherwise as often as the rate asks.
                do
                {
                    inv.due = inv.rate > 0f ? inv.due + inv.rate : time + 1e-5;
                    Call(inv.owner, m, null);
                }
                while (inv.rate > 0f && !inv.cancelled && inv.owner.IsAlive() && time + 1e-6 >= inv.due);
            }
            invokes.RemoveAll(inv => inv.cancelled);
        }

        // An Animator whose clip has an end to raise.
        internal static void Animate(Animator animator)
        {
            if (!animators.Contains(animator))
                animators.Add(animator);
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, double>(obj, time + delay));
        }

        private static void RunDestroys()
        {
            List<Object> due = new List<Object>();
            for (int i = destroys.Count - 1; i >= 0; i--)
            {
                if (time + 1e-6 >= destroys[i].Value)
                {
                    due.Insert(0, destroys[i].Key);
                    destroys.RemoveAt(i);
                }
            }
            foreach (Object obj in due)
                Object.DestroyNow(obj);
        }
    }

    public static class Application
    {
        private static string persistentPath;

        public static int targetFrameRate { get; set; } = -1;

        public static bool isPlaying
        {
            get { return true; }
        }

        internal static string baseDirectory
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        // "<base dir>/Data": dropping the last 5 characters gives the base directory.
        public static string dataPath
        {
            get { return baseDirectory + "/Data"; }
        }

        public static string streamingAssetsPath
        {
            get { return baseDirectory + "/Assets/StreamingAssets"; }
        }

        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null)
                    persistentPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
            // Unity's persistentDataPath has no setter, but here it can be set, and each read also
            // creates the directory.
            set { persistentPath = value; }
        }

        // Loads at the end of the current frame.
        public static void LoadLevel(string name)
        {
            if (!Player.HasScene(name))
            {
                Player.LoadScene(name);   // logs the error
                return;
            }
            Player.RequestLoad(name, null);
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            if (!Player.HasScene(levelName))
            {
                Player.LoadScene(levelName);   // logs the error
                return null;
            }
            AsyncOperation operation = new AsyncOperation();
            Player.RequestLoad(levelName, operation);
            return operation;
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            get { return Player.deltaTime; }
        }
    }

    public static class Input
    {
        public static Touch GetTouch(int index)
        {
            // The index is ignored, so any index returns the touch given to Player.SetTouch,
            // whereas Unity returns the touch at that index.
            return new Touch(Player.touch, 0);
        }
    }

    public static class GUI
    {
        // True for the label given to Player.PressGui, during the next OnGUI pass.
        public static bool Button(Rect position, string text)
        {
            // The position rectangle is ignored, whereas Unity returns true only for a click
            // inside it.
            return Player.activeGui != null && Player.activeGui == text;
        }

        public static string TextField(Rect position, string text)
        {
            // The text comes back unchanged, so nothing is ever typed, whereas Unity returns the
            // edited text.
            return text;
        }
    }
}
