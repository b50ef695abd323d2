using UnityEngine;

namespace BlockLegendsExample
{
    /// <summary>
    /// The splash: the logo with PreTitleScript, which grows it in and, when its timer ends, loads TitleScreen.
    /// </summary>
    public static class PreTitleScene
    {
        public static void Build()
        {
            // A parentless scene root. The camera and logo hang under it.
            GameObject root = SceneKit.Obj(null, "UIRoot");
            root.AddComponent<UIRoot>();
            GameObject camera = SceneKit.Obj(root, "Camera");
            camera.AddComponent<Camera>();

            GameObject logo = SceneKit.Sprite(camera, "PreTitleLogo", "Logo").gameObject;
            logo.AddComponent<PreTitleScript>();
        }
    }
}
