using UnityEngine;

namespace BlockLegendsExample
{
    /// <summary>
    /// The on-device debug menu as the title, customization and game scenes hold it: an object with OnDeviceDebugGenerator
    /// (key d opens and closes the menu) whose mDebugMenu is the menu prefab, an asset with OnDeviceDebugItem_Menu and no
    /// child items. The menu's IMGUI buttons are pressed with the start's "button label" command.
    /// </summary>
    public static class DebugMenu
    {
        public static GameObject Generator(GameObject parent)
        {
            GameObject generator = SceneKit.Obj(parent, "OnDeviceDebugGenerator");
            generator.AddComponent<OnDeviceDebugGenerator>().mDebugMenu = MenuPrefab();
            return generator;
        }

        static GameObject MenuPrefab()
        {
            GameObject menu = SceneKit.Prefab("OnDeviceDebugMenu");
            OnDeviceDebugItem_Menu item = menu.AddComponent<OnDeviceDebugItem_Menu>();
            SceneKit.SetSerialized(item, "mItemName", "Menu");
            SceneKit.SetSerialized(item, "mChildItems", new GameObject[0]);
            return menu;
        }
    }
}
