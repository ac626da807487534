// Stand-in for the Unity engine: touches and keys (set by the host for one frame), the screen, game
// time and the on-screen keyboard.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        Escape = 27,
        Menu = 319,
        Mouse0 = 323
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static Touch[] touches = new Touch[0];
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static Vector3 lastPosition;

        public static int touchCount => touches.Length;

        public static Touch GetTouch(int index) => touches[index];

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        // The first touch's position while there is a touch, else the last one.
        public static Vector3 mousePosition => touches.Length > 0 ? (Vector3)touches[0].position : lastPosition;
    }

    public enum ScreenOrientation
    {
        Unknown,
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight,
        AutoRotation
    }

    public static class Screen
    {
        public static int width { get; set; } = 854;
        public static int height { get; set; } = 480;
        public static int sleepTimeout { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static ScreenOrientation orientation { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Time
    {
        // Game time: frame seconds scaled by timeScale.
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum TouchScreenKeyboardType
    {
        Default,
        ASCIICapable,
        NumbersAndPunctuation,
        URL,
        NumberPad,
        PhonePad,
        NamePhonePad,
        EmailAddress
    }

    // Nothing is shown; the newest keyboard is Host.Keyboard, where the host types and finishes it.
    public class TouchScreenKeyboard
    {
        public TouchScreenKeyboard(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
        {
            this.text = text;
            this.textPlaceholder = textPlaceholder;
            Host.Keyboard = this;
        }

        public string text { get; set; }
        public string textPlaceholder { get; private set; }
        public bool done { get; internal set; }
    }
}
