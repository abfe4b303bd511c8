// Stand-in for the Unity engine: the player loop, scene loading and the engine's static services
// (Resources, PlayerPrefs, JsonUtility, Input, Screen, Camera, Application, Random).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    // Runs the frames; the host registers its scene and prefab builders here.
    public static class Engine
    {
        public const float deltaTime = 0.02f;
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        public static string sceneName { get; private set; } = "";
        public static int frameCount { get; private set; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static string pendingScene;
        static List<MonoBehaviour> deferredAwake;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static IEnumerable<GameObject> Roots => objects.Where(o => o.transform.parent == null).ToList();

        public static void Frame()
        {
            frameCount++;
            List<MonoBehaviour> fresh;
            while ((fresh = Behaviours().Where(b => !b.started).ToList()).Count > 0)
                foreach (MonoBehaviour b in fresh)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started)) Send(b, "FixedUpdate");
            Physics2D.Step(deltaTime);
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started)) Send(b, "Update");
            DG.Tweening.DOTween.Update();
            foreach (GameObject go in destroyQueue.ToList()) if (go) go.Destroyed();
            destroyQueue.Clear();
            Input.mouseDown = false;
            if (pendingScene != null) Load(pendingScene);
        }

        // Every object goes, kept ones too, with every tween and contact: a fresh start.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) if (go) go.Destroyed();
            destroyQueue.Clear();
            pendingScene = null;
            DG.Tweening.DOTween.active.Clear();
            Physics2D.contacts.Clear();
        }

        static void Load(string name)
        {
            pendingScene = null;
            foreach (GameObject go in Roots) if (!go.kept) go.Destroyed();
            deferredAwake = new List<MonoBehaviour>();
            scenes[name]();
            sceneName = name;
            List<MonoBehaviour> awake = deferredAwake;
            deferredAwake = null;
            Console.WriteLine("scene " + name);
            foreach (MonoBehaviour b in awake) Send(b, "Awake");
        }

        internal static void Awaken(MonoBehaviour b)
        {
            if (deferredAwake != null) deferredAwake.Add(b);
            else Send(b, "Awake");
        }

        static List<MonoBehaviour> Behaviours() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

        internal static void SendAll(GameObject go, string message, object arg)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) Send(b, message, arg);
        }

        // Calls a message by reflection; as in Unity, an exception is printed and the frame goes on.
        static void Send(MonoBehaviour b, string message, object arg = null)
        {
            if (!b.enabled || !b.gameObject.activeInHierarchy) return;
            Type type = b.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo m))
                methods[(type, message)] = m = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return;
            try
            {
                m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }
    }

    public static class Resources
    {
        // A prefab the host registered, else the file Resources/<path>.* beside the program.
        public static Object Load(string path)
        {
            if (Engine.prefabs.TryGetValue(path, out Func<GameObject> builder))
                return new GameObject(Path.GetFileName(path), builder);
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string name = Path.GetFileName(path);
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null;
            switch (Path.GetExtension(file))
            {
                case null: return null;
                case ".png": return new Sprite { name = name };
                case ".wav": return new AudioClip { name = name };
                default: return new TextAsset(File.ReadAllText(file)) { name = name };
            }
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> prefs = new Dictionary<string, string>();
        static string file;

        // The host names the file: what it holds is read, and every change is written back.
        public static void UseFile(string path)
        {
            file = path;
            prefs.Clear();
            if (File.Exists(path))
                foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))) prefs[pair.Key] = pair.Value;
        }

        public static string GetString(string key) => prefs.TryGetValue(key, out string value) ? value : "";
        public static bool HasKey(string key) => prefs.ContainsKey(key);

        /// <summary>
        /// Each change is written at once; Unity keeps changes in memory until PlayerPrefs.Save or
        /// quitting.
        /// </summary>
        public static void SetString(string key, string value)
        {
            prefs[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            prefs.Clear();
            Save();
        }

        static void Save()
        {
            if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(prefs));
        }
    }

    /// <summary>
    /// System.Text.Json also writes and reads public properties here; Unity's JsonUtility handles
    /// fields only, never properties.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Input
    {
        // Screen pixels, origin bottom left; the host sets mouseDown for the one frame of a tap.
        public static Vector3 mousePosition;
        public static bool mouseDown;

        /// <summary>
        /// Only the left button can report a press here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size; Unity reports the real screen or window.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Takes the first camera on an active object whatever its tag; Unity's Camera.main wants
        /// an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>
        /// Orthographic and unrotated only, and p.z is dropped where Unity adds it as distance:
        /// with size 5, pixel (1080, 1920) gives camera position plus (2.8125, 5, 0).
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float scale = 2 * orthographicSize / Screen.height;
            return transform.position + new Vector3((p.x - Screen.width / 2f) * scale, (p.y - Screen.height / 2f) * scale, 0);
        }
    }

    public enum SystemLanguage { English, Japanese }

    public static class Application
    {
        /// <summary>
        /// Any culture but Japanese reports English; Unity reports many more languages.
        /// </summary>
        public static SystemLanguage systemLanguage =>
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja" ? SystemLanguage.Japanese : SystemLanguage.English;

        /// <summary>
        /// Only prints; Unity opens the link.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("open URL " + url);
    }

    public static class Random
    {
        public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string name) => Engine.pendingScene = name;
    }
}
