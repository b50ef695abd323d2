/*
 * Tests towns in a running game. Each test starts a new run through Play, then either walks the
 * hero into a town or opens one directly through Town, and reads and buys offers through the NPC
 * option buttons. The shared singletons (Player, Grid, the profile and InGameUIController) are
 * reached through static properties, so every check sees the state the running game leaves in
 * them. Town sets up a save with the chosen NPC first, two other NPCs after it, and the given
 * offer strings as the first NPC's parameters, so a test fixes which goods appear. Buy clicks an
 * option, then OK, and expects the town to close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BlockLegendsExample;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace BlockLegendsTests
{
    public class TownTests
    {
        static Player Hero => Player.GetInstance();
        static Grid Board => Grid.GetInstance();
        static Profile Profile => SerializeManager.GetInstance().profile;
        static InGameUIController UI => InGameUIController.GetInstance();
        /// <summary>
        /// The hero marker's position on the map, used to check where dungeon steps and region
        /// travel put the hero.
        /// </summary>
        static float MapX => UI.mMapPlayerGroup.transform.localPosition.x;

        // A new run holding no quests (so that no quest reward comes between), with this gold.
        static Game Play(int gold)
        {
            Game game = Game.NewRun(profile => profile.mQuests = new[] { "", "", "" }, 0.5f);
            // Set after the run is created, so the test starts from exactly this amount.
            Hero.gold = gold;
            return game;
        }

        static void Until(Func<bool> condition)
        {
            // Runs at most 1200 frames, stopping as soon as the condition holds, then asserts it.
            // A condition that is never met fails the test instead of looping forever.
            for (int frame = 0; frame < 1200 && !condition(); frame++)
            {
                Engine.Step();
            }
            Assert.True(condition());
        }

        // A town whose first NPC is this one, opened as the game opens a saved town, with these offers saved for it.
        static void Town(Game game, string npc, params string[] offers)
        {
            // npcParameters0 carries offers for the first NPC only. With no offers given, the NPC
            // is left to pick its own, as the cartographer test relies on.
            TownSaveData town = new TownSaveData { townName = "Oakvale Town", npcParameters0 = offers.ToList() };
            town.npcUIDs.Add(npc);
            // The first two NPCs in data order that differ from the chosen one fill the town to
            // three.
            town.npcUIDs.AddRange(NPCManager.GetInstance().mNPCData.Select(data => data.mUID).Where(uid => uid != npc).Take(2));
            UI.ShowNPC(town);
            game.Wait(0.5f);
        }

        static string[] Offer(Game game, int i)
        {
            // Option objects are NPCOption0 to NPCOption2. Each offer is read as its name with
            // cost, its description, and its icon sprite.
            string option = "NPCOption" + i + "/";
            return new[] { game.Text(option + "ChoiceName"), game.Text(option + "ChoiceText"), game.Find(option + "ChoiceIcon").GetComponent<UISprite>().spriteName };
        }

        static void Buy(Game game, int i)
        {
            game.Click("NPCOption" + i + "/NPCChoiceBG");
            game.Click("OKOptionsBG");
            Assert.False(game.Active("NPCGroup"));
        }

        // The hero is put just before the first town (walking there takes long), then walks into it.
        [Fact]
        public void WalkingIntoATownShowsThreeNPCsAndTheOneTalkingCountsAsMet()
        {
            using var game = Play(0);
            // A meet-NPC quest in the first slot. It counts as beaten only once a second NPC has
            // been met.
            Profile.mQuests[0] = "QUEST_MEETNPC_1";
            // The hero starts at -95 with plenty of allowed steps, and frames run until the town
            // group appears and the board is paused.
            UI.CurrentPlayerPosition = -95f;
            UI.mAllowedSteps = 5000f;
            Until(() => game.Active("NPCGroup"));
            Assert.True(Board.mbPaused);
            List<NPCData> npcs = game.Find("NPCGroup").GetComponent<NPCController>().mNPCUIDs.Select(NPCManager.GetInstance().GetNPCFromUID).ToList();
            Assert.Equal(3, npcs.Distinct().Count());
            Assert.Equal(npcs.Select(npc => npc.mTextureName), new[] { "NPC0", "NPC1", "NPC2" }.Select(name => game.Find(name).GetComponent<UISprite>().spriteName));
            Assert.Matches(@"^[A-Z][a-z]+ (Village|Town|Fort|Hamlet|City)$", game.Text("TownName"));
            Assert.Equal(npcs[0].mName, game.Text("NPCName"));
            string quote = "\"" + npcs[0].mQuote + "\"";
            // The quote is typed out over time. At first the text is only part of the quoted line,
            // and after a second it is complete.
            Assert.StartsWith(game.Text("NPCText"), quote);
            Assert.NotEqual(quote, game.Text("NPCText"));
            game.Wait(1f);
            Assert.Equal(quote, game.Text("NPCText"));
            // Only the NPC shown on arrival counts as seen. Clicking the second one adds it to
            // both the score's met list and the profile, which completes the meet quest.
            Assert.Equal(new[] { npcs[0].mUID }, Profile.mSeenNPCs);
            Assert.DoesNotContain("QUEST_MEETNPC_1", Profile.mBeatenQuests);
            game.Click("NPC1");
            Assert.Equal(npcs[1].mName, game.Text("NPCName"));
            Assert.Equal(new[] { npcs[0].mUID, npcs[1].mUID }, Hero.mScore.metNPCS);
            Assert.Equal(Hero.mScore.metNPCS, Profile.mSeenNPCs);
            Assert.Contains("QUEST_MEETNPC_1", Profile.mBeatenQuests);
        }

        [Fact]
        public void ChoicesShowTheirCostOnlyAffordableOnesSelectOKBuysAndLeaveDoesNot()
        {
            using var game = Play(100);
            Profile.mQuests[0] = "QUEST_BUY_2";
            Town(game, "NPC_ALCHEMIST", "ITEM_POTION", "ITEM_COINHAMMER", "ITEM_DEATHSCROLL");
            // With 100 gold, the 50-gold potion and the 100-gold hammer are affordable. The third
            // offer's icon is red, and clicking it neither succeeds nor brings up OK.
            Assert.Equal(new[] { "Potion\n50 Gold", "Restores 30% of your max HP.", "Potion" }, Offer(game, 0));
            Assert.Equal("Coin Hammer\n100 Gold", Offer(game, 1)[0]);
            Assert.Equal(Color.red, game.Find("NPCOption2/ChoiceIcon").GetComponent<UISprite>().color);
            Assert.False(Commands.Click("NPCOption2/NPCChoiceBG") || game.Active("OKOptionsBG"));
            game.Click("NPCOption0/NPCChoiceBG");
            Assert.True(game.Active("OKOptionsBG"));
            // Leaving after only selecting buys nothing: gold and item are unchanged, and the
            // board is unpaused.
            game.Click("LeaveTownButton");
            Assert.False(game.Active("NPCGroup") || Board.mbPaused);
            Assert.Equal(100, Hero.gold);
            Assert.Equal("", Hero.itemID);
            Town(game, "NPC_ALCHEMIST", "ITEM_POTION", "ITEM_COINHAMMER", "ITEM_DEATHSCROLL");
            // The hammer takes all 100 gold and appears in the item slot, which also beats the buy
            // quest.
            Buy(game, 1);
            Assert.False(Board.mbPaused);
            Assert.Equal(0, Hero.gold);
            Assert.Equal("Coin Hammer", game.Text("ItemName"));
            Assert.Contains("QUEST_BUY_2", Profile.mBeatenQuests);
            // With the Thrifty skill, the 50-gold potion is listed at 37.
            Hero.mHeroData.mSkill.mSkillType = SkillType.Thrifty;
            Town(game, "NPC_ALCHEMIST", "ITEM_POTION", "ITEM_COINHAMMER", "ITEM_DEATHSCROLL");
            Assert.Equal("Potion\n37 Gold", Offer(game, 0)[0]);
        }

        [Fact]
        public void MerchantSellsItemsAndEquipmentAndBlacksmithEquipment()
        {
            using var game = Play(1000);
            Town(game, "NPC_MERCHANT", "ITEM_POTION", "EQUIP_BRONZESWORD", "ITEM_SAGETEA");
            Assert.Equal(new[] { "Bronze Sword\n80 Gold", "STR +1", "Sword" }, Offer(game, 1));
            Buy(game, 1);
            Assert.Equal("EQUIP_BRONZESWORD", Hero.equipmentID);
            Assert.True(game.Active("EquipmentIcon"));
            Town(game, "NPC_MERCHANT", "ITEM_POTION", "EQUIP_BRONZESWORD", "ITEM_SAGETEA");
            Buy(game, 2);
            Assert.Equal("ITEM_SAGETEA", Hero.itemID);
            Town(game, "NPC_BLACKSMITH", "EQUIP_STEELSWORD", "EQUIP_OAKSTAFF", "EQUIP_WINDRING");
            Assert.Equal(new[] { "Wind Ring\n300 Gold", "Adds your AGI to INT, but AGI drops to 1.", "Ring" }, Offer(game, 2));
            Buy(game, 2);
            Assert.Equal("EQUIP_WINDRING", Hero.equipmentID);
            // 80 for the sword, 120 for the sage tea and 300 for the ring leave 500 of the 1000.
            Assert.Equal(1000 - 80 - 120 - 300, Hero.gold);
            // Each bought good is also marked seen in the profile.
            Assert.Subset(Profile.mSeenItems.ToHashSet(), new HashSet<string> { "EQUIP_BRONZESWORD", "ITEM_SAGETEA", "EQUIP_WINDRING" });
        }

        [Fact]
        public void SageReplacesTheChosenQuest()
        {
            using var game = Play(100);
            string[] quests = { "QUEST_GOLD_1", "QUEST_HEAL_1", "QUEST_ENCOUNTER_1" };
            // A copy goes into the profile, so quests keeps the original IDs to compare with after
            // the sage replaces one.
            Profile.mQuests = (string[])quests.Clone();
            Town(game, "NPC_SAGE");
            // The middle option offers to replace quest 1 and shows that quest's description.
            Assert.Equal(new[] { "Replace this quest\n100 Gold", Profile.GetQuestForIndex(1).mDescription, "Quest Icon" }, Offer(game, 1));
            Buy(game, 1);
            Assert.Equal(new[] { quests[0], quests[2] }, new[] { Profile.mQuests[0], Profile.mQuests[2] });
            Assert.DoesNotContain(Profile.mQuests[1], quests);
            // The replacement is saved at once: the profile JSON in PlayerPrefs carries the same
            // quests.
            Assert.Equal(Profile.mQuests, JsonConvert.DeserializeObject<Profile>(PlayerPrefs.GetString("PlayerProfile")).mQuests);
            Assert.Equal(0, Hero.gold);
        }

        [Fact]
        public void StargazerSellsAStarblock()
        {
            using var game = Play(1000);
            Town(game, "NPC_STARGAZER");
            // The first offer trades 1000 gold for one starblock and has an empty description.
            Assert.Equal(new[] { "Buy a Starblock\n1000 Gold", "", "Starblock" }, Offer(game, 0));
            Buy(game, 0);
            Assert.Equal(1, Profile.starBlocks);
            Assert.Equal(0, Hero.gold);
            Assert.True(game.Active("StarBlockGroup"));
        }

        [Fact]
        public void CartographerOffersOtherRegionsAndSendsTheHeroToTheStartOfOne()
        {
            using var game = Play(100);
            Town(game, "NPC_CARTOGRAPHER");
            // Left to choose, the cartographer offers three different regions, none of them
            // Forest.
            string[] regions = Enumerable.Range(0, 3).Select(i => Offer(game, i)[0]).ToArray();
            Assert.Equal(3, regions.Distinct().Count());
            Assert.DoesNotContain("Forest\n100 Gold", regions);
            game.Click("LeaveTownButton");
            UI.CurrentPlayerPosition = -90f;
            // Offers 1, 2 and 3 fix the regions, with Cave first. Buying it moves the hero to Cave
            // with the map marker at -250.
            Town(game, "NPC_CARTOGRAPHER", "1", "2", "3");
            Assert.Equal(new[] { "Cave\n100 Gold", RegionManager.GetInstance().GetRegionDataForType(EnvironmentType.Cave).mDescription }, Offer(game, 0).Take(2));
            Buy(game, 0);
            Assert.Equal(EnvironmentType.Cave, UI.mEnvironmentUIController.mCurrentEnvironment);
            Assert.Equal(-250f, MapX, 0);
            Assert.Equal(0, Hero.gold);
        }

        [Fact]
        public void MonkShufflesTheBoardOrRenewsIt()
        {
            using var game = Play(750);
            Town(game, "NPC_MONK");
            Assert.Equal(new[] { "Shuffle Board\n250 Gold", "Shuffles the blocks on the board.", "GridItem" }, Offer(game, 0));
            Assert.Equal(new[] { "New Board\n500 Gold", "New Board\n500 Gold" }, new[] { Offer(game, 1)[0], Offer(game, 2)[0] });
            string board = Commands.Board();
            // The tile objects are kept to show the shuffle rearranges the same tiles. The board
            // text changes but keeps the same characters, counting X as S.
            Tile[] tiles = Board.mTiles.Cast<Tile>().ToArray();
            Buy(game, 0);
            Assert.Equal(tiles, Board.mTiles.Cast<Tile>());
            Assert.NotEqual(board, Commands.Board());
            Assert.Equal(board.Replace('X', 'S').OrderBy(c => c), Commands.Board().Replace('X', 'S').OrderBy(c => c));
            Town(game, "NPC_MONK");
            Buy(game, 1);
            // New Board marks every old tile matched and fills the grid with new, non-null tiles.
            Assert.All(tiles, tile => Assert.True(tile.matched));
            Assert.DoesNotContain(Board.mTiles.Cast<Tile>(), tile => tile == null || tiles.Contains(tile));
            // 250 for the shuffle plus 500 for the new board use up all 750.
            Assert.Equal(0, Hero.gold);
        }

        [Fact]
        public void GamblerWinsOrLosesHalfAndShowsTheResult()
        {
            using var game = Play(0);
            // Each bet holds its text on a win and on a loss, the value it changes, and the
            // expected value after a win or a loss. From 10 starblocks, 150 gold and 40
            // experience, after the 100-gold fee: starblocks become 15 or 5, gold 50+75=125 or
            // 50-25=25, and experience 60 or 20.
            var bets = new (string win, string lose, Func<int> value, int won, int lost)[]
            {
                ("+5 Starblocks", "-5 Starblocks", () => Profile.starBlocks, 15, 5),
                ("+75 Gold", "-25 Gold", () => Hero.gold, 125, 25),
                ("+20 Experience", "-20 Experience", () => Hero.mExperience, 60, 20),
            };
            HashSet<string> results = new HashSet<string>();
            // Nine rounds, three of each bet. The values are reset before every round so the
            // expected numbers hold, and both outcomes must show up at least once.
            for (int round = 0; round < 9; round++)
            {
                var bet = bets[round % 3];
                Profile.starBlocks = 10;
                Hero.gold = 150;
                Hero.mExperience = 40;
                Town(game, "NPC_GAMBLER");
                Assert.Equal(new[] { "Bet Starblocks\n100 Gold", "Bet Gold\n100 Gold", "Bet Experience\n100 Gold" }[round % 3], Offer(game, round % 3)[0]);
                Buy(game, round % 3);
                bool won = game.Text("GambleResult") == "SUCCESS!";
                results.Add(game.Text("GambleResult"));
                Assert.Equal(won ? bet.win : bet.lose, game.Text("GambleText"));
                Assert.Equal(won ? bet.won : bet.lost, bet.value());
                Assert.False(Board.mbPaused);
            }
            Assert.Equal(new HashSet<string> { "SUCCESS!", "FAILURE..." }, results);
        }

        [Fact]
        public void TrainerSellsAStatBoostForItsTurns()
        {
            using var game = Play(150);
            // Vitality is read before buying, so the boost can be checked as exactly +2.
            int vitality = Hero.finalVitality;
            Town(game, "NPC_TRAINER", "VIT_2_3", "INT_1_1", "AGI_2_2");
            // The offer string VIT_2_3 appears as VIT +2 for 3 turns, with the shield icon.
            Assert.Equal(new[] { "VIT Training\n150 Gold", "VIT +2 for 3 turns.", "Block_Shield" }, Offer(game, 0));
            Buy(game, 0);
            Assert.Equal(vitality + 2, Hero.finalVitality);
            Assert.Equal(3, Hero.mStatusEffects.Single().mTurns);
            Assert.True(game.Active("StatusEffectGroup"));
            Assert.Equal(0, Hero.gold);
        }

        [Fact]
        public void OldManOnlyGivesAdvice()
        {
            using var game = Play(50);
            Town(game, "NPC_OLDMAN");
            // The advice costs nothing but cannot be chosen, and leaving changes neither gold,
            // item, equipment nor status effects.
            Assert.Equal(new[] { "Advice\n0 Gold", "So I guess I'm like, completely useless. Sorry brah!" }, Offer(game, 0).Take(2));
            Assert.False(Commands.Click("NPCOption0/NPCChoiceBG"));
            game.Click("LeaveTownButton");
            Assert.False(game.Active("NPCGroup"));
            Assert.Equal(50, Hero.gold);
            Assert.True(Hero.itemID == "" && Hero.equipmentID == "" && Hero.mStatusEffects.Count == 0);
        }

        // A strong hero (level 10, STR 99) wins each fight with one sword move.
        [Fact]
        public void DungeonGuideLeadsToFourEnemiesFoughtInTurnTheLastASubBossThenBackToTheMap()
        {
            using var game = Play(200);
            Profile.mQuests[0] = "QUEST_DUNGEON_3";
            Hero.mLevel = 10;
            Hero.mStrength = 99;
            // Set at -90 so the marker can be checked back at -90 once the dungeon ends.
            UI.CurrentPlayerPosition = -90f;
            Town(game, "NPC_GUIDE");
            // The second option, Tough Dungeon, costs 200 and gives difficulty 1.
            Assert.Equal(new[] { "Tough Dungeon\n200 Gold", "Stronger monsters for more experience.", "Dungeon" }, Offer(game, 1));
            Buy(game, 1);
            Assert.True(game.Active("DungeonGroup"));
            Assert.Equal(0, Hero.gold);
            DungeonController dungeon = UI.mDungeonGroup.GetComponent<DungeonController>();
            Assert.Equal(1, dungeon.mDungeonDifficulty);
            // Four enemies in the dungeon's order, each reached 110 units further along from -250,
            // and only the last is a sub-boss. Each fight is won by turning tiles (0,6) and (1,6)
            // into swords and tapping.
            for (int i = 0; i < 4; i++)
            {
                Until(() => Hero.inBattle);
                Assert.Equal(-250f + 110f * i, MapX, 1);
                Assert.Equal(dungeon.mEnemyUIDs[i], Enemy.GetInstance().mEnemyID);
                Assert.Equal(i == 3, Enemy.GetInstance().mbIsSubBoss);
                Assert.InRange(Enemy.GetInstance().mLevel, 2, 3);
                Board.mTiles[0, 6].SetTileType(TileType.Sword);
                Board.mTiles[1, 6].SetTileType(TileType.Sword);
                game.Tap(0, 6);
                Until(() => !Hero.inBattle);
            }
            Assert.False(game.Active("DungeonGroup"));
            Assert.Equal(-90f, MapX);
            Assert.Equal(1, Hero.mScore.dungeonsCleared);
            Assert.Contains("QUEST_DUNGEON_3", Profile.mBeatenQuests);
        }

        [Fact]
        public void KeysChangeNPCChooseBuyAndLeave()
        {
            using var game = Play(1000);
            Town(game, "NPC_ALCHEMIST", "ITEM_POTION", "ITEM_COINHAMMER", "ITEM_SAGETEA");
            // Right and left switch NPCs and come back to the alchemist.
            game.Press("RightArrow");
            Assert.NotEqual("Alchemist", game.Text("NPCName"));
            game.Press("LeftArrow");
            Assert.Equal("Alchemist", game.Text("NPCName"));
            // The up and down presses end on option 1, which is scaled to 1.1 after 0.3 seconds
            // while option 2 stays at 1.
            game.Press("DownArrow");
            game.Press("DownArrow");
            game.Press("DownArrow");
            game.Press("UpArrow");
            game.Wait(0.3f);
            Assert.Equal(1.1f, game.Find("NPCOption1/NPCChoiceBG").transform.localScale.x, 3);
            Assert.Equal(1f, game.Find("NPCOption2/NPCChoiceBG").transform.localScale.x, 3);
            // X buys the coin hammer for 100, leaving 900. In the next town, Z leaves without
            // buying and unpauses the board.
            game.Press("X");
            Assert.False(game.Active("NPCGroup"));
            Assert.Equal("ITEM_COINHAMMER", Hero.itemID);
            Assert.Equal(900, Hero.gold);
            Town(game, "NPC_ALCHEMIST", "ITEM_POTION", "ITEM_COINHAMMER", "ITEM_SAGETEA");
            game.Press("Z");
            Assert.False(game.Active("NPCGroup") || Board.mbPaused);
            Assert.Equal(900, Hero.gold);
        }
    }
}
