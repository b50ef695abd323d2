// Stand-in for Unity's Resources and its assets (the Unity engine can't be had here). Resources.Load(name) gives, in order:
// a prefab the start registered (Engine.RegisterPrefab); Resources/name.txt as a TextAsset; Resources/name.prefab, a blank
// placeholder for an NGUI atlas, as an atlas GameObject with a blank 256x256 texture and no sprites; Resources/name.ogg, a
// blank placeholder for a sound, as an AudioClip of one second. No art or sound came with the scripts.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();

        internal static void ClearCache()
        {
            sLoaded.Clear();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type type)
        {
            Object prefab = Engine.RegisteredPrefab(path);
            if (prefab != null)
            {
                return type.IsInstanceOfType(prefab) ? prefab : null;
            }
            string file = Path.Combine(Engine.ResourcesPath, path);
            if (type.IsAssignableFrom(typeof(TextAsset)) && File.Exists(file + ".txt"))
            {
                return Cached(file + ".txt", () => new TextAsset(path, File.ReadAllText(file + ".txt")));
            }
            if (type.IsAssignableFrom(typeof(GameObject)) && File.Exists(file + ".prefab"))
            {
                return Cached(file + ".prefab", () => BlankAtlas(path));
            }
            if (type.IsAssignableFrom(typeof(AudioClip)) && File.Exists(file + ".ogg"))
            {
                return Cached(file + ".ogg", () => new AudioClip(path, 1f));
            }
            return null;
        }

        static Object Cached(string key, Func<Object> create)
        {
            Object asset;
            if (!sLoaded.TryGetValue(key, out asset) || asset == null)
            {
                asset = create();
                sLoaded[key] = asset;
            }
            return asset;
        }

        static GameObject BlankAtlas(string name)
        {
            GameObject go = Engine.CreateAsset(name);
            go.AddComponent<UIAtlas>().texture = new Texture2D(256, 256);
            return go;
        }
    }

    public class TextAsset : Object
    {
        readonly string mText;

        public TextAsset(string name, string text)
        {
            this.name = name;
            mText = text;
        }

        public string text
        {
            get { return mText; }
        }

        public override string ToString()
        {
            return mText;
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class AudioClip : Object
    {
        readonly float mLength;

        public AudioClip(string name, float length)
        {
            this.name = name;
            mLength = length;
        }

        public float length
        {
            get { return mLength; }
        }
    }
}
