// Stand-in for Unity's Application, Time, PlayerPrefs, SystemInfo and Screen (engine not available here): settable state.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage { English = 10, French = 14, German = 15, Italian = 21, Portuguese = 28, Spanish = 34, Unknown = 42 }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }
    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void ResetLog() => logMessageReceived = null;
        static string dataPath;

        public static string persistentDataPath
        {
            // Unity points this at a per-app folder that survives restarts; unless the host sets
            // one, this stub uses a folder in the system temp directory named after the process,
            // created on every read.
            get { var p = dataPath ?? Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId); Directory.CreateDirectory(p); return p; }
            set => dataPath = value;
        }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Spanish;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor { get; set; }
        public static string version { get; set; } = "1.0";
        public static string unityVersion { get; set; } = "2018.4 (stand-in)";
        public static string identifier { get; set; } = "com.norviren.followdorlatra";
        public static void Quit() => Host.Quit();

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            var h = logMessageReceived;
            if (h == null) return;
            foreach (LogCallback d in h.GetInvocationList())
                try { d(condition, stackTrace, type); } catch (Exception e) { Console.WriteLine("[Exception in log handler] " + e); }
        }
    }

    public static class Time
    {
        internal static double t, unscaled;
        public static float time => (float)t;
        public static double timeAsDouble => t;
        public static float unscaledTime => (float)unscaled;
        /// <summary>
        /// Time here moves only when Engine.Frame advances it by Host.FrameTime, so
        /// realtimeSinceStartup equals unscaled frame time rather than the wall-clock time Unity
        /// reports.
        /// </summary>
        public static float realtimeSinceStartup => (float)unscaled;
        public static float deltaTime => Host.FrameTime * timeScale;
        public static float unscaledDeltaTime => Host.FrameTime;
        /// <summary>
        /// smoothDeltaTime is plain deltaTime, with no smoothing.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        internal static void Advance() { t += deltaTime; unscaled += Host.FrameTime; frameCount++; }
        internal static void Reset() { t = unscaled = 0; frameCount = 0; timeScale = 1f; }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();
        /// <summary>
        /// Save writes nothing: values live in the dictionary for this run only, whereas Unity
        /// stores them on disk.
        /// </summary>
        public static void Save() { }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get; set; } = "Stand-in Phone";
        public static string deviceName { get; set; } = Environment.MachineName;
        public static string deviceUniqueIdentifier { get; set; } = Guid.NewGuid().ToString("N");
        public static DeviceType deviceType { get; set; } = DeviceType.Handheld;
        public static string operatingSystem { get; set; } = Environment.OSVersion.ToString();
        public static string processorType { get; set; } = "stand-in CPU";
        public static int processorCount { get; set; } = Environment.ProcessorCount;
        public static int systemMemorySize { get; set; } = 4096;
        public static string graphicsDeviceName { get; set; } = "stand-in GPU";
        public static string graphicsDeviceVendor { get; set; } = "none";
        public static int graphicsMemorySize { get; set; } = 1024;
        public static int maxTextureSize { get; set; } = 8192;
        public static bool supportsGyroscope { get; set; } = true;
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 420f;
        public static bool fullScreen { get; set; } = true;
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }
}
