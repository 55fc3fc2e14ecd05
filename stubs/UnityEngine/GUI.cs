// Stand-in for the engine (UnityEngine): IMGUI. OnGUI runs each frame; controls draw nothing,
// windows call their function, a button reports no click, a text field returns its text.
using System;

namespace UnityEngine
{
    public delegate void WindowFunction(int id);

    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDrag = 3,
        KeyDown = 4,
        KeyUp = 5,
        ScrollWheel = 6,
        Repaint = 7,
        Layout = 8
    }

    public class Event
    {
        private static readonly Event repaint = new Event { type = EventType.Repaint };

        public static Event current { get { return repaint; } }
        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public Vector2 mousePosition { get; set; }
        public int button { get; set; }
        public bool shift { get; set; }
        public bool control { get; set; }
        public bool alt { get; set; }
        public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
        public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseDrag; } }
        public void Use() { }
        public EventType GetTypeForControl(int controlID) { return type; }
    }

    public class GUIContent
    {
        public string text { get; set; }
        public Texture image { get; set; }
        public string tooltip { get; set; }
        public static GUIContent none { get { return new GUIContent(""); } }

        public GUIContent() : this("") { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(Texture image) { this.image = image; }
        public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
        public Texture2D background { get; set; }
    }

    public enum TextAnchor
    {
        UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5,
        LowerLeft = 6, LowerCenter = 7, LowerRight = 8
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; }
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }
        public static GUIStyle none { get { return new GUIStyle(); } }

        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap; }

        public static implicit operator GUIStyle(string styleName) { return new GUIStyle(); }

        public float CalcHeight(GUIContent content, float width)
        {
            return CalcSize(content).y;
        }

        public Vector2 CalcSize(GUIContent content)
        {
            int size = fontSize > 0 ? fontSize : 12;
            return new Vector2((content.text ?? "").Length * size * 0.6f, size * 1.2f);
        }
    }

    public class GUISkin : Object
    {
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle box { get; set; } = new GUIStyle();
        public GUIStyle textField { get; set; } = new GUIStyle();
        public GUIStyle window { get; set; } = new GUIStyle();
    }

    public sealed class GUILayoutOption
    {
        internal readonly string kind;
        internal readonly float value;
        internal GUILayoutOption(string kind, float value) { this.kind = kind; this.value = value; }
    }

    public static class GUIUtility
    {
        private static int nextControlId = 1;
        /// <summary>The in-process clipboard.</summary>
        public static string systemCopyBuffer { get; set; } = "";
        public static int hotControl { get; set; }
        public static int keyboardControl { get; set; }
        public static int GetControlID(FocusType focus) { return nextControlId++; }
        public static int GetControlID(int hint, FocusType focus) { return nextControlId++; }
    }

    public enum FocusType
    {
        Keyboard = 1,
        Passive = 2
    }

    public static class GUI
    {
        private static string nextControlName;
        private static string focusedControl = "";

        public static Color color { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }
        public static bool changed { get; set; }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static GUISkin skin { get; set; } = new GUISkin();

        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Label(Rect position, GUIContent content) { }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { }
        public static void Label(Rect position, Texture image) { }
        public static void Box(Rect position, string text) { }
        public static void Box(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, GUIContent content) { }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        public static bool Button(Rect position, string text) { return false; }
        public static bool Button(Rect position, string text, GUIStyle style) { return false; }
        public static bool Button(Rect position, GUIContent content) { return false; }
        public static bool Button(Rect position, Texture image) { return false; }
        public static bool Toggle(Rect position, bool value, string text) { return value; }
        public static string TextField(Rect position, string text) { Control(); return text; }
        public static string TextField(Rect position, string text, int maxLength) { Control(); return text; }
        public static string TextField(Rect position, string text, GUIStyle style) { Control(); return text; }
        public static string TextArea(Rect position, string text) { Control(); return text; }
        public static string PasswordField(Rect position, string password, char maskChar) { Control(); return password; }
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) { return value; }
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) { return selected; }
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style) { return selected; }
        public static int SelectionGrid(Rect position, int selected, GUIContent[] content, int xCount, GUIStyle style) { return selected; }
        public static int Toolbar(Rect position, int selected, string[] texts) { return selected; }
        public static void DragWindow() { }
        public static void DragWindow(Rect position) { }
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void SetNextControlName(string name) { nextControlName = name; }
        public static string GetNameOfFocusedControl() { return focusedControl; }
        public static void FocusControl(string name) { focusedControl = name ?? ""; }
        public static void FocusWindow(int windowID) { }
        public static void BringWindowToFront(int windowID) { }

        private static void Control() { nextControlName = null; }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            func(id);
            return clientRect;
        }

        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text)
        {
            func(id);
            return clientRect;
        }
    }

    public enum ScaleMode
    {
        StretchToFill = 0,
        ScaleAndCrop = 1,
        ScaleToFit = 2
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption("width", width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption("height", height); }
        public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption("minWidth", minWidth); }
        public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption("maxWidth", maxWidth); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("expandWidth", expand ? 1f : 0f); }
        public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption("expandHeight", expand ? 1f : 0f); }

        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static void Label(Texture image, params GUILayoutOption[] options) { }
        public static void Box(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return false; }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
        public static string TextField(string text, params GUILayoutOption[] options) { return text; }
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return text; }
        public static string TextArea(string text, params GUILayoutOption[] options) { return text; }
        public static string PasswordField(string password, char maskChar, params GUILayoutOption[] options) { return password; }
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
        public static void FlexibleSpace() { }
        public static void Space(float pixels) { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }

        public static Rect Window(int id, Rect screenRect, WindowFunction func, string text, params GUILayoutOption[] options)
        {
            func(id);
            return screenRect;
        }
    }

    /// <summary>A text editor over the in-process clipboard (GUIUtility.systemCopyBuffer).</summary>
    public class TextEditor
    {
        public string text = "";
        public int cursorIndex;
        public int selectIndex;

        [Obsolete("Please use 'text' instead of 'content'")]
        public GUIContent content { get { return new GUIContent(text); } set { text = value.text; } }

        public string SelectedText
        {
            get
            {
                int a = Math.Min(cursorIndex, selectIndex), b = Math.Max(cursorIndex, selectIndex);
                a = Mathf.Clamp(a, 0, text.Length);
                b = Mathf.Clamp(b, 0, text.Length);
                return text.Substring(a, b - a);
            }
        }

        public void SelectAll()
        {
            selectIndex = 0;
            cursorIndex = text.Length;
        }

        public void Copy()
        {
            if (cursorIndex != selectIndex) GUIUtility.systemCopyBuffer = SelectedText;
        }

        public bool Paste()
        {
            string s = GUIUtility.systemCopyBuffer ?? "";
            if (s.Length == 0) return false;
            int a = Mathf.Clamp(Math.Min(cursorIndex, selectIndex), 0, text.Length), b = Mathf.Clamp(Math.Max(cursorIndex, selectIndex), 0, text.Length);
            text = text.Substring(0, a) + s + text.Substring(b);
            cursorIndex = selectIndex = a + s.Length;
            return true;
        }

        public void OnFocus() { SelectAll(); }
    }
}
