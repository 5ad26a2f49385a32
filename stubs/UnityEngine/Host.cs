// Stand-in of the Unity engine's player loop (not Unity): scenes, messages, frames, coroutines, input, time and prefs, driven by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's side of the engine: it builds levels and prefabs, steps frames and feeds input.</summary>
    public static class Host
    {
        public const float FrameTime = 0.02f;
        /// <summary>Builds the scene of a level; called on each load.</summary>
        public static Action<int> LevelBuilder;
        public static bool QuitRequested;
        public static int Frame;
        internal static List<GameObject> scene = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Component> arriving;
        static HashSet<Component> started = new HashSet<Component>();
        static int? levelToLoad;
        static bool inFrame;
        static double clock;
        static readonly Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();

        /// <summary>An object outside the scene: its scripts don't run and Find doesn't see it.</summary>
        public static GameObject Prefab(string name) { return new GameObject(name, false); }

        /// <summary>A child object, in the scene when its parent is.</summary>
        public static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name, parent.inScene);
            child.transform.parent = parent.transform;
            return child;
        }

        public static void Reset()
        {
            Unload();
            PlayerPrefs.DeleteAll();
            Input.Clear();
            Time.timeScale = 1;
            Time.time = 0;
            clock = 0;
            Frame = 0;
            AudioListener.pause = false;
            QuitRequested = false;
            levelToLoad = null;
        }

        public static void LoadLevel(int level)
        {
            if (inFrame) { levelToLoad = level; return; }
            Unload();
            Application.loadedLevel = level;
            arriving = new List<Component>();
            LevelBuilder(level);
            List<Component> built = arriving;
            arriving = null;
            foreach (Component c in built) Arrive(c);
        }

        static void Unload()
        {
            // Unloading only marks objects and components destroyed; unlike Unity, this stub sends
            // no OnDisable or OnDestroy.
            foreach (GameObject o in scene)
            {
                o.destroyed = true;
                foreach (Component c in o.components) c.destroyed = true;
            }
            scene.Clear();
            GUI.Clear();
            coroutines.Clear();
            started.Clear();
        }

        /// <summary>Awake, Main and OnEnable as a component starts to exist in the scene.</summary>
        internal static void Arrive(Component c)
        {
            if (arriving != null) { arriving.Add(c); return; }
            if (!(c is MonoBehaviour)) return;
            Call(c, "Awake");
            Call(c, "Main");
            if (((MonoBehaviour)c).enabled) Call(c, "OnEnable");
        }

        /// <summary>One frame; the host's events of this frame (mouse, messages) come before Update.</summary>
        public static void Step(Action events = null)
        {
            inFrame = true;
            Frame++;
            // deltaTime is a fixed 0.02 s times timeScale in this stub, where Unity measures the
            // real time since the last frame.
            Time.deltaTime = FrameTime * Time.timeScale;
            clock += Time.deltaTime;
            Time.time = (float)clock;
            List<MonoBehaviour> fresh;
            while ((fresh = Behaviours().Where(b => !started.Contains(b)).ToList()).Count > 0)
                foreach (MonoBehaviour b in fresh)
                {
                    started.Add(b);
                    Message(b, "Start");
                }
            if (events != null) events();
            // This stub never calls FixedUpdate, while Unity calls it on its fixed time step.
            foreach (MonoBehaviour b in Behaviours()) Call(b, "Update");
            foreach (Coroutine c in coroutines.ToList()) if (c.Ready()) c.Advance();
            coroutines.RemoveAll(c => c.done);
            foreach (MonoBehaviour b in Behaviours()) Call(b, "LateUpdate");
            // As Unity repaints after input events, OnGUI runs twice: the event pass takes what the host
            // typed and pressed, then the repaint pass is the one recorded.
            for (int pass = 0; pass < 2; pass++)
            {
                GUI.BeginPass();
                foreach (MonoBehaviour b in Behaviours()) Call(b, "OnGUI");
            }
            Input.EndFrame();
            inFrame = false;
            if (levelToLoad.HasValue)
            {
                int level = levelToLoad.Value;
                levelToLoad = null;
                LoadLevel(level);
            }
        }

        public static void Wait(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0 && !QuitRequested; i--) Step();
        }

        /// <summary>The components of the scene's active objects, in scene order.</summary>
        internal static IEnumerable<Component> ActiveComponents()
        {
            return scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components);
        }

        static List<MonoBehaviour> Behaviours()
        {
            return ActiveComponents().OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
        }

        /// <summary>Calls a message on every script of the object that has it (public or not).</summary>
        public static void Send(GameObject target, string message, params object[] args)
        {
            foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList()) Message(b, message, args);
        }

        /// <summary>Calls a message on one script; an IEnumerator result runs as a coroutine.</summary>
        static void Message(MonoBehaviour b, string message, params object[] args)
        {
            var routine = Call(b, message, args) as IEnumerator;
            if (routine != null) b.StartCoroutine(routine);
        }

        static object Call(Component c, string message, params object[] args)
        {
            MethodInfo m = Method(c.GetType(), message, args.Length);
            if (m == null && args.Length == 1) { m = Method(c.GetType(), message, 0); args = new object[0]; }
            if (m == null) return null;
            ParameterInfo[] parameters = m.GetParameters();
            object[] values = args.Select((a, i) => Boo.Lang.Runtime.RuntimeServices.Coerce(a, parameters[i].ParameterType)).ToArray();
            try { return m.Invoke(c, values); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        static MethodInfo Method(Type type, string name, int count)
        {
            var key = Tuple.Create(type, name + "/" + count);
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == count);
                methods[key] = m;
            }
            return m;
        }

        /// <summary>As Unity's console, a script's exception is logged and the game goes on.</summary>
        internal static void Report(Exception e)
        {
            Console.WriteLine("[exception] " + e.GetType().Name + ": " + e.Message);
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        object waitingFor;
        float until;
        int frame;

        internal void Advance()
        {
            frame = Host.Frame;
            try { done = !routine.MoveNext(); }
            catch (Exception e) { Host.Report(e); done = true; }
            if (done) return;
            waitingFor = routine.Current;
            if (waitingFor is WaitForSeconds) until = Time.time + ((WaitForSeconds)waitingFor).seconds;
        }

        internal bool Ready()
        {
            if (!owner) done = true;
            if (done || Host.Frame <= frame) return false;
            if (waitingFor is WaitForSeconds) return Time.time >= until - 0.0001f;
            if (waitingFor is Coroutine) return ((Coroutine)waitingFor).done;
            return true;
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Input
    {
        static HashSet<string> keysDown = new HashSet<string>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>The host presses a key: GetKeyDown is true in the next frame.</summary>
        public static void Press(string key) { keysDown.Add(key); }
        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static bool GetKeyDown(string key) { return keysDown.Contains(key); }

        /// <summary>
        /// An axis never set reads 0 in this stub, where Unity throws ArgumentException for a name
        /// not defined in its Input settings.
        /// </summary>
        public static float GetAxis(string name)
        {
            float value;
            return axes.TryGetValue(name, out value) ? value : 0;
        }

        internal static void EndFrame() { keysDown.Clear(); }
        internal static void Clear() { keysDown.Clear(); axes.Clear(); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs = new Dictionary<string, object>();
        /// <summary>The file that Load reads and Save writes, as Unity keeps prefs on disk; null keeps nothing.</summary>
        public static string FilePath;

        public static int GetInt(string key) { object v; return prefs.TryGetValue(key, out v) && v is int ? (int)v : 0; }
        public static float GetFloat(string key) { object v; return prefs.TryGetValue(key, out v) && v is float ? (float)v : 0; }
        public static string GetString(string key) { object v; return prefs.TryGetValue(key, out v) && v is string ? (string)v : ""; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static void SetFloat(string key, float value) { prefs[key] = value; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static void DeleteAll() { prefs.Clear(); }

        /// <summary>Reads the stored prefs, one a line: type (i, f or s), key and value, escaped.</summary>
        public static void Load()
        {
            if (FilePath == null || !File.Exists(FilePath)) return;
            foreach (string[] p in File.ReadAllLines(FilePath).Select(line => line.Split('\t').Select(Uri.UnescapeDataString).ToArray()))
                prefs[p[1]] = p[0] == "i" ? int.Parse(p[2], CultureInfo.InvariantCulture)
                    : p[0] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)p[2];
        }

        public static void Save()
        {
            if (FilePath == null) return;
            File.WriteAllLines(FilePath, prefs.Select(p => string.Join("\t", new[] { p.Value is int ? "i" : p.Value is float ? "f" : "s",
                p.Key, Convert.ToString(p.Value, CultureInfo.InvariantCulture) }.Select(Uri.EscapeDataString))));
        }
    }

    public static class Application
    {
        public static int loadedLevel;
        public static bool isWebPlayer { get { return false; } }
        public static void LoadLevel(int index) { Host.LoadLevel(index); }
        /// <summary>
        /// Quit here only sets the flag that the host's loop checks, where Unity closes the player.
        /// </summary>
        public static void Quit() { Host.QuitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Screen
    {
        /// <summary>
        /// This stub gives a fixed 1024 by 768, where Unity gives the real screen size.
        /// </summary>
        public static int width { get { return 1024; } }
        public static int height { get { return 768; } }
    }
}
