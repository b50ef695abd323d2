// Stand-in for Unity's built-in components (the Unity engine can't be had here): Camera (orthographic projection of a
// world point to the screen), Renderer with its materials, Collider/BoxCollider (only whether it is enabled: no physics),
// and AudioSource, which records what it plays (Engine.PlayedClips) as there is no sound device.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public float orthographicSize = 1f;

        public static Camera main
        {
            get
            {
                foreach (Camera cam in FindObjectsOfType(typeof(Camera)))
                {
                    if (cam.enabled && cam.tag == "MainCamera")
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Always orthographic here; Unity's camera also projects in perspective.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            float pixelWidth = Screen.width * rect.width;
            float pixelHeight = Screen.height * rect.height;
            float halfHeight = orthographicSize;
            float halfWidth = halfHeight * pixelWidth / pixelHeight;
            Vector3 view = world - transform.position;
            return new Vector3(Screen.width * rect.x + (view.x / halfWidth + 1f) * 0.5f * pixelWidth,
                               Screen.height * rect.y + (view.y / halfHeight + 1f) * 0.5f * pixelHeight,
                               view.z);
        }
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// A shared array here; Unity's materials getter returns a copy on each read.
        /// </summary>
        public Material[] materials = new Material[] { new Material() };
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        bool mPlaying;

        public bool isPlaying
        {
            get { return mPlaying; }
        }

        public void Play()
        {
            mPlaying = clip != null;
            if (mPlaying)
            {
                Engine.PlayedClips.Add(clip.name);
            }
        }

        public void Stop()
        {
            mPlaying = false;
        }

        public void Pause()
        {
            mPlaying = false;
        }
    }
}
