// Stand-in of Unity's immediate-mode GUI (not Unity): each pass records what it drew; the host types into fields and presses buttons.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUISkin
    {
        public Font font;
    }

    public class GUI
    {
        public delegate void WindowFunction(int id);

        public static GUISkin skin = new GUISkin();
        public static Color color = Color.white;
        /// <summary>What the last pass drew, one line a control; fields are numbered in drawing order.</summary>
        public static List<string> LastPass = new List<string>();
        static Dictionary<int, string> typed = new Dictionary<int, string>();
        static Dictionary<int, string> typedNow = new Dictionary<int, string>();
        static HashSet<string> pressed = new HashSet<string>();
        static HashSet<string> pressedNow = new HashSet<string>();
        static int fields;

        /// <summary>The host types into field n: the field returns the text in the next pass.</summary>
        public static void Type(int field, string text) { typed[field] = text; }
        /// <summary>The host presses a button: it returns true once, in the next pass.</summary>
        public static void Press(string caption) { pressed.Add(caption); }

        internal static void BeginPass()
        {
            LastPass = new List<string>();
            fields = 0;
            typedNow = typed;
            typed = new Dictionary<int, string>();
            pressedNow = pressed;
            pressed = new HashSet<string>();
        }

        internal static void Clear() { typed.Clear(); pressed.Clear(); LastPass.Clear(); }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            LastPass.Add("window \"" + text + "\"");
            func(id);
            return clientRect;
        }

        public static void Box(Rect position, string text) { LastPass.Add("box \"" + text + "\""); }
        public static void Label(Rect position, string text) { LastPass.Add("label \"" + text + "\""); }
        public static string TextField(Rect position, string text) { return Field(text, int.MaxValue, null); }

        public static string PasswordField(Rect position, string password, char maskChar, int maxLength)
        {
            return Field(password, maxLength, maskChar);
        }

        public static bool Button(Rect position, string text)
        {
            LastPass.Add("button \"" + text + "\"");
            return pressedNow.Remove(text);
        }

        static string Field(string text, int maxLength, char? mask)
        {
            int n = fields++;
            string value;
            if (typedNow.TryGetValue(n, out value)) text = value;
            if (text.Length > maxLength) text = text.Substring(0, maxLength);
            LastPass.Add("field " + n + " \"" + (mask.HasValue ? new string(mask.Value, text.Length) : text) + "\"");
            return text;
        }
    }
}
