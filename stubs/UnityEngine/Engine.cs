// Stand-in for the Unity engine's player loop and its small services (Time, Screen, Input, Debug,
// Application, PlayerPrefs, JsonUtility, SceneManager). Engine is the host-only part: the example
// and the tests call it where the engine would run frames on its own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        private static readonly FrameContext context = new FrameContext();
        internal static string pendingScene;
        private static bool building;
        internal static string activeScene = "";

        /// <summary>Registers the code that builds a scene's objects, run when that scene is loaded.</summary>
        public static void RegisterScene(string name, Action builder) { sceneBuilders[name] = builder; }

        /// <summary>Marks a hierarchy as a prefab asset: it is not in the scene and none of its scripts run.</summary>
        public static GameObject MakePrefab(GameObject root)
        {
            root.asset = true;
            return root;
        }

        /// <summary>Runs one frame of the given length.</summary>
        public static void RunFrame(float deltaTime)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            RunStarts();
            foreach (MonoBehaviour b in Running()) if (b.started && IsRunning(b)) Call(b, "Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.owner.gameObject.activeInHierarchy && Time.time >= c.waitUntil) Step(c);
            }
            foreach (Animator a in ActiveObjects().SelectMany(g => g.components.OfType<Animator>()).ToList())
            {
                if (a.enabled && a.gameObject.activeInHierarchy) a.Advance(deltaTime);
            }
            foreach (MonoBehaviour b in Running()) if (b.started && IsRunning(b)) Call(b, "LateUpdate");
            context.Drain();
            Input.EndFrame();
            if (pendingScene != null) LoadPendingScene();
        }

        /// <summary>Destroys every object and clears the engine's own state.</summary>
        public static void Reset()
        {
            foreach (GameObject g in GameObject.all.ToList()) Object.Destroy(g);
            coroutines.Clear();
            pendingScene = null;
            activeScene = "";
            Time.time = 0;
            Input.touches = new Touch[0];
            Input.EndFrame();
            SynchronizationContext.SetSynchronizationContext(context);
            context.Drain();
        }

        /// <summary>Loads a scene now (the host's first scene).</summary>
        public static void LoadScene(string name)
        {
            pendingScene = name;
            LoadPendingScene();
        }

        private static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject g in GameObject.all.ToList()) Object.Destroy(g);
            activeScene = name;
            if (!sceneBuilders.TryGetValue(name, out Action builder))
            {
                Debug.Log("scene " + name + " is not part of this build");
                return;
            }
            // As with a scene asset, every object exists and is set up before the first Awake.
            building = true;
            try { builder(); }
            finally { building = false; }
            foreach (GameObject g in GameObject.all.Where(g => g.transform.parent == null).ToList()) Wake(g);
        }

        /// <summary>Every object active in the scene.</summary>
        public static List<GameObject> ActiveObjects() { return GameObject.all.Where(g => g.activeInHierarchy).ToList(); }

        private static List<MonoBehaviour> Running()
        {
            return ActiveObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        private static bool IsRunning(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        private static void RunStarts()
        {
            List<MonoBehaviour> waiting;
            while ((waiting = Running().Where(b => b.awoken && !b.started && b.enabled).ToList()).Count > 0)
            {
                foreach (MonoBehaviour b in waiting)
                {
                    if (b.started || !IsRunning(b)) continue;
                    b.started = true;
                    Call(b, "Start");
                }
            }
        }

        // Awake for every script of an active hierarchy that has not had it yet.
        internal static void Wake(GameObject root)
        {
            if (building || !root.activeInHierarchy) return;
            foreach (MonoBehaviour b in root.components.OfType<MonoBehaviour>().ToList())
            {
                if (b.awoken) continue;
                b.awoken = true;
                Call(b, "Awake");
            }
            foreach (Transform child in root.transform) Wake(child.gameObject);
        }

        internal static void Call(MonoBehaviour b, string method)
        {
            MethodInfo m = null;
            for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            if (m == null) return;
            // An exception thrown by a script leaves RunFrame and ends the rest of the frame,
            // whereas Unity logs it and goes on with the other scripts.
            object result = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
            if (result is IEnumerator routine) StartCoroutine(b, routine);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        private static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch { coroutines.Remove(c); throw; }
            if (!more) { coroutines.Remove(c); return; }
            // Only WaitForSeconds delays the routine; any other yielded value, a Coroutine
            // included, resumes it on the next frame, while Unity waits for a yielded Coroutine to
            // finish.
            c.waitUntil = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        internal static void StopCoroutines(GameObject g) { coroutines.RemoveAll(c => c.owner.gameObject == g || c.owner.destroyed); }

        // The main-thread context: continuations posted to it run at the end of a frame.
        private class FrameContext : SynchronizationContext
        {
            private readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) { lock (queue) queue.Enqueue((d, state)); }

            public override void Send(SendOrPostCallback d, object state) { d(state); }

            public void Drain()
            {
                while (true)
                {
                    (SendOrPostCallback d, object state) item;
                    lock (queue)
                    {
                        if (queue.Count == 0) return;
                        item = queue.Dequeue();
                    }
                    item.d(item.state);
                }
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// The size stays at 800 by 600 unless the host sets it, while Unity reports the real
        /// screen and offers no setter.
        /// </summary>
        public static int width { get; set; } = 800;
        public static int height { get; set; } = 600;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static bool mouseDown;

        public static Vector3 mousePosition { get; private set; }
        /// <summary>Host-only: the fingers on the screen this frame.</summary>
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }

        public static Touch GetTouch(int index) { return touches[index]; }

        /// <summary>
        /// Only button 0 can be pressed, through PressMouse, so other buttons always give false,
        /// while Unity reports the right and middle buttons too.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

        /// <summary>Host-only: presses the mouse at a screen point for the next frame.</summary>
        public static void PressMouse(float x, float y)
        {
            mousePosition = new Vector3(x, y, 0);
            mouseDown = true;
        }

        internal static void EndFrame() { mouseDown = false; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
    }

    public enum RuntimePlatform { WindowsEditor, LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        /// <summary>Host-settable: the engine reports the device it runs on.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "game-data");
        public static string streamingAssetsPath { get; set; } = Path.Combine(Path.GetTempPath(), "game-data", "StreamingAssets");
    }

    public static class PlayerPrefs
    {
        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static Dictionary<string, string> Load()
        {
            return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }

        private static void Store(Dictionary<string, string> prefs)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(prefs));
        }

        public static bool HasKey(string key) { return Load().ContainsKey(key); }

        public static string GetString(string key) { return Load().TryGetValue(key, out string value) ? value : ""; }

        public static void SetString(string key, string value)
        {
            // Every SetString reads and rewrites the whole file at once, while Unity keeps changes
            // in memory until PlayerPrefs.Save is called or the application quits.
            Dictionary<string, string> prefs = Load();
            prefs[key] = value;
            Store(prefs);
        }

        public static void DeleteAll() { Store(new Dictionary<string, string>()); }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Newtonsoft also writes public properties and ignores the Serializable attribute, while
        /// Unity's JsonUtility writes only public or SerializeField fields of serializable types.
        /// </summary>
        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj); }

        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }

        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
    }
}
