// Stand-in for Unity's Debug, Application, SystemInfo, Screen, QualitySettings, Input, PlayerPrefs
// and Resources. What a player would see goes to stdout as one tagged line each; the device model,
// screen and data folder come from environment settings.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
        SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese,
        ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Debug
    {
        /// <summary>Every tagged line printed since the last Reset, for tests to read.</summary>
        public static readonly List<string> Lines = new List<string>();

        /// <summary>Host side: whether tagged lines also go to stdout.</summary>
        public static bool Echo = true;

        internal static void Print(string tag, string text)
        {
            string line = "[" + tag + "] " + text;
            Lines.Add(line);
            if (Echo)
            {
                Console.WriteLine(line);
            }
        }

        static void Send(LogType type, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            Print(type == LogType.Log ? "log" : type.ToString().ToLowerInvariant(), text);
            if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
            {
                Engine.Errors.Add(text);
            }
            Application.Report(text, stackTrace, type);
        }

        public static void Log(object message)
        {
            Send(LogType.Log, message, string.Empty);
        }

        /// <summary>
        /// The context argument is ignored here, while Unity uses it to highlight that object from
        /// the editor console. Log, LogWarning and LogError also hand logMessageReceived an empty
        /// stack trace, where Unity passes the calling stack.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Send(LogType.Log, message, string.Empty);
        }

        public static void LogWarning(object message)
        {
            Send(LogType.Warning, message, string.Empty);
        }

        public static void LogWarning(object message, Object context)
        {
            Send(LogType.Warning, message, string.Empty);
        }

        public static void LogError(object message)
        {
            Send(LogType.Error, message, string.Empty);
        }

        public static void LogError(object message, Object context)
        {
            Send(LogType.Error, message, string.Empty);
        }

        public static void LogException(Exception exception)
        {
            Send(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty);
        }

        /// <summary>
        /// These overloads draw nothing. Unity shows these lines only in the editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// The value is only stored here and nothing reads it, while Unity paces frames by it.
        /// </summary>
        public static int targetFrameRate = -1;

        /// <summary>
        /// This is always false here. Unity returns true when the game runs inside the editor.
        /// </summary>
        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        /// <summary>From the PERSISTENT_DATA_PATH setting; by default a folder in the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity-standin");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>From the SYSTEM_LANGUAGE setting; English by default.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage language;
                string setting = Environment.GetEnvironmentVariable("SYSTEM_LANGUAGE");
                return Enum.TryParse(setting, out language) ? language : SystemLanguage.English;
            }
        }

        internal static void Report(string condition, string stackTrace, LogType type)
        {
            if (logMessageReceived != null)
            {
                logMessageReceived(condition, stackTrace, type);
            }
        }

        internal static void Reset()
        {
            logMessageReceived = null;
            targetFrameRate = -1;
            Debug.Lines.Clear();
        }
    }

    public static class SystemInfo
    {
        /// <summary>From the DEVICE_MODEL setting.</summary>
        public static string deviceModel
        {
            get { return Environment.GetEnvironmentVariable("DEVICE_MODEL") ?? "Generic Android Phone"; }
        }
    }

    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
    }

    public static class Screen
    {
        static int width0, height0;

        public static ScreenOrientation orientation = ScreenOrientation.AutoRotation;
        public static bool autorotateToLandscapeLeft = true;
        public static bool autorotateToLandscapeRight = true;
        public static bool autorotateToPortrait = true;
        public static bool autorotateToPortraitUpsideDown = true;
        public static int sleepTimeout = SleepTimeout.SystemSetting;

        /// <summary>The panel's own resolution, from the SCREEN_RESOLUTION setting ("2560x1440").</summary>
        public static Resolution currentResolution
        {
            get
            {
                Resolution native = new Resolution { width = 1920, height = 1080, refreshRate = 60 };
                string[] parts = (Environment.GetEnvironmentVariable("SCREEN_RESOLUTION") ?? string.Empty).Split('x');
                int w, h;
                if (parts.Length == 2 && int.TryParse(parts[0], out w) && int.TryParse(parts[1], out h))
                {
                    native.width = w;
                    native.height = h;
                }
                return native;
            }
        }

        public static int width
        {
            get { return width0 > 0 ? width0 : currentResolution.width; }
        }

        public static int height
        {
            get { return height0 > 0 ? height0 : currentResolution.height; }
        }

        /// <summary>
        /// The fullscreen argument is ignored. Only width and height are kept, and they take effect
        /// through the width and height getters and a printed line, while Unity actually resizes
        /// the display.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            width0 = width;
            height0 = height;
            Debug.Print("screen", "resolution " + width + "x" + height);
        }
    }

    public static class QualitySettings
    {
        static int level;

        /// <summary>
        /// The applyExpensiveChanges argument is ignored. The index is only stored and printed,
        /// while Unity switches to that quality level's settings.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = index;
            Debug.Print("quality", "level " + index);
        }
    }

    /// <summary>No mouse or keyboard on the headset: the pointer stays at the origin.</summary>
    public static class Input
    {
        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }
    }

    /// <summary>Kept in a file in persistentDataPath, so they outlive the program.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                            {
                                values[line.Substring(0, tab)] = line.Substring(tab + 1);
                            }
                        }
                    }
                }
                return values;
            }
        }

        internal static void Reload()
        {
            values = null;
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Every call rewrites the whole file at once. Unity keeps changes in memory until
        /// PlayerPrefs.Save or a normal quit writes them out.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Values[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in Values)
            {
                lines.Add(pair.Key + "\t" + pair.Value);
            }
            File.WriteAllLines(FilePath, lines);
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        internal TextAsset(string name, byte[] data)
        {
            this.name = name;
            this.data = data;
        }

        public byte[] bytes
        {
            get { return data; }
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(data); }
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        /// <summary>Host side: an asset built in code (a prefab) that the game loads from Resources by this path.</summary>
        public static void Register(string path, Object asset)
        {
            registered[path] = asset;
        }

        /// <summary>Registered assets first, else a file under the game's Resources folder, as a TextAsset.</summary>
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (registered.TryGetValue(path, out asset) && systemTypeInstance.IsInstanceOfType(asset))
            {
                return asset;
            }
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? string.Empty);
            if (Directory.Exists(folder) && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
                {
                    return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
                }
            }
            return null;
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return Engine.TypedArray(type, Engine.LiveObjects(type, true));
        }
    }
}
