using UnityEngine;

namespace BlockLegendsExample
{
    /// <summary>
    /// The CustomizationScreenVS scene: "VSConfigurationGroup" with VSConfigurationController, its three match buttons
    /// (ControllerManager finds VSHumanButtonBG, VSCPUButtonBG and VSBossButtonBG by name and highlights them through their
    /// UIButtonScale) and BackButtonIcon (ControllerManager clicks it on cancel).
    /// </summary>
    public static class VSConfigurationScene
    {
        public static void Build()
        {
            // The root's name has a space, unlike the other scenes; it is used as written.
            GameObject root = SceneKit.Obj(null, "UI Root");
            root.AddComponent<UIRoot>();
            GameObject group = SceneKit.Obj(root, "VSConfigurationGroup");
            group.AddComponent<VSConfigurationController>();

            // At z 10 the background lies behind the buttons.
            SceneKit.Sprite(group, "Background", "customizationbg").gameObject.At(0f, 0f, 10f).Scaled(1024f, 768f);
            SceneKit.Localized(group, "VSTitle", "VS_TITLE_TEXT").gameObject.At(0f, 300f);

            MatchButton(group, "VSHumanButtonBG", "VSHumanButton", "VS_HUMAN_TEXT").At(0f, 150f);
            MatchButton(group, "VSCPUButtonBG", "VSCPUButton", "VS_CPU_TEXT").At(0f, 0f);
            MatchButton(group, "VSBossButtonBG", "VSBossButton", "VS_BOSS_TEXT").At(0f, -150f);

            // BackButton goes to the group's VSConfigurationController, just as a click would.
            SceneKit.Button(group, "BackButtonIcon", group, "BackButton", "backbutton").At(-460f, 340f);
        }

        static GameObject MatchButton(GameObject group, string name, string function, string key)
        {
            // The function is the message sent to the group's VSConfigurationController.
            GameObject button = SceneKit.Button(group, name, group, function, "buttonbg");
            // At z -1 the label draws in front of its button sprite.
            SceneKit.Localized(button, "ButtonLabel", key).gameObject.At(0f, 0f, -1f);
            return button;
        }
    }
}
