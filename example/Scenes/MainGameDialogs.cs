using UnityEngine;

namespace BlockLegendsExample
{
    /// <summary>The dialogues of the game: the town, the level-up choice, the status screen and the game over pages.</summary>
    public static partial class MainGameScene
    {
        // NPCGroup: the town's name, the NPC talking and its three choices (NPCChoiceBG, ChoiceIcon, ChoiceName, ChoiceText),
        // the OK button shown once a choice is selected, and leaving. The NPCs stand on the town map (npcMapObjects).
        static GameObject BuildTown(GameObject anchor, GameObject[] npcMapObjects)
        {
            // Same position as the item dialogue; the board also sits at y -160.
            GameObject group = SceneKit.Obj(anchor, "NPCGroup", false).At(0f, -160f, -150f);
            NPCController town = group.AddComponent<NPCController>();
            town.mNPCMapObjects = npcMapObjects;
            // The NPC buttons are made with no target; here each is pointed at this group. Each
            // must carry a UIButtonMessage, or GetComponent returns null and this throws.
            foreach (GameObject npc in npcMapObjects)
            {
                npc.GetComponent<UIButtonMessage>().target = group;
            }
            // The atlases are passed as GameObjects, not as UIAtlas.
            town.mMapSelectionAtlas = sMapSelectionAtlas.gameObject;
            town.mItemAtlas = sItemAtlas.gameObject;
            town.mTileAtlas = sTilesAtlas.gameObject;
            town.mStarBlockAtlas = sStarBlockAtlas.gameObject;

            SceneKit.Sprite(group, "NPCBackground", "Window", sGameAtlas);
            town.mTownName = SceneKit.Label(group, "TownName").gameObject.At(0f, 280f);
            town.mNPCSprite = SceneKit.Sprite(group, "NPCSprite", "", sNPCAtlas).gameObject.At(-220f, 180f);
            town.mNPCName = SceneKit.Label(group, "NPCName").gameObject.At(0f, 220f);
            town.mNPCText = SceneKit.Label(group, "NPCText").gameObject.At(0f, 160f);
            // Choices at y 60, -50 and -160; mNPCOptions needs room for three.
            for (int i = 0; i < 3; i++)
            {
                GameObject option = SceneKit.Obj(group, "NPCOption" + i).At(0f, 60f - 110f * i);
                GameObject choiceButton = SceneKit.Sprite(option, "NPCChoiceBG", "Button", sGameAtlas).gameObject;
                // The collider is what lets the card receive clicks.
                choiceButton.AddComponent<BoxCollider>();
                choiceButton.AddComponent<UIButtonScale>();
                choiceButton.AddComponent<NPCChoice>().mNPCController = group;
                SceneKit.Sprite(option, "ChoiceIcon", "", sItemAtlas).gameObject.At(-220f, 0f);
                SceneKit.Label(option, "ChoiceName").gameObject.At(-100f, 20f);
                SceneKit.Label(option, "ChoiceText").gameObject.At(-100f, -20f);
                town.mNPCOptions[i] = option;
            }
            // mOKButton is the parent of the button and its caption, not the button itself.
            GameObject okButton = SceneKit.Obj(group, "NPCOKButton").At(-120f, -300f);
            ButtonWithCaption(okButton, "OKOptionsBG", group, "OKNPCChoice", "INGAME_OK_TEXT");
            town.mOKButton = okButton;
            // Leaving sits at x 120, opposite OK at -120, and sends CancelNPCWindow to the group.
            ButtonWithCaption(group, "LeaveTownButton", group, "CancelNPCWindow", "INGAME_LEAVE_TEXT").At(120f, -300f);

            // The gamble's result flies across the screen after the town has closed.
            GameObject gamble = SceneKit.Obj(anchor, "GambleGroup", false).At(-1000f, 0f, -800f);
            SceneKit.Label(gamble, "GambleResult");
            SceneKit.Label(gamble, "GambleText").gameObject.At(0f, -60f);
            town.mGambleGroup = gamble;
            return group;
        }

        // LevelUpDialogueGroup: four stat cards LevelUpOption0..3 (LevelUpBG, LevelUpOptionIcon, LevelUpLabel) four parents
        // below the LevelUpController, and the apply button ApplyLevelUpBG.
        static GameObject BuildLevelUp(GameObject anchor)
        {
            GameObject group = SceneKit.Obj(anchor, "LevelUpDialogueGroup", false).At(0f, 0f, -500f);
            LevelUpController levelUp = group.AddComponent<LevelUpController>();
            levelUp.mBackground = SlicedBackground(group, "LevelUpBackground");
            GameObject move = SceneKit.Obj(group, "LevelUpMoveGroup");
            levelUp.mMoveGroup = move;
            SceneKit.Localized(move, "LevelUpTitle", "INGAME_LEVELUP_TEXT").gameObject.At(0f, 250f);
            GameObject options = SceneKit.Obj(move, "LevelUpOptions");
            // stats and icons are paired by index: STR with Sword, VIT with Shield, AGI with Coin,
            // INT with Boost.
            string[] stats = { "INGAME_STR_TEXT", "INGAME_VIT_TEXT", "INGAME_AGI_TEXT", "INGAME_INT_TEXT" };
            string[] icons = { "Block_Sword", "Block_Shield", "Block_Coin", "Block_Boost" };
            for (int i = 0; i < 4; i++)
            {
                // Cards at y 150, 50, -50 and -150.
                GameObject option = SceneKit.Obj(options, "LevelUpOption" + i).At(0f, 150f - 100f * i);
                GameObject card = SceneKit.Sprite(option, "LevelUpBG", "Button", sGameAtlas).gameObject;
                card.AddComponent<BoxCollider>();
                card.AddComponent<UIButtonScale>();
                // LevelUpBG lies four parents below the LevelUpController: LevelUpOption,
                // LevelUpOptions, LevelUpMoveGroup, LevelUpDialogueGroup. Adding or removing a
                // level changes that count.
                card.AddComponent<LevelUpButton>();
                SceneKit.Sprite(option, "LevelUpOptionIcon", icons[i], sTilesAtlas).gameObject.At(-150f, 0f);
                SceneKit.Localized(option, "LevelUpStatName", stats[i]).gameObject.At(-60f, 0f);
                SceneKit.Label(option, "LevelUpLabel").gameObject.At(80f, 0f);
                // mLevelUpOptions needs room for four.
                levelUp.mLevelUpOptions[i] = option;
            }
            GameObject finish = SceneKit.Obj(move, "FinishLevelUpButton").At(0f, -260f);
            // The finish object is the parent of ApplyLevelUpBG, which sends FinishLevelUp to the
            // group.
            ButtonWithCaption(finish, "ApplyLevelUpBG", group, "FinishLevelUp", "INGAME_APPLY_TEXT");
            levelUp.mFinishLevelUpButton = finish;
            return group;
        }

        // StatusGroup: the hero, level, EXP, gold, health, the four stats with their bonuses, the skill, the quests, the item
        // and the equipment.
        static GameObject BuildStatus(GameObject anchor)
        {
            GameObject group = SceneKit.Obj(anchor, "StatusGroup", false).At(0f, 0f, -500f);
            StatusUIController status = group.AddComponent<StatusUIController>();
            status.mBackground = SlicedBackground(group, "StatusBackground");
            GameObject move = SceneKit.Obj(group, "StatusMoveGroup");
            status.mStatusGroup = move;
            GameObject hero = SceneKit.Sprite(move, "StatusPlayerSprite").gameObject.At(-220f, 200f);
            // No namePrefix is set here.
            hero.AddComponent<UISpriteAnimation>();
            status.mPlayerSprite = hero;
            status.mNameText = SceneKit.Label(move, "StatusName").gameObject.At(0f, 260f);
            status.mLevelText = SceneKit.Label(move, "StatusLevel").gameObject.At(0f, 220f);
            SceneKit.Localized(move, "StatusEXPCaption", "INGAME_EXP_TEXT").gameObject.At(-60f, 180f);
            status.mEXPText = SceneKit.Label(move, "StatusEXP").gameObject.At(60f, 180f);
            SceneKit.Localized(move, "StatusGoldCaption", "INGAME_GOLD_TEXT").gameObject.At(-60f, 140f);
            status.mGoldText = SceneKit.Label(move, "StatusGold").gameObject.At(60f, 140f);
            SceneKit.Localized(move, "StatusHealthCaption", "INGAME_HP_TEXT").gameObject.At(-60f, 100f);
            status.mHealthText = SceneKit.Label(move, "StatusHealth").gameObject.At(60f, 100f);
            // captions and names are paired by index, and the four labels go to mSTRStat through
            // mINTStat in the same order.
            string[] captions = { "INGAME_STR_TEXT", "INGAME_VIT_TEXT", "INGAME_AGI_TEXT", "INGAME_INT_TEXT" };
            string[] names = { "STRStat", "VITStat", "AGIStat", "INTStat" };
            GameObject[] statLabels = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                // Captions at x -200, -70, 60 and 190; each value sits 50 to the right of its
                // caption, at -150, -20, 110 and 240.
                SceneKit.Localized(move, names[i] + "Caption", captions[i]).gameObject.At(-200f + 130f * i, 50f);
                statLabels[i] = SceneKit.Label(move, names[i]).gameObject.At(-150f + 130f * i, 50f);
            }
            status.mSTRStat = statLabels[0];
            status.mVITStat = statLabels[1];
            status.mAGIStat = statLabels[2];
            status.mINTStat = statLabels[3];
            SceneKit.Localized(move, "StatusSkillCaption", "SKILL_TEXT").gameObject.At(-200f, 0f);
            status.mSkillText = SceneKit.Label(move, "StatusSkill").gameObject.At(40f, 0f);
            status.mItemIcon = SceneKit.Sprite(move, "StatusItemIcon", "", sItemAtlas).gameObject.At(-200f, -60f);
            status.mItemDescription = SceneKit.Label(move, "StatusItemName").gameObject.At(-100f, -60f);
            status.mEquipmentIcon = SceneKit.Sprite(move, "StatusEquipIcon", "", sItemAtlas).gameObject.At(60f, -60f);
            status.mEquipmentDescription = SceneKit.Label(move, "StatusEquipName").gameObject.At(160f, -60f);
            SceneKit.Localized(move, "StatusQuestsCaption", "INGAME_QUESTS_TEXT").gameObject.At(0f, -110f);
            for (int i = 0; i < 3; i++)
            {
                // Quest rows at y -150, -190 and -230; mQuestDescriptions needs room for three.
                // The star labels are not kept in a field.
                GameObject quest = SceneKit.Obj(move, "StatusQuest" + i).At(0f, -150f - 40f * i);
                status.mQuestDescriptions[i] = SceneKit.Label(quest, "QuestDescription").gameObject;
                SceneKit.Label(quest, "QuestStarLabel").gameObject.At(260f, 0f);
            }
            ButtonWithCaption(move, "CloseStatusButton", group, "CloseStatus", "INGAME_CLOSE_TEXT").At(0f, -290f);
            return group;
        }

        // GameOverGroup: five pages (the death, the regions, the treasure, the kills, the people met) stepped with next and
        // back or skipped, then the tally with the retry, share and title buttons.
        static GameObject BuildGameOver(GameObject anchor)
        {
            GameObject group = SceneKit.Obj(anchor, "GameOverGroup", false).At(0f, 0f, -700f);
            GameOverController gameOver = group.AddComponent<GameOverController>();
            gameOver.mGameOverBackground = SceneKit.Sprite(group, "GameOverBackground", "Window", sGameAtlas).gameObject;
            GameObject move = SceneKit.Obj(group, "GameOverMoveGroup");
            gameOver.mGameOverMoveGroup = move;
            SceneKit.Localized(move, "GameOverTitle", "INGAME_GAMEOVER_TEXT").gameObject.At(0f, 280f);
            gameOver.mGameOverText = SceneKit.Label(move, "GameOverText").gameObject.At(0f, 220f);
            gameOver.mPlayerSprite = SceneKit.Sprite(SceneKit.Obj(move, "GameOverPlayerFrame").At(-220f, 100f), "GameOverPlayerSprite").gameObject;

            // The index order is the order of the pages: death, regions, treasure, kills, people.
            GameObject[] pages = new GameObject[5];
            pages[0] = SceneKit.Obj(move, "DeathPage");
            SceneKit.Label(pages[0], "DeathMessage").gameObject.At(60f, 0f);
            SceneKit.Sprite(SceneKit.Obj(pages[0], "MonsterScale").At(160f, 100f), "MonsterSprite", "", sMonsterAtlas);

            pages[1] = SceneKit.Obj(move, "RegionsPage");
            // The region, item, kill and people grids start at y 100; the coin grid below the
            // items starts at 0.
            SceneKit.Sprite(IconGrid(pages[1], "RegionThumbScale", 100f), "RegionThumb", "Forest", sMapSelectionAtlas);
            // Pages 1 to 3 each have a label named Score; the people page has none.
            SceneKit.Label(pages[1], "Score").gameObject.At(0f, -150f);

            pages[2] = SceneKit.Obj(move, "TreasurePage");
            SceneKit.Sprite(IconGrid(pages[2], "ItemGrid", 100f), "ItemPrefab", "", sItemAtlas);
            SceneKit.Sprite(IconGrid(pages[2], "CoinGrid", 0f), "CoinPrefab", "Block_Coin", sTilesAtlas);
            SceneKit.Label(pages[2], "Score").gameObject.At(0f, -150f);

            pages[3] = SceneKit.Obj(move, "KillsPage");
            SceneKit.Sprite(IconGrid(pages[3], "MonsterGrid", 100f), "MonsterPrefab", "", sMonsterAtlas);
            SceneKit.Label(pages[3], "Score").gameObject.At(0f, -150f);

            pages[4] = SceneKit.Obj(move, "PeoplePage");
            // This grid is named NPCGroup, like the town dialogue; the two differ only by parent.
            SceneKit.Sprite(IconGrid(SceneKit.Obj(pages[4], "NPCScale"), "NPCGroup", 100f), "NPCIcon", "", sNPCAtlas);
            // Every page starts hidden.
            foreach (GameObject page in pages)
            {
                page.SetActive(false);
            }
            gameOver.mPageGroups = pages;

            GameObject extras = SceneKit.Obj(move, "PageExtrasGroup").At(0f, -230f);
            gameOver.mPageExtrasGroup = extras;
            gameOver.mLeftButton = ButtonWithCaption(extras, "GameOverBackButton", group, "BackButton", "INGAME_BACK_TEXT").At(-200f, 0f);
            gameOver.mRightButton = ButtonWithCaption(extras, "GameOverNextButton", group, "NextButton", "INGAME_NEXT_TEXT").At(200f, 0f);
            // The skip button hangs off the move group, not off PageExtrasGroup with back and
            // next.
            gameOver.mSkipButton = ButtonWithCaption(move, "SkipButton", group, "SkipButton", "INGAME_SKIP_TEXT").At(0f, -290f);

            GameObject tally = SceneKit.Obj(move, "ScoreTallyGroup", false);
            gameOver.mScoreTallyGroup = tally;
            // Rows 40 apart from 120 down to 0, then the total a further 50 lower at -50.
            gameOver.mKillsText = TallyLine(tally, "KillsText", "INGAME_TALLYKILLS_TEXT", 120f);
            gameOver.mStagesText = TallyLine(tally, "StagesText", "INGAME_TALLYSTAGES_TEXT", 80f);
            gameOver.mTreasureText = TallyLine(tally, "TreasureText", "INGAME_TALLYTREASURE_TEXT", 40f);
            gameOver.mTilesText = TallyLine(tally, "TilesText", "INGAME_TALLYTILES_TEXT", 0f);
            gameOver.mTotalText = TallyLine(tally, "TotalText", "INGAME_TALLYTOTAL_TEXT", -50f);
            gameOver.mNewHighscoreMessage = SceneKit.Localized(tally, "NewHighScoreMessage", "INGAME_NEWHIGHSCORE_TEXT").gameObject.At(0f, -100f);

            GameObject buttons = SceneKit.Obj(move, "ButtonMoveGroup");
            gameOver.mButtonMoveGroup = buttons;
            ButtonWithCaption(buttons, "RetryButton", group, "ResetGame", "INGAME_RETRY_TEXT").At(-240f, -230f);
            // The share buttons target the anchor's InGameUIController instead of the group, and
            // carry only their own sprite, no caption.
            SceneKit.Button(buttons, "TwitterButton", anchor, "TwitterButton", "Twitter").At(-80f, -230f);
            SceneKit.Button(buttons, "FacebookButton", anchor, "FacebookButton", "Facebook").At(80f, -230f);
            ButtonWithCaption(buttons, "TitleButton", group, "ToTitle", "INGAME_TITLE_TEXT").At(240f, -230f);
            return group;
        }

        static GameObject IconGrid(GameObject page, string name, float y)
        {
            // Cells are 60 square and eight to a row: eight icons span 480 from x -150, and the
            // ninth starts a second row.
            UIGrid grid = SceneKit.Obj(page, name).At(-150f, y).AddComponent<UIGrid>();
            grid.cellWidth = 60f;
            grid.cellHeight = 60f;
            grid.maxPerLine = 8;
            return grid.gameObject;
        }

        static GameObject TallyLine(GameObject tally, string name, string captionKey, float y)
        {
            // Caption at x -100, value at 100; only the value label is returned.
            SceneKit.Localized(tally, name + "Caption", captionKey).gameObject.At(-100f, y);
            return SceneKit.Label(tally, name).gameObject.At(100f, y);
        }

        static GameObject SlicedBackground(GameObject parent, string name)
        {
            UICustomSlicedSprite background = SceneKit.Obj(parent, name).AddComponent<UICustomSlicedSprite>();
            background.atlas = sGameAtlas;
            // Every sliced background uses the Window sprite of GameAtlas.
            background.spriteName = "Window";
            return background.gameObject;
        }
    }
}
