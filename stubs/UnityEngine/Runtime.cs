// Plain stand-in for the Unity engine API (UnityEngine): Time, Random, Debug, Application, PlayerPrefs, Screen,
// LayerMask and the global settings holders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>Time advances by a fixed step per frame (1/30 s scaled by timeScale).</summary>
    public static class Time
    {
        public const float FrameStep = 1f / 30f;

        private static float _time;
        private static float _unscaledTime;
        private static float _levelLoadTime;
        private static int _frameCount;
        private static float _timeScale = 1f;
        private static float _fixedDeltaTime = FrameStep;

        public static float time { get { return _time; } }
        public static float deltaTime { get { return FrameStep * _timeScale; } }
        public static float unscaledTime { get { return _unscaledTime; } }
        public static float unscaledDeltaTime { get { return FrameStep; } }
        public static float fixedTime { get { return _time; } }
        public static float fixedDeltaTime { get { return _fixedDeltaTime; } set { _fixedDeltaTime = value; } }
        /// <summary>
        /// Unlike Unity's wall-clock time, this is just the frame count times 1/30 s, so it stands
        /// still between frames and ignores timeScale.
        /// </summary>
        public static float realtimeSinceStartup { get { return _unscaledTime; } }
        public static int frameCount { get { return _frameCount; } }

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance()
        {
            _time += deltaTime;
            _unscaledTime += FrameStep;
            _frameCount++;
        }

        internal static void LevelLoaded() { _levelLoadTime = _time; }

        internal static void Reset()
        {
            _time = 0f;
            _unscaledTime = 0f;
            _levelLoadTime = 0f;
            _frameCount = 0;
            _timeScale = 1f;
            _fixedDeltaTime = FrameStep;
        }
    }

    /// <summary>A seeded xorshift128 generator: the same seed gives the same numbers.</summary>
    public static class Random
    {
        private static uint _x, _y, _z, _w;
        private static int _seed;

        static Random() { InitState(0); }

        public static int seed
        {
            get { return _seed; }
            set { InitState(value); }
        }

        public static void InitState(int seed)
        {
            _seed = seed;
            _x = (uint)seed;
            _y = _x * 1812433253u + 1u;
            _z = _y * 1812433253u + 1u;
            _w = _z * 1812433253u + 1u;
        }

        private static uint Next()
        {
            uint t = _x ^ (_x << 11);
            _x = _y;
            _y = _z;
            _z = _w;
            _w = _w ^ (_w >> 19) ^ t ^ (t >> 8);
            return _w;
        }

        /// <summary>A number in [0, 1] (both inclusive).</summary>
        public static float value { get { return (Next() & 0x7FFFFF) / 8388607f; } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        /// <summary>An integer in [min, max) (max exclusive); min when the range is empty.</summary>
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return min + (int)(Next() % (uint)(max - min));
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float a = Range(0f, 2f * Mathf.PI);
                float r = Mathf.Sqrt(1f - z * z);
                return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
            }
        }

        public static Vector3 insideUnitSphere { get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); } }


    }

    /// <summary>Log lines go to standard error, one line each, with a prefix.</summary>
    public static class Debug
    {
        /// <summary>
        /// Fixed at true here, while Unity gives true only in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        private static void Write(string prefix, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Error.WriteLine(prefix + " " + text.Replace("\r", "").Replace("\n", " | "));
        }

        public static void Log(object message) { Write("[Log]", message); }
        /// <summary>
        /// The context object is ignored here; Unity uses it to link the console message to that
        /// object in the editor.
        /// </summary>
        public static void Log(object message, Object context) { Write("[Log]", message); }
        public static void LogWarning(object message) { Write("[Warning]", message); }
        public static void LogWarning(object message, Object context) { Write("[Warning]", message); }
        public static void LogError(object message) { Write("[Error]", message); }
        public static void LogError(object message, Object context) { Write("[Error]", message); }
        public static void LogException(Exception exception) { Write("[Exception]", exception); }
        public static void LogException(Exception exception, Object context) { Write("[Exception]", exception); }

        /// <summary>
        /// Draws nothing here; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        /// <summary>
        /// Does nothing here; Unity pauses the editor.
        /// </summary>
        public static void Break() { }
    }

    public static class Application
    {
        private static RuntimePlatform _platform = RuntimePlatform.LinuxPlayer;
        private static string _loadedLevelName = string.Empty;
        private static int _loadedLevel = -1;
        private static bool _quitRequested;
        private static readonly List<string> _openedUrls = new List<string>();

        public static RuntimePlatform platform { get { return _platform; } }
        /// <summary>
        /// Fixed at false, while Unity gives true when running inside the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Fixed at English here; Unity reports the operating system's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        public static NetworkReachability internetReachability
        {
            get
            {
                // Only LAN or not reachable is ever returned, based on whether any network
                // interface is up; Unity can also report a carrier data network.
                return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable()
                    ? NetworkReachability.ReachableViaLocalAreaNetwork
                    : NetworkReachability.NotReachable;
            }
        }

        /// <summary>GAME_DATA_PATH from the environment, else ~/.local/share/baseball-game (created on demand).</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "baseball-game");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string temporaryCachePath { get { return Path.Combine(Path.GetTempPath(), "baseball-game"); } }
        /// <summary>
        /// The folder of the game's assembly, not the game's data folder Unity gives.
        /// </summary>
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        public static string loadedLevelName { get { return _loadedLevelName; } }
        public static bool isLoadingLevel { get { return Engine.IsLoading; } }

        public static void LoadLevel(string name) { Engine.RequestLoad(name, false); }
        public static void LoadLevel(int index) { Engine.RequestLoad(SceneName(index), false); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.RequestLoad(levelName, false); }
        public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestLoad(SceneName(index), false); }
        public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true); }
        public static void LoadLevelAdditive(int index) { Engine.RequestLoad(SceneName(index), true); }
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Engine.RequestLoad(levelName, true); }
        public static AsyncOperation LoadLevelAdditiveAsync(int index) { return Engine.RequestLoad(SceneName(index), true); }

        private static string SceneName(int index)
        {
            // An index outside SceneOrder becomes the name "#" plus the index and is passed on,
            // where Unity reports an error for an index not in the build settings.
            return index >= 0 && index < Engine.SceneOrder.Count ? Engine.SceneOrder[index] : "#" + index;
        }

        public static void Quit()
        {
            // The process is not ended here; Quit only marks quitting, sends OnApplicationQuit
            // once and saves the prefs, where Unity closes the player.
            if (_quitRequested) return;
            _quitRequested = true;
            Engine.SendToAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Only records the URL in OpenedUrls; Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { _openedUrls.Add(url); }

        // ---- driver API (not part of the engine's own surface): the start and tests read and set these.

        /// <summary>True once the game called Quit.</summary>
        public static bool isQuitting { get { return _quitRequested; } }

        /// <summary>Every URL the game asked to open, in order.</summary>
        public static IList<string> OpenedUrls { get { return _openedUrls.AsReadOnly(); } }

        public static void SetPlatform(RuntimePlatform platform) { _platform = platform; }

        /// <summary>Sends OnApplicationPause / OnApplicationFocus to every behaviour.</summary>
        public static void SendPause(bool paused) { Engine.SendToAll("OnApplicationPause", paused); }
        public static void SendFocus(bool focused) { Engine.SendToAll("OnApplicationFocus", focused); }

        internal static void SetLoadedLevel(string name, int index)
        {
            _loadedLevelName = name;
            _loadedLevel = index;
        }

        internal static void Reset()
        {
            _platform = RuntimePlatform.LinuxPlayer;
            _loadedLevelName = string.Empty;
            _loadedLevel = -1;
            _quitRequested = false;
            _openedUrls.Clear();
        }
    }

    /// <summary>Kept in memory and in the file PlayerPrefs.txt under Application.persistentDataPath (Save writes).</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null) _values = Read();
                return _values;
            }
        }

        private static Dictionary<string, object> Read()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            string path = FilePath;
            if (!File.Exists(path)) return values;
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Uri.UnescapeDataString(parts[1]);
                string text = Uri.UnescapeDataString(parts[2]);
                switch (parts[0])
                {
                    case "int":
                        int i;
                        if (int.TryParse(text, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out i)) values[key] = i;
                        break;
                    case "float":
                        float f;
                        if (float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f)) values[key] = f;
                        break;
                    default:
                        values[key] = text;
                        break;
                }
            }
            return values;
        }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in Values)
            {
                string kind = kv.Value is int ? "int" : (kv.Value is float ? "float" : "string");
                string text = kv.Value is float ? ((float)kv.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture)
                                                : Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture);
                sb.Append(kind).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(text)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? string.Empty; }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        /// <summary>Drops the in-memory values; the next access reads the file again.</summary>
        internal static void Reset() { _values = null; }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        private static int _width = 1280;
        private static int _height = 720;

        public static int width { get { return _width; } }
        public static int height { get { return _height; } }
        public static bool fullScreen { get; set; }
        public static bool showCursor { get; set; } = true;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = _width, height = _height, refreshRate = 60 }; }
        }

        /// <summary>
        /// Only the current resolution is listed, while Unity lists the modes the monitor supports.
        /// </summary>
        public static Resolution[] resolutions { get { return new[] { currentResolution }; } }

        public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen, 0); }
        /// <summary>
        /// The preferred refresh rate is ignored, and width and height change at once, where Unity
        /// applies a resolution switch when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            _width = width;
            _height = height;
            fullScreen = fullscreen;
        }
    }

    /// <summary>Layer names: the engine's built-in ones, then each new name gets the next user layer (8..31).</summary>
    public struct LayerMask
    {
        private static readonly Dictionary<string, int> _layers = new Dictionary<string, int>();
        private static int _nextLayer = 8;
        private int _mask;

        static LayerMask() { Reset(); }

        internal static void Reset()
        {
            _layers.Clear();
            _layers["Default"] = 0;
            _layers["TransparentFX"] = 1;
            _layers["Ignore Raycast"] = 2;
            _layers["Water"] = 4;
            _layers["UI"] = 5;
            _nextLayer = 8;
        }

        public int value { get { return _mask; } set { _mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask._mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m = new LayerMask(); m._mask = intVal; return m; }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int layer;
            if (_layers.TryGetValue(layerName, out layer)) return layer;
            // An unknown name is given the next free user layer (8, then 9, …, up to 31) and -1
            // only once those run out, where Unity returns -1 for any name not set up in the
            // project.
            if (_nextLayer > 31) return -1;
            layer = _nextLayer++;
            _layers[layerName] = layer;
            return layer;
        }


    }

    public static class QualitySettings
    {
        public static float shadowDistance { get; set; } = 150f;
        public static int shadowCascades { get; set; } = 1;
        public static int antiAliasing { get; set; }
        private static int _level = 3;


        /// <summary>The engine's default quality levels, lowest first.</summary>
        public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }

        /// <summary>
        /// The clamped index is only stored, with no quality settings applied, where Unity switches
        /// to that level's settings.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { _level = Mathf.Clamp(index, 0, names.Length - 1); }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
    }

    public sealed class LightmapData
    {
        public Texture2D lightmapFar { get; set; }
        public Texture2D lightmapNear { get; set; }
    }

    public sealed class LightProbes : Object
    {
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
        public static LightProbes lightProbes { get; set; }
        public static LightmapsMode lightmapsMode { get; set; }
    }

    public static class AudioSettings
    {
        /// <summary>The audio clock in seconds: runs with the frames, unscaled.</summary>
        public static double dspTime { get { return Time.realtimeSinceStartup; } }
    }
}
