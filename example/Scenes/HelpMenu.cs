using UnityEngine;

namespace BlockLegendsExample
{
    /// <summary>
    /// The help dialogue that HelpController drives (InGameHelpController in the game): a dimming background, and the window
    /// that slides in (mMoveGroup = "MainHelpGroup") with its "PageLabel", its help groups "HelpGroup0".."HelpGroupN" (pages first,
    /// then the group's "PageTitle": the controller shows the child at index 0 as the first page) and the back, next and close
    /// buttons. The customization screen has a group for each stage (character, region, shop, confirmation); the game has one.
    /// </summary>
    public static class HelpMenu
    {
        static readonly string[][] kCustomizationPages =
        {
            new string[] { "HELP_CHARACTER_TITLE", "HELP_CHARACTER_0", "HELP_CHARACTER_1" },
            new string[] { "HELP_REGION_TITLE", "HELP_REGION_0", "HELP_REGION_1" },
            new string[] { "HELP_SHOP_TITLE", "HELP_SHOP_0", "HELP_SHOP_1" },
            new string[] { "HELP_CONFIRM_TITLE", "HELP_CONFIRM_0", "HELP_CONFIRM_1" },
        };

        static readonly string[][] kGamePages =
        {
            new string[] { "HELP_GAME_TITLE", "HELP_GAME_0", "HELP_GAME_1", "HELP_GAME_2" },
        };

        /// <summary>The inactive "HelpGroup" under parent: InGameUIController.mHelpGroup in the game, mHelpGroup of the customization.</summary>
        public static GameObject Build(GameObject parent, bool inGame)
        {
            GameObject helpGroup = SceneKit.Obj(parent, "HelpGroup", false).At(0f, 0f, -400f);
            HelpController help = inGame ? helpGroup.AddComponent<InGameHelpController>() : helpGroup.AddComponent<HelpController>();

            GameObject background = SceneKit.Sprite(helpGroup, "HelpBackground", "blackbg").gameObject.Scaled(2048f, 1536f);
            SceneKit.Tween<TweenColor>(background);

            GameObject mainHelpGroup = SceneKit.Obj(helpGroup, "MainHelpGroup");
            SceneKit.Sprite(mainHelpGroup, "HelpWindow", "helpwindow").gameObject.Scaled(800f, 560f);
            SceneKit.Label(mainHelpGroup, "PageLabel").gameObject.At(0f, -240f, -1f);

            string[][] groups = inGame ? kGamePages : kCustomizationPages;
            for (int i = 0; i < groups.Length; i++)
            {
                GameObject group = SceneKit.Obj(mainHelpGroup, "HelpGroup" + i, i == 0);
                for (int page = 1; page < groups[i].Length; page++)
                {
                    GameObject helpPage = SceneKit.Obj(group, "HelpPage" + (page - 1), page == 1);
                    SceneKit.Localized(helpPage, "HelpText", groups[i][page]).gameObject.At(0f, 0f, -1f);
                }
                SceneKit.Localized(group, "PageTitle", groups[i][0]).gameObject.At(0f, 230f, -1f);
            }

            help.mBackButton = SceneKit.Button(mainHelpGroup, "HelpBackButton", helpGroup, "BackButton", "arrowleft").At(-360f, 0f, -2f);
            help.mNextButton = SceneKit.Button(mainHelpGroup, "HelpNextButton", helpGroup, "NextButton", "arrowright").At(360f, 0f, -2f);
            SceneKit.Button(mainHelpGroup, "CloseHelpButton", helpGroup, "Close", "closebutton").At(370f, 250f, -2f);
            help.mBackground = background;
            help.mMoveGroup = mainHelpGroup;
            return helpGroup;
        }
    }
}
