// Stand-in for the engine (UnityEngine): Input and KeyCode, fed by the start (a key pressed for one
// frame), the scene manager, and the touch and gyro types (no touch screen, no gyro here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263,
        Keypad8 = 264, Keypad9 = 265, KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269,
        KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, RightCommand = 309, LeftCommand = 310, LeftWindows = 311, RightWindows = 312,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329,
        JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333, JoystickButton4 = 334,
        JoystickButton5 = 335, JoystickButton6 = 336, JoystickButton7 = 337, JoystickButton8 = 338, JoystickButton9 = 339
    }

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
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get { return Quaternion.identity; } }
        public Vector3 rotationRate { get { return Vector3.zero; } }
        public Vector3 gravity { get { return new Vector3(0f, -1f, 0f); } }
        public Vector3 userAcceleration { get { return Vector3.zero; } }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly Gyroscope gyroscope = new Gyroscope();

        public static Vector3 mousePosition { get; set; } = new Vector3(960f, 540f, 0f);
        public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }
        public static bool mousePresent { get { return true; } }
        public static bool multiTouchEnabled { get; set; }
        public static bool simulateMouseWithTouches { get; set; }
        public static bool backButtonLeavesApp { get; set; }
        public static bool compensateSensors { get; set; }
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static Gyroscope gyro { get { return gyroscope; } }
        public static Vector3 acceleration { get { return Vector3.zero; } }
        public static string inputString { get; private set; } = "";
        public static bool anyKey { get { return held.Count > 0; } }
        public static bool anyKeyDown { get { return down.Count > 0; } }

        /// <summary>The start presses keys for one frame: down and held now, up on the next frame.</summary>
        public static void PressKeys(params KeyCode[] keys)
        {
            foreach (var k in keys)
            {
                down.Add(k);
                held.Add(k);
            }
            inputString = new string(keys.Where(k => k >= KeyCode.Space && k <= KeyCode.Z).Select(k => (char)k).ToArray());
        }

        internal static void EndFrame()
        {
            up.Clear();
            foreach (var k in down) up.Add(k);
            held.ExceptWith(down);
            down.Clear();
            inputString = "";
        }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
        public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        private static KeyCode KeyFromName(string name)
        {
            name = name.Trim().ToLowerInvariant();
            switch (name)
            {
                case "escape": return KeyCode.Escape;
                case "return": case "enter": return KeyCode.Return;
                case "space": return KeyCode.Space;
                case "backspace": return KeyCode.Backspace;
                case "left shift": return KeyCode.LeftShift;
                case "right shift": return KeyCode.RightShift;
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
            }
            if (name.Length == 1 && name[0] >= 'a' && name[0] <= 'z') return (KeyCode)name[0];
            if (name.Length == 1 && name[0] >= '0' && name[0] <= '9') return (KeyCode)name[0];
            KeyCode k;
            if (Enum.TryParse(name, true, out k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        // The default input manager's buttons, over the keys that the start presses.
        private static KeyCode[] ButtonKeys(string buttonName)
        {
            switch (buttonName)
            {
                case "Fire1": return new[] { KeyCode.LeftControl, KeyCode.Mouse0 };
                case "Fire2": return new[] { KeyCode.LeftAlt, KeyCode.Mouse1 };
                case "Fire3": return new[] { KeyCode.LeftShift, KeyCode.Mouse2 };
                case "Jump": return new[] { KeyCode.Space };
                case "Submit": return new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space };
                case "Cancel": return new[] { KeyCode.Escape };
                // The project's own button (its input manager isn't here): point cloud, both, model.
                case "switch3DModel": return new[] { KeyCode.M };
                // The next and previous location, a date up and down (lanroLia_LocationSelector).
                case "NextPano": return new[] { KeyCode.Period };
                case "LastPano": return new[] { KeyCode.Comma };
                case "DateUpPano": return new[] { KeyCode.Home };
                case "DateDownPano": return new[] { KeyCode.End };
                // The conference's leading (lanroLia_NetToolPanoTeleport), marker and red dot.
                case "TeleportMaster": return new[] { KeyCode.F5 };
                case "MasterSlave": return new[] { KeyCode.F6 };
                case "Marker": return new[] { KeyCode.Tab };
                case "Reddot": return new[] { KeyCode.L };
                // The walking viewer (lanroLia_UserMovement).
                case "EnableGravity": return new[] { KeyCode.G };
                case "Sprint": return new[] { KeyCode.CapsLock };
                default: return new KeyCode[0];
            }
        }

        public static bool GetButtonDown(string buttonName) { return ButtonKeys(buttonName).Any(GetKeyDown); }
        public static bool GetButton(string buttonName) { return ButtonKeys(buttonName).Any(GetKey); }
        public static bool GetButtonUp(string buttonName) { return ButtonKeys(buttonName).Any(GetKeyUp); }

        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
                case "Vertical": return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
                // The project's own axis (its input manager isn't here): turning the viewer, E right and Q left.
                case "Rotate": return (GetKey(KeyCode.E) ? 1f : 0f) - (GetKey(KeyCode.Q) ? 1f : 0f);
                // The project's second vertical axis (tilt, point size): Z up, Y down.
                case "Vertical2": return (GetKey(KeyCode.Z) ? 1f : 0f) - (GetKey(KeyCode.Y) ? 1f : 0f);
                // The pad's vertical (menu scrolling): Keypad 9 up, Keypad 1 down.
                case "DigiVert": return (GetKey(KeyCode.Keypad9) ? 1f : 0f) - (GetKey(KeyCode.Keypad1) ? 1f : 0f);
                // Flying up and down (lanroLia_UserMovement): ] up, [ down.
                case "FlyVertical": return (GetKey(KeyCode.RightBracket) ? 1f : 0f) - (GetKey(KeyCode.LeftBracket) ? 1f : 0f);
                default: return 0f;
            }
        }

        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
        public static string[] GetJoystickNames() { return new string[0]; }
        public static void ResetInputAxes() { held.Clear(); down.Clear(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get { return name != null; } }
        public bool IsValid() { return name != null; }
        public string path { get { return "Assets/Scenes/" + name + ".unity"; } }

        public GameObject[] GetRootGameObjects()
        {
            return Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null).ToArray();
        }
    }

    public static class SceneManager
    {
        private static Scene active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static int sceneCountInBuildSettings { get { return EngineHost.sceneNames.Count; } }
        public static int sceneCount { get { return 1; } }

        internal static void SetActive(string name, int index)
        {
            active = new Scene { name = name, buildIndex = index };
            Time.levelLoadTime = Time.time;
        }

        internal static void RaiseLoaded()
        {
            if (sceneLoaded != null) sceneLoaded(active, LoadSceneMode.Single);
        }

        /// <summary>An additive load: the scene joins the loaded ones; the active scene stays.</summary>
        internal static void RaiseLoadedAdditive(string name)
        {
            if (sceneLoaded != null) sceneLoaded(new Scene { name = name, buildIndex = EngineHost.sceneNames.IndexOf(name) }, LoadSceneMode.Additive);
        }

        public static Scene GetActiveScene() { return active; }
        public static Scene GetSceneAt(int index) { return active; }

        private static string NameOf(int index)
        {
            if (index < 0 || index >= EngineHost.sceneNames.Count) throw new ArgumentException("Scene index " + index + " is out of range.");
            return EngineHost.sceneNames[index];
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex)); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { EngineHost.RequestScene(sceneName, null, mode == LoadSceneMode.Additive); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(sceneBuildIndex); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameOf(sceneBuildIndex)); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            EngineHost.RequestScene(sceneName, op, mode == LoadSceneMode.Additive);
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return LoadSceneAsync(sceneBuildIndex); }
    }
}
