// Stand-in for Unity's Time, Random, Debug and Application (the Unity engine can't be had here): a fixed 1/60 s step,
// a seedable Random with Unity's ranges, logs to the driver's output, scene loading by build order at frame end,
// OpenURL printing the address (no browser here) and Quit ending the run after OnApplicationQuit.
using System;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        English,
        Japanese
    }

    public enum RuntimePlatform
    {
        OSXEditor,
        OSXPlayer,
        WindowsPlayer,
        WindowsEditor,
        IPhonePlayer,
        Android,
        LinuxPlayer
    }

    public static class Time
    {
        public static float deltaTime { get { return Engine.kFrameTime; } }
        public static float smoothDeltaTime { get { return Engine.kFrameTime; } }
    }

    public static class Random
    {
        static System.Random sRandom = new System.Random();

        public static int seed
        {
            set { sRandom = new System.Random(value); }
        }

        // Maximum excluded, as in Unity.
        public static int Range(int min, int max)
        {
            return min >= max ? min : sRandom.Next(min, max);
        }

        // Maximum included, as in Unity.
        public static float Range(float min, float max)
        {
            return min + (float)(sRandom.Next(0, 1 << 24) / (double)((1 << 24) - 1)) * (max - min);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Log("Log: " + message);
        }

        public static void LogError(object message)
        {
            Engine.Log("Error: " + message);
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        public static int loadedLevel { get { return Engine.sLoadedLevel; } }
        public static string loadedLevelName { get { return Engine.sLoadedLevelName; } }
        /// <summary>
        /// Always English here; Unity gives the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        /// <summary>
        /// Always LinuxPlayer here; Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }

        public static void LoadLevel(string name)
        {
            Engine.RequestLevel(name);
        }

        public static void OpenURL(string url)
        {
            Engine.OpenedURLs.Add(url);
            Engine.Log("Opened: " + url);
        }

        public static void Quit()
        {
            Engine.SendToAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }
    }
}
