/*
 * Checks the game's data loading against its text resources. One test checks that every
 * localization key the scripts or scene labels read exists in English and Japanese, that each
 * loaded text is filled in, and that each resource file has one line per loaded record. Another
 * checks that trailing blank lines and a comma decimal separator leave the loaded data unchanged.
 * A third checks that GetRandomExclusive keeps to its range and outside its band. The helpers read
 * the manager singletons that a Game sets up, so they must run while a Game is alive.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace BlockLegendsTests
{
    public class DataTests
    {
        /// <summary>
        /// Splitting on '\n' alone gives one element more than the number of newlines, so a file
        /// ending in a newline yields an empty last element, and that element is counted in the
        /// line-count check.
        /// </summary>
        static string[] Lines(string asset) => (Resources.Load(asset) as TextAsset).ToString().Split('\n');

        // The names, descriptions and quotes that the managers loaded, in their current language.
        static List<string> Texts()
        {
            // The English and Japanese lists are zipped pair by pair, so both calls must visit the
            // managers in the same order and add the same number of texts.
            List<string> texts = new List<string>();
            foreach (HeroData hero in HeroManager.GetInstance().mHeroData)
            {
                texts.AddRange(new[] { hero.mName, hero.mDescription, hero.mSkill.mName, hero.mSkill.mDescription });
            }
            ItemManager items = ItemManager.GetInstance();
            for (int i = 0; i < items.GetNumUseableItems(); i++)
            {
                texts.AddRange(new[] { items.GetUseableItemForIndex(i).mName, items.GetUseableItemForIndex(i).mDescription });
            }
            for (int i = 0; i < items.GetNumEquipmentItems(); i++)
            {
                texts.AddRange(new[] { items.GetEquipmentItemForIndex(i).mName, items.GetEquipmentItemForIndex(i).mDescription });
            }
            EnemyManager enemies = EnemyManager.GetInstance();
            // Regular enemies come first, then bosses, which keeps the order fixed between the two
            // languages.
            foreach (EnemyData enemy in enemies.mEnemyData.Concat(enemies.mBossData))
            {
                texts.AddRange(new[] { enemy.mName, enemy.mDescription, enemy.mQuote });
            }
            foreach (RegionData region in RegionManager.GetInstance().mRegionData)
            {
                // The Texts helper also fails the test if any region's environment has no enemies.
                Assert.NotEmpty(enemies.GetEnemiesForRegion(region.mEnvironmentType));
                texts.AddRange(new[] { region.mName, region.mDescription, enemies.GetBossDataForUID(region.mBossID).mName });
            }
            foreach (NPCData npc in NPCManager.GetInstance().mNPCData)
            {
                texts.AddRange(new[] { npc.mName, npc.mQuote, npc.mDescription });
            }
            // The text before the first '~' of each quest line is used as the quest's UID, and its
            // description comes from the quest manager in the language loaded now.
            texts.AddRange(Lines("BlockLegendQuests").Select(line => QuestManager.GetInstance().GetQuestForUID(line.Split('~')[0]).mDescription));
            texts.AddRange(RegionManager.GetInstance().mDeathlist);
            // A town's name key is its first field plus "_NAME", so the first line gives the first
            // field followed by "_NAME".
            texts.AddRange(Lines("BlockLegendTowns").Select(line => LocalizationManager.GetInstance().GetStringForKey(line.Split('~')[0] + "_NAME")));
            return texts;
        }

        // The keys the scripts read by name, the first of those they count up, and the scenes' localized labels (MainGameVS is MainGame's builder).
        static List<string> KeysRead(Game game)
        {
            // The search climbs from the test output directory to the first ancestor that holds
            // src/Grid.cs, and that directory's src folder is scanned.
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "src", "Grid.cs")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            // The pattern only catches calls with a literal key of word characters, such as
            // GetStringForKey("TITLE"). Keys built at run time are listed by hand, and Range(0, 5)
            // gives GAMEOVER_TEXT_0 to GAMEOVER_TEXT_4.
            List<string> keys = Directory.GetFiles(Path.Combine(dir, "src"), "*.cs")
                .SelectMany(file => Regex.Matches(File.ReadAllText(file), "GetStringForKey\\s*\\(\\s*\"(\\w+)\"\\s*\\)").Select(m => m.Groups[1].Value))
                .Concat(new[] { "TOWNTITLE_0", "TWITTERSCORE_0" }).Concat(Enumerable.Range(0, 5).Select(i => "GAMEOVER_TEXT_" + i)).ToList();
            foreach (string scene in Engine.SceneNames.Where(scene => scene != "MainGameVS"))
            {
                game.Load(scene);
                // Labels are read after each scene's first frame, so only objects that exist at
                // that point count.
                keys.AddRange(Engine.Objects.Select(go => go.GetComponent<BLLocalize>()).Where(label => label != null).Select(label => label.mKey));
            }
            return keys;
        }

        [Fact]
        public void ManagersLoadAllTheDataInEnglishAndJapaneseAndEveryKeyReadIsLocalized()
        {
            // A null scene loads nothing, because KeysRead loads every scene itself.
            using var game = new Game(null);
            List<string> keys = KeysRead(game);
            LocalizationManager localization = LocalizationManager.GetInstance();
            // The comparisons below read slots 0 and 1, so they rely on English and Japanese
            // casting to 0 and 1.
            List<string>[] texts = new List<string>[2];
            foreach (LocalizationRegion language in new[] { LocalizationRegion.English, LocalizationRegion.Japanese })
            {
                localization.LoadLocalization(language);
                Assert.All(keys, key => Assert.True(localization.HasKey(key), language + " lacks " + key));
                texts[(int)language] = Texts();
                // The NOTLOCALIZED marker is rejected just as null or empty text is.
                Assert.All(texts[(int)language], text => Assert.False(string.IsNullOrEmpty(text) || text == "NOTLOCALIZED"));
            }
            Assert.Equal(texts[0].Count, texts[1].Count);
            // A Japanese text may equal its English one only if every character is below 128. For
            // example, "HP" in both passes, but an identical text with an accented letter fails,
            // and the message shows the English text.
            Assert.All(texts[0].Zip(texts[1]), pair => Assert.True(pair.First != pair.Second || pair.Second.All(c => c < 128), pair.First));
            ItemManager items = ItemManager.GetInstance();
            // The eight assets and the eight counts are paired by position, so the two arrays must
            // stay in the same order.
            Assert.Equal(
                new[] { "Heroes", "Items", "Equips", "Monsters", "Bosses", "Regions", "NPCs", "Deaths" }.Select(name => Lines("BlockLegend" + name).Length),
                new[] { HeroManager.GetInstance().mHeroData.Count, items.GetNumUseableItems(), items.GetNumEquipmentItems(), EnemyManager.GetInstance().mEnemyData.Count,
                    EnemyManager.GetInstance().mBossData.Count, RegionManager.GetInstance().mRegionData.Count, NPCManager.GetInstance().mNPCData.Count, RegionManager.GetInstance().mDeathlist.Count });
        }

        // What the managers loaded: heroes, enemies with their modifiers, items, NPCs, regions, deaths, sounds.
        static string Loaded()
        {
            ItemManager items = ItemManager.GetInstance();
            // All the loaded data becomes one JSON string, so two loads compare as plain text, and
            // items are reduced to their UID followed by their name.
            return JsonConvert.SerializeObject(new object[] { HeroManager.GetInstance().mHeroData, EnemyManager.GetInstance().mEnemyData, EnemyManager.GetInstance().mBossData,
                Enumerable.Range(0, items.GetNumUseableItems()).Select(i => items.GetUseableItemForIndex(i).mUID + items.GetUseableItemForIndex(i).mName),
                Enumerable.Range(0, items.GetNumEquipmentItems()).Select(i => items.GetEquipmentItemForIndex(i).mUID + items.GetEquipmentItemForIndex(i).mName),
                NPCManager.GetInstance().mNPCData, RegionManager.GetInstance().mRegionData, RegionManager.GetInstance().mDeathlist,
                AudioManager.GetInstance().mBGMList, AudioManager.GetInstance().mSEList });
        }

        // The data as a text editor may save it (a newline at the end and a blank line; the sounds' file with CR LF), read on a
        // device whose culture writes 1,5: the same data loads.
        [Fact]
        public void DataEndingInBlankLinesLoadsTheSameWhereTheDecimalSeparatorIsAComma()
        {
            string loaded;
            using (var game = new Game())
            {
                // The data is captured inside the using block, before Dispose resets the engine.
                loaded = Loaded();
            }
            string resources = Engine.ResourcesPath;
            CultureInfo culture = CultureInfo.CurrentCulture;
            string copy = Path.Combine(Path.GetTempPath(), "BlockLegendsTests", "Resources");
            Directory.CreateDirectory(copy);
            foreach (string file in Directory.GetFiles(resources))
            {
                string text = File.ReadAllText(file);
                // Files that aren't .txt are copied unchanged. Audio.txt turns each LF into CR LF
                // and gains two more, so "A\nB" becomes "A\r\nB\r\n\r\n", and every other .txt
                // file gains "\n\n".
                File.WriteAllText(Path.Combine(copy, Path.GetFileName(file)), !file.EndsWith(".txt") ? text : file.EndsWith("Audio.txt") ? text.Replace("\n", "\r\n") + "\r\n\r\n" : text + "\n\n");
            }
            try
            {
                Engine.ResourcesPath = copy;
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                // The Game is built after the path and culture change, so its managers load from
                // the copy under de-DE. It is disposed at the end of the try block, before finally
                // restores them.
                using var game = new Game();
                Assert.Equal(loaded, Loaded());
            }
            finally
            {
                // The path and culture are restored even when the assertion fails, so later tests
                // load the real resources in the original culture.
                Engine.ResourcesPath = resources;
                CultureInfo.CurrentCulture = culture;
            }
        }

        // Both branches that push a value out of the band, with an asymmetric band, and with
        // a band wider than what is left of the range.
        [Fact]
        public void GetRandomExclusiveStaysInRangeAndOutsideTheExcludedBand()
        {
            using var game = new Game(null);
            for (int i = 0; i < 2000; i++)
            {
                // The values allowed are [-10, -3] and [5, 20], and the band's own ends pass
                // because the check is strict.
                float value = MathUtilities.GetRandomExclusive(-10f, 20f, -3f, 5f);
                Assert.InRange(value, -10f, 20f);
                Assert.False(value > -3f && value < 5f, value.ToString());
                // Each side left here is 2 wide, [-10, -8] and [8, 10], while the band itself is
                // 16 wide.
                value = MathUtilities.GetRandomExclusive(-10f, 10f, -8f, 8f);
                Assert.InRange(value, -10f, 10f);
                Assert.False(value > -8f && value < 8f, value.ToString());
            }
        }
    }
}
