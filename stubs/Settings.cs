// Plain stand-in for the Unity engine's application, screen, quality, cursor, input, PlayerPrefs, JsonUtility and Debug, with the inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum SystemLanguage { Arabic, Chinese, ChineseSimplified, Dutch, English, Estonian, Finnish, German, Norwegian, Portuguese, Russian, Spanish, Swedish, French, Unknown }

    public static class Application
    {
        /// <summary>Host-set: the folder of the game's files; StreamingAssets lies in it.</summary>
        public static string dataPath { get; set; } = AppContext.BaseDirectory;
        static string savePath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "unity-persistent")).FullName;

        /// <summary>Host-set: the folder where saved files go; it is made when set.</summary>
        public static string persistentDataPath
        {
            get => savePath;
            set => Directory.CreateDirectory(savePath = value);
        }
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>Addresses opened, newest last; there is no browser here.</summary>
        public static List<string> OpenedURLs { get; } = new List<string>();

        public static void Quit() => Engine.Quit();

        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
            Console.WriteLine("Open URL: " + url);
        }
    }

    public struct Resolution
    {
        public int width, height;
    }

    /// <summary>As for a built game, the chosen resolution and full-screen state are kept in PlayerPrefs between starts; the first start is full screen at the desktop's resolution.</summary>
    public static class Screen
    {
        static Resolution desktop = new Resolution { width = 1920, height = 1080 };

        public static bool fullScreen
        {
            get => PlayerPrefs.GetInt("Screen.fullScreen", 1) == 1;
            set => PlayerPrefs.SetInt("Screen.fullScreen", value ? 1 : 0);
        }
        public static int width => PlayerPrefs.GetInt("Screen.width", desktop.width);
        public static int height => PlayerPrefs.GetInt("Screen.height", desktop.height);

        /// <summary>While full screen, the screen's resolution; in a window, the desktop's, which the host sets.</summary>
        public static Resolution currentResolution
        {
            get => fullScreen ? new Resolution { width = width, height = height } : desktop;
            set => desktop = value;
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            PlayerPrefs.SetInt("Screen.width", width);
            PlayerPrefs.SetInt("Screen.height", height);
            fullScreen = fullscreen;
        }
    }

    public enum ShadowQuality { Disable, HardOnly, All }
    public enum ShadowResolution { Low, Medium, High, VeryHigh }

    /// <summary>Setting a level applies that level's texture and shadow defaults; the level is kept in PlayerPrefs between starts.</summary>
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
        public static int masterTextureLimit { get; set; }
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.High;

        public static int GetQualityLevel() => PlayerPrefs.GetInt("QualitySettings.level", 2);

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            PlayerPrefs.SetInt("QualitySettings.level", index);
            // Values come from the index by formula rather than from the project's quality levels
            // as in Unity, and applyExpensiveChanges is ignored: level 1 gives texture limit 3-1 =
            // 2, all shadows and resolution Min(1,3) = Medium.
            masterTextureLimit = Math.Max(0, 3 - index);
            shadows = index == 0 ? ShadowQuality.Disable : ShadowQuality.All;
            shadowResolution = (ShadowResolution)Math.Min(index, 3);
        }

        internal static void Reset()
        {
            vSyncCount = masterTextureLimit = 0;
            shadows = ShadowQuality.All;
            shadowResolution = ShadowResolution.High;
        }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    internal static class Settings
    {
        internal static void Reset()
        {
            QualitySettings.Reset();
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Screen.currentResolution = new Resolution { width = 1920, height = 1080 };
            Application.targetFrameRate = -1;
            Application.OpenedURLs.Clear();
            EventSystems.EventSystem.current = null;
        }
    }

    /// <summary>Engine key codes, with the engine's numbers: saved keybindings hold them.</summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    /// <summary>The host presses and releases keys and sets the mouse between frames; a press is "down" for one frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }

        public static void Press(KeyCode key)
        {
            if (held.Add(key)) down.Add(key);
        }

        public static void Release(KeyCode key)
        {
            if (held.Remove(key)) up.Add(key);
        }

        /// <summary>Sets an axis ("Mouse X", "Mouse Y") for the next frame.</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        /// <summary>
        /// The name is read as a KeyCode member name, ignoring case, so "space" or "a" work but
        /// Unity key names with spaces such as "left shift" throw here.
        /// </summary>
        static KeyCode Code(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetKeyDown(string name) => GetKeyDown(Code(name));
        /// <summary>
        /// Only values set by SetAxis count here; keys bound to axes such as "Horizontal" never
        /// move them, unlike Unity's input manager.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            axes.Clear();
        }

        internal static void Reset()
        {
            held.Clear();
            EndFrame();
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>Kept in a file under Application.persistentDataPath, so a later start reads what an earlier one saved.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            // Each set rewrites the whole file at once, unlike Unity, which writes prefs on Save
            // or on quit.
            File.WriteAllLines(FilePath, values.Select(p => p.Key + "\t" + p.Value));
        }

        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;

        internal static void Reset() => values = null;
    }

    public static class JsonUtility
    {
        /// <summary>Reads public fields, as the engine does.</summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
        /// <summary>
        /// Empty body, unlike Unity, which draws the line in the scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
