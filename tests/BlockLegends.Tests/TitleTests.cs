/*
 * Drives the title screen through the Game harness by clicking named objects, pressing keys and
 * letting time pass, then checks scenes, UI state, audio and stored preferences. Each test opens
 * its own Game in a using declaration, so it is disposed when the test ends. The helpers read the
 * current profile, fetch a sprite by object name, and build a saved run by entering MainGame,
 * saving, and returning to the title. Tests that change language, volume, profile or resolution
 * also check that the change is kept, either in PlayerPrefs or by reloading the scene.
 */
using BlockLegendsExample;
using UnityEngine;
using Xunit;

namespace BlockLegendsTests;

public class TitleTests
{
    /// <summary>
    /// Looked up on every read, so it returns whatever profile SerializeManager holds at that
    /// moment, including one replaced by a reset.
    /// </summary>
    static Profile Profile => SerializeManager.GetInstance().profile;

    static UISprite Sprite(Game game, string name) => game.Find(name).GetComponent<UISprite>();

    // A run saved as the game saves it when it quits (playing one that far would take long), then back on the title.
    static string SaveRun(Game game, int gold)
    {
        game.Load("MainGame");
        game.Wait(1f);
        // Gold is set once MainGame has run for a second, so the save records this exact amount
        // for a later continue to restore.
        Player.GetInstance().gold = gold;
        SerializeManager.GetInstance().SaveGame();
        // The board is captured right after saving, so the caller can compare it with the board
        // that a continued run restores.
        string board = Commands.Board();
        game.Load("TitleScreen");
        game.Wait(1f);
        return board;
    }

    [Fact]
    public void SplashEndsInTitleWithThemeAndSelectedHero()
    {
        // Starts on the splash scene. At 2.5 seconds it is still showing, and by 3.5 seconds it
        // has moved on to the title.
        using var game = new Game("PreTitle");
        game.Wait(2.5f);
        Assert.Equal("PreTitle", game.Scene);
        game.Wait(1f);
        Assert.Equal("TitleScreen", game.Scene);
        game.Wait(1f);
        Assert.Equal("Title_Theme", AudioManager.GetInstance().GetComponent<AudioSource>().clip.name);
        UISprite hero = Sprite(game, "HeroSprite");
        Assert.Equal("Heroa", hero.atlas.name);
        Assert.Equal("Herowalk", hero.GetComponent<UISpriteAnimation>().namePrefix);
    }

    [Fact]
    public void StartWithoutSavedRunOpensCustomization()
    {
        using var game = new Game();
        game.Click("StartButtonBG");
        Assert.Equal("CustomizationScreen", game.Scene);
        // A plain Start leaves the VS preference at 0.
        Assert.Equal(0, PlayerPrefs.GetInt("VS"));
    }

    [Fact]
    public void ContinueRestoresSavedRun()
    {
        using var game = new Game();
        // 1234 is just a distinctive amount, so a restored run can be told apart from a fresh one.
        string board = SaveRun(game, 1234);
        game.Click("StartButtonBG");
        Assert.True(game.Active("ContinueGroup"));
        game.Click("ContinueButtonBG");
        game.Wait(0.5f);
        Assert.Equal("MainGame", game.Scene);
        Assert.Equal(1234, Player.GetInstance().gold);
        // X and S are both mapped to S before comparing, so tiles that differ only between those
        // two characters count as equal after the restore.
        Assert.Equal(board.Replace('X', 'S'), Commands.Board().Replace('X', 'S'));
        // Continuing uses up the save: the key is gone once the run is back in MainGame.
        Assert.False(PlayerPrefs.HasKey("SaveGame"));
    }

    [Fact]
    public void ScoresListSavedHighScores()
    {
        using var game = new Game();
        // The scores are submitted lower first. The list must still put 900 on row 0, and the hero
        // column shows the hero's display name rather than its ID.
        SerializeManager.GetInstance().EvaluateHighScore(new Score { score = 500, name = "Ann", heroID = "CHAR_HERA" });
        SerializeManager.GetInstance().EvaluateHighScore(new Score { score = 900, name = "Bob", heroID = "CHAR_HERO" });
        game.Click("ScoreButtonBG");
        Assert.Equal("Bob", game.Text("ScoreRow0/Name"));
        Assert.Equal("Hero", game.Text("ScoreRow0/Hero"));
        Assert.Equal("900", game.Text("ScoreRow0/Score"));
        Assert.Equal("Hera", game.Text("ScoreRow1/Hero"));
        // Only two scores exist, so the third row stays hidden.
        Assert.False(game.Active("ScoreRow2"));
        game.Click("CloseScoreButton");
        Assert.False(game.Active("ScoreGroup"));
    }

    [Fact]
    public void CollectionSwitchesKindsStepsAndLocksUnseen()
    {
        using var game = new Game();
        game.Click("CollectionButtonBG");
        Assert.Equal("CHARACTER", game.Text("CollectionKind"));
        Assert.Equal("Hero", game.Text("CollectionName"));
        Assert.Equal("Hero", Sprite(game, "CollectionObject").spriteName);
        Assert.False(game.Active("LockedLabel"));
        // Back from the first of 8 characters wraps to the last one. In a fresh profile that entry
        // is unseen, so it shows ????? and the lock label. Next then wraps from 8/8 to 1/8.
        game.Click("CollectionBackButton");
        Assert.Equal("8/8", game.Text("CollectionCount"));
        Assert.Equal("?????", game.Text("CollectionName"));
        Assert.True(game.Active("LockedLabel"));
        game.Click("CollectionNextButton");
        Assert.Equal("1/8", game.Text("CollectionCount"));
        // Pairs of button-name prefix and the kind label that button should show, read two at a
        // time. In a fresh profile the first entry of each kind is unseen, and the pressed button
        // turns gray.
        string[] kinds = { "NPCs", "NPC", "Bosses", "BOSS", "Monsters", "MONSTER", "Equipment", "EQUIP", "Items", "ITEM" };
        for (int i = 0; i < kinds.Length; i += 2)
        {
            game.Click(kinds[i] + "Button");
            Assert.Equal(kinds[i + 1], game.Text("CollectionKind"));
            Assert.Equal("?????", game.Text("CollectionDescription"));
            Assert.Equal(Color.gray, Sprite(game, kinds[i] + "Button").color);
        }
        // The audio button swaps the normal group out for the audio group.
        game.Click("AudioButton");
        Assert.True(game.Active("AudioGroup"));
        Assert.False(game.Active("NormalGroup"));
        game.Click("CloseCollectionButton");
        // The close takes time, so the group is checked only after 0.6 seconds.
        game.Wait(0.6f);
        Assert.False(game.Active("CollectionGroup"));
    }

    // Also a label that holds its key as its text, with no key of its own, as a scene may have one.
    [Fact]
    public void OptionsLanguageRelabelsInItsFontAndIsKept()
    {
        using var game = new Game();
        // Made before the language change so the switch finds it. Its BLLocalize is given no key,
        // so the Japanese text can only come from the key it holds as text.
        UILabel keyAsText = new GameObject("KeyAsText").AddComponent<UILabel>();
        keyAsText.text = game.Find("StartLabel").GetComponent<BLLocalize>().mKey;
        keyAsText.gameObject.AddComponent<BLLocalize>();
        game.Click("OptionsButtonBG");
        game.Click("JapaneseButton");
        Assert.Equal("スタート", game.Text("StartLabel"));
        Assert.Equal("スタート", keyAsText.text);
        Assert.Equal("オプション", game.Text("OptionsTitle"));
        Assert.Equal("JapaneseFont", game.Find("StartLabel").GetComponent<UILabel>().font.name);
        // Japanese also shrinks the label to 0.95 scale, compared to three decimal places.
        Assert.Equal(0.95f, game.Find("StartLabel").transform.localScale.x, 3);
        Assert.Equal("Japanese", PlayerPrefs.GetString("CurrentLocalization"));
        // Reloading the title shows the chosen language survives a scene load, down to the
        // Japanese title sprite.
        game.Load("TitleScreen");
        Assert.Equal("スタート", game.Text("StartLabel"));
        Assert.Equal("TitleTopJapanese", Sprite(game, "TopTitle").spriteName);
        game.Click("OptionsButtonBG");
        // Switching back restores both the English text and the English font.
        game.Click("EnglishButton");
        Assert.Equal("Start", game.Text("StartLabel"));
        Assert.Equal("EnglishFont", game.Find("StartLabel").GetComponent<UILabel>().font.name);
    }

    [Fact]
    public void OptionsSlidersSetAndKeepVolumes()
    {
        using var game = new Game();
        game.Click("OptionsButtonBG");
        Assert.True(Commands.Slide("MusicSlider", 0.3f));
        Assert.True(Commands.Slide("SFXSlider", 0.6f));
        game.Wait(0.1f);
        // Music volume is read from the AudioSource itself, while the effects volume is read from
        // the manager. Both are also kept in PlayerPrefs under their own keys.
        Assert.Equal(0.3f, AudioManager.GetInstance().GetComponent<AudioSource>().volume);
        Assert.Equal(0.6f, AudioManager.GetInstance().mMasterSEVolume);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("MusicVolume"));
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("SFXVolume"));
    }

    [Fact]
    public void OptionsResetProfileForgetsProgressAndSavedRun()
    {
        using var game = new Game();
        // A saved run, 50 starblocks and an extra unlocked character are all saved first, so the
        // reset has something to clear in each.
        SaveRun(game, 10);
        Profile.starBlocks = 50;
        Profile.mUnlockedCharacters.Add("CHAR_KNIGHT");
        SerializeManager.GetInstance().SaveProfile();
        game.Click("OptionsButtonBG");
        game.Click("ResetProfileButton");
        Assert.Equal(0, Profile.starBlocks);
        Assert.DoesNotContain("CHAR_KNIGHT", Profile.mUnlockedCharacters);
        Assert.False(PlayerPrefs.HasKey("SaveGame"));
    }

    [Fact]
    public void OptionsResolutionListsDisplayModesAndApplies()
    {
        using var game = new Game();
        game.Click("OptionsButtonBG");
        game.Click("ChangeResolutionButton");
        UIPopupList list = game.Find("ResolutionList").GetComponent<UIPopupList>();
        // Four display modes in order, with 1280 x 720 selected at the start.
        Assert.Equal(new[] { "800 x 600", "1024 x 768", "1280 x 720", "1920 x 1080" }, list.items);
        Assert.Equal("1280 x 720", list.selection);
        // After clicking the list and the windowed checkbox, Apply must leave the screen at 1920 x
        // 1080 and not full screen.
        game.Click("ResolutionList");
        game.Click("WindowedCheckbox");
        game.Click("ApplyResolutionButton");
        Assert.Equal(1920, Screen.width);
        Assert.Equal(1080, Screen.height);
        Assert.False(Screen.fullScreen);
        game.Click("CloseResolutionButton");
        Assert.False(game.Active("ResolutionGroup"));
    }

    [Fact]
    public void CreditsSlideInAndOut()
    {
        using var game = new Game();
        // The title runs for a second before Credits is clicked.
        game.Wait(1f);
        game.Click("CreditsButton");
        game.Wait(0.8f);
        // 0.8 seconds covers each slide: the group rests at x 0 when shown and at -1200 when
        // hidden.
        Assert.Equal(0f, game.Find("CreditsGroup").transform.localPosition.x);
        game.Click("BackCreditsButton");
        game.Wait(0.8f);
        Assert.Equal(-1200f, game.Find("CreditsGroup").transform.localPosition.x);
    }

    [Fact]
    public void QuitAsksForConfirmation()
    {
        using var game = new Game();
        game.Click("QuitButton");
        Assert.True(game.Active("QuitConfirmationGroup"));
        game.Click("NoQuitButton");
        Assert.False(game.Active("QuitConfirmationGroup"));
    }

    [Fact]
    public void SocialButtonsOpenTheirPages()
    {
        using var game = new Game();
        game.Click("TwitterButton");
        game.Click("FacebookButton");
        // The two social buttons record their pages in the order they were clicked.
        Assert.Equal(new[] { "http://short.example/game-twitter", "http://short.example/game-fb" }, Engine.OpenedURLs);
    }

    [Fact]
    public void KeysHighlightTitleButtonsAcceptAndCancel()
    {
        using var game = new Game();
        // The arrow presses end with the score button selected. After 0.3 seconds it is scaled
        // above 1.05, while the VS button, which was passed over, is back at scale 1.
        game.Press("RightArrow");
        game.Press("RightArrow");
        game.Press("RightArrow");
        game.Press("LeftArrow");
        game.Press("RightArrow");
        game.Wait(0.3f);
        Assert.True(game.Find("ScoreButtonBG").transform.localScale.x > 1.05f);
        Assert.Equal(1f, game.Find("VSButtonBG").transform.localScale.x, 3);
        // X activates the highlighted button, and Z closes the group it opened.
        game.Press("X");
        Assert.True(game.Active("ScoreGroup"));
        game.Press("Z");
        Assert.False(game.Active("ScoreGroup"));
    }

    [Fact]
    public void KeysAnswerQuitPrompt()
    {
        using var game = new Game();
        // Return opens the quit prompt. Right then X answers no, and Z also closes the prompt.
        // Left then X confirms, and a quit is requested.
        game.Press("Return");
        Assert.True(game.Active("QuitConfirmationGroup"));
        game.Press("RightArrow");
        game.Press("X");
        Assert.False(game.Active("QuitConfirmationGroup"));
        game.Press("Return");
        game.Press("Z");
        Assert.False(game.Active("QuitConfirmationGroup"));
        game.Press("Return");
        game.Press("LeftArrow");
        game.Press("X");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void KeysCloseContinuePromptOrDeclineToNewGame()
    {
        using var game = new Game();
        SaveRun(game, 10);
        game.Click("StartButtonBG");
        // Z closes the continue prompt, which is given 0.6 seconds to go away.
        game.Press("Z");
        game.Wait(0.6f);
        Assert.False(game.Active("ContinueGroup"));
        game.Click("StartButtonBG");
        // Left then right ends on the choice that declines the saved run, so X starts a new game
        // in customization.
        game.Press("LeftArrow");
        game.Press("RightArrow");
        game.Press("X");
        Assert.Equal("CustomizationScreen", game.Scene);
    }

    [Fact]
    public void KeysChangeCollectionKindAndStep()
    {
        using var game = new Game();
        game.Click("CollectionButtonBG");
        // Down, down, up leaves the kind one step below characters, on NPCs. Left wraps from the
        // first of 12 NPC entries to 12/12, and two rights go on to 2/12.
        game.Press("DownArrow");
        game.Press("DownArrow");
        game.Press("UpArrow");
        Assert.Equal("NPC", game.Text("CollectionKind"));
        game.Press("LeftArrow");
        Assert.Equal("12/12", game.Text("CollectionCount"));
        game.Press("RightArrow");
        game.Press("RightArrow");
        Assert.Equal("2/12", game.Text("CollectionCount"));
    }

    [Fact]
    public void KeysWalkOptionsEditVolumeAndPressButtons()
    {
        using var game = new Game();
        game.Click("OptionsButtonBG");
        // Down then X starts editing the music volume. Two left presses bring it to 0.8, and X
        // ends the edit.
        game.Press("DownArrow");
        game.Press("X");
        game.Press("LeftArrow");
        game.Press("LeftArrow");
        game.Press("X");
        Assert.Equal(0.8f, AudioManager.GetInstance().mMasterBGMVolume, 3);
        // Two more downs and a right reach the resolution button. After that group is closed, two
        // lefts reach the Japanese button.
        game.Press("DownArrow");
        game.Press("DownArrow");
        game.Press("RightArrow");
        game.Press("X");
        Assert.True(game.Active("ResolutionGroup"));
        game.Click("CloseResolutionButton");
        game.Press("LeftArrow");
        game.Press("LeftArrow");
        game.Press("X");
        Assert.Equal(LocalizationRegion.Japanese, LocalizationManager.GetInstance().mCurrentLanguage);
        // Z closes options, which is given 0.6 seconds to finish.
        game.Press("Z");
        game.Wait(0.6f);
        Assert.False(game.Active("OptionsGroup"));
    }

    [Fact]
    public void ScrollingBackgroundScrollsAndWraps()
    {
        using var game = new Game();
        Renderer renderer = game.Find("ScrollingBackground").GetComponent<Renderer>();
        Vector2 start = renderer.materials[0].mainTextureOffset;
        game.Wait(1f);
        Vector2 offset = renderer.materials[0].mainTextureOffset;
        // Offsets are measured from the start: after 1 second x has moved by -0.3 and y by +0.6.
        Assert.Equal(-0.3f, offset.x - start.x, 3);
        Assert.Equal(0.6f, offset.y - start.y, 3);
        game.Wait(2.5f);
        // After 2.5 more seconds y is lower than at the one-second mark, so it has wrapped rather
        // than kept rising.
        Assert.True(renderer.materials[0].mainTextureOffset.y < offset.y);
        // With the renderer disabled, the offset stays where it was.
        renderer.enabled = false;
        offset = renderer.materials[0].mainTextureOffset;
        game.Wait(0.5f);
        Assert.Equal(offset, renderer.materials[0].mainTextureOffset);
    }

    [Fact]
    public void TapShowsEffectWhereItLandsForTwoSeconds()
    {
        using var game = new Game();
        // A touch at screen point (840, 460) must give an effect at (200, 100) in the tap root's
        // local space.
        Engine.Touch(new Vector2(840f, 460f));
        game.Wait(0.1f);
        Transform root = game.Find("TapEffectUIRoot").transform;
        // The newest effect is the root's last child.
        Transform tap = root.GetChild(root.childCount - 1);
        Assert.NotNull(tap.GetComponent<UISprite>());
        Assert.Equal(new Vector3(200f, 100f, 0f), tap.localPosition);
        game.Wait(2f);
        // After two seconds the effect is gone, leaving the root with one child.
        Assert.Equal(1, root.childCount);
    }

    [Fact]
    public void DebugMenuUnlocksEverythingOnTitle()
    {
        using var game = new Game();
        // d opens the debug GUI. Its controls are listed in Engine.GUIControls as "Kind: label"
        // strings.
        game.Press("d");
        game.Wait(0.05f);
        Assert.Contains("Button: Unlock All Characters", Engine.GUIControls);
        foreach (string label in new[] { "Unlock All Characters", "Unlock All Regions", "Unlock All Collection Data", "Unlock All Items", "Unlock All Equipment" })
        {
            Engine.PressButton(label);
            game.Wait(0.05f);
        }
        // Each unlocked or seen list must match the size of its data. Enemies and bosses share
        // mSeenEnemies, and usable items and equipment share mSeenItems.
        Assert.Equal(HeroManager.GetInstance().mHeroData.Count, Profile.mUnlockedCharacters.Count);
        Assert.Equal(RegionManager.GetInstance().mRegionData.Count, Profile.mUnlockedRegions.Count);
        Assert.Equal(EnemyManager.GetInstance().mEnemyData.Count + EnemyManager.GetInstance().mBossData.Count, Profile.mSeenEnemies.Count);
        Assert.Equal(NPCManager.GetInstance().mNPCData.Count, Profile.mSeenNPCs.Count);
        Assert.Equal(ItemManager.GetInstance().GetNumUseableItems() + ItemManager.GetInstance().GetNumEquipmentItems(), Profile.mSeenItems.Count);
        Engine.PressButton("close");
        game.Wait(0.05f);
        Assert.Empty(Engine.GUIControls);
        game.Click("CollectionButtonBG");
        game.Click("BossesButton");
        // The first boss's real name appears in the collection, so the unlock reached it.
        Assert.Equal(EnemyManager.GetInstance().mBossData[0].mName, game.Text("CollectionName"));
    }

    [Fact]
    public void DebugMenuAddsTypedStarsButNotText()
    {
        using var game = new Game();
        game.Press("d");
        game.Wait(0.05f);
        // Typing 7 adds 7 starblocks. Typing seven adds nothing, and the field shows 0 afterwards.
        Engine.TypeText("7");
        Engine.PressButton("Add Stars");
        game.Wait(0.05f);
        Assert.Equal(7, Profile.starBlocks);
        Engine.TypeText("seven");
        Engine.PressButton("Add Stars");
        game.Wait(0.05f);
        Assert.Equal(7, Profile.starBlocks);
        Assert.Contains("TextField: 0", Engine.GUIControls);
        // A second d closes the menu, leaving no controls.
        game.Press("d");
        game.Wait(0.05f);
        Assert.Empty(Engine.GUIControls);
    }
}
