// Stand-in for Unity's Application, Screen, SystemInfo, PlayerPrefs (a file under persistentDataPath, written by Save and on quit),
// Resources/TextAsset (any Resources/ folder copied beside the build), WWW.EscapeURL and the Java bridge (logs each call).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }

    public static class Application
    {
        static string dataPath = Path.Combine(Path.GetTempPath(), "unity-standin");
        static Application() { Reset(); }
        /// <summary>
        /// Unlike Unity's read-only property, this one can be set, and setting it reloads
        /// PlayerPrefs from the new folder, dropping unsaved values.
        /// </summary>
        public static string persistentDataPath { get { return dataPath; } set { dataPath = value; PlayerPrefs.Load(); } }
        public static string loadedLevelName { get; internal set; }
        public static RuntimePlatform platform { get; set; }
        public static SystemLanguage systemLanguage { get; set; }
        public static NetworkReachability internetReachability { get; set; }
        public static string productName { get; set; } = "ZombieRails";
        public static string version { get; set; } = "1.0";
        public static bool isPlaying { get { return true; } }
        public static void LoadLevel(string name) { Host.pendingLevel = name; }
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
        public static void Quit() { Host.Quit(); }
        internal static void Reset()
        {
            loadedLevelName = ""; platform = RuntimePlatform.LinuxPlayer; systemLanguage = SystemLanguage.English;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }

    public class WWW
    {
        public static string EscapeURL(string s) { return System.Web.HttpUtility.UrlEncode(s); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class SystemInfo
    {
        public static string deviceModel { get; set; } = "Stand-in device";
        public static string operatingSystem { get; set; } = Environment.OSVersion.ToString();
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static PlayerPrefs() { Load(); }
        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Load()
        {
            values = new Dictionary<string, string>();
            if (!System.IO.File.Exists(File)) return;
            foreach (var line in System.IO.File.ReadAllLines(File))
            {
                var i = line.IndexOf('\t');
                if (i > 0) values[line.Substring(0, i)] = Uri.UnescapeDataString(line.Substring(i + 1));
            }
        }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllLines(File, values.Select(p => p.Key + "\t" + Uri.EscapeDataString(p.Value)));
        }
        static void Set(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        /// <summary>
        /// Values are kept as untyped text, so GetInt reads a value saved by SetInt or by
        /// SetString("5") alike, and GetFloat reads ints. Unity returns the default when the stored
        /// type differs.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var r) ? r : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var r) ? r : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) ? v : defaultValue; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var file = Directory.GetDirectories(AppContext.BaseDirectory, "Resources", SearchOption.AllDirectories)
                .Select(d => Path.Combine(d, Path.GetDirectoryName(path) ?? ""))
                .Where(Directory.Exists).SelectMany(d => Directory.GetFiles(d, Path.GetFileName(path) + ".*")).FirstOrDefault();
            // Only text assets are made: any T that is not TextAsset or a base of it gives null,
            // where Unity also loads textures, prefabs and other asset types.
            return file == null ? null : new TextAsset(System.IO.File.ReadAllText(file)) { name = Path.GetFileName(path) } as T;
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        protected readonly string description;
        public AndroidJavaObject(string className, params object[] args) { description = className; Debug.Log("AndroidJavaObject new " + className + Args(args)); }
        internal AndroidJavaObject(string desc, bool quiet) { description = desc; }
        protected static string Args(object[] args) { return "(" + string.Join(", ", (args ?? new object[0]).Select(a => a?.ToString() ?? "null")) + ")"; }
        public override string ToString() { return description; }
        /// <summary>
        /// Nothing reaches Java. A call asking for a Java object gets a new logging object named
        /// after the call, and any other type gets its default, such as 0 or null.
        /// </summary>
        static T Result<T>(string what) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(what, true) : default(T); }
        public void Call(string methodName, params object[] args) { Debug.Log("AndroidJava " + description + "." + methodName + Args(args)); }
        public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return Result<T>(description + "." + methodName + Args(args)); }
        public void CallStatic(string methodName, params object[] args) { Call(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Call<T>(methodName, args); }
        public T Get<T>(string fieldName) { Debug.Log("AndroidJava get " + description + "." + fieldName); return Result<T>(description + "." + fieldName); }
        public T GetStatic<T>(string fieldName) { return Get<T>(fieldName); }
        public void Dispose() { Debug.Log("AndroidJava dispose " + description); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { Debug.Log("AndroidJavaClass " + className); }
    }
}
