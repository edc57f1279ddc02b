// Stand-in for the Unity engine (UnityEngine): resources, player prefs, logging, application,
// audio, animator, immediate-mode GUI and the Android bridge, which logs what the device was asked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class Sprite : Object { }

    public class TextMesh : Component { public string text; }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        // The host registers the prefabs a scene's resources hold; they never run themselves.
        public static void Register(string path, GameObject prefab)
        {
            prefab.asset = true;
            prefabs[path] = prefab;
        }

        // Resources/PATH.txt as a TextAsset, Resources/PATH.png as a Sprite, or a prefab; else null.
        public static Object Load(string path)
        {
            GameObject prefab;
            if (prefabs.TryGetValue(path, out prefab)) return prefab;
            string file = Path.Combine(Root, path);
            if (File.Exists(file + ".txt")) return new TextAsset(File.ReadAllText(file + ".txt")) { name = Path.GetFileName(path) };
            return Load(path, typeof(Sprite));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance != typeof(Sprite)) return Load(path);
            return File.Exists(Path.Combine(Root, path) + ".png") ? new Sprite { name = Path.GetFileName(path) } : null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
        /// <summary>
        /// Does nothing here. Unity's version unloads assets that nothing references and returns an
        /// AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    // Kept in a file beside the program, so values last from one start to the next.
    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
                return values;
            }
        }

        static void Save() { File.WriteAllText(file, JsonSerializer.Serialize(values)); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string value;
            return Values.TryGetValue(key, out value) && int.TryParse(value, out int number) ? number : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
        /// <summary>
        /// Writes the file on every change. Unity keeps changes in memory until PlayerPrefs.Save is
        /// called or the application quits.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        // A development build, as the editor is; chosen by the host.
        public static bool isDebugBuild = true;
    }

    public enum RuntimePlatform { WindowsEditor, Android, IPhonePlayer }

    public static class Application
    {
        // Chosen by the host.
        public static RuntimePlatform platform = RuntimePlatform.Android;
        /// <summary>
        /// Fixed here. In Unity, Application.version is read-only and comes from the project
        /// settings.
        /// </summary>
        public static string version = "1.0";
        /// <summary>
        /// Only raises a flag for the host, whereas Unity's Quit ends the running player.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public enum ScreenOrientation { Portrait, LandscapeLeft, LandscapeRight, PortraitUpsideDown, AutoRotation }

    public static class Screen { public static ScreenOrientation orientation; }

    public static class SystemInfo
    {
        /// <summary>
        /// Taken from the machine name here, not from the device as in Unity.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return Environment.MachineName.ToLowerInvariant(); } }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool playOnAwake, loop, isPlaying;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public static class AudioListener { public static float volume = 1; }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> flags = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) { flags[name] = value; }
        public bool GetBool(string name) { bool value; return flags.TryGetValue(name, out value) && value; }
    }

    public static class GUI
    {
        internal static readonly HashSet<string> pressed = new HashSet<string>();

        // The host presses a label; the next OnGUI pass sees its button clicked once.
        public static void Press(string label) { pressed.Add(label); }
        public static bool Button(Rect position, string text) { return pressed.Remove(text); }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
    }

    public class AndroidJavaObject
    {
        protected readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        protected static string Args(object[] args)
        {
            return string.Join(", ", args.Select(a => a is AndroidJavaProxy p ? p.javaInterface : Convert.ToString(a)));
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("[Android] " + className + "." + methodName + "(" + Args(args) + ")");
        }

        public override string ToString() { return className; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public void CallStatic(string methodName, params object[] args) { Call(methodName, args); }

        public T GetStatic<T>(string fieldName)
        {
            Debug.Log("[Android] " + className + "." + fieldName);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + fieldName) : default(T);
        }
    }
}
