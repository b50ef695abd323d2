// Stand-in for Unity's Input and Screen (the Unity engine can't be had here): the keys, touches and mouse button that the
// driver (Engine.PressKey, Engine.Touch, Engine.MouseDown) presses for one frame, and a plain display with a few resolutions.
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

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static bool GetKeyDown(string name)
        {
            return Engine.sKeysDown.Contains(name);
        }

        public static int touchCount
        {
            get { return Engine.sTouches.Count; }
        }

        public static Touch[] touches
        {
            get { return Engine.sTouches.ToArray(); }
        }

        public static Touch GetTouch(int index)
        {
            return Engine.sTouches[index];
        }

        /// <summary>
        /// Only button 0 can be down here; Unity also reports the other mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return button == 0 && Engine.sMouseDown;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && Engine.sMouseDown;
        }

        public static Vector3 mousePosition
        {
            get { return Engine.sMousePosition; }
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;

        public Resolution(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public static class Screen
    {
        public static int width;
        public static int height;
        public static bool fullScreen;

        static Screen()
        {
            ResetDisplay();
        }

        internal static void ResetDisplay()
        {
            width = 1280;
            height = 720;
            fullScreen = true;
        }

        /// <summary>
        /// A fixed list here; Unity lists the display's supported modes.
        /// </summary>
        public static Resolution[] resolutions
        {
            get
            {
                return new Resolution[] { new Resolution(800, 600), new Resolution(1024, 768), new Resolution(1280, 720), new Resolution(1920, 1080) };
            }
        }

        /// <summary>
        /// Width and height change at once here; Unity applies the switch when the current frame
        /// ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }
    }
}
