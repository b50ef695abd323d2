/*
 * Register binds each name in BuildOrder to its builder and then registers the item effect
 * prefabs. Both game scenes share MainGameScene.Build, and only the versus one passes true.
 * Program calls Register before it loads BuildOrder[0].
 */
using UnityEngine;

namespace BlockLegendsExample
{
    /// <summary>The build order of the scenes, each with its builder, and the prefabs the scripts Resources.Load.</summary>
    public static class Scenes
    {
        public static readonly string[] BuildOrder = { "PreTitle", "TitleScreen", "CustomizationScreen", "CustomizationScreenVS", "MainGame", "MainGameVS" };

        public static void Register()
        {
            Engine.AddScene("PreTitle", PreTitleScene.Build);
            Engine.AddScene("TitleScreen", TitleScene.Build);
            Engine.AddScene("CustomizationScreen", CustomizationScene.Build);
            Engine.AddScene("CustomizationScreenVS", VSConfigurationScene.Build);
            Engine.AddScene("MainGame", () => MainGameScene.Build(false));
            Engine.AddScene("MainGameVS", () => MainGameScene.Build(true));
            ItemEffectPrefabs.Register();
        }
    }
}
