// Stand-in for the Unity player's frame loop, scene loading and asset registry; the host
// registers scenes and prefabs here and runs the frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static int building, building_asset;
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static Dictionary<string, Func<Object>> assets = new Dictionary<string, Func<Object>>();
        static Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static List<(string, AsyncOperation)> pending = new List<(string, AsyncOperation)>();
        public static bool quit;

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) Mark(go);
            coroutines.Clear(); loaded.Clear(); pending.Clear();
            PlayerPrefs.DeleteAll();
            Time.time = 0; Time.timeScale = 1;
            Input.Clear();
            AudioListener.pause = false;
            quit = false;
        }

        internal static Object Load(string path)
        {
            if (!loaded.TryGetValue(path, out Object o) && assets.TryGetValue(path, out Func<Object> make))
            {
                building_asset++;
                try { o = loaded[path] = make(); } finally { building_asset--; }
            }
            return o;
        }

        // Builds a scene or object tree, then wakes what is active in it.
        public static void Build(Action build)
        {
            int before = objects.Count;
            building++;
            try { build(); } finally { building--; }
            if (building == 0)
                foreach (GameObject go in objects.GetRange(before, objects.Count - before))
                    if (go.transform.parent == null) Wake(go);
        }

        internal static void Built(GameObject go) { if (building == 0) Wake(go); }

        internal static void Each(GameObject go, Action<MonoBehaviour> act)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour m && !m.destroyed) act(m);
            foreach (Transform t in go.transform)
                if (t.gameObject.active_self) Each(t.gameObject, act);
        }

        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            Each(go, m => { if (m.gameObject.activeInHierarchy) Enable(m); });
        }

        // Awake the first time, then OnEnable.
        internal static void Enable(MonoBehaviour m)
        {
            if (!m.awoken) { m.awoken = true; m.Call("Awake"); }
            if (m.enabled) m.Call("OnEnable");
        }

        internal static void DestroyTree(GameObject go)
        {
            go.transform.SetParent(null, false);
            Mark(go);
        }

        static void Mark(GameObject go)
        {
            // Destroying here calls only OnDisable and never OnDestroy, unlike Unity, which also
            // calls OnDestroy on each awoken behaviour of a destroyed object.
            if (!go.destroyed && go.activeInHierarchy) Each(go, m => { if (m.awoken) m.Call("OnDisable"); });
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform t in go.transform) Mark(t.gameObject);
        }

        internal static AsyncOperation Queue(string scene, bool additive)
        {
            var op = new AsyncOperation { additive = additive };
            pending.Add((scene, op));
            return op;
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour m && m.enabled && m.awoken && !m.destroyed) yield return m;
        }

        // One frame: Start, physics, Update, coroutines, LateUpdate, then scene loads.
        public static void Frame(float dt)
        {
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour m in Live())
                if (!m.started) { m.started = true; m.Call("Start"); }
            // Physics here only moves each non-kinematic body by its velocity, with no gravity,
            // collisions or FixedUpdate, unlike Unity's physics step.
            foreach (GameObject go in objects.ToArray())
            {
                Rigidbody rb = go.GetComponent<Rigidbody>();
                if (rb != null && !rb.isKinematic && go.activeInHierarchy) go.transform.position += rb.velocity * Time.deltaTime;
            }
            foreach (MonoBehaviour m in Live()) if (m.gameObject.activeInHierarchy) m.Call("Update");
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
                // Only an unfinished AsyncOperation holds a coroutine back, and any other yielded
                // value resumes it on the next frame, whereas Unity also waits out its other yield
                // instructions, such as timed waits.
                if (co.wait is AsyncOperation op && !op.isDone) continue;
                if (co.routine.MoveNext()) co.wait = co.routine.Current;
                else coroutines.Remove(co);
            }
            foreach (MonoBehaviour m in Live()) if (m.gameObject.activeInHierarchy) m.Call("LateUpdate");
            while (pending.Count > 0)
            {
                var (scene, op) = pending[0];
                pending.RemoveAt(0);
                if (!op.additive)
                {
                    foreach (GameObject go in objects.ToArray())
                    {
                        Transform root = go.transform;
                        while (root.parent != null) root = root.parent;
                        if (!root.gameObject.keep) Mark(go);
                    }
                    coroutines.RemoveAll(c => c.owner.destroyed);
                }
                Build(scenes[scene]);
                op.isDone = true;
            }
            Input.EndFrame();
        }
    }

    public class AsyncOperation
    {
        internal bool additive;
        public bool isDone { get; internal set; }
    }

    public static class Application
    {
        public static void LoadLevel(string name) { Engine.Queue(name, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.Queue(name, true); }
        /// <summary>
        /// This stub prints the link, where Unity would open it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[browser] open " + url); }
        public static void Quit() { Console.WriteLine("[app] quit"); Engine.quit = true; }
    }

    public static class Time
    {
        public static float time, deltaTime, timeScale = 1f, fixedDeltaTime = 0.02f;
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            Object o = Engine.Load(path);
            if (o != null) return o;
            string file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return System.IO.File.Exists(file) ? new TextAsset { name = path, text = System.IO.File.ReadAllText(file) } : null;
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values are kept in memory only and are lost when the process ends, unlike Unity, which
        /// saves them between runs.
        /// </summary>
        public static Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int d = 0) { return values.TryGetValue(key, out object v) ? (int)v : d; }
        public static float GetFloat(string key, float d = 0) { return values.TryGetValue(key, out object v) ? (float)v : d; }
        public static string GetString(string key, string d = "") { return values.TryGetValue(key, out object v) ? (string)v : d; }
        public static void SetInt(string key, int v) { values[key] = v; }
        public static void SetFloat(string key, float v) { values[key] = v; }
        public static void SetString(string key, string v) { values[key] = v; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class Debug
    {
        // Unity's log file: not shown
        public static void Log(object o) { }
        public static void LogError(object o) { Console.WriteLine("[error] " + o); }
    }

    public enum KeyCode { Escape }

    // Input as the host sets it: keys, axes, buttons, joysticks, tilt and one touch point.
    public static class Input
    {
        public static HashSet<KeyCode> keys_down = new HashSet<KeyCode>();
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static HashSet<string> buttons_down = new HashSet<string>(), buttons_up = new HashSet<string>();
        public static string[] joysticks = new string[0];
        public static Vector3 acceleration;
        public static Vector3 mousePosition;
        public static bool touching;

        public static bool GetKeyDown(KeyCode k) { return keys_down.Contains(k); }
        public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0f; }
        public static bool GetButtonDown(string name) { return buttons_down.Contains(name); }
        public static bool GetButtonUp(string name) { return buttons_up.Contains(name); }
        public static string[] GetJoystickNames() { return joysticks; }
        /// <summary>
        /// The button number is ignored, so every button reads as the one touch, unlike Unity,
        /// which tells buttons 0, 1 and 2 apart.
        /// </summary>
        public static bool GetMouseButton(int b) { return touching; }
        internal static void EndFrame() { keys_down.Clear(); buttons_down.Clear(); buttons_up.Clear(); }
        internal static void Clear() { EndFrame(); axes.Clear(); joysticks = new string[0]; acceleration = Vector3.zero; touching = false; }
    }
}
