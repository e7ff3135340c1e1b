// Stand-in for the Unity engine: application, time, input, log, resources, immediate GUI, movies,
// the Android bridge and the sign-in service (Social). Each does the plain work a headless run needs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { Android, MetroPlayerX86 }

    public enum SystemLanguage { Chinese, English, French, German, Italian, Japanese, Polish, Russian, Spanish }

    public enum KeyCode { Space, Escape }

    public static class Application
    {
        /// <summary>
        /// Always Android in this stub, whatever the host runs on, unlike Unity, which reports the
        /// platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Set once from the host's UI culture: a language outside this enum gives English, or
        /// Chinese for any culture whose two-letter code is zh, unlike Unity, which reports the
        /// device language and has an Unknown value.
        /// </summary>
        public static SystemLanguage systemLanguage = FromCulture(CultureInfo.CurrentUICulture);
        public static string persistentDataPath = Path.Combine(AppContext.BaseDirectory, "persistent");

        static SystemLanguage FromCulture(CultureInfo culture)
        {
            foreach (SystemLanguage l in Enum.GetValues(typeof(SystemLanguage)))
            {
                if (l.ToString() == culture.Parent.EnglishName || l.ToString() == culture.EnglishName) return l;
            }
            return culture.TwoLetterISOLanguageName == "zh" ? SystemLanguage.Chinese : SystemLanguage.English;
        }

        public static void LoadLevel(string name) { Engine.LoadLevel(name); }
        /// <summary>
        /// Only logs the address, unlike Unity, which opens it in the device's browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("[Application] OpenURL " + url); }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float frame)
        {
            frameCount++;
            deltaTime = frame * timeScale;
            time += deltaTime;
            realtimeSinceStartup += frame;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            time = deltaTime = realtimeSinceStartup = 0;
        }
    }

    /// <summary>Input for one frame, as the host sets it; cleared after each frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static Vector3 acceleration;
        public static Vector3 mousePosition;
        public static int touchCount;

        public static void PressKey(KeyCode key) { keysDown.Add(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool anyKeyDown { get { return keysDown.Count > 0; } }
        /// <summary>
        /// Always false in this stub, so no mouse click ever registers, unlike Unity, which reports
        /// a press of that button on that frame.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return false; }

        internal static void Clear()
        {
            keysDown.Clear();
            touchCount = 0;
            acceleration = Vector3.zero;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }

        /// <summary>Every line written, for a host or a test to read back.</summary>
        public static readonly List<string> lines = new List<string>();

        static void Write(string level, object message)
        {
            string line = level + message;
            lines.Add(line);
            Console.WriteLine(line);
        }
    }

    /// <summary>Reads the game's Resources folder: a ScriptableObject from its JSON file, a TextAsset from its text.</summary>
    public static class Resources
    {
        public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(folder, Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            string text = File.ReadAllText(file);
            if (systemTypeInstance == typeof(TextAsset)) return new TextAsset { text = text, name = path };
            if (!typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance)) return null;
            Object asset = (Object)JsonSerializer.Deserialize(text, systemTypeInstance, new JsonSerializerOptions { IncludeFields = true });
            asset.name = path;
            return asset;
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            Component[] found = Engine.Components(type, true).ToArray();
            Object[] result = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return result;
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which frees assets that are no longer
        /// referenced and returns an operation to wait on.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public static class Handheld
    {
        /// <summary>Logs the movie and returns once it has "played".</summary>
        public static bool PlayFullScreenMovie(string path)
        {
            Debug.Log("[Handheld] Movie played: " + path);
            return true;
        }
    }

    /// <summary>Stands for the game's Android activity; its "Pay" is the billing service, which never pays.</summary>
    public class AndroidJavaClass : IDisposable
    {
        readonly string className;
        public AndroidJavaClass(string className) { this.className = className; }

        /// <summary>
        /// Only logs the call, unlike Unity, which invokes the named static Java method on that
        /// class.
        /// </summary>
        public void CallStatic(string methodName, params object[] args)
        {
            Debug.Log("[AndroidJavaClass] " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public void Dispose() { }
    }

    public sealed class GUILayoutOption { }

    /// <summary>Draws nothing: Button answers true on the frame the host presses its label ("Column/Label" or "Label").</summary>
    public static class GUILayout
    {
        internal static string pressed;
        static string column;

        public static void Press(string label) { pressed = label; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void Label(string text, params GUILayoutOption[] options) { column = text; }
        public static bool Button(string text, params GUILayoutOption[] options) { return pressed == column + "/" + text; }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
    }

    /// <summary>Stand-in for the sign-in service: signing in succeeds; scores and achievements are logged.</summary>
    public static class Social
    {
        public class LocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("[Social] Signed in");
                callback(true);
            }
        }

        public static readonly LocalUser localUser = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("[Social] ReportScore " + board + " " + score);
            callback(true);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("[Social] ReportProgress " + achievementID + " " + progress);
            callback(true);
        }

        public static void ShowLeaderboardUI() { Debug.Log("[Social] ShowLeaderboardUI"); }
        public static void ShowAchievementsUI() { Debug.Log("[Social] ShowAchievementsUI"); }
    }
}
