// Stand-in for Unity's UnityEngine.Input and device sensors (engine not available here): state the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public class Compass
    {
        public bool enabled { get; set; }
        public float magneticHeading { get; set; }
        public float trueHeading { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
    }

    public struct LocationInfo
    {
        public float latitude, longitude, altitude, horizontalAccuracy, verticalAccuracy;
        public double timestamp;
    }

    public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

    public class LocationService
    {
        public bool isEnabledByUser { get; set; } = true;
        public LocationServiceStatus status { get; set; }
        public LocationInfo lastData { get; set; }
        /// <summary>
        /// Unity passes through Initializing and reaches Running only on a later frame, but this
        /// stub sets Running at once, or Failed when isEnabledByUser is false.
        /// </summary>
        public void Start() => status = isEnabledByUser ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
        public void Stop() => status = LocationServiceStatus.Stopped;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static List<Touch> touches = new List<Touch>();
        public static Compass compass { get; private set; } = new Compass();
        public static Gyroscope gyro { get; private set; } = new Gyroscope();
        public static LocationService location { get; private set; } = new LocationService();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];

        public static void SetKeyDown(KeyCode key) { down.Add(key); held.Add(key); }
        public static void SetKeyUp(KeyCode key) { up.Add(key); held.Remove(key); }
        public static void PressKey(KeyCode key) { SetKeyDown(key); SetKeyUp(key); }
        public static void SetTouchCount(int count)
        {
            touches = new List<Touch>();
            for (int i = 0; i < count; i++) touches.Add(new Touch { fingerId = i, phase = TouchPhase.Stationary });
        }
        internal static void EndFrame() { down.Clear(); up.Clear(); }
        internal static void Reset()
        {
            held.Clear(); EndFrame(); touches.Clear();
            compass = new Compass(); gyro = new Gyroscope(); location = new LocationService();
        }
    }
}
