/*
 * Plays runs to check quest rewards, the battle dialogue and its log, the game over pages and
 * tally, saving on quit and continuing, the menu, and keyboard control of the level-up, help and
 * game over screens. Move forces a known match by setting tiles before a tap. Die lets the enemy
 * kill a hero left with 1 health. Relaunch imitates quitting and starting again on the same
 * PlayerPrefs. Run records the state of a run as JSON, so a continued run can be compared with the
 * one that was quit.
 */
using System;
using System.Linq;
using BlockLegendsExample;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace BlockLegendsTests
{
    public class ProgressTests
    {
        static Profile Profile => SerializeManager.GetInstance().profile;
        static Player Hero => Player.GetInstance();
        static Enemy Foe => Enemy.GetInstance();
        static InGameUIController UI => InGameUIController.GetInstance();

        // A returning player's run (the first game's help already seen), the blocks fallen in.
        static Game Play(Action<Profile> setup = null)
        {
            return Game.NewRun(setup);
        }

        // Sets the first tiles of rows 0 and 1 (letters as Commands.Board shows them), then taps the top left block.
        static void Move(Game game, string top = "CCS", string below = "SSS", float wait = 1.5f)
        {
            string[] rows = { top, below };
            for (int y = 0; y < 2; y++)
            {
                for (int x = 0; x < rows[y].Length; x++)
                {
                    // Each letter picks the first tile type whose letter starts with it. "C" gives
                    // coin blocks and "S" sword blocks, so the default move clears the coin pair
                    // at the top left.
                    Grid.GetInstance().mTiles[x, y].SetTileType(Enum.GetValues<TileType>().First(t => Commands.Letter(t, false)[0] == rows[y][x]));
                }
            }
            game.Tap(0, 0);
            game.Wait(wait);
        }

        // Health set to 1; coin moves until the enemy strikes.
        static void Die(Game game)
        {
            Hero.health = 1;
            // With 1 health the first hit is fatal. The loop stops as soon as the game over screen
            // shows, and gives up after 10 moves.
            for (int i = 0; i < 10 && !game.Active("GameOverGroup"); i++)
            {
                Move(game);
            }
            game.Wait(1f);
        }

        // Quit (OnApplicationQuit: the game saves), then the next launch on the same PlayerPrefs, and Start.
        static void Relaunch(Game game)
        {
            Application.Quit();
            // Exceptions are checked before the reset, because the reset starts a fresh engine.
            Assert.True(Engine.ExceptionCount == 0, Engine.ExceptionCount == 0 ? "" : Engine.Exceptions[0].ToString());
            Engine.Reset();
            // The reset clears the scenes, so they are registered again before loading, as the
            // Game constructor does.
            Scenes.Register();
            game.Load("TitleScreen");
            game.Click("StartButtonBG");
            // Start offers to continue, which shows a save was found.
            Assert.True(game.Active("ContinueGroup"));
        }

        static void Continue(Game game)
        {
            game.Click("ContinueButtonBG");
            game.Wait(1.5f);
            Assert.Equal("MainGame", game.Scene);
        }

        static string Run()
        {
            Score s = Hero.mScore;
            // The board, hero, score, map position and foe are all recorded, so any field that
            // continuing fails to restore makes the two strings differ.
            return JsonConvert.SerializeObject(new object[] { Commands.Board(), Hero.mHeroData.mUID, Hero.mLevel, Hero.health, Hero.maxHealth,
                Hero.mStrength, Hero.mVitality, Hero.mAgility, Hero.mMagic, Hero.gold, Hero.itemID, Hero.equipmentID, Hero.mStatusEffects,
                s.score, s.damageDealt, s.itemsUsed, s.regionsReached, s.collectedItems, UI.mEnvironmentUIController.mCurrentEnvironment,
                UI.CurrentPlayerPosition, Hero.inBattle, Foe.mEnemyID, Foe.mGeneratedEnemyData.mAdjective, Foe.mLevel, Foe.health, Hero.chest, Foe.mCurrentTurn });
        }

        // Quests set directly: every tier-1 quest not held is beaten, so the replacement must come from tier 2.
        [Fact]
        public void QuestDoneInPlayPaysStarblocksWithBannerAndIsReplacedFromTheNextTier()
        {
            using var game = Play(p =>
            {
                p.mQuests = new string[] { "QUEST_CLEARCOIN_1", "QUEST_GOLD_1", "QUEST_HEAL_1" };
                p.mBeatenQuests.AddRange(new string[] { "QUEST_KILLMONSTERS_1", "QUEST_ENCOUNTER_1", "QUEST_CLEARSWORD_1", "QUEST_DAMAGE_1", "QUEST_MEETNPC_1" });
            });
            // Three coins at once are not enough, so no quest completes; the next move clears
            // four.
            Move(game, "CCCS", "SSSS");
            Assert.Equal(0, Profile.starBlocks);
            Assert.False(game.Active("QuestBanner"));
            Move(game, "CCCCS", "SSSSS");
            Assert.Equal(1, Profile.starBlocks);
            Assert.Equal("Clear 4 Coin blocks at once.", game.Text("QuestBanner/QuestText"));
            Assert.Equal("+1 Starblocks!", game.Text("QuestBanner/VictoryEXP"));
            Assert.True(Grid.GetInstance().mbPaused);
            Assert.Contains("QUEST_CLEARCOIN_1", Profile.mBeatenQuests);
            // The replacement quest is tier 2 and takes the finished quest's place at index 0,
            // while the other two quests stay where they were.
            Assert.Equal(2, Profile.GetQuestForIndex(0).mQuestTier);
            Assert.Equal(2, Profile.questTier);
            Assert.Equal(new string[] { "QUEST_GOLD_1", "QUEST_HEAL_1" }, Profile.mQuests.Skip(1));
            // The banner and the pause last under 3 s.
            game.Wait(3f);
            Assert.False(game.Active("QuestBanner") || Grid.GetInstance().mbPaused);
        }

        // The 40 lines at the end are added as the game adds its lines (playing that many would take long).
        [Fact]
        public void BattleDialogueTypesTheNewLineUnderTheTwoBeforeAndTheLogKeepsTheLast34()
        {
            using var game = Play();
            game.Battle();
            Move(game);
            // With no wait, the text is read while the new line is still typing.
            Move(game, "SS", "SSS", 0f);
            string[] shown = game.Text("DialogueText").Split('\n');
            Assert.Equal(3, shown.Length);
            game.Wait(1.5f);
            string[] later = game.Text("DialogueText").Split('\n');
            Assert.Equal(shown.Take(2), later.Take(2));
            // The first two lines are unchanged, and the third has grown from what was already
            // typed.
            Assert.True(shown[2].Length < later[2].Length && later[2].StartsWith(shown[2]));
            game.Click("HistoryButton");
            string[] log = game.Text("DialogueHistoryText").Split('\n');
            Assert.Equal(Foe.mGeneratedEnemyData.mAdjective + " " + Foe.mEnemyData.mName + " appears!", log[0]);
            // The log opens with the appearance line, and its last three lines are what the
            // dialogue shows.
            Assert.Equal(later, log.Skip(log.Length - 3));
            game.Click("CloseHistoryButton");
            Assert.False(game.Active("DialogueHistoryGroup"));
            for (int i = 0; i < 40; i++)
            {
                DialogueManager.GetInstance().AddDialogue("Line " + i);
            }
            game.Wait(0.5f);
            Assert.Equal("Line 37\nLine 38\nLine 39", game.Text("DialogueText"));
            game.Click("HistoryButton");
            Assert.Equal(Enumerable.Range(6, 34).Select(i => "Line " + i), game.Text("DialogueHistoryText").Split('\n'));
        }

        // A region cleared as a boss's defeat clears it, an NPC recorded as met as talking to one records it; a save made as the game makes one
        // when it is put aside.
        [Fact]
        public void GameOverPagesStepToTheTallyWhoseButtonsShareAndGoToTheTitle()
        {
            using var game = Play();
            UI.FinishMap();
            Hero.mScore.metNPCS.Add("NPC_MERCHANT");
            game.Battle();
            // The save is made before the death, so it must still exist on the tally and be
            // deleted only when the player goes to the title.
            SerializeManager.GetInstance().SaveGame();
            Die(game);
            string message = game.Text("DeathPage/DeathMessage");
            Assert.Contains(RegionManager.GetInstance().mDeathlist, c => message == "You were " + c + " by " + Foe.mGeneratedEnemyData.mAdjective + " " + Foe.mEnemyData.mName + ".");
            Assert.Equal(Foe.mEnemyData.mTextureName, game.Find("MonsterSprite").GetComponent<UISprite>().spriteName);
            Assert.False(game.Active("GameOverBackButton"));
            game.Click("GameOverNextButton");
            // The one region cleared scores 500.
            Assert.Equal("Region score: 500", game.Text("RegionsPage/Score"));
            Assert.True(game.Active("RegionThumb") && game.Active("RegionThumb(Clone)"));
            game.Click("GameOverNextButton");
            Score score = Hero.mScore;
            Assert.Equal("Treasure score: " + score.goldScore, game.Text("TreasurePage/Score"));
            game.Click("GameOverNextButton");
            Assert.Equal("Battle score: 0", game.Text("KillsPage/Score"));
            game.Click("GameOverNextButton");
            Assert.True(game.Active("PeoplePage"));
            Assert.Equal(NPCManager.GetInstance().GetNPCFromUID("NPC_MERCHANT").mTextureName, game.Find("NPCIcon")?.GetComponent<UISprite>().spriteName);
            game.Click("GameOverBackButton");
            Assert.True(game.Active("KillsPage") && !game.Active("PeoplePage"));
            game.Click("SkipButton");
            game.Wait(1f);
            Assert.False(game.Active("KillsPage") || game.Active("SkipButton"));
            string[] tally = { "KillsText", "StagesText", "TreasureText", "TilesText", "TotalText" };
            // The tile score is what is left of the total once the 500 for regions and the gold
            // score are taken out. Battle scores +0 because nothing was killed.
            Assert.Equal(new[] { "+0", "+500", "+" + score.goldScore, "+" + (score.score - 500 - score.goldScore), score.score.ToString() }, tally.Select(game.Text));
            Assert.True(game.Active("NewHighScoreMessage"));
            // The run enters the high scores at the top.
            Assert.Equal(score.score, Profile.mHighScores[0].score);
            game.Click("TwitterButton");
            game.Click("FacebookButton");
            // The share text carries the score with an encoded space on each side.
            Assert.Matches("^http://twitter.com/share\\?text=.*%20" + score.score + "%20", Engine.OpenedURLs[0]);
            Assert.Equal("http://short.example/game-fb", Engine.OpenedURLs[1]);
            Assert.True(PlayerPrefs.HasKey("SaveGame"));
            game.Click("TitleButton");
            game.Wait(0.5f);
            Assert.Equal("TitleScreen", game.Scene);
            Assert.False(PlayerPrefs.HasKey("SaveGame"));
        }

        // Loadout stored as the customization does, a region cleared as a boss's defeat does, an item put in the slot.
        [Fact]
        public void QuitSavesTheRunInBattleAndContinueRestoresIt()
        {
            using var game = Play(p =>
            {
                p.selectedCharacterID = "CHAR_HERA";
                p.mSelectedItemID = "ITEM_POWERDRINK";
                p.mSelectedEquipID = "EQUIP_BRONZESWORD";
            });
            UI.FinishMap();
            game.Wait(2f);
            game.Battle();
            game.Click("ItemButton");
            game.Click("UseItemButton");
            game.Wait(1.5f);
            Hero.itemID = "ITEM_POTION";
            Move(game, "TTT");
            Move(game, "SS");
            // At the moment of quitting, the foe is hurt, one status effect is active, the chest
            // is open and the foe's turn count has started, so the save must hold each of these.
            Assert.True(Foe.health < Foe.mMaxHealth && Hero.mStatusEffects.Count == 1 && Hero.chest > 0 && Foe.mCurrentTurn > 0);
            string run = Run();
            int maxHealth = Foe.mMaxHealth;
            Relaunch(game);
            // The foe's max health is read back from the saved JSON, before Continue loads it.
            Assert.Equal(maxHealth, JsonConvert.DeserializeObject<SaveGameData>(PlayerPrefs.GetString("SaveGame")).mEnemySave.mMaxHealth);
            Continue(game);
            Assert.Equal(run, Run());
            Assert.Equal("Hera", game.Text("Player1HUDGroup/NameText"));
            Assert.Equal("Potion", game.Text("Player1HUDGroup/ItemName"));
            // Continuing deletes the save.
            Assert.False(PlayerPrefs.HasKey("SaveGame"));
        }

        // Town and dungeon opened as the map's town spot and the town's dungeon keeper open them.
        [Fact]
        public void QuitSavesAnOpenTownAndADungeonAndContinueReopensThem()
        {
            using var game = Play();
            UI.ShowNPC();
            game.Wait(1f);
            // A town is captured as its name plus the JSON of its NPC UIDs and parameters, so a
            // different set of NPCs after continuing would show up.
            Func<string> town = () => game.Text("TownName") + JsonConvert.SerializeObject(UI.mNPCGroup.GetComponent<NPCController>().mNPCUIDs)
                + JsonConvert.SerializeObject(UI.mNPCGroup.GetComponent<NPCController>().mNPCParameters);
            string before = town();
            Relaunch(game);
            Continue(game);
            Assert.Equal(before, town());
            // The continued run reopens the town, which keeps the board paused.
            Assert.True(Grid.GetInstance().mbPaused);
            game.Click("LeaveTownButton");
            UI.ActivateDungeon(null, 2);
            game.Wait(1.5f);
            DungeonController d = UI.mDungeonGroup.GetComponent<DungeonController>();
            // A dungeon is captured as its enemy list, current index, difficulty and current foe,
            // all joined into one string.
            Func<string> dungeon = () => string.Join(",", d.mEnemyUIDs) + d.mCurrentEnemyIndex + d.mDungeonDifficulty + Foe.mEnemyID + Foe.mLevel;
            before = dungeon();
            Relaunch(game);
            Continue(game);
            d = UI.mDungeonGroup.GetComponent<DungeonController>();
            Assert.True(UI.InDungeon() && Hero.inBattle);
            Assert.False(game.Active("NPCGroup"));
            Assert.Equal(before, dungeon());
        }

        [Fact]
        public void ARunQuitAtGameOverIsNotContinuedAndANewGameDiscardsTheSave()
        {
            // The other tutorials are marked seen.
            using var game = Play(p => p.mbSeenCharacterTutorial = p.mbSeenRegionTutorial = p.mbSeenShopTutorial = p.mbSeenStarblockTutorial = true);
            game.Battle();
            Die(game);
            Relaunch(game);
            Continue(game);
            // A run quit at game over continues as a fresh run, with no score, full health and no
            // save left.
            Assert.False(game.Active("GameOverGroup") || PlayerPrefs.HasKey("SaveGame"));
            Assert.True(Hero.mScore.score == 0 && Hero.health == Hero.maxHealth);
            Relaunch(game);
            game.Click("NoButtonBG");
            // Declining to continue keeps the save, which is only discarded once a new game
            // reaches MainGame.
            Assert.True(PlayerPrefs.HasKey("SaveGame"));
            for (int i = 0; i < 4; i++)
            {
                game.Click("NextButton");
            }
            game.Wait(0.5f);
            Assert.Equal("MainGame", game.Scene);
            Assert.False(PlayerPrefs.HasKey("SaveGame"));
        }

        [Fact]
        public void MenuOpensTheOptionsWhoseHomeButtonReturnsToTheTitle()
        {
            using var game = Play();
            game.Click("MenuButton");
            Assert.True(game.Active("HomeOptionsBG") && Grid.GetInstance().mbPaused);
            game.Click("HomeOptionsBG");
            game.Wait(0.5f);
            Assert.Equal("TitleScreen", game.Scene);
        }

        // EXP set directly one short of the next level; a sword move outside battle gives the rest.
        [Fact]
        public void KeysChooseALevelUpStatAndApplyIt()
        {
            using var game = Play();
            Hero.mExperience = 99;
            int agility = Hero.mAgility;
            Move(game, "SS");
            Assert.True(game.Active("LevelUpDialogueGroup"));
            // The key sequence moves the cursor and confirms twice, and its only effect is agility
            // up by one at level 2.
            foreach (string key in new[] { "DownArrow", "DownArrow", "DownArrow", "DownArrow", "UpArrow", "X", "DownArrow", "DownArrow", "X" })
            {
                game.Press(key);
            }
            game.Wait(1f);
            Assert.False(game.Active("LevelUpDialogueGroup") || Grid.GetInstance().mbPaused);
            Assert.True(Hero.mLevel == 2 && Hero.mAgility == agility + 1);
        }

        [Fact]
        public void FirstGameOpensHelpWhichKeysPageAndClose()
        {
            // Loading MainGame directly, rather than through NewRun, leaves the help unseen, so it
            // opens.
            using var game = new Game("MainGame");
            game.Wait(0.5f);
            Assert.Equal("1/3", game.Text("PageLabel"));
            for (int i = 0; i < 3; i++)
            {
                game.Press("RightArrow");
            }
            // The third RightArrow stays on the last page.
            Assert.Equal("3/3", game.Text("PageLabel"));
            game.Press("LeftArrow");
            Assert.Equal("2/3", game.Text("PageLabel"));
            // Z closes the help and marks it seen in the profile.
            game.Press("Z");
            game.Wait(1f);
            Assert.False(game.Active("HelpGroup") || Grid.GetInstance().mbPaused);
            Assert.True(Profile.mbSeenInGameTutorial);
        }

        // Ten higher scores set directly, so this one does not enter the top ten.
        [Fact]
        public void KeysStepGameOverPagesSkipAndPressTallyButtons()
        {
            // The ten scores of 99999 fill the top ten, so this run's score can't enter it and no
            // new high score message shows.
            using var game = Play(p => p.mHighScores.AddRange(Enumerable.Range(0, 10).Select(i => new Score { score = 99999, heroID = "CHAR_HERO" })));
            game.Battle();
            Die(game);
            game.Press("RightArrow");
            Assert.True(game.Active("RegionsPage"));
            game.Press("LeftArrow");
            Assert.True(game.Active("DeathPage"));
            game.Press("Z");
            game.Wait(1f);
            // Z skips straight to the finished tally.
            Assert.True(game.Active("TotalText") && !game.Active("NewHighScoreMessage"));
            foreach (string key in new[] { "RightArrow", "RightArrow", "RightArrow", "RightArrow", "RightArrow", "LeftArrow", "X" })
            {
                game.Press(key);
            }
            // These keys end with X pressed on the Facebook button only, so exactly one URL opens.
            Assert.Equal(new string[] { "http://short.example/game-fb" }, Engine.OpenedURLs);
            foreach (string key in new[] { "LeftArrow", "LeftArrow", "LeftArrow", "X" })
            {
                game.Press(key);
            }
            game.Wait(1f);
            // These keys start a new game, so the scene is MainGame again with a fresh run.
            Assert.Equal("MainGame", game.Scene);
            Assert.False(game.Active("GameOverGroup"));
            Assert.True(Hero.mScore.score == 0 && Hero.health == Hero.maxHealth);
        }
    }
}
