// Stand-in for Unity's immediate-mode GUI (the Unity engine can't be had here): nothing is drawn; each control is recorded
// (Engine.GUIControls), a Button returns true in the frame in which the driver pressed the button of that label
// (Engine.PressButton) and a TextField returns the text the driver typed (Engine.TypeText).
namespace UnityEngine
{
    public class GUIStyle
    {
        public int fontSize;
        public bool wordWrap;

        public GUIStyle()
        {
        }

        public GUIStyle(string styleName)
        {
        }
    }

    public sealed class GUILayoutOption
    {
    }

    public static class GUI
    {
        /// <summary>
        /// Position and style are ignored and nothing is drawn, unlike Unity, which paints the
        /// control in the given rectangle.
        /// </summary>
        public static void Box(Rect position, string text, GUIStyle style)
        {
            Engine.sGUIDrawing.Add("Box: " + text);
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            return Pressed(text);
        }

        internal static bool Pressed(string text)
        {
            Engine.sGUIDrawing.Add("Button: " + text);
            if (Engine.sButtonThisFrame == text)
            {
                Engine.sButtonThisFrame = null;
                return true;
            }
            return false;
        }
    }

    public static class GUILayout
    {
        /// <summary>
        /// The layout group calls do nothing here; in Unity they place the controls that follow and
        /// must be balanced by their End calls.
        /// </summary>
        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void BeginVertical(params GUILayoutOption[] options)
        {
        }

        public static void EndVertical()
        {
        }

        public static void Space(float pixels)
        {
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption();
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
            Engine.sGUIDrawing.Add("Label: " + text);
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return GUI.Pressed(text);
        }

        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.Pressed(text);
        }

        public static string TextField(string text, int maxLength, params GUILayoutOption[] options)
        {
            if (Engine.sTextThisFrame != null)
            {
                text = Engine.sTextThisFrame.Length > maxLength ? Engine.sTextThisFrame.Substring(0, maxLength) : Engine.sTextThisFrame;
                Engine.sTextThisFrame = null;
            }
            Engine.sGUIDrawing.Add("TextField: " + text);
            return text;
        }
    }
}
