// Stand-in for the Unity engine's runtime services: Time, Screen, Application, PlayerPrefs, Debug, SystemInfo,
// Resources, TextAsset, SceneManager and the coroutine yield instructions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;

        /// <summary>
        /// Applies the size at once and ignores fullscreen, whereas Unity also sets the fullscreen
        /// mode and applies a resolution change only when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Application
    {
        /// <summary>Set GAME_DATA_DIR to keep the save and the preferences elsewhere (tests use a fresh folder).</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "planet-defence");
                }
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>The folder that holds the game's Resources folder.</summary>
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        /// <summary>
        /// Only raises a flag for EngineHost, whereas Unity closes the running player.
        /// </summary>
        public static void Quit() { EngineHost.QuitRequested = true; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Taken from the machine name, whereas Unity gives a hashed hardware identifier.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return Environment.MachineName.ToLowerInvariant(); } }
    }

    public static class Debug
    {
        public static void Log(object message) { EngineHost.Write(message?.ToString()); }
        public static void LogWarning(object message) { EngineHost.Write("Warning: " + message); }
        public static void LogError(object message) { EngineHost.Write("Error: " + message); }

        public static void LogException(Exception e)
        {
            EngineHost.Errors.Add(e);
            EngineHost.Write("Exception: " + e);
        }
    }

    /// <summary>Kept in PlayerPrefs.json in the data folder, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        internal static void Reload() { values = null; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v;
            return Values.TryGetValue(key, out v) ? int.Parse(v) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>Prefabs come from their registered builders, text files from the Resources folder, art is
        /// blank.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject)) return EngineHost.LoadPrefab(path) as T;
            if (typeof(T) == typeof(TextAsset))
            {
                string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
                string file = Directory.Exists(dir)
                    ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
                return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } as T;
            }
            // Any other type gives a fresh object named after the last path part even when nothing
            // exists at that path, whereas Unity's Resources.Load gives null.
            T blank = (T)Activator.CreateInstance(typeof(T), true);
            blank.name = Path.GetFileName(path);
            return blank;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<System.Collections.IEnumerator> stack = new Stack<System.Collections.IEnumerator>();
        internal MonoBehaviour owner;
        internal bool done;
        internal float resumeAt;
        internal bool waitEndOfFrame;
        internal Coroutine waitingOn;
        internal int lastStepFrame = -1;
    }

    /// <summary>There is no network here: every request ends at once with an error.</summary>
    public sealed class WWW : YieldInstruction
    {
        public WWW(string url) { error = "no network in this stand-in: " + url; }
        public string error { get; private set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Loads at the end of the current frame, as Unity does.</summary>
        public static void LoadScene(string sceneName) { EngineHost.RequestScene(sceneName); }

        public static Scene GetActiveScene() { return new Scene { name = EngineHost.ActiveScene }; }
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>Named by a using directive only; the game reaches leaderboards through the Google Play stand-in.</summary>
    internal interface ILeaderboard { }
}
