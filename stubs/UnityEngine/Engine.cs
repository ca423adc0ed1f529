/*
 * Stand-in for the Unity engine's player loop, and the static services the scripts call: scene
 * loading, messages sent by reflection, coroutines, box triggers, time, keys, PlayerPrefs, screen,
 * and the device calls, which write console lines. The host registers scene builders, loads,
 * presses keys and runs frames through Engine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static int loadedScene;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static List<GameObject> roots = new List<GameObject>();
        static List<Routine> routines = new List<Routine>();
        static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool loading;
        static int pendingScene = -1;
        static int frame;
        static double time;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public double wakeAt;
        }

        // Drops the old scene, runs the builder, then wakes and starts every active object.
        public static void Load(int index)
        {
            foreach (GameObject root in roots)
                root.inScene = false;
            roots = new List<GameObject>();
            routines = new List<Routine>();
            overlaps = new HashSet<(Collider, Collider)>();
            loadedScene = index;
            loading = true;
            scenes[index]();
            loading = false;
            foreach (GameObject root in roots.ToArray())
                Wake(root);
            StartAll();
        }

        // Takes a built object out of the live scene, as a prefab asset.
        public static void Prefab(GameObject go)
        {
            RemoveRoot(go);
        }

        public static void Press(KeyCode key)
        {
            keysDown.Add(key);
        }

        public static void Frame()
        {
            frame++;
            time += Time.deltaTime;
            StartAll();
            // Unity runs FixedUpdate on its own fixed step, zero or more times a frame; this stub
            // calls it exactly once each frame.
            Send("FixedUpdate");
            Triggers();
            Send("Update");
            foreach (Routine r in routines.ToArray())
            {
                if (!routines.Contains(r) || r.frame >= frame || time + 1e-6 < r.wakeAt)
                    continue;
                if (!r.owner.gameObject.activeInHierarchy || !Step(r))
                    routines.Remove(r);
            }
            keysDown.Clear();
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                Load(index);
            }
        }

        static void StartAll()
        {
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
            {
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
        }

        internal static void LoadAtFrameEnd(int index)
        {
            pendingScene = index;
        }

        internal static void AddRoot(GameObject go)
        {
            roots.Add(go);
            go.inScene = true;
        }

        internal static void RemoveRoot(GameObject go)
        {
            roots.Remove(go);
            go.inScene = false;
        }

        // Awake once for each behaviour of an active live object, unless the scene is being built.
        internal static void Wake(GameObject go)
        {
            if (loading || !go.live || !go.activeInHierarchy)
                return;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                Wake(child.gameObject);
        }

        // The components of type T on the active objects of the live scene.
        internal static List<T> Live<T>()
        {
            List<T> found = new List<T>();
            foreach (GameObject root in roots.ToArray())
                Collect(root.transform, found);
            return found;
        }

        static void Collect<T>(Transform t, List<T> found)
        {
            if (!t.gameObject.activeSelf)
                return;
            found.AddRange(t.gameObject.components.OfType<T>());
            foreach (Transform child in t.children)
                Collect(child, found);
        }

        static bool Runs(Behaviour b)
        {
            return b.enabled && b.gameObject.activeInHierarchy && b.gameObject.live;
        }

        static void Send(string message)
        {
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
            {
                if (Runs(b))
                    Call(b, message);
            }
        }

        static void SendTo(GameObject go, string message, object arg)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (Runs(b))
                    Call(b, message, arg);
            }
        }

        static void Call(MonoBehaviour b, string message, params object[] args)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo m))
            {
                m = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(type, message)] = m;
            }
            if (m == null)
                return;
            try
            {
                m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                // Unity logs an exception thrown from a message and carries on; this stub rethrows
                // it, which ends the host's loop.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        // OnTriggerEnter reaches both objects when a body's collider begins to overlap another.
        static void Triggers()
        {
            List<Collider> colliders = Live<Collider>();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider)> enters = new List<(Collider, Collider)>();
            // Unlike Unity, no collider needs to be a trigger here. Boxes are compared along the
            // world axes from their centres, ignoring rotation and scale.
            foreach (Collider body in colliders.Where(c => c.GetComponent<Rigidbody>() != null))
            {
                foreach (Collider other in colliders)
                {
                    if (other.gameObject == body.gameObject || !Overlap(body, other))
                        continue;
                    now.Add((body, other));
                    if (!overlaps.Contains((body, other)))
                        enters.Add((body, other));
                }
            }
            overlaps = now;
            foreach ((Collider body, Collider other) in enters)
            {
                SendTo(body.gameObject, "OnTriggerEnter", other);
                SendTo(other.gameObject, "OnTriggerEnter", body);
            }
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 d = a.transform.position - b.transform.position;
            return Math.Abs(d.x) * 2f < a.size.x + b.size.x && Math.Abs(d.y) * 2f < a.size.y + b.size.y
                && Math.Abs(d.z) * 2f < a.size.z + b.size.z;
        }

        // A coroutine runs to its first yield at once; null waits a frame, WaitForSeconds game time.
        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            if (Step(r))
                routines.Add(r);
        }

        static bool Step(Routine r)
        {
            if (!r.body.MoveNext())
                return false;
            r.frame = frame;
            r.wakeAt = r.body.Current is WaitForSeconds w ? time + w.seconds : time;
            return true;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        /// <summary>
        /// This is fixed at a sixtieth of a second, where Unity measures each frame.
        /// </summary>
        public static float deltaTime { get; } = 1f / 60f;
    }

    public enum KeyCode
    {
        None,
        R,
        X
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
    }

    // Ints kept in memory; Save writes them to a text file in the current folder, read at first use.
    public static class PlayerPrefs
    {
        /// <summary>
        /// Unity keeps PlayerPrefs in a platform store, not a text file in the working folder, and
        /// also holds floats and strings.
        /// </summary>
        const string File = "PlayerPrefs.txt";
        static Dictionary<string, int> prefs;

        static Dictionary<string, int> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = new Dictionary<string, int>();
                    if (System.IO.File.Exists(File))
                    {
                        foreach (string line in System.IO.File.ReadAllLines(File))
                        {
                            int eq = line.LastIndexOf('=');
                            prefs[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1));
                        }
                    }
                }
                return prefs;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Prefs.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Prefs[key] = value; }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteAll() { Prefs.Clear(); }

        public static void Save()
        {
            System.IO.File.WriteAllLines(File, Prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        /// <summary>
        /// This is always 1080 by 1920 in this stub; Unity reports the display's current mode.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = 1080, height = 1920 }; } }
    }

    public static class Application
    {
        /// <summary>
        /// Setting targetFrameRate has no effect in this stub; frames run only when the host calls
        /// Frame.
        /// </summary>
        public static int targetFrameRate;

        public static void OpenURL(string url) { Console.WriteLine("Open URL: " + url); }
    }

    public static class Handheld
    {
        public static void Vibrate() { Console.WriteLine("Vibrate"); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public abstract class PropertyAttribute : Attribute { }

    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;

        public HeaderAttribute(string header) { this.header = header; }
    }

    public class SpaceAttribute : PropertyAttribute
    {
        public readonly float height;

        public SpaceAttribute(float height) { this.height = height; }
    }

    public class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;

        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    public class HideInInspector : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        // The scene reloads at the end of the current frame.
        public static void LoadScene(int sceneBuildIndex) { Engine.LoadAtFrameEnd(sceneBuildIndex); }

        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.loadedScene }; }
    }
}
