/*
 * Drives the customization screens through clicks and key presses: hero choice, region choice,
 * loadout, confirmation and start. It checks the profile singleton, the visible labels and the
 * versus settings saved in PlayerPrefs. Customize edits the profile before the scene loads, so the
 * screen is built from that state. Returning marks the four tutorials as seen so no help dialog
 * covers the buttons. Count and Stars read the generated UI by name. The versus tests start from
 * the title or the versus screen and read the stored JSON back to see what was chosen.
 */
using System;
using BlockLegendsExample;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace BlockLegendsTests
{
    public class CustomizationTests
    {
        /// <summary>
        /// Always read fresh from SerializeManager, so each call sees the current profile
        /// singleton.
        /// </summary>
        static Profile Profile => SerializeManager.GetInstance().profile;

        /// <summary>
        /// The profile must be changed after the Game is created and before the scene loads. That
        /// way the scene reads the changed values when it is built.
        /// </summary>
        static Game Customize(Action<Profile> setup)
        {
            Game game = new Game(null);
            setup(Profile);
            game.Load("CustomizationScreen");
            return game;
        }

        /// <summary>
        /// With these four flags set, no tutorial help opens on any stage.
        /// </summary>
        static void Returning(Profile profile)
        {
            profile.mbSeenCharacterTutorial = profile.mbSeenRegionTutorial = profile.mbSeenShopTutorial = profile.mbSeenStarblockTutorial = true;
        }

        /// <summary>
        /// Z cancels the help dialog; the one-second wait lets its closing finish before the check.
        /// </summary>
        static void CloseHelp(Game game)
        {
            game.Press("Z");
            game.Wait(1f);
            Assert.False(game.Active("HelpGroup"));
        }

        /// <summary>
        /// Counts objects named name#0, name#1 and so on, and stops at the first missing index.
        /// With #0 to #9 present, it returns 10; a gap stops the count early.
        /// </summary>
        static int Count(string name)
        {
            int count = 0;
            while (Commands.Find(name + "#" + count) != null)
            {
                count++;
            }
            return count;
        }

        /// <summary>
        /// Only direct children are counted, and only those active and named "Star…", so hidden
        /// stars do not count.
        /// </summary>
        static int Stars(Game game, string group)
        {
            int stars = 0;
            foreach (Transform star in game.Find(group).transform)
            {
                stars += star.name.StartsWith("Star") && star.gameObject.activeSelf ? 1 : 0;
            }
            return stars;
        }

        /// <summary>
        /// Reads the versus settings the screen stored as JSON under "VSSettings".
        /// </summary>
        static VersusSettings SavedVersusSettings() => JsonConvert.DeserializeObject<VersusSettings>(PlayerPrefs.GetString("VSSettings"));

        [Fact]
        public void HeroesShowStatsOrLockAndCostAndAreChosenByArrowsAndPortraits()
        {
            using var game = new Game("CustomizationScreen");
            CloseHelp(game);
            // One portrait is made for each hero in the data.
            Assert.Equal(HeroManager.GetInstance().mHeroData.Count, Count("HeroSprite"));
            Assert.Equal("Hero", game.Text("PlayerNameLabel"));
            Assert.Contains("Double Slash", game.Text("PlayerDescription"));
            // The first hero shows 4 strength stars; Hera, one step down, shows 5 intelligence
            // stars.
            Assert.Equal(4, Stars(game, "STRGroup"));
            game.Click("DownButton");
            Assert.Equal("Hera", game.Text("PlayerNameLabel"));
            Assert.Equal(5, Stars(game, "INTGroup"));
            // Portrait #4 is locked in a new profile, so its name and description are hidden and
            // the unlock price is shown.
            game.Click("HeroSprite#4");
            Assert.Equal("?????", game.Text("PlayerNameLabel"));
            Assert.Equal("This is still locked.", game.Text("PlayerDescription"));
            Assert.Equal("Tap to unlock (9)", game.Text("UnlockText"));
            // The unlock text is gray and the unlock button cannot be clicked, because a new
            // profile has too few starblocks.
            Assert.Equal(Color.gray, game.Find("UnlockText").GetComponent<UILabel>().color);
            // A locked hero hides its stats and the Next button.
            Assert.False(game.Active("STRGroup") || game.Active("NextButton") || Commands.Click("UnlockButtonBG"));
            // Up from #4 moves to #3.
            game.Click("UpButton");
            Assert.Equal("Wannyan", game.Text("PlayerNameLabel"));
        }

        [Fact]
        public void UnlockingAHeroCostsFivePlusTwoPerExtraHeroAndNeedsTheStarblocks()
        {
            using var game = Customize(p => { Returning(p); p.starBlocks = 10; });
            game.Click("HeroSprite#4");
            // 10 starblocks pay the 9 price and leave 1.
            game.Click("UnlockButtonBG");
            Assert.Contains("CHAR_KNIGHT", Profile.mUnlockedCharacters);
            Assert.Equal(1, Profile.starBlocks);
            Assert.Equal("x 1", game.Text("StarBlockText"));
            Assert.Equal("Knight", game.Text("PlayerNameLabel"));
            Assert.True(game.Active("NextButton"));
            game.Click("DownButton");
            // With one more hero unlocked, the next hero costs 11, which 1 starblock cannot pay.
            Assert.Equal("Tap to unlock (11)", game.Text("UnlockText"));
            Assert.False(Commands.Click("UnlockButtonBG"));
            // The count is 5 after the purchase, so 4 heroes were unlocked before it.
            Assert.Equal(5, Profile.mUnlockedCharacters.Count);
        }

        [Fact]
        public void UnlockingARegionCostsFivePlusFourPerRegionBeyondTheFirst()
        {
            using var game = Customize(p => { Returning(p); p.starBlocks = 14; });
            game.Click("NextButton");
            game.Click("RegionPicture#1");
            // The first locked region costs 5; the next costs 9, that is 4 more.
            Assert.Equal("Tap to unlock (5)", game.Text("UnlockText"));
            game.Click("UnlockButtonBG");
            Assert.Contains("REGION_CAVE", Profile.mUnlockedRegions);
            // 14 − 5 = 9 left, exactly enough for the second region.
            Assert.Equal(9, Profile.starBlocks);
            Assert.Equal("Cave", game.Text("RegionSelectName"));
            Assert.True(game.Active("NextButton"));
            game.Click("RegionPicture#2");
            Assert.Equal("Tap to unlock (9)", game.Text("UnlockText"));
            game.Click("UnlockButtonBG");
            Assert.Equal(0, Profile.starBlocks);
            game.Click("RegionPicture#3");
            // With 0 left, the third locked region cannot be unlocked, so only the start region
            // and the two bought ones are unlocked.
            Assert.False(Commands.Click("UnlockButtonBG"));
            Assert.Equal(3, Profile.mUnlockedRegions.Count);
        }

        [Fact]
        public void NextShowsTheTenRegionsBackReturnsAndANewPlayersShopIsEmpty()
        {
            using var game = new Game("CustomizationScreen");
            // A new profile opens help on each stage the first time, so it is closed here and
            // again after Next.
            CloseHelp(game);
            game.Click("NextButton");
            CloseHelp(game);
            Assert.Equal("REGION", game.Text("StageTitle"));
            Assert.Equal(10, Count("RegionPicture"));
            Assert.Equal("Forest", game.Text("RegionSelectName"));
            game.Click("DownButton");
            Assert.Equal("?????", game.Text("RegionSelectName"));
            Assert.Equal("This is still locked.", game.Text("RegionSelectDescription"));
            Assert.Equal("Tap to unlock (5)", game.Text("UnlockText"));
            // A locked region hides Next, so the stage cannot go on from it.
            Assert.False(game.Active("NextButton"));
            game.Click("UpButton");
            // Going back up to the unlocked Forest first means Next works again after Back.
            game.Click("BackButton");
            Assert.Equal("CHARACTER", game.Text("StageTitle"));
            game.Click("NextButton");
            game.Click("NextButton");
            CloseHelp(game);
            Assert.Equal("LOADOUT", game.Text("StageTitle"));
            // A new profile has seen no items, so both lists show their empty messages.
            Assert.True(game.Active("NoItemsText") && game.Active("NoEquipmentText"));
        }

        [Fact]
        public void LoadoutListsSeenItemsWithCostsAndGreysWhatIsTooDear()
        {
            using var game = Customize(p =>
            {
                Returning(p);
                p.starBlocks = 5;
                // Two items and two pieces of equipment have been seen, with 5 starblocks to
                // spend.
                p.mSeenItems.AddRange(new string[] { "ITEM_POTION", "ITEM_DEATHSCROLL", "EQUIP_BRONZESWORD", "EQUIP_STEELSWORD" });
            });
            game.Click("NextButton");
            game.Click("NextButton");
            // Six icons: each list gets a "None" entry plus its two seen entries, item icons
            // first.
            Assert.Equal(6, Count("ItemIcon"));
            Assert.Equal("None", game.Find("ItemIcon#0").transform.parent.Find("StarCost").GetComponent<UILabel>().text);
            // Icon #2 costs 5, all the starblocks there are.
            Assert.Equal("5", game.Find("ItemIcon#2").transform.parent.Find("StarCost").GetComponent<UILabel>().text);
            game.Click("ItemIcon#2");
            Assert.Equal("-5", game.Text("StarBlockCostText"));
            // While the 5-starblock item is picked, the steel sword at #5 cannot be clicked.
            Assert.False(Commands.Click("ItemIcon#5"));
            game.Click("ItemIcon#1");
            Assert.Equal("Potion", game.Text("SelectedItemName"));
            Assert.Equal("Restores 30% of your max HP.", game.Text("SelectedItemDescription"));
            Assert.Equal("-1", game.Text("StarBlockCostText"));
            // Picking the 1-starblock potion instead enables icon #2 again.
            Assert.True(game.Find("ItemIcon#2").GetComponent<Collider>().enabled);
            game.Click("ItemIcon#5");
            Assert.Equal("Steel Sword", game.Text("SelectedEquipName"));
            Assert.Equal("-4", game.Text("StarBlockCostText"));
            // With the steel sword picked, the potion can no longer be clicked.
            Assert.False(Commands.Click("ItemIcon#1"));
            game.Click("ItemIcon#4");
            // Picking the bronze sword shows −2.
            Assert.Equal("-2", game.Text("StarBlockCostText"));
            // Seen items fill the lists, so the empty messages stay hidden.
            Assert.False(game.Active("NoItemsText") || game.Active("NoEquipmentText"));
        }

        [Fact]
        public void StartPaysStoresTheChoicesAndOpensTheGameWithThem()
        {
            using var game = Customize(p =>
            {
                Returning(p);
                p.starBlocks = 10;
                p.mUnlockedRegions.Add("REGION_CAVE");
                p.mSeenItems.AddRange(new string[] { "ITEM_POTION", "EQUIP_BRONZESWORD" });
            });
            // Portrait #1 is Hera, as the later CHAR_HERA check confirms.
            game.Click("HeroSprite#1");
            game.Click("NextButton");
            game.Click("RegionPicture#1");
            game.Click("NextButton");
            // The potion at #1 and the bronze sword at #3 are picked.
            game.Click("ItemIcon#1");
            game.Click("ItemIcon#3");
            game.Click("NextButton");
            Assert.Equal("READY?", game.Text("StageTitle"));
            // On the last stage, Next becomes START and shows the chosen hero, item and equipment.
            Assert.Equal("START", game.Text("NextButton/ButtonLabel"));
            Assert.Equal(HeroManager.GetInstance().mHeroData[1].mTextureName, game.Find("SelectedCharacterPicture").GetComponent<UISprite>().spriteName);
            Assert.True(game.Active("ConfirmationItemPicture") && game.Active("ConfirmationEquipPicture"));
            game.Click("NextButton");
            game.Wait(0.5f);
            Assert.Equal("MainGame", game.Scene);
            // Pressing START pays, leaving 8 of the 10 starblocks.
            Assert.Equal(8, Profile.starBlocks);
            Assert.Equal("REGION_CAVE", Profile.selectedRegionID);
            Assert.Equal("CHAR_HERA", Player.GetInstance().mHeroData.mUID);
            Assert.Equal("ITEM_POTION", Player.GetInstance().itemID);
            Assert.Equal("EQUIP_BRONZESWORD", Player.GetInstance().equipmentID);
            // MainGame is built with the Cave chosen on the region stage.
            Assert.Equal(EnvironmentType.Cave, UnityEngine.Object.FindObjectOfType<EnvironmentUIController>().mCurrentEnvironment);
        }

        [Fact]
        public void BackStepsBackAndLeavesToTheTitleKeepingTheHero()
        {
            using var game = Customize(Returning);
            // One step down makes Hera the chosen hero.
            game.Click("DownButton");
            game.Click("NextButton");
            game.Click("NextButton");
            game.Click("NextButton");
            game.Click("BackButton");
            Assert.Equal("LOADOUT", game.Text("StageTitle"));
            // Leaving the READY stage turns START back into NEXT and hides the confirmation.
            Assert.Equal("NEXT", game.Text("NextButton/ButtonLabel"));
            Assert.False(game.Active("ConfirmationGroup"));
            game.Click("BackButton");
            Assert.Equal("REGION", game.Text("StageTitle"));
            game.Click("BackButton");
            Assert.Equal("CHARACTER", game.Text("StageTitle"));
            game.Click("BackButton");
            game.Wait(0.5f);
            Assert.Equal("TitleScreen", game.Scene);
            // Backing out to the title still stores the hero picked on the first stage.
            Assert.Equal("CHAR_HERA", Profile.selectedCharacterID);
        }

        [Fact]
        public void BackFromALockedRegionShowsTheHerosPageWithoutItsUnlock()
        {
            using var game = Customize(Returning);
            game.Click("NextButton");
            game.Click("DownButton");
            Assert.True(game.Active("UnlockButton"));
            game.Click("BackButton");
            // Back returns to the hero stage and hides the locked region's unlock button.
            Assert.False(game.Active("UnlockButton"));
            Assert.True(game.Active("NextButton"));
        }

        [Fact]
        public void XOnALockedHeroOpensNoHelpAndTheRegionHelpWaitsForTheRegionPage()
        {
            // Only the hero tutorial is marked seen, so the region help is still pending.
            using var game = Customize(p => p.mbSeenCharacterTutorial = true);
            game.Click("HeroSprite#4");
            // X does not advance from a locked hero and opens no help.
            game.Press("X");
            Assert.Equal("CHARACTER", game.Text("StageTitle"));
            Assert.False(game.Active("HelpGroup"));
            game.Click("HeroSprite#0");
            game.Press("X");
            // Advancing from an unlocked hero opens the region tutorial, which has not been seen.
            Assert.Equal("Choosing a Region", game.Text("PageTitle"));
        }

        [Fact]
        public void HelpOpensOnceAStageAndItsButtonsPageAndClose()
        {
            using var game = new Game("CustomizationScreen");
            Assert.True(game.Active("HelpGroup"));
            Assert.Equal("Choosing a Hero", game.Text("PageTitle"));
            Assert.Equal("1/2", game.Text("PageLabel"));
            string first = game.Text("HelpText");
            // Back is hidden on the first page and Next on the last, so paging stops at both ends.
            Assert.False(game.Active("HelpBackButton"));
            game.Click("HelpNextButton");
            Assert.Equal("2/2", game.Text("PageLabel"));
            Assert.NotEqual(first, game.Text("HelpText"));
            Assert.False(game.Active("HelpNextButton"));
            game.Click("HelpBackButton");
            Assert.Equal(first, game.Text("HelpText"));
            game.Click("CloseHelpButton");
            game.Wait(1f);
            Assert.False(game.Active("HelpGroup"));
            game.Click("NextButton");
            Assert.Equal("Choosing a Region", game.Text("PageTitle"));
            game.Click("CloseHelpButton");
            game.Wait(1f);
            game.Click("BackButton");
            game.Click("NextButton");
            // A stage whose help was already shown does not open it again on re-entry.
            Assert.False(game.Active("HelpGroup"));
            game.Click("HelpButton");
            Assert.Equal("Choosing a Region", game.Text("PageTitle"));
            // The help button reopens the current stage's help from page 1.
            Assert.Equal("1/2", game.Text("PageLabel"));
        }

        [Fact]
        public void QuestsShowWithRewardsAndNoneForAnEmptySlot()
        {
            // An empty string is an empty quest slot.
            using var game = Customize(p => p.mQuests = new string[] { "QUEST_GOLD_1", "QUEST_KILLMONSTERS_2", string.Empty });
            Assert.Equal("Gather 100 gold.", game.Text("Quest0/QuestDescription"));
            Assert.Equal("1", game.Text("Quest0/QuestStarLabel"));
            Assert.Equal("Defeat 8 monsters in one journey.", game.Text("Quest1/QuestDescription"));
            Assert.Equal("2", game.Text("Quest1/QuestStarLabel"));
            Assert.Equal("None", game.Text("Quest2/QuestDescription"));
            // An empty slot shows "None" and "-" instead of a reward.
            Assert.Equal("-", game.Text("Quest2/QuestStarLabel"));
        }

        // Quest set directly: an UnlockCharacters quest of the data as the current quest.
        [Fact]
        public void UnlockQuestCompletesOnUnlockWithBannerAndNewLabels()
        {
            using var game = Customize(p => { Returning(p); p.starBlocks = 9; p.mQuests[0] = "QUEST_UNLOCK_3"; });
            game.Click("HeroSprite#4");
            // Unlocking the hero completes the unlock quest: the 9 starblocks go to the hero and
            // the 3-starblock reward leaves 3.
            game.Click("UnlockButtonBG");
            Assert.True(game.Active("QuestRewardGroup"));
            Assert.Equal("+3 Starblocks!", game.Text("VictoryEXP"));
            Assert.Equal(3, Profile.starBlocks);
            Assert.Contains("QUEST_UNLOCK_3", Profile.mBeatenQuests);
            // The beaten quest is recorded and a new quest takes slot 0; its label is updated at
            // once.
            Assert.NotEqual("QUEST_UNLOCK_3", Profile.mQuests[0]);
            Assert.Equal(Profile.GetQuestForIndex(0).mDescription, game.Text("Quest0/QuestDescription"));
            game.Wait(2f);
            // The reward banner is on screen at x 0 after two seconds and off at x 1200 after
            // four.
            Assert.Equal(0f, game.Find("QuestRewardGroup").transform.localPosition.x, 1);
            game.Wait(2f);
            Assert.Equal(1200f, game.Find("QuestRewardGroup").transform.localPosition.x, 1);
        }

        [Fact]
        public void KeysAcceptNextCancelBackArrowsMoveReturnHelp()
        {
            using var game = new Game("CustomizationScreen");
            // X while the help dialog is open does not advance the stage.
            game.Press("X");
            Assert.Equal("CHARACTER", game.Text("StageTitle"));
            CloseHelp(game);
            game.Press("DownArrow");
            Assert.Equal("Hera", game.Text("PlayerNameLabel"));
            game.Press("UpArrow");
            Assert.Equal("Hero", game.Text("PlayerNameLabel"));
            // Return opens this stage's help.
            game.Press("Return");
            Assert.Equal("Choosing a Hero", game.Text("PageTitle"));
            CloseHelp(game);
            game.Press("X");
            Assert.Equal("REGION", game.Text("StageTitle"));
            CloseHelp(game);
            game.Press("DownArrow");
            Assert.Equal("?????", game.Text("RegionSelectName"));
            game.Press("UpArrow");
            game.Press("Z");
            Assert.Equal("CHARACTER", game.Text("StageTitle"));
            // Z on the first stage leaves for the title screen.
            game.Press("Z");
            game.Wait(0.5f);
            Assert.Equal("TitleScreen", game.Scene);
        }

        [Fact]
        public void VersusOpensConfigurationAndTwoPlayersStoresHeroesAndLevels()
        {
            using var game = new Game("TitleScreen");
            game.Click("VSButtonBG");
            game.Wait(0.5f);
            Assert.Equal("CustomizationScreenVS", game.Scene);
            // The two-player button stores the settings and loads MainGameVS.
            game.Click("VSHumanButtonBG");
            game.Wait(0.5f);
            Assert.Equal("MainGameVS", game.Scene);
            VersusSettings settings = SavedVersusSettings();
            Assert.False(settings.mbVSCPU);
            // Two players get the first two heroes, Hero and Hera, both at level 5.
            Assert.Equal(new string[] { "CHAR_HERO", "CHAR_HERA" }, settings.mPlayerIDs);
            Assert.Equal(new int[] { 5, 5 }, settings.mPlayerLevels);
        }

        [Fact]
        public void KeysChooseTheComputerMatchBossMakesAStrongerComputerCancelGoesToTheTitle()
        {
            using var game = new Game("CustomizationScreenVS");
            // X before any arrow move leaves the scene unchanged, so no option is chosen yet.
            game.Press("X");
            Assert.Equal("CustomizationScreenVS", game.Scene);
            game.Press("DownArrow");
            game.Press("DownArrow");
            game.Press("DownArrow");
            game.Press("DownArrow");
            // Four steps down and one up land on the option that starts a match against the
            // computer.
            game.Press("UpArrow");
            game.Press("X");
            game.Wait(0.5f);
            Assert.Equal("MainGameVS", game.Scene);
            Assert.True(SavedVersusSettings().mbVSCPU);
            Assert.Equal(new int[] { 5, 5 }, SavedVersusSettings().mPlayerLevels);
            game.Load("CustomizationScreenVS");
            game.Click("VSBossButtonBG");
            game.Wait(0.5f);
            Assert.True(SavedVersusSettings().mbVSCPU);
            // The boss match raises the computer player's level from 5 to 10.
            Assert.Equal(new int[] { 5, 10 }, SavedVersusSettings().mPlayerLevels);
            game.Load("CustomizationScreenVS");
            // Z here goes back to the title.
            game.Press("Z");
            game.Wait(0.5f);
            Assert.Equal("TitleScreen", game.Scene);
        }
    }
}
