// Stand-in for the Unity engine (not the real one): the frame loop, scenes, coroutines, trigger contacts,
// input, time, Resources, PlayerPrefs and JsonUtility, with the few calls that the host (play/) needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>What the host calls: run frames, load a scene, feed input, keep prefabs, quit.</summary>
    public static class Engine
    {
        public const float frameTime = 0.02f;
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        static List<Coroutine> routines = new List<Coroutine>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int frame;
        static bool building;
        internal static string pending;
        public static string scene;
        /// <summary>The host's scene builder: makes the scene's objects and gives back its name (null if unknown).</summary>
        public static Func<string, string> build;

        public static void Load(string name)
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.kept).ToList())
                Kill(go);
            building = true;
            scene = build(name);
            building = false;
            foreach (GameObject go in objects.ToList())
                Awake(go, false);
        }

        public static void Step()
        {
            if (pending != null)
            {
                string name = pending;
                pending = null;
                Load(name);
            }
            frame++;
            ForEach(null);
            ForEach("FixedUpdate");
            Contacts();
            ForEach("Update");
            foreach (Coroutine r in routines.ToList())
                if (r.owner != null && !(r.owner.gameObject.live && r.owner.gameObject.activeInHierarchy && !r.owner.destroyed))
                    routines.Remove(r);
                else if (Time.time >= r.due - 0.001f && routines.Remove(r))
                    Resume(r);
            foreach (Object o in doomed.ToList())
                if (o is GameObject go)
                    Kill(go);
                else if (o is Component c)
                {
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
            doomed.Clear();
            Input.key = KeyCode.None;
            Input.down = false;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / frameTime); i > 0; i--)
                Step();
        }

        public static void Click(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.down = true;
            Step();
        }

        public static void Key(KeyCode key)
        {
            Input.key = key;
            Step();
        }

        /// <summary>Keeps the object out of the scene, to be copied in by Instantiate.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.live = false;
            objects.Remove(go);
            foreach (Transform t in go.transform)
                Prefab(t.gameObject);
            return go;
        }

        public static void Quit() => PlayerPrefs.Save();

        static void ForEach(string method)
        {
            foreach (GameObject go in objects.ToList())
                foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
                    if (b.enabled && go.live && go.activeInHierarchy && !b.destroyed)
                    {
                        if (!b.started)
                        {
                            b.started = true;
                            Invoke(b, "Start");
                        }
                        if (method != null)
                            Invoke(b, method);
                    }
        }

        static void Contacts()
        {
            // Unlike Unity, only circle colliders are tested, no Rigidbody2D or isTrigger is
            // needed, both objects get OnTriggerEnter2D, and no exit or stay message is sent.
            List<CircleCollider2D> all = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<CircleCollider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    CircleCollider2D a = all[i], b = all[j];
                    if (Vector2.Distance(a.transform.position, b.transform.position) >= a.worldRadius + b.worldRadius)
                        continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b)))
                    {
                        foreach (MonoBehaviour m in a.gameObject.GetComponents<MonoBehaviour>())
                            Invoke(m, "OnTriggerEnter2D", b);
                        foreach (MonoBehaviour m in b.gameObject.GetComponents<MonoBehaviour>())
                            Invoke(m, "OnTriggerEnter2D", a);
                    }
                }
            touching = now;
        }

        internal static void Awake(GameObject go, bool deep = true)
        {
            if (building || !go.live || !go.activeInHierarchy)
                return;
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
                if (!b.awoken)
                {
                    b.awoken = true;
                    Invoke(b, "Awake");
                }
            if (deep)
                foreach (Transform t in go.transform)
                    Awake(t.gameObject);
        }

        /// <summary>Calls the method by name on the class or its base classes, private or not.</summary>
        internal static void Invoke(MonoBehaviour b, string name, params object[] args)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                methods[(type, name)] = m;
            }
            m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
        }

        internal static Coroutine Run(MonoBehaviour owner, IEnumerator it)
        {
            Coroutine r = new Coroutine { owner = owner, it = it };
            Resume(r);
            return r;
        }

        static void Resume(Coroutine r)
        {
            if (!r.it.MoveNext())
                return;
            r.due = Time.time + (r.it.Current is WaitForSeconds w ? w.seconds : 0.01f);
            routines.Add(r);
        }

        internal static IEnumerator Later(float t, Object obj)
        {
            yield return new WaitForSeconds(t);
            Object.Destroy(obj);
        }

        static void Kill(GameObject go)
        {
            go.destroyed = true;
            go.live = false;
            objects.Remove(go);
            go.transform.parent?.children.Remove(go.transform);
            foreach (Component c in go.components)
                c.destroyed = true;
            foreach (Transform t in go.transform)
                Kill(t.gameObject);
        }

        /// <summary>Copies the object with its children; public fields that pointed inside the original point to the copy's parts.</summary>
        internal static T Clone<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, null, map);
            copy.transform.localPosition = source.transform.position;
            copy.transform.localEulerAngles = source.transform.eulerAngles;
            // Only public fields are copied, where Unity's Instantiate also copies private
            // serialized ones. Reference fields other than Objects, Object arrays and strings,
            // such as lists, are skipped, so the copy keeps its own initial value, while Unity
            // copies serialized lists too.
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                foreach (FieldInfo f in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object v = f.GetValue(pair.Key);
                    if (v is Object o)
                        v = map.TryGetValue(o, out Object mapped) ? mapped : o;
                    else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                    {
                        Array copied = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                        for (int i = 0; i < a.Length; i++)
                            copied.SetValue(a.GetValue(i) is Object e && map.TryGetValue(e, out Object m) ? m : a.GetValue(i), i);
                        v = copied;
                    }
                    else if (v != null && !(v is string) && !v.GetType().IsValueType && !(v is Array))
                        continue;
                    f.SetValue(map[pair.Key], v);
                }
            Awake(copy);
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null)
                copy.transform.Attach(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localEulerAngles = source.transform.localEulerAngles;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
                map[c] = copy.Add(c.GetType());
            foreach (Transform t in source.transform)
                Copy(t.gameObject, copy.transform, map);
            return copy;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator it;
        internal float due;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal Type type;
        public RequireComponent(Type type) => this.type = type;
    }

    public static class Time
    {
        /// <summary>
        /// Time advances exactly 0.02 s a step, whatever real time passes; Unity's Time.time
        /// follows the real frame times.
        /// </summary>
        public static float time => Engine.frame * Engine.frameTime;
    }

    /// <summary>
    /// Only None and Escape exist here, so "key space" fails to parse, while Unity's KeyCode has a
    /// value for every key.
    /// </summary>
    public enum KeyCode
    {
        None,
        Escape,
    }

    public static class Input
    {
        internal static KeyCode key;
        internal static bool down;
        public static Vector3 mousePosition;
        public static bool GetKeyDown(KeyCode k) => key == k;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && down;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 here; Unity reports the actual window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("log: " + message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        public static void Register(string path, Object asset) => registered[path] = asset;
        /// <summary>
        /// Gives only what the host registered and null for anything else; Unity loads assets from
        /// the project's Resources folders.
        /// </summary>
        public static Object Load(string path) => registered.TryGetValue(path, out Object asset) ? asset : null;
    }

    /// <summary>Kept in a file under the user's home, written on Save() and when the host quits.</summary>
    public static class PlayerPrefs
    {
        public static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "games", "playerprefs.json");
        static Data data;

        class Data
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Data Get() => data ??= File.Exists(path) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(path)) : new Data();

        /// <summary>Forgets what was read, so that the next call reads the file at <see cref="path"/>.</summary>
        public static void Reload() => data = null;

        public static int GetInt(string key, int defaultValue = 0) => Get().ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Get().ints[key] = value;
        public static string GetString(string key, string defaultValue = "") => Get().strings.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetString(string key, string value) => Get().strings[key] = value;

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(Get()));
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static void FromJsonOverwrite(string json, object obj)
        {
            // Every public field is replaced, so a field missing from the JSON takes its
            // constructed default; Unity's FromJsonOverwrite leaves such fields unchanged.
            object read = JsonSerializer.Deserialize(json, obj.GetType(), options);
            foreach (FieldInfo f in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                f.SetValue(obj, f.GetValue(read));
        }
    }

    public static class Application
    {
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the start of the next frame.</summary>
        public static void LoadScene(string name) => Engine.pending = name;
    }
}
