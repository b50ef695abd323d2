/*
 * Build creates the UI Root and a CustomizationGroup with the controller. It then creates every
 * object the controller uses and stores each in the matching controller field. The prefabs come
 * first, followed by the hero and region lists, the caption bar, the starblock counters, the quest
 * rows, the shop and confirmation groups, the buttons, the reward banner, help and the debug
 * generator. The helpers Grid, PanRegion and StatGroup return the object they build so the caller
 * can store or place it. Objects made with false as the third SceneKit.Obj argument start
 * inactive.
 */
using UnityEngine;

namespace BlockLegendsExample
{
    /// <summary>
    /// The CustomizationScreen scene: "CustomizationGroup" with CustomizationUIController and everything it reads. The hero
    /// and region lists are vertical grids in draggable panels (one cell of 180 a step, as the controller's snapping counts);
    /// the character group starts at x -360 and the region group off screen at x -1600, where the controller moves them; the
    /// shop and confirmation groups start hidden. The portrait, region and item prefabs are assets the controller instantiates.
    /// </summary>
    public static class CustomizationScene
    {
        /// <summary>
        /// Used as both cell width and height, and with maxPerLine 0 each vertical grid stays one
        /// column.
        /// </summary>
        const float kCellSize = 180f;

        public static void Build()
        {
            // One atlas is shared by every sprite here and by the three prefabs.
            UIAtlas atlas = SceneKit.Atlas("CustomizationAtlas");

            GameObject root = SceneKit.Obj(null, "UI Root");
            root.AddComponent<UIRoot>();
            GameObject group = SceneKit.Obj(root, "CustomizationGroup");
            CustomizationUIController controller = group.AddComponent<CustomizationUIController>();

            controller.mPortraitPrefab = PortraitPrefab(atlas);
            controller.mRegionPrefab = RegionPrefab(atlas);
            controller.mItemPrefab = ItemPrefab(atlas);

            // z 10 puts the background behind the rest. The 1024 by 768 scale covers the screen.
            SceneKit.Sprite(group, "Background", "customizationbg", atlas).gameObject.At(0f, 0f, 10f).Scaled(1024f, 768f);
            // The field holds the label's GameObject, not the UILabel. "CHARACTER" is the first
            // stage's title.
            controller.mPageTitle = SceneKit.Label(group, "StageTitle", "CHARACTER").gameObject.At(0f, 340f);

            // Heroes
            GameObject characterGroup = SceneKit.Obj(group, "CharacterGroup").At(-360f, 0f);
            // Children below are placed relative to this group's x of -360.
            controller.mCharacterGroup = characterGroup;
            GameObject heroPanel = SceneKit.Obj(characterGroup, "HeroClippingPanel").At(0f, 0f);
            heroPanel.AddComponent<UIDraggablePanel>();
            controller.mClippingPanel = heroPanel;
            // Grid returns the object carrying UIGrid, which lays out the portraits the controller
            // adds as children.
            controller.mGridCells = Grid(heroPanel, "HeroGrid", UIGrid.Arrangement.Vertical, kCellSize, kCellSize, 0);
            controller.mPanRegion = PanRegion(characterGroup, "HeroPanRegion");
            // x 560 inside the group at -360 puts the hero name at x 200 on screen, to the right
            // of the list.
            controller.mPlayerNameLabel = SceneKit.Label(characterGroup, "PlayerNameLabel").gameObject.At(560f, 200f);
            controller.mPlayerDescription = SceneKit.Label(characterGroup, "PlayerDescription").gameObject.At(560f, 100f);
            // The four stat rows step 40 down: -20, -60, -100, -140.
            controller.mSTRGroup = StatGroup(characterGroup, "STRGroup", "CUSTOM_STR_TEXT", atlas).At(460f, -20f);
            controller.mVITGroup = StatGroup(characterGroup, "VITGroup", "CUSTOM_VIT_TEXT", atlas).At(460f, -60f);
            controller.mINTGroup = StatGroup(characterGroup, "INTGroup", "CUSTOM_INT_TEXT", atlas).At(460f, -100f);
            controller.mAGIGroup = StatGroup(characterGroup, "AGIGroup", "CUSTOM_AGI_TEXT", atlas).At(460f, -140f);

            // Regions
            GameObject regionGroup = SceneKit.Obj(group, "RegionGroup").At(-1600f, 0f);
            // The region labels use the same offsets as the hero ones. At -1600 the region name
            // sits at x -1040, off screen, until the group is moved.
            controller.mRegionGroup = regionGroup;
            GameObject regionPanel = SceneKit.Obj(regionGroup, "RegionClippingPanel").At(0f, 0f);
            regionPanel.AddComponent<UIDraggablePanel>();
            controller.mRegionClippingPanel = regionPanel;
            controller.mRegionGridCells = Grid(regionPanel, "RegionGrid", UIGrid.Arrangement.Vertical, kCellSize, kCellSize, 0);
            controller.mRegionPanRegion = PanRegion(regionGroup, "RegionPanRegion");
            controller.mRegionSelectName = SceneKit.Label(regionGroup, "RegionSelectName").gameObject.At(560f, 200f);
            controller.mRegionBoss = SceneKit.Label(regionGroup, "RegionBoss").gameObject.At(560f, 160f);
            controller.mRegionSelectDescription = SceneKit.Label(regionGroup, "RegionSelectDescription").gameObject.At(560f, 100f);

            // The bar with the stage's caption, shown while heroes or regions are chosen
            GameObject descriptionBar = SceneKit.Sprite(group, "DescriptionBar", "descriptionbar", atlas).gameObject.At(0f, 280f);
            // Both captions are children of this bar, so the bar and either caption can be shown
            // or hidden separately.
            controller.mDescriptionBar = descriptionBar;
            controller.mPlayerText = SceneKit.Localized(descriptionBar, "PlayerText", "CUSTOM_CHOOSEHERO_TEXT").gameObject;
            controller.mRegionText = SceneKit.Localized(descriptionBar, "RegionText", "CUSTOM_CHOOSEREGION_TEXT").gameObject;
            // Only the hero caption shows at first, matching the first stage.
            controller.mRegionText.SetActive(false);

            // Starblocks held and the loadout's cost
            GameObject starBlockGroup = SceneKit.Obj(group, "StarBlockGroup").At(380f, 340f);
            // The icon sits at the group origin. The held count is at x 40 and the cost at x 110
            // to its right.
            SceneKit.Sprite(starBlockGroup, "StarBlockIcon", "starblock", atlas);
            controller.mStarBlockText = SceneKit.Label(starBlockGroup, "StarBlockText").gameObject.At(40f, 0f);
            controller.mStarBlockCostText = SceneKit.Label(starBlockGroup, "StarBlockCostText").gameObject.At(110f, 0f);

            // Current quests
            GameObject questGroup = SceneKit.Obj(group, "QuestGroup").At(120f, -260f);
            // The quest title is at y 60 and the rows start at y 20.
            controller.mQuestGroups = questGroup;
            SceneKit.Localized(questGroup, "QuestTitle", "CUSTOM_QUESTS_TEXT").gameObject.At(0f, 60f);
            // The loop length comes from the controller's mQuestDescriptions array, so that array
            // must already exist. Row i sits at y 20 - 40i: 20, -20, -60 for three quests.
            for (int i = 0; i < controller.mQuestDescriptions.Length; i++)
            {
                GameObject quest = SceneKit.Obj(questGroup, "Quest" + i).At(0f, 20f - 40f * i);
                // Only the description label goes into a controller field. The star and its label
                // are not stored here.
                controller.mQuestDescriptions[i] = SceneKit.Label(quest, "QuestDescription").gameObject;
                SceneKit.Sprite(quest, "QuestStar", "starblock", atlas).gameObject.At(380f, 0f);
                SceneKit.Label(quest, "QuestStarLabel").gameObject.At(410f, 0f);
            }

            // The shop and confirmation are built inactive inside their helpers.
            BuildShop(group, controller, atlas);
            BuildConfirmation(group, controller, atlas);

            // Buttons
            controller.mUnlockButton = SceneKit.Obj(group, "UnlockButton", false).At(200f, -170f);
            // The unlock button's parent starts inactive. Its clickable part is the child
            // "UnlockButtonBG", wired to group with the name "UnlockButton".
            SceneKit.Button(controller.mUnlockButton, "UnlockButtonBG", group, "UnlockButton", "buttonbg");
            // z -1 draws the star and text in front of the button background.
            SceneKit.Sprite(controller.mUnlockButton, "UnlockStar", "starblock", atlas).gameObject.At(-90f, 0f, -1f);
            SceneKit.Label(controller.mUnlockButton, "UnlockText").gameObject.At(10f, 0f, -1f);

            // The stored object is the button itself. Its "NEXT" label is a child one unit in
            // front.
            controller.mNextButton = SceneKit.Button(group, "NextButton", group, "NextButton", "buttonbg").At(400f, -340f);
            SceneKit.Label(controller.mNextButton, "ButtonLabel", "NEXT").gameObject.At(0f, 0f, -1f);
            // Back, up, down and help are not stored in any field. They act only through their
            // wiring to group. Up and down sit at x -360, above and below the hero list.
            SceneKit.Button(group, "BackButton", group, "BackButton", "backbutton").At(-460f, 340f);
            SceneKit.Button(group, "UpButton", group, "UpButton", "arrowup").At(-360f, 250f);
            SceneKit.Button(group, "DownButton", group, "DownButton", "arrowdown").At(-360f, -250f);
            SceneKit.Button(group, "HelpButton", group, "HelpButton", "helpbutton").At(460f, 340f);

            // The reward banner of a quest completed here (unlocking heroes), sliding across the screen
            controller.mQuestRewardGroup = SceneKit.Obj(group, "QuestRewardGroup", false).At(-1200f, 0f, -301f);
            // The banner group is inactive at x -1200, off the left edge. At z -301 it lies in
            // front of the scene but behind the help group at z -400.
            SceneKit.Sprite(controller.mQuestRewardGroup, "VictoryText", "questcomplete", atlas);
            SceneKit.Label(controller.mQuestRewardGroup, "VictoryEXP").gameObject.At(0f, -80f);

            // false selects HelpController and the four customization help groups.
            controller.mHelpGroup = HelpMenu.Build(group, false);
            // The generator hangs under the root, not under the controller's group.
            DebugMenu.Generator(root);
        }

        // The loadout shop: a list of useable items and one of equipment, each a grid in a draggable panel whose parent holds
        // the "ItemDragBackground" that ItemPortraitScript.OnDrag presses (four parents above an item's icon).
        static void BuildShop(GameObject group, CustomizationUIController controller, UIAtlas atlas)
        {
            // The shop group starts inactive, and both item lists below share its visibility.
            GameObject shopGroup = SceneKit.Obj(group, "ShopGroup", false);
            controller.mShopGroup = shopGroup;

            // The usable list at x -240 and equipment at x 240 mirror each other. Each has its
            // title at y 220, the drag background, the panel and grid, the empty text, and the
            // selected picture and labels at the same offsets.
            GameObject usable = SceneKit.Obj(shopGroup, "UsableItemGroup").At(-240f, 60f);
            SceneKit.Localized(usable, "UsableItemTitle", "CUSTOM_ITEMS_TEXT").gameObject.At(0f, 220f);
            // The background is a child of the item group, not of the panel. From an item icon
            // cloned into the grid, the parents run Item, UsableItemGrid, UsableItemPanel, then
            // UsableItemGroup, the fourth.
            DragBackground(usable, atlas);
            GameObject usablePanel = SceneKit.Obj(usable, "UsableItemPanel");
            usablePanel.AddComponent<UIDraggablePanel>();
            // 100 by 120 cells with 4 per line, so the fifth item starts a second row.
            controller.mUsableItemGridCells = Grid(usablePanel, "UsableItemGrid", UIGrid.Arrangement.Horizontal, 100f, 120f, 4);
            controller.mNoItemsText = SceneKit.Localized(usable, "NoItemsText", "CUSTOM_NOITEMS_TEXT").gameObject;
            // The empty sprite name leaves the picture blank until the controller sets it.
            controller.mSelectedItemPicture = SceneKit.Sprite(usable, "SelectedItemPicture", "", atlas).gameObject.At(-160f, -220f);
            controller.mSelectedItemName = SceneKit.Label(usable, "SelectedItemName").gameObject.At(40f, -200f);
            controller.mSelectedItemDescription = SceneKit.Label(usable, "SelectedItemDescription").gameObject.At(40f, -240f);

            GameObject equip = SceneKit.Obj(shopGroup, "EquipItemGroup").At(240f, 60f);
            SceneKit.Localized(equip, "EquipItemTitle", "CUSTOM_EQUIPMENT_TEXT").gameObject.At(0f, 220f);
            DragBackground(equip, atlas);
            GameObject equipPanel = SceneKit.Obj(equip, "EquipItemPanel");
            equipPanel.AddComponent<UIDraggablePanel>();
            controller.mEquipItemGridCells = Grid(equipPanel, "EquipItemGrid", UIGrid.Arrangement.Horizontal, 100f, 120f, 4);
            controller.mNoEquipmentText = SceneKit.Localized(equip, "NoEquipmentText", "CUSTOM_NOEQUIPMENT_TEXT").gameObject;
            controller.mSelectedEquipPicture = SceneKit.Sprite(equip, "SelectedEquipPicture", "", atlas).gameObject.At(-160f, -220f);
            controller.mSelectedEquipName = SceneKit.Label(equip, "SelectedEquipName").gameObject.At(40f, -200f);
            controller.mSelectedEquipDescription = SceneKit.Label(equip, "SelectedEquipDescription").gameObject.At(40f, -240f);
        }

        // The last stage: the chosen hero, region, item and equipment before Start.
        static void BuildConfirmation(GameObject group, CustomizationUIController controller, UIAtlas atlas)
        {
            // Starts inactive. Its four pictures sit 200 apart at x -300, -100, 100 and 300,
            // centred on the group.
            GameObject confirmation = SceneKit.Obj(group, "ConfirmationGroup", false).At(0f, 60f);
            controller.mConfirmationGroup = confirmation;
            SceneKit.Localized(confirmation, "ConfirmationText", "CUSTOM_CONFIRM_TEXT").gameObject.At(0f, 200f);
            controller.mSelectedCharacterPicture = SceneKit.Sprite(confirmation, "SelectedCharacterPicture", "", atlas).gameObject.At(-300f, 0f);
            controller.mSelectedRegionPicture = SceneKit.Sprite(confirmation, "SelectedRegionPicture", "", atlas).gameObject.At(-100f, 0f);
            controller.mConfirmationItemPicture = SceneKit.Sprite(confirmation, "ConfirmationItemPicture", "", atlas).gameObject.At(100f, 0f);
            controller.mConfirmationEquipPicture = SceneKit.Sprite(confirmation, "ConfirmationEquipPicture", "", atlas).gameObject.At(300f, 0f);
        }

        /// <summary>
        /// Returns the object holding the UIGrid, not the component, because the controller fields
        /// store GameObjects.
        /// </summary>
        static GameObject Grid(GameObject panel, string name, UIGrid.Arrangement arrangement, float cellWidth, float cellHeight, int maxPerLine)
        {
            GameObject cells = SceneKit.Obj(panel, name);
            UIGrid grid = cells.AddComponent<UIGrid>();
            grid.arrangement = arrangement;
            grid.cellWidth = cellWidth;
            grid.cellHeight = cellHeight;
            grid.maxPerLine = maxPerLine;
            return cells;
        }

        // The area a finger drags the list by.
        static GameObject PanRegion(GameObject parent, string name)
        {
            // The box collider added after scaling keeps its unit size, and Unity scales it with
            // the transform, so it covers 220 by 600.
            GameObject pan = SceneKit.Obj(parent, name).Scaled(220f, 600f);
            pan.AddComponent<BoxCollider>();
            return pan;
        }

        /// <summary>
        /// Scaled to 440 by 360 at z 5, behind the items, with a box collider spanning that area.
        /// </summary>
        static void DragBackground(GameObject parent, UIAtlas atlas)
        {
            GameObject background = SceneKit.Sprite(parent, "ItemDragBackground", "shopbg", atlas).gameObject.At(0f, 0f, 5f).Scaled(440f, 360f);
            background.AddComponent<BoxCollider>();
        }

        // A stat's six stars (the controller shows one for each point, GetChild(0..5)), then its caption.
        static GameObject StatGroup(GameObject parent, string name, string key, UIAtlas atlas)
        {
            // The stars are added first so they take child indices 0 to 5. The caption becomes
            // index 6.
            GameObject stat = SceneKit.Obj(parent, name);
            for (int i = 0; i < 6; i++)
            {
                // Stars sit 36 apart from x 80: 80, 116, ... up to 260 for the sixth.
                SceneKit.Sprite(stat, "Star" + i, "star", atlas).gameObject.At(80f + 36f * i, 0f);
            }
            // "STRGroup" gives a caption named "STRLabel".
            SceneKit.Localized(stat, name.Replace("Group", "Label"), key);
            return stat;
        }

        static GameObject PortraitPrefab(UIAtlas atlas)
        {
            // The collider and PortraitScript sit on the HeroSprite child, so presses land on the
            // child, not the prefab root.
            GameObject portrait = SceneKit.Prefab("Portrait");
            GameObject heroSprite = SceneKit.Sprite(portrait, "HeroSprite", "", atlas).gameObject;
            heroSprite.AddComponent<BoxCollider>();
            heroSprite.AddComponent<PortraitScript>();
            return portrait;
        }

        static GameObject RegionPrefab(UIAtlas atlas)
        {
            GameObject region = SceneKit.Prefab("Region");
            // The 80 by 80 scale also sizes the collider added next.
            GameObject picture = SceneKit.Sprite(region, "RegionPicture", "", atlas).gameObject.Scaled(80f, 80f);
            picture.AddComponent<BoxCollider>();
            picture.AddComponent<RegionPortraitScript>();
            return region;
        }

        static GameObject ItemPrefab(UIAtlas atlas)
        {
            GameObject item = SceneKit.Prefab("Item");
            GameObject icon = SceneKit.Sprite(item, "ItemIcon", "", atlas).gameObject.Scaled(80f, 80f);
            icon.AddComponent<BoxCollider>();
            icon.AddComponent<ItemPortraitScript>();
            // The star at (-30, -50) and the cost label at (0, -50) sit below the icon, and z -50
            // draws them in front of it.
            SceneKit.Sprite(item, "Star", "star", atlas).gameObject.At(-30f, -50f, -50f).Scaled(24f, 24f);
            SceneKit.Label(item, "StarCost").gameObject.At(0f, -50f, -50f);
            return item;
        }
    }
}
