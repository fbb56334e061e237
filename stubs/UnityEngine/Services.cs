// Stand-in for the Unity engine: Time, Random, Debug, PlayerPrefs, Application, Screen, Input, TouchScreenKeyboard and their enums.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static bool InFixedStep;
        public static float time { get; internal set; }
        public static float deltaTime { get => InFixedStep ? fixedDeltaTime : _deltaTime; internal set => _deltaTime = value; }
        private static float _deltaTime;
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
    }

    /// <summary>Xorshift128, seeded as Unity seeds it; Range(int) excludes max, Range(float) includes it.</summary>
    public static class Random
    {
        private static uint _x, _y, _z, _w;

        static Random() => InitState(Environment.TickCount);

        public static void InitState(int seed)
        {
            _x = (uint)seed;
            _y = _x * 1812433253u + 1u;
            _z = _y * 1812433253u + 1u;
            _w = _z * 1812433253u + 1u;
        }

        private static uint Next()
        {
            var t = _x ^ (_x << 11);
            _x = _y;
            _y = _z;
            _z = _w;
            return _w = _w ^ (_w >> 19) ^ t ^ (t >> 8);
        }

        public static float value => (Next() & 0x7FFFFFu) / 8388607f;

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            return minInclusive < maxExclusive
                ? (int)(minInclusive + Next() % (uint)(maxExclusive - minInclusive))
                : (int)(minInclusive - Next() % (uint)(minInclusive - maxExclusive));
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                var angle = value * 2f * Mathf.PI;
                var radius = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
            }
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild => Player.IsDebugBuild;
        public static void Log(object message) => Console.WriteLine(message?.ToString() ?? "Null");
        /// <summary>
        /// The context argument is ignored here; Unity uses it to highlight that object when the
        /// console entry is selected.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Log("Warning: " + message);
        public static void LogWarning(object message, Object context) => Log("Warning: " + message);
        public static void LogError(object message) => Log("Error: " + message);
        public static void LogError(object message, Object context) => Log("Error: " + message);
        public static void LogErrorFormat(string format, params object[] args) => Log("Error: " + string.Format(format, args));
        public static void LogException(Exception exception) => Engine.Report(exception);
    }

    /// <summary>Kept in a file under Player.PrefsFolder, written through on each change.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;

        private static string FilePath => Path.Combine(Player.PrefsFolder, "PlayerPrefs.txt");

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return _values;
                foreach (var line in File.ReadAllLines(FilePath))
                {
                    var parts = line.Split('\t');
                    if (parts.Length != 3) continue;
                    var key = Uri.UnescapeDataString(parts[1]);
                    var text = Uri.UnescapeDataString(parts[2]);
                    _values[key] = parts[0] == "i" ? int.Parse(text, CultureInfo.InvariantCulture)
                        : parts[0] == "f" ? float.Parse(text, CultureInfo.InvariantCulture)
                        : (object)text;
                }
                return _values;
            }
        }

        internal static void Forget() => _values = null;

        private static void Write()
        {
            Directory.CreateDirectory(Player.PrefsFolder);
            File.WriteAllLines(FilePath, Values.Select(pair =>
                (pair.Value is int ? "i" : pair.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(pair.Key) + "\t" +
                Uri.EscapeDataString(Convert.ToString(pair.Value, CultureInfo.InvariantCulture))));
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            Write();
        }

        private static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out var value) && value is T typed ? typed : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteAll()
        {
            Values.Clear();
            Write();
        }
    }

    public static class Application
    {
        public static RuntimePlatform platform => Player.Platform;
        public static SystemLanguage systemLanguage => Player.SystemLanguage;
        public static NetworkReachability internetReachability => Player.InternetReachability;
        public static string identifier => Player.Identifier;
        public static string version => Player.Version;
        /// <summary>
        /// The setter only stores the value in this stub; in Unity it caps the frame rate.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// The URL is only recorded in Player.OpenedUrls; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Player.OpenedUrls.Add(url);
        /// <summary>
        /// Only raises Player.QuitCalled, while Unity's Quit ends the player.
        /// </summary>
        public static void Quit() => Player.QuitCalled = true;
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = Hugarian
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        private static ScreenOrientation? _orientation;
        public static int width => Player.ScreenSize.x;
        public static int height => Player.ScreenSize.y;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation
        {
            // With no orientation set, it is derived from the size: 1920 by 1080 gives
            // LandscapeLeft, and a square screen also counts as landscape. Setting it only stores
            // the value, while Unity asks the device to rotate.
            get => _orientation ?? (width >= height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait);
            set => _orientation = value;
        }
        internal static void Reset()
        {
            _orientation = null;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319
    }

    /// <summary>Pointer and keys as the host (Player) set them for the current frame; the pointer is mouse button 0 and touch 0.</summary>
    public static class Input
    {
        internal static bool Held, Down, Up;
        internal static Vector2 Point, Delta;
        internal static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition => Point;
        /// <summary>
        /// Only button 0 is ever reported pressed; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && Held;
        public static bool GetMouseButtonDown(int button) => button == 0 && Down;
        public static bool GetMouseButtonUp(int button) => button == 0 && Up;
        /// <summary>
        /// The pointer gives at most one touch, still counted in its release frame so that
        /// GetTouch(0) returns Ended; Unity reports every finger.
        /// </summary>
        public static int touchCount => Held || Up ? 1 : 0;
        public static Touch GetTouch(int index)
        {
            if (index >= touchCount) throw new ArgumentException("Index out of bounds.");
            var phase = Down ? TouchPhase.Began : Up ? TouchPhase.Ended : Delta != Vector2.zero ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { position = Point, phase = phase };
        }
        public static bool GetKeyDown(KeyCode key) => KeysDown.Contains(key);
    }

    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress, Social = 9, Search = 10 }

    /// <summary>The open keyboard gets its text from Player.TypeText, which also closes it as done.</summary>
    public class TouchScreenKeyboard
    {
        public enum Status { Visible, Done, Canceled, LostFocus }

        internal static TouchScreenKeyboard Current;

        public static bool visible => Current != null && Current.active;
        public string text { get; set; }
        public bool active { get; set; }
        public Status status { get; internal set; }
        public bool done => status == Status.Done;
        public TouchScreenKeyboardType type { get; private set; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default,
            bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "",
            int characterLimit = 0)
        {
            // Only keyboardType is kept; the other options are ignored here, while Unity passes
            // them to the on-screen keyboard.
            return Current = new TouchScreenKeyboard { text = text, active = true, status = Status.Visible, type = keyboardType };
        }
    }
}
