/*
 * Builds the main game scene in code and wires the components it adds to one another. Build loads
 * the atlases into static fields first. It then creates the battle view, map, HUDs, board, menus
 * and dialogues under one anchor. Finally it hands those objects to the Grid, the
 * InGameUIController, each Player and the EnvironmentUIController through their fields. The
 * helpers read the static atlases, so they only work once Build has filled them; the versus flag
 * adds a second player, HUD and selector, hides the map, and leaves out the walking controller,
 * item dialog and debug menu generator.
 */
using UnityEngine;

namespace BlockLegendsExample
{
    /// <summary>
    /// The MainGame scene (and MainGameVS, the same board for two players): the battle view in "ShakeGroup" (the walking
    /// background, the hero, the enemy), the map in "MapGroup" (the hero's marker, the town and the dungeon maps), the HUD,
    /// the board "GridMain", and the dialogues the scripts open (town, level-up, status, game over, menu, help...).
    /// Grid, InGameUIController, Player and the dialogues find these by name or through their inspector fields.
    /// </summary>
    public static partial class MainGameScene
    {
        /// <summary>
        /// Shared by Build and the helpers below; being static, each Build call replaces the
        /// previous set, and a helper run before any Build would pass null atlases on.
        /// </summary>
        static UIAtlas sTilesAtlas;
        static UIAtlas sItemAtlas;
        static UIAtlas sGameAtlas;
        static UIAtlas sEnvironmentAtlas;
        static UIAtlas sMapSelectionAtlas;
        static UIAtlas sStarBlockAtlas;
        static UIAtlas sNPCAtlas;
        static UIAtlas sMonsterAtlas;

        /// <summary>
        /// versus is read at several later steps, but no helper receives it, so every difference
        /// between the two boards is decided inside this method.
        /// </summary>
        public static void Build(bool versus)
        {
            // Loaded before anything is created because Selector, ButtonWithCaption, the prefab
            // builders and many SceneKit.Sprite calls below pass these fields on.
            sTilesAtlas = SceneKit.Atlas("TilesAtlas");
            sItemAtlas = SceneKit.Atlas("ItemAtlas");
            sGameAtlas = SceneKit.Atlas("GameAtlas");
            sEnvironmentAtlas = SceneKit.Atlas("EnvironmentAtlas");
            sMapSelectionAtlas = SceneKit.Atlas("MapSelectionAtlas");
            sStarBlockAtlas = SceneKit.Atlas("StarBlockAtlas");
            sNPCAtlas = SceneKit.Atlas("NPCAtlas");
            sMonsterAtlas = SceneKit.Atlas("MonsterAtlas");

            GameObject root = SceneKit.Obj(null, "UIRoot");
            root.AddComponent<UIRoot>();
            SceneKit.Obj(root, "Camera").AddComponent<Camera>().orthographicSize = 320f;

            GameObject anchor = SceneKit.Obj(root, "GameAnchor");
            // The controller sits on the anchor, which is the parent of most groups below and the
            // target of the Help and Menu buttons; its fields are filled near the end of Build.
            InGameUIController ui = anchor.AddComponent<InGameUIController>();

            // The battle view: walking background, hero, enemy; damage numbers are put here too.
            GameObject shake = SceneKit.Obj(anchor, "ShakeGroup").At(0f, 160f);
            // The region's background scrolls while the hero walks. Versus has no walking: its EnvironmentGroup is a plain backdrop
            // (an EnvironmentUIController there would play the walk theme over the battle theme).
            GameObject environment = SceneKit.Obj(shake, "EnvironmentGroup");
            EnvironmentUIController environmentController = versus ? null : environment.AddComponent<EnvironmentUIController>();
            UISprite currentPattern = SceneKit.Sprite(environment, "CurrentBGPattern", "Forest", sEnvironmentAtlas);
            UISprite nextPattern = SceneKit.Sprite(environment, "NextBGPattern", "Forest", sEnvironmentAtlas);
            // The same sprite name goes to all three background pieces: BattleModeBG in versus,
            // WalkModeBG otherwise.
            string battleBackground = versus ? "BattleModeBG" : "WalkModeBG";
            GameObject backgrounds = SceneKit.Obj(shake, "MainBackground").At(0f, 0f, 5f);
            // The left and right pieces sit 320 either side of the centred clip piece; all three
            // are handed to each player further down.
            GameObject backgroundLeft = SceneKit.Sprite(backgrounds, "MainBackgroundLeft", battleBackground, sGameAtlas).gameObject.At(-320f, 0f);
            GameObject backgroundRight = SceneKit.Sprite(backgrounds, "MainBackgroundRight", battleBackground, sGameAtlas).gameObject.At(320f, 0f);
            GameObject backgroundClip = SceneKit.Sprite(backgrounds, "MainBackgroundClip", battleBackground, sGameAtlas).gameObject;

            Player player = PlayerSprite(shake, "PlayerSprite", -200f);
            // Outside versus player2 stays null; the players array below is built from the same
            // flag, so the null one is never wired.
            Player player2 = versus ? PlayerSprite(shake, "PlayerSprite2", 200f) : null;
            // The enemy's EnemyStatsGroup child is looked up by name later, when the controller's
            // fields are set.
            Enemy enemy = BuildEnemy(SceneKit.Obj(shake, "BattleGroup"));
            GameObject encounterShake = SceneKit.Sprite(shake, "EncounterShake", "encounter", sGameAtlas).gameObject;
            // The encounter animation plays once; the object starts inactive and is handed to the
            // controller as mEncounterShake.
            encounterShake.AddComponent<UISpriteAnimation>().loop = false;
            encounterShake.SetActive(false);
            SceneKit.Obj(shake, "ItemEffectsGroup").At(0f, -320f, -300f);

            BuildDialogue(anchor);

            // The map: the hero's marker walks from -250 to the boss at 240, past towns at -90 and 80. Versus players are always
            // in battle, which hides the map.
            GameObject map = SceneKit.Obj(anchor, "MapGroup").At(0f, 420f);
            UISprite mapBG = SceneKit.Sprite(map, "MapBG", "Forest", sMapSelectionAtlas);
            GameObject npcMap = SceneKit.Obj(map, "NPCMapGroup", false);
            SceneKit.Sprite(SceneKit.Obj(npcMap, "NPCBGGroup"), "EnvironmentBG", "Forest", sEnvironmentAtlas);
            // The town's three NPCs stand on the town map; the hero walks to the spot of the one talking, a click talks to another.
            GameObject[] npcMapObjects = new GameObject[3];
            // For i = 0, 1, 2 the spots sit at x -150, 0 and 150; each button and its sprite are
            // named NPC0 to NPC2, get no target here, and have their atlas swapped to the NPC
            // atlas after SceneKit.Button made them. The array goes to BuildTown.
            for (int i = 0; i < 3; i++)
            {
                GameObject spot = SceneKit.Obj(npcMap, "NPCSpot" + i).At(-150f + 150f * i, 0f);
                npcMapObjects[i] = SceneKit.Button(spot, "NPC" + i, null, "NPC" + i);
                npcMapObjects[i].GetComponent<UISprite>().atlas = sNPCAtlas;
            }
            GameObject dungeon = SceneKit.Obj(map, "DungeonGroup", false);
            dungeon.AddComponent<DungeonController>();
            GameObject dungeonEnemies = SceneKit.Obj(dungeon, "EnemyGroups");
            // Four stands 110 apart, at x -250, -140, -30 and 80 and y 20, each holding one
            // monster sprite; the whole dungeon group starts inactive.
            for (int i = 0; i < 4; i++)
            {
                GameObject stand = SceneKit.Obj(SceneKit.Obj(dungeonEnemies, "DungeonEnemy" + i).At(-250f + 110f * i, 20f), "DungeonEnemyStand");
                SceneKit.Sprite(stand, "DungeonEnemySprite", "", sMonsterAtlas);
            }
            // The marker starts at x -250, the start of the map, at z -5; outside versus it also
            // becomes the player's mPlayerMapSprite.
            GameObject mapPlayerGroup = SceneKit.Obj(map, "MapPlayerGroup").At(-250f, 0f, -5f);
            UISprite mapPlayerSprite = SceneKit.Sprite(mapPlayerGroup, "MapPlayerSprite");
            mapPlayerSprite.gameObject.AddComponent<UISpriteAnimation>().framesPerSecond = 10;
            map.SetActive(!versus);

            // The HUDs: one a player.
            GameObject hud = SceneKit.Obj(anchor, "Player1HUDGroup").At(-160f, -440f);
            // Player one's HUD is at x -160 and player two's at 160, both at y -440; the last
            // argument is true only for player one outside versus.
            SetHUD(player, hud, !versus);
            if (versus)
            {
                SetHUD(player2, SceneKit.Obj(anchor, "Player2HUDGroup").At(160f, -440f), false);
            }
            else
            {
                player.mPlayerMapSprite = mapPlayerSprite.gameObject;
            }
            Player[] players = versus ? new Player[] { player, player2 } : new Player[] { player };
            foreach (Player p in players)
            {
                p.mMainBackgroundLeft = backgroundLeft;
                p.mMainBackgroundRight = backgroundRight;
                p.mMainBackgroundClip = backgroundClip;
            }

            // The board: the tiles are children of GridMain, broken ones fly off in DestroyPanel beside it.
            GameObject gridGroup = SceneKit.Obj(anchor, "GridGroup").At(0f, -160f, -60f);
            // The Grid lives on GridMain and receives its prefabs and most dialogues through the
            // fields set below.
            Grid grid = SceneKit.Obj(gridGroup, "GridMain").AddComponent<Grid>();
            SceneKit.Obj(gridGroup, "DestroyPanel");
            Selector(gridGroup, "Player1Selector", 0);
            if (versus)
            {
                Selector(gridGroup, "Player2Selector", 1);
            }
            // The Grid only keeps these as references to instantiate from; the prefab objects
            // themselves are built by SceneKit.Prefab.
            grid.pTilePrefab = TilePrefab();
            grid.mDamageTextPrefab = DamageTextPrefab();
            grid.mComboLabel = ComboLabelPrefab();
            grid.mBreakParticle = BreakParticlePrefab();

            GameObject menuButtons = SceneKit.Obj(anchor, "MenuButtons").At(0f, 560f, -20f);
            // Status goes to the Grid's object, Help and Menu to the anchor's InGameUIController;
            // the three buttons sit at x -200, 0 and 200.
            ButtonWithCaption(menuButtons, "StatusButton", grid.gameObject, "ShowStatusScreen", "INGAME_STATUS_TEXT").At(-200f, 0f);
            ButtonWithCaption(menuButtons, "HelpButton", anchor, "ShowHelp", "INGAME_HELP_TEXT");
            ButtonWithCaption(menuButtons, "MenuButton", anchor, "OpenMenu", "INGAME_MENU_TEXT").At(200f, 0f);

            if (!versus)
            {
                // In versus mPlayerItemGroup is not set here.
                player.mPlayerItemGroup = BuildItemDialog(anchor, player);
            }
            grid.mVictoryText = Banner(anchor, "VictoryBanner", false);
            grid.mQuestText = Banner(anchor, "QuestBanner", true);
            UILabel noMatches = SceneKit.Localized(anchor, "NoMatchesText", "INGAME_NOMATCHES_TEXT");
            noMatches.gameObject.At(0f, -160f, -400f).SetActive(false);
            grid.mNoMatchesText = noMatches.gameObject;

            // BuildTown takes the three NPC buttons from the map; the game over, menu and level-up
            // dialogues are stored on the Grid and then copied into the controller below.
            GameObject town = BuildTown(anchor, npcMapObjects);
            grid.mLevelUpDialogue = BuildLevelUp(anchor);
            grid.mStatusScreen = BuildStatus(anchor);
            grid.mGameOver = BuildGameOver(anchor);
            grid.mStarBlockController = BuildStarBlock(anchor);
            // inGame is true: the options screen shows Home instead of Reset Profile, and no
            // language column.
            grid.mMenuObject = OptionsMenu.Build(anchor, true);
            GameObject help = HelpMenu.Build(anchor, true);

            // The controller and the Grid refer to one shared instance of the game over, menu and
            // level-up dialogues.
            ui.mMapPlayerGroup = mapPlayerGroup;
            ui.mGameOver = grid.mGameOver;
            ui.mMenuObject = grid.mMenuObject;
            ui.mLevelUpDialogue = grid.mLevelUpDialogue;
            ui.mEnemyGroup = enemy.gameObject;
            // This requires the enemy to have a direct child named EnemyStatsGroup: Transform.Find
            // returns null otherwise, and reading gameObject from that null would throw.
            ui.mEnemyStatsGroup = enemy.transform.Find("EnemyStatsGroup").gameObject;
            ui.mEncounterShake = encounterShake;
            ui.mNPCGroup = town;
            ui.mHelpGroup = help;
            ui.mMapGroup = map;
            ui.mDungeonGroup = dungeon;
            ui.mNPCMapGroup = npcMap;

            ui.mEnvironmentUIController = environmentController;
            // Guarded because environmentController is null in versus, where the line above also
            // hands the controller null; the debug menu generator is likewise added only outside
            // versus.
            if (!versus)
            {
                environmentController.mCurrentBGPattern = currentPattern.gameObject;
                environmentController.mNextBGPattern = nextPattern.gameObject;
                environmentController.mMapBG = mapBG.gameObject;
                DebugMenu.Generator(root);
            }

            // Built last, on a separate UI root with its own camera, so the tap effect is not a
            // child of the game's anchor.
            BuildTapEffect();
        }

        /// <summary>
        /// The sprite and the returned Player share one GameObject, at the given x and z -2,
        /// animated at 10 frames a second.
        /// </summary>
        static Player PlayerSprite(GameObject parent, string name, float x)
        {
            GameObject go = SceneKit.Sprite(parent, name).gameObject.At(x, 0f, -2f);
            go.AddComponent<UISpriteAnimation>().framesPerSecond = 10;
            return go.AddComponent<Player>();
        }

        /// <summary>
        /// Every selector starts at the same spot, x -225, y 183, z -200; only mPlayerIndex tells
        /// them apart.
        /// </summary>
        static void Selector(GameObject gridGroup, string name, int playerIndex)
        {
            GameObject selector = SceneKit.Sprite(gridGroup, name, "SelectionBox", sGameAtlas).gameObject.At(-225f, 183f, -200f);
            selector.AddComponent<GridSelector>().mPlayerIndex = playerIndex;
        }

        // The battle dialogue: the newest line typed out under the two before it, and the history of the last lines.
        static void BuildDialogue(GameObject anchor)
        {
            // DialogueManager sits on TextGroup, which is also the target of both history buttons,
            // so OpenHistory and CloseHistory reach it there.
            GameObject textGroup = SceneKit.Obj(anchor, "TextGroup").At(0f, 40f, -20f);
            DialogueManager dialogue = textGroup.AddComponent<DialogueManager>();
            dialogue.mDialogueObject = SceneKit.Label(textGroup, "DialogueText").gameObject;
            ButtonWithCaption(textGroup, "HistoryButton", textGroup, "OpenHistory", "INGAME_HISTORY_TEXT").At(280f, 0f);
            GameObject history = SceneKit.Obj(textGroup, "DialogueHistoryGroup", false).At(0f, 0f, -100f);
            dialogue.mDialogueHistoryGroup = history;
            SceneKit.Sprite(history, "DialogueHistoryBackground", "Window", sGameAtlas);
            dialogue.mDialogueHistoryTextOriginal = SceneKit.Label(history, "DialogueHistoryText").gameObject;
            ButtonWithCaption(history, "CloseHistoryButton", textGroup, "CloseHistory", "INGAME_CLOSE_TEXT").At(280f, 200f);
        }

        static GameObject BuildItemDialog(GameObject anchor, Player player)
        {
            // Starts inactive; Use and Cancel send UseItem and CancelItem to the player's own
            // GameObject, and the fields set here give the Player its icon, name and description
            // objects.
            GameObject group = SceneKit.Obj(anchor, "PlayerItemGroup", false).At(0f, -160f, -150f);
            SceneKit.Sprite(group, "PlayerItemBackground", "Window", sGameAtlas);
            player.mPlayerItemIcon = SceneKit.Sprite(group, "PlayerItemIcon", "", sItemAtlas).gameObject;
            player.mPlayerItemName = SceneKit.Label(group, "PlayerItemName").gameObject;
            player.mPlayerItemDescription = SceneKit.Label(group, "PlayerItemDescription").gameObject;
            player.mPlayerItemOKButton = ButtonWithCaption(group, "UseItemButton", player.gameObject, "UseItem", "INGAME_USE_TEXT");
            ButtonWithCaption(group, "CancelItemButton", player.gameObject, "CancelItem", "INGAME_CANCEL_TEXT");
            return group;
        }

        // A banner that flies across the screen: VictoryText (sprite), VictoryEXP, and for quests the QuestText.
        static GameObject Banner(GameObject anchor, string name, bool quest)
        {
            // Starts inactive at x -1000, z -800; VictoryEXP sits at y -100 in both kinds,
            // QuestText at -60 in quest banners.
            GameObject banner = SceneKit.Obj(anchor, name, false).At(-1000f, 0f, -800f);
            SceneKit.Sprite(banner, "VictoryText", "v", sGameAtlas);
            if (quest)
            {
                SceneKit.Label(banner, "QuestText").gameObject.At(0f, -60f);
            }
            SceneKit.Label(banner, "VictoryEXP").gameObject.At(0f, -100f);
            return banner;
        }

        static GameObject BuildStarBlock(GameObject anchor)
        {
            GameObject group = SceneKit.Obj(anchor, "StarBlockGroup", false).At(0f, 0f, -900f);
            StarblockGetController starblock = group.AddComponent<StarblockGetController>();
            starblock.mBackground = SceneKit.Sprite(group, "StarBlockBackground", "Window", sGameAtlas).gameObject;
            starblock.mTopText = SceneKit.Localized(group, "StarBlockTopText", "INGAME_STARBLOCKTOP_TEXT").gameObject.At(0f, 150f);
            starblock.mBottomText = SceneKit.Localized(group, "StarBlockBottomText", "INGAME_STARBLOCKBOTTOM_TEXT").gameObject.At(0f, -150f);
            starblock.mStarBlockIcon = SceneKit.Sprite(group, "StarBlockIcon", "Starblock", sStarBlockAtlas).gameObject;
            // It flies to the starblock counter at the top right.
            starblock.mStarBlockIcon.AddComponent<iTweenPath>().nodes.AddRange(new Vector3[] { new Vector3(120f, 150f, 0f), new Vector3(260f, 320f, 0f), new Vector3(280f, 440f, 0f) });
            return group;
        }

        // Touches anywhere leave a short effect where they landed.
        static void BuildTapEffect()
        {
            GameObject tapRoot = SceneKit.Obj(null, "TapEffectUIRoot");
            tapRoot.AddComponent<UIRoot>();
            SceneKit.Obj(tapRoot, "TapEffectCamera").AddComponent<Camera>();
            // The prefab draws the tap frames from the game atlas once at 64 by 64, and reaches
            // the controller's prefab field by a string name the compiler does not check.
            GameObject tapPrefab = SceneKit.Prefab("TapEffect");
            tapPrefab.AddComponent<UISprite>().atlas = sGameAtlas;
            tapPrefab.GetComponent<UISprite>().spriteName = "tap";
            UISpriteAnimation tapAnimation = tapPrefab.AddComponent<UISpriteAnimation>();
            tapAnimation.namePrefix = "tap";
            tapAnimation.loop = false;
            tapPrefab.Scaled(64f, 64f);
            SceneKit.SetSerialized(tapRoot.AddComponent<TapEffectController>(), "prefab", tapPrefab);
        }

        // ---- prefabs the Grid instantiates ----

        static GameObject TilePrefab()
        {
            // Each tile draws from the tiles atlas and has a collider, so it can take touches,
            // plus its Tile component.
            GameObject tile = SceneKit.Prefab("Tile");
            tile.AddComponent<UISprite>().atlas = sTilesAtlas;
            tile.AddComponent<BoxCollider>();
            tile.AddComponent<Tile>();
            return tile;
        }

        static GameObject DamageTextPrefab()
        {
            GameObject text = SceneKit.Prefab("DamageText");
            text.AddComponent<UILabel>();
            return text;
        }

        static GameObject ComboLabelPrefab()
        {
            GameObject combo = SceneKit.Prefab("ComboLabel");
            SceneKit.Localized(combo, "ComboText", "INGAME_COMBO_TEXT");
            SceneKit.Label(combo, "ComboNumber").gameObject.At(0f, 40f);
            return combo;
        }

        static GameObject BreakParticlePrefab()
        {
            GameObject particle = SceneKit.Prefab("BreakParticle");
            particle.AddComponent<UISprite>().atlas = sTilesAtlas;
            particle.GetComponent<UISprite>().spriteName = "break";
            UISpriteAnimation animation = particle.AddComponent<UISpriteAnimation>();
            animation.namePrefix = "break";
            animation.loop = false;
            return particle;
        }

        // ---- helpers ----

        // A button with a localized caption on it.
        static GameObject ButtonWithCaption(GameObject parent, string name, GameObject target, string function, string key)
        {
            // The atlas is set after SceneKit.Button creates the sprite, and the caption is a
            // child named after the button plus Label, such as StatusButtonLabel.
            GameObject button = SceneKit.Button(parent, name, target, function, "Button");
            button.GetComponent<UISprite>().atlas = sGameAtlas;
            SceneKit.Localized(button, name + "Label", key);
            return button;
        }
    }
}
