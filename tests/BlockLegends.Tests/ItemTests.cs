/*
 * Checks each item and piece of equipment in a live run: what the HUD and dialogues show, and what
 * using them does to health, blocks, stats and the enemy, with the sounds played. Play sets the
 * loadout before MainGame loads. Use puts an item straight into the hero's slot and uses it
 * through the buttons, and Turns spends turns with moves that deal no damage. Tests wait set times
 * for effects to finish, so they rely on the timings of the game's animations.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace BlockLegendsTests
{
    public class ItemTests
    {
        /// <summary>
        /// These properties read the singletons on every access, so they always point to the
        /// instances of the current Game rather than those of an earlier test.
        /// </summary>
        static Player Hero => Player.GetInstance();
        static Grid Board => Grid.GetInstance();
        static Profile Profile => SerializeManager.GetInstance().profile;

        // A new run with this loadout (the tutorial already seen).
        static Game Play(string item = "", string equip = "")
        {
            // The setup runs before MainGame loads, so the run starts holding this item and
            // equipment. An empty ID leaves the slot empty.
            return Game.NewRun(profile =>
            {
                profile.mSelectedItemID = item;
                profile.mSelectedEquipID = equip;
            });
        }

        // Holds the item (as a chest or a shop gives it), opens it and uses it.
        static void Use(Game game, string item, float wait)
        {
            Hero.itemID = item;
            // One frame runs after the slot is set, so the HUD catches up and the item button can
            // be found before it is clicked.
            Engine.Step();
            game.Click("ItemButton");
            game.Click("UseItemButton");
            game.Wait(wait);
        }

        /// <summary>
        /// This flattens the grid into a snapshot of the tile objects at this moment. Later checks
        /// can read the flags of tiles that have since been replaced, or re-read the property to
        /// see the refilled board.
        /// </summary>
        static List<Tile> Tiles => Board.mTiles.Cast<Tile>().ToList();

        /// <summary>
        /// The order is strength, vitality, agility, magic, which matches every expected array in
        /// these tests.
        /// </summary>
        static int[] Stats => new[] { Hero.finalStrength, Hero.finalVitality, Hero.finalAgility, Hero.finalMagic };

        // A move that deals no damage: a pair of shield blocks at the bottom left.
        static void Turns(Game game, int turns)
        {
            for (int i = 0; i < turns; i++)
            {
                // Both tiles are set again on each turn, because the previous tap broke them. The
                // 0.6 s wait lets the move resolve before the next one.
                Board.mTiles[0, 6].SetTileType(TileType.Shield);
                Board.mTiles[1, 6].SetTileType(TileType.Shield);
                game.Tap(0, 6);
                game.Wait(0.6f);
            }
        }

        [Fact]
        public void HeldItemShowsOnTheHudAndItsDialogueShowsItAndCancels()
        {
            using var game = Play("ITEM_POTION");
            Assert.Equal("Potion", game.Text("ItemName"));
            Assert.Equal("Potion", game.Find("ItemButton").GetComponent<UISprite>().spriteName);
            game.Click("ItemButton");
            Assert.Equal("Potion", game.Text("PlayerItemName"));
            Assert.Equal("Restores 30% of your max HP.", game.Text("PlayerItemDescription"));
            Assert.True(game.Active("UseItemButton"));
            game.Click("CancelItemButton");
            // Cancel closes the dialogue and leaves the item in the slot.
            Assert.False(game.Active("PlayerItemGroup") || Hero.mbUsingItem);
            Assert.Equal("ITEM_POTION", Hero.itemID);
        }

        [Fact]
        public void PotionHealsThirtyPercentOfMaxHealthAfterItsEffectAndIsUsedUp()
        {
            using var game = Play("ITEM_POTION");
            Hero.health = 10;
            game.Click("ItemButton");
            game.Click("UseItemButton");
            // The item leaves the HUD at once, but health is unchanged until the effect, which
            // pauses the board, has played.
            Assert.True(Board.mbPaused && game.Active("HealingEffectPrefab(Clone)"));
            Assert.Equal("None", game.Text("ItemName"));
            Assert.False(game.Active("ItemButton"));
            Assert.Equal(10, Hero.health);
            game.Wait(1.1f);
            // Health goes from 10 to 21 only after the 1.1 s wait, so the heal lands when the
            // effect ends.
            Assert.Equal(21, Hero.health);
            Assert.False(Board.mbPaused || game.Active("HealingEffectPrefab(Clone)"));
            Assert.Contains("HealingEffectSE", Engine.PlayedClips);
        }

        // No hero of the data has the ItemSave skill: the hero is given it.
        [Fact]
        public void UsingItemsCountsForQuestsAndTheItemSaveSkillSometimesKeepsIt()
        {
            using var game = Play();
            Profile.mQuests[0] = "QUEST_USEITEMS_2";
            // Changing the skill type on the hero's data turns ItemSave on for this run.
            Hero.mHeroData.mSkill.mSkillType = SkillType.ItemSave;
            int kept = 0;
            for (int i = 0; i < 8; i++)
            {
                // A kept item is used again, and an item used up is replaced with a new Sage Tea,
                // so every pass uses exactly one item.
                Use(game, Hero.itemID.Length > 0 ? Hero.itemID : "ITEM_SAGETEA", 1.1f);
                kept += Hero.itemID.Length > 0 ? 1 : 0;
            }
            // The range 1 to 7 means that, with the fixed seed, at least one of the eight uses
            // kept the item and at least one used it up.
            Assert.InRange(kept, 1, 7);
            Assert.Equal(8, Hero.mScore.itemsUsed);
            Assert.Contains("QUEST_USEITEMS_2", Profile.mBeatenQuests);
        }

        [Fact]
        public void BattleWandTurnsEveryShieldBlockIntoASwordBlock()
        {
            using var game = Play();
            // Setting one tile makes sure at least one shield block exists to convert.
            Board.mTiles[0, 0].SetTileType(TileType.Shield);
            int shields = Board.GetTilesForType(TileType.Shield).Count;
            int swords = Board.GetTilesForType(TileType.Sword).Count;
            Use(game, "ITEM_BATTLEWAND", 0.2f);
            // At 0.2 s the converted block is still fading. After 0.6 s in all, the fade component
            // is gone.
            Assert.NotNull(Board.mTiles[0, 0].GetComponent<TweenAlpha>());
            game.Wait(0.4f);
            Assert.Empty(Board.GetTilesForType(TileType.Shield));
            Assert.Equal(swords + shields, Board.GetTilesForType(TileType.Sword).Count);
            Assert.Null(Board.mTiles[0, 0].GetComponent<TweenAlpha>());
            Assert.Contains("BlockSwapperEffectSE", Engine.PlayedClips);
        }

        [Fact]
        public void CoinHammerBreaksEveryCoinBlockForGold()
        {
            using var game = Play();
            Board.mTiles[0, 0].SetTileType(TileType.Coin);
            List<Tile> tiles = Tiles;
            Use(game, "ITEM_COINHAMMER", 0.1f);
            // At 0.1 s exactly the coin blocks are marked matched, no more and no fewer.
            Assert.All(tiles, tile => Assert.Equal(tile.tileType == TileType.Coin, tile.matched));
            Assert.True(Hero.gold > 0);
            game.Wait(1f);
            // After a second every broken block has been replaced, so the grid holds no nulls.
            Assert.DoesNotContain(null, Tiles);
        }

        [Fact]
        public void LineBombsAskForABlockAndBreakItsRowColumnOrBoth()
        {
            using var game = Play();
            // A bomb needs a target, so the dialogue has no use button and the tap on the block at
            // (3, 2) fires it. The grid is cloned first because broken tiles are replaced in the
            // grid, while their matched flags stay readable on the old objects.
            HashSet<(int, int)> Bomb(string item)
            {
                Hero.itemID = item;
                Engine.Step();
                game.Click("ItemButton");
                Assert.False(game.Active("UseItemButton"));
                Tile[,] before = (Tile[,])Board.mTiles.Clone();
                game.Tap(3, 2);
                game.Wait(1.5f);
                HashSet<(int, int)> broken = new HashSet<(int, int)>();
                for (int x = 0; x < Grid.kNumCols; x++)
                    for (int y = 0; y < Grid.kNumRows; y++)
                        if (before[x, y].matched) broken.Add((x, y));
                return broken;
            }
            // The expected row is every column at y = 2, and the expected column is every row at x
            // = 3.
            var row = Enumerable.Range(0, Grid.kNumCols).Select(x => (x, 2)).ToHashSet();
            var column = Enumerable.Range(0, Grid.kNumRows).Select(y => (3, y)).ToHashSet();
            Assert.Equal(row, Bomb("ITEM_ROWBOMB"));
            Assert.Equal(column, Bomb("ITEM_COLUMNBOMB"));
            Assert.Equal(row.Union(column).ToHashSet(), Bomb("ITEM_CROSSBOMB"));
        }

        [Fact]
        public void ChainBombBreaksEveryClusterAndNothingElse()
        {
            using var game = Play();
            List<Tile> tiles = Tiles;
            // The clusters are taken before the bomb is used, so the later check compares against
            // the board as it was.
            List<Tile> clustered = Board.GetTilesWithMatches();
            Use(game, "ITEM_CHAINBOMB", 0.5f);
            // Nothing is marked matched yet at 0.5 s; at 1.1 s in all, exactly the clustered tiles
            // are.
            Assert.DoesNotContain(tiles, tile => tile.matched);
            game.Wait(0.6f);
            Assert.All(tiles, tile => Assert.Equal(clustered.Contains(tile), tile.matched));
        }

        [Fact]
        public void DrinksAddTheirBuffsToTheFinalStatsAndTheHud()
        {
            using var game = Play();
            int[] stats = Stats;
            Assert.False(game.Active("StatusEffectGroup"));
            foreach (string drink in new[] { "ITEM_SWIFTDRINK", "ITEM_POWERDRINK", "ITEM_IRONTONIC", "ITEM_SAGETEA" })
            {
                Use(game, drink, 1.1f);
            }
            // The four drinks together raise strength by 5, vitality by 3, agility by 2 and magic
            // by 3.
            Assert.Equal(new[] { stats[0] + 5, stats[1] + 3, stats[2] + 2, stats[3] + 3 }, Stats);
            Assert.Contains("BuffEffectSE", Engine.PlayedClips);
            HashSet<string> shown = new HashSet<string>();
            // The status label shows one effect at a time, so five samples 1.5 s apart are enough
            // to see all four labels.
            for (int i = 0; i < 5; i++)
            {
                game.Wait(1.5f);
                shown.Add(game.Text("StatusEffectGroup/StatusEffectLabel"));
            }
            Assert.Equal(new HashSet<string> { "STR+", "AGI+", "VIT+", "INT+" }, shown);
        }

        [Fact]
        public void BerserkBrewEndsInADebuffForThreeMoreTurnsInBattle()
        {
            using var game = Play("ITEM_BERSERKBREW");
            game.Battle();
            int[] stats = Stats;
            game.Click("ItemButton");
            game.Click("UseItemButton");
            game.Wait(1.1f);
            // Strength is up by 6 once the brew's effect has played.
            Assert.Equal(stats[0] + 6, Hero.finalStrength);
            Turns(game, 3);
            // After three turns, the stats other than strength drop to 1 and strength is back to
            // normal. After three more, everything returns to its value from before the brew.
            Assert.Equal(new[] { stats[0], 1, 1, 1 }, Stats);
            Assert.True(game.Active("StatusEffectGroup"));
            Turns(game, 3);
            Assert.Equal(stats, Stats);
            Assert.False(game.Active("StatusEffectGroup"));
        }

        [Fact]
        public void DeathScrollKillsAMonsterButABossResistsIt()
        {
            using var game = Play("ITEM_DEATHSCROLL");
            game.Battle();
            game.Click("ItemButton");
            game.Click("UseItemButton");
            game.Wait(0.6f);
            Assert.Equal(0, Enemy.GetInstance().health);
            Assert.Contains("InstantKillEffectSE", Engine.PlayedClips);
            game.Wait(3f);
            Assert.False(Hero.inBattle);
            // Passing true here brings on the boss this test's name refers to, and that enemy
            // keeps full health after the scroll.
            InGameUIController.GetInstance().ShowEnemy(true, false, string.Empty);
            game.Wait(1f);
            Use(game, "ITEM_DEATHSCROLL", 0.6f);
            Assert.Equal(Enemy.GetInstance().mMaxHealth, Enemy.GetInstance().health);
        }

        [Fact]
        public void EquipmentBonusesAddToTheFinalStatsAndItsIconShows()
        {
            using var game = Play("", "EQUIP_HEROBLADE");
            int s = Hero.mStrength, v = Hero.mVitality, a = Hero.mAgility, m = Hero.mMagic;
            Assert.True(game.Active("EquipmentIcon"));
            // The default hero's base stats are 4, 4, 3 and 2, as the status screen test shows,
            // and Hero's Blade adds 2 to strength and to vitality.
            Assert.Equal(new[] { s + 2, v + 2, a, m }, Stats);
            Assert.Equal(50, Hero.maxHealth);
            var expected = new Dictionary<string, int[]>
            {
                { "EQUIP_RUBYSTAFF", new[] { s, v, a, m + 3 } },
                { "EQUIP_FEATHERBOOTS", new[] { s, v, a + 2, m } },
                { "EQUIP_WINDRING", new[] { s, v, 1, m + a } },
                { "EQUIP_GUARDAMULET", new[] { s, 1, a, m + v } },
                { "EQUIP_BATTLETOME", new[] { 1, v, a, m + s } },
            };
            foreach (var equip in expected)
            {
                // Setting the ID directly recomputes the final stats. Some pieces move one stat
                // into magic and drop it to 1: with the Wind Ring, 4, 4, 3, 2 becomes 4, 4, 1, 5.
                Hero.equipmentID = equip.Key;
                Assert.Equal(equip.Value, Stats);
            }
        }

        [Fact]
        public void StatusScreenShowsTheHeroAndPausesTheBoardUntilClosed()
        {
            using var game = Play("ITEM_POTION", "EQUIP_HEROBLADE");
            Hero.gold = 120;
            game.Click("StatusButton");
            Assert.True(Board.mbPaused);
            Assert.Equal(new[] { "Hero", "Lv 1", "0/100", "120", "50/50" }, new[] { "StatusName", "StatusLevel", "StatusEXP", "StatusGold", "StatusHealth" }.Select(game.Text));
            // The labels read as base plus bonus, so Hero's Blade shows as 4+2 for strength and
            // for vitality.
            Assert.Equal(new[] { "4+2", "4+2", "3", "2" }, new[] { "STRStat", "VITStat", "AGIStat", "INTStat" }.Select(game.Text));
            Assert.Contains("Double Slash", game.Text("StatusSkill"));
            Assert.Equal("Potion", game.Text("StatusItemName"));
            Assert.Equal("Hero's Blade", game.Text("StatusEquipName"));
            Quest quest = Profile.GetQuestForIndex(0);
            Assert.Equal(quest.mDescription, game.Text("StatusQuest0/QuestDescription"));
            // Each quest's star label shows its reward parameter.
            Assert.Equal(quest.mRewardParameter, game.Text("StatusQuest0/QuestStarLabel"));
            game.Click("CloseStatusButton");
            Assert.False(Board.mbPaused);
            game.Wait(0.6f);
            Assert.False(game.Active("StatusGroup"));
        }
    }
}
