// Stand-in for the Unity engine (UnityEngine.Input, KeyCode, Touch, TouchPhase): nothing is pressed unless the host says so through InputHost.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static HashSet<KeyCode> s_thisFrame = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_lastFrame = new HashSet<KeyCode>();

        internal static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_releaseNextFrame = new HashSet<KeyCode>();

        internal static Vector3 s_mousePosition;

        // Where the mouse was at the start of this frame and of the last one (for the "Mouse X"/"Mouse Y" axes).
        private static Vector3 s_frameMousePosition, s_lastFrameMousePosition;
        private static bool s_mouseSampled;

        // The Input Manager's default sensitivity of the mouse axes: axis units per pixel moved.
        private const float MouseAxisSensitivity = 0.1f;

        public static Vector3 mousePosition => s_mousePosition;

        // No wheel or touch screen: the host only holds keys and moves the mouse.
        public static Vector2 mouseScrollDelta => Vector2.zero;

        /// <summary>The text typed this frame: the characters of the keys that went down (Backspace '\b', Return '\n').</summary>
        public static string inputString => new string(s_thisFrame.Where(k => !s_lastFrame.Contains(k)).Select(TypedChar).Where(c => c != '\0').ToArray());

        private static char TypedChar(KeyCode key)
        {
            if (key == KeyCode.Return || key == KeyCode.KeypadEnter) return '\n';
            if (key >= KeyCode.Keypad0 && key <= KeyCode.Keypad9) return (char)('0' + (key - KeyCode.Keypad0));
            if (key == KeyCode.KeypadPeriod) return '.';
            if (key == KeyCode.Backspace || key >= KeyCode.Space && key <= KeyCode.Tilde)
            {
                char c = (char)key;
                // Shift changes only letters here, so Shift+1 still gives '1' and Caps Lock is not
                // read; Unity's inputString takes the operating system's text, which gives '!'.
                return char.IsLetter(c) && (s_thisFrame.Contains(KeyCode.LeftShift) || s_thisFrame.Contains(KeyCode.RightShift)) ? char.ToUpperInvariant(c) : c;
            }
            return '\0';
        }

        public static bool anyKey => s_thisFrame.Count > 0;
        public static bool anyKeyDown => s_thisFrame.Any(k => !s_lastFrame.Contains(k));

        public static bool GetKey(KeyCode key) => s_thisFrame.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_thisFrame.Contains(key) && !s_lastFrame.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !s_thisFrame.Contains(key) && s_lastFrame.Contains(key);

        /// <summary>
        /// Only GetKeyDown takes a key name here; Unity also has GetKey(string) and
        /// GetKeyUp(string).
        /// </summary>
        public static bool GetKeyDown(string name) => GetKeyDown(KeyFromName(name));

        public static bool GetMouseButton(int button) => GetKey(MouseKey(button));
        public static bool GetMouseButtonDown(int button) => GetKeyDown(MouseKey(button));
        public static bool GetMouseButtonUp(int button) => GetKeyUp(MouseKey(button));

        /// <summary>"Mouse X"/"Mouse Y": how far the host moved the mouse since the last frame; "Mouse ScrollWheel": the wheel does not turn.</summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse X": return (s_frameMousePosition.x - s_lastFrameMousePosition.x) * MouseAxisSensitivity;
                case "Mouse Y": return (s_frameMousePosition.y - s_lastFrameMousePosition.y) * MouseAxisSensitivity;
                // Every other name, Horizontal and Vertical included, gives 0 here; Unity drives
                // those default axes from the arrow and WASD keys, and throws ArgumentException
                // for an axis that is not set up in the Input Manager.
                default: return mouseScrollDelta.y;
            }
        }

        public static float GetAxisRaw(string axisName)
        {
            float v = GetAxis(axisName);
            // Only the sign is kept, so a Mouse X of 0.5 becomes 1. In Unity, GetAxisRaw on the
            // mouse axes gives the unsmoothed movement value, which is not limited to -1, 0 and 1.
            return v > 0f ? 1f : v < 0f ? -1f : 0f;
        }

        public static int touchCount => 0;

        public static Touch[] touches => Array.Empty<Touch>();

        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");

        private static KeyCode MouseKey(int button)
        {
            if (button < 0 || button > 6) throw new ArgumentException("Invalid mouse button index.");
            return KeyCode.Mouse0 + button;
        }

        private static KeyCode KeyFromName(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Input Key named: " + name + " is unknown");
            switch (name.ToLowerInvariant())
            {
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
                case "left shift": return KeyCode.LeftShift;
                case "right shift": return KeyCode.RightShift;
                case "left alt": return KeyCode.LeftAlt;
                case "right alt": return KeyCode.RightAlt;
                case "space": return KeyCode.Space;
                case "enter": case "return": return KeyCode.Return;
                case "escape": return KeyCode.Escape;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
            }
            if (name.Length == 1 && char.IsLetter(name[0])) return (KeyCode)char.ToLowerInvariant(name[0]);
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            if (Enum.TryParse(name, true, out KeyCode k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        /// <summary>Frame start: what the host holds now becomes this frame's state; the previous one is kept for Down/Up.</summary>
        internal static void BeginFrame()
        {
            HashSet<KeyCode> swap = s_lastFrame;
            s_lastFrame = s_thisFrame;
            s_thisFrame = swap;
            s_thisFrame.Clear();
            s_thisFrame.UnionWith(s_held);
            s_lastFrameMousePosition = s_mouseSampled ? s_frameMousePosition : s_mousePosition;
            s_frameMousePosition = s_mousePosition;
            s_mouseSampled = true;
        }

        /// <summary>Frame end: keys pressed "for one frame" are let go for the next frame.</summary>
        internal static void EndFrame()
        {
            foreach (KeyCode k in s_releaseNextFrame) s_held.Remove(k);
            s_releaseNextFrame.Clear();
        }
    }

    /// <summary>Stand-in only: the host's way to press keys and move the mouse. State applies from the next frame.</summary>
    public static class InputHost
    {
        /// <summary>Holds (true) or lets go (false) a key or mouse button (KeyCode.Mouse0..6).</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held) Input.s_held.Add(key);
            else Input.s_held.Remove(key);
        }

        /// <summary>Holds the key for exactly the next frame (GetKeyDown then, GetKeyUp the frame after).</summary>
        public static void PressOnce(KeyCode key)
        {
            Input.s_held.Add(key);
            Input.s_releaseNextFrame.Add(key);
        }

        public static Vector3 MousePosition
        {
            get => Input.s_mousePosition;
            set => Input.s_mousePosition = value;
        }
    }

    /// <summary>Key codes with Unity's numbering.</summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Clear = 12,
        Return = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        Exclaim = 33,
        DoubleQuote = 34,
        Hash = 35,
        Dollar = 36,
        Percent = 37,
        Ampersand = 38,
        Quote = 39,
        LeftParen = 40,
        RightParen = 41,
        Asterisk = 42,
        Plus = 43,
        Comma = 44,
        Minus = 45,
        Period = 46,
        Slash = 47,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        Colon = 58,
        Semicolon = 59,
        Less = 60,
        Equals = 61,
        Greater = 62,
        Question = 63,
        At = 64,
        LeftBracket = 91,
        Backslash = 92,
        RightBracket = 93,
        Caret = 94,
        Underscore = 95,
        BackQuote = 96,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        LeftCurlyBracket = 123,
        Pipe = 124,
        RightCurlyBracket = 125,
        Tilde = 126,
        Delete = 127,
        Keypad0 = 256,
        Keypad1 = 257,
        Keypad2 = 258,
        Keypad3 = 259,
        Keypad4 = 260,
        Keypad5 = 261,
        Keypad6 = 262,
        Keypad7 = 263,
        Keypad8 = 264,
        Keypad9 = 265,
        KeypadPeriod = 266,
        KeypadDivide = 267,
        KeypadMultiply = 268,
        KeypadMinus = 269,
        KeypadPlus = 270,
        KeypadEnter = 271,
        KeypadEquals = 272,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Insert = 277,
        Home = 278,
        End = 279,
        PageUp = 280,
        PageDown = 281,
        F1 = 282,
        F2 = 283,
        F3 = 284,
        F4 = 285,
        F5 = 286,
        F6 = 287,
        F7 = 288,
        F8 = 289,
        F9 = 290,
        F10 = 291,
        F11 = 292,
        F12 = 293,
        F13 = 294,
        F14 = 295,
        F15 = 296,
        Numlock = 300,
        CapsLock = 301,
        ScrollLock = 302,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        RightCommand = 309,
        RightApple = 309,
        LeftCommand = 310,
        LeftApple = 310,
        LeftWindows = 311,
        RightWindows = 312,
        AltGr = 313,
        Help = 315,
        Print = 316,
        SysReq = 317,
        Break = 318,
        Menu = 319,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325,
        Mouse3 = 326,
        Mouse4 = 327,
        Mouse5 = 328,
        Mouse6 = 329
    }
}
