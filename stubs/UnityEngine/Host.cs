// Stand-in for the Unity engine: the host's side (Unity has no such API) and the world it runs:
// the scene's objects, script callbacks, end-of-frame destroys and level loads.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        // Builds level n: the host's code creates the level's GameObjects in it.
        public static Action<int> SceneBuilder;
        // Called with the new level's number just before a level load replaces the scene.
        public static Action<int> LevelLoading;
        // Where Debug.Log, OpenURL, Vibrate and script exceptions go.
        public static Action<string> Print = Console.WriteLine;
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static bool QuitRequested { get; internal set; }
        public static TouchScreenKeyboard Keyboard { get; internal set; }

        // A fresh world, then firstLevel is loaded at once.
        public static void Start(int firstLevel, int levelCount)
        {
            World.Reset();
            Input.touches = new Touch[0];
            Input.keysDown.Clear();
            Input.lastPosition = Vector3.zero;
            Keyboard = null;
            QuitRequested = false;
            Exceptions.Clear();
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.timeScale = 1f;
            Application.levelCount = levelCount;
            World.LoadLevel(firstLevel);
        }

        // go and its descendants become a prefab: never found, updated, touched by physics or shown.
        public static void MarkPrefab(GameObject go) => go.prefabMark = true;

        // The touches of the next Frame.
        public static void SetTouches(params Touch[] touches)
        {
            Input.touches = touches ?? new Touch[0];
            if (Input.touches.Length > 0)
            {
                Input.lastPosition = Input.touches[0].position;
            }
        }

        // GetKeyDown(key) is true during the next Frame.
        public static void PressKey(KeyCode key) => Input.keysDown.Add(key);

        public static void TypeOnKeyboard(string text)
        {
            if (Keyboard != null)
            {
                Keyboard.text = text;
                Keyboard.done = true;
            }
        }

        // One frame: triggers, Start, Update, Start of scripts created since, LateUpdate,
        // end-of-frame destroys, a pending level load; then time moves on and the input is cleared.
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Physics.RunTriggers();
            World.Scripts.RemoveAll(s => s.destroyed);
            MonoBehaviour[] scripts = null;
            // Scripts created during Update get their Start before LateUpdate, as in Unity.
            foreach (string callback in new[] { "Start", "Update", "Start", "LateUpdate" })
            {
                if (callback == "Start")
                {
                    scripts = World.Scripts.ToArray();
                }
                foreach (MonoBehaviour s in scripts)
                {
                    // Start once, before the first Update.
                    bool start = callback == "Start";
                    if (World.Runs(s) && s.started != start)
                    {
                        s.started = true;
                        World.Invoke(s, callback, null);
                    }
                }
            }
            World.FlushDestroys();
            if (World.PendingLevel >= 0)
            {
                int level = World.PendingLevel;
                World.PendingLevel = -1;
                World.LoadLevel(level);
            }
            Time.time += Time.deltaTime;
            Input.touches = new Touch[0];
            Input.keysDown.Clear();
        }
    }

    internal static class World
    {
        private static long lastId;
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Scripts = new List<MonoBehaviour>();
        internal static readonly HashSet<GameObject> Kept = new HashSet<GameObject>();
        internal static int PendingLevel = -1;
        private static readonly List<(Object obj, float due)> destroys = new List<(Object obj, float due)>();
        private static readonly List<MonoBehaviour> awakeLater = new List<MonoBehaviour>();
        private static bool building;
        private static readonly Dictionary<(Type, string), MethodInfo> callbacks = new Dictionary<(Type, string), MethodInfo>();

        internal static long NextId() => ++lastId;

        internal static void Reset()
        {
            foreach (GameObject go in Objects.ToArray())
            {
                DestroyTree(go);
            }
            Objects.Clear();
            Scripts.Clear();
            Kept.Clear();
            destroys.Clear();
            awakeLater.Clear();
            PendingLevel = -1;
            building = false;
            Physics.Reset();
        }

        // Live, active, non-prefab objects in creation order.
        internal static List<GameObject> SceneObjects()
        {
            Objects.RemoveAll(go => go.destroyed);
            return Objects.FindAll(go => go.InScene);
        }

        internal static bool Runs(MonoBehaviour s) => !s.destroyed && s.enabled && s.gameObject.InScene;

        // While the scene builder runs, scripts wait for Awake until it returns; else they get it now.
        internal static void ScriptsCreated(List<MonoBehaviour> scripts)
        {
            if (building)
            {
                awakeLater.AddRange(scripts);
            }
            else
            {
                scripts.ForEach(Awake);
            }
        }

        private static void Awake(MonoBehaviour s)
        {
            if (!s.awoken && !s.destroyed && !s.gameObject.IsPrefab)
            {
                s.awoken = true;
                Invoke(s, "Awake", null);
            }
        }

        internal static void LoadLevel(int level)
        {
            Host.LevelLoading?.Invoke(level);
            Kept.RemoveWhere(go => go.destroyed);
            foreach (GameObject go in Objects.ToArray())
            {
                if (!go.destroyed && !Kept.Contains(go.transform.root.gameObject))
                {
                    DestroyTree(go);
                }
            }
            Objects.RemoveAll(go => go.destroyed);
            Application.loadedLevel = level;
            building = true;
            try
            {
                Host.SceneBuilder?.Invoke(level);
            }
            finally
            {
                building = false;
            }
            MonoBehaviour[] created = awakeLater.ToArray();
            awakeLater.Clear();
            foreach (MonoBehaviour s in created)
            {
                Awake(s);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (!Object.IsNull(obj))
            {
                destroys.Add((obj, Time.time + delay));
            }
        }

        // Destroy(obj) calls and Destroy(obj, t) calls whose time has come by the end of this frame.
        internal static void FlushDestroys()
        {
            float end = Time.time + Time.deltaTime + 1e-4f;
            List<(Object obj, float due)> due = destroys.FindAll(d => d.due <= end);
            destroys.RemoveAll(d => d.due <= end);
            foreach ((Object obj, float due) d in due)
            {
                DestroyNow(d.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj) || obj is Transform)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.transform.parentT != null)
                {
                    go.transform.parentT.children.Remove(go.transform);
                    go.transform.parentT = null;
                }
                DestroyTree(go);
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            foreach (Transform child in go.transform.children)
            {
                DestroyTree(child.gameObject);
            }
        }

        // OnTriggerEnter/Exit to the enabled scripts of an object.
        internal static void SendMessage(GameObject go, string message, object argument)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour s && Runs(s))
                {
                    Invoke(s, message, argument);
                }
            }
        }

        // A callback of any access modifier; an exception in it is printed and kept, and play goes on.
        internal static void Invoke(MonoBehaviour s, string name, object argument)
        {
            Type type = s.GetType();
            (Type, string) key = (type, name);
            MethodInfo method;
            if (!callbacks.TryGetValue(key, out method))
            {
                Type[] parameters = argument == null ? Type.EmptyTypes : new[] { typeof(Collider) };
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                }
                callbacks[key] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(s, argument == null ? null : new[] { argument });
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Host.Exceptions.Add(inner);
                Host.Print("Exception: " + inner.GetType().FullName + ": " + inner.Message + " (" + type.Name + "." + name + ")");
            }
        }
    }
}
