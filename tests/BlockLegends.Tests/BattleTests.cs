/*
 * Runs whole battle flows in a live MainGame run and checks the results through the hero
 * singleton, enemy singleton, UI labels and the playing music. These flows cover the walk into a
 * battle, turn counters and enemy attacks, damage to the enemy, victory, level-up, death, the boss
 * and a town stop. Each test starts its own run with BoardPlay.Start and disposes it at the end.
 * Long stretches of play are skipped by writing state directly: enemy health, the hero's HP,
 * shield or EXP, the turn counter, and the map position.
 */
using BlockLegendsExample;
using UnityEngine;
using Xunit;

namespace BlockLegendsTests;

public class BattleTests
{
    static Player Hero => BoardPlay.Hero;

    /// <summary>
    /// Reads the clip loaded on the AudioManager's AudioSource, so it shows which theme the game
    /// switched to last.
    /// </summary>
    static string Theme => AudioManager.GetInstance().GetComponent<AudioSource>().clip.name;

    // Brings the enemy down to 1 HP (many moves of play), so that the next sword finishes it.
    static void Weaken(Enemy enemy)
    {
        // Adds the difference to 1 rather than setting health directly, so the enemy's own health
        // path runs; for example, 30 HP gives AddHealth(-29).
        enemy.AddHealth(1 - enemy.health);
    }

    [Fact]
    public void HeroWalksUntilHisStepsRunOutAndAnEnemyOfTheRegionAppears()
    {
        using var game = BoardPlay.Start();
        Transform background = game.Find("CurrentBGPattern").transform, marker = game.Find("MapPlayerGroup").transform;
        float backgroundX = background.localPosition.x, markerX = marker.localPosition.x;
        game.Wait(1f);
        Assert.NotEqual(backgroundX, background.localPosition.x);
        // The marker moves (200 + 10 × agility) × 0.02 in one second, checked to one decimal
        // place; agility 5 gives 250 × 0.02 = 5 units.
        Assert.Equal(markerX + (200f + 10f * Hero.mAgility) * 0.02f, marker.localPosition.x, 1);
        // Waits at most 20 more seconds and stops as soon as the hero is in battle, so a slow
        // encounter fails the assertions below instead of hanging.
        for (int i = 0; i < 20 && !Hero.inBattle; i++)
        {
            game.Wait(1f);
        }
        Enemy enemy = Enemy.GetInstance();
        // The first region is the forest, so the enemy's data must be one of that region's
        // enemies.
        Assert.Contains(enemy.mEnemyData, EnemyManager.GetInstance().GetEnemiesForRegion(EnvironmentType.Forest));
        Assert.Equal(enemy.mEnemyData.mName, game.Text("EnemyName"));
        // The label only has to be contained in the first adjective entry, not equal to it.
        Assert.Contains(game.Text("EnemyAdjective"), enemy.mAdjectiveData[0]);
        Assert.Equal("Lv." + enemy.mLevel, game.Text("EnemyLevel"));
        Assert.Equal("HP " + enemy.mMaxHealth + "/" + enemy.mMaxHealth, game.Text("EnemyHealth"));
        Assert.Equal("ATK " + enemy.mAttack, game.Text("EnemyAttack"));
        // One turn counter is shown for each turn the enemy waits before it attacks.
        Assert.Equal(enemy.mMaxTurn, enemy.mTurnCounters.Count);
        Assert.Equal("BattleTheme", Theme);
        Assert.False(game.Active("MapGroup"));
    }

    // Before each attack the shield is set and the turn counter put one short of it.
    [Fact]
    public void EveryMovePassesATurnAndTheEnemyHitsShieldOrHealthWhenItRunsOut()
    {
        using var game = BoardPlay.Start();
        BoardPlay.Board("CC.....", ".......", "CC.....", ".......", "CC.....", ".......", ".....TT");
        Enemy enemy = game.Battle(0.5f);
        game.Tap(0, 0);
        game.Wait(1f);
        // Tapping one coin pair counts as one move, so the counter goes from 0 to 1.
        Assert.Equal(1, enemy.mCurrentTurn);
        Hero.shield = 6;
        // Putting the counter one short makes the very next move trigger the enemy's attack.
        enemy.mCurrentTurn = enemy.mMaxTurn - 1;
        game.Tap(0, 2);
        game.Wait(0.5f);
        Assert.Equal(enemy.mAttack + " dmg", game.Text("AttackDamage"));
        Assert.EndsWith(enemy.mEnemyData.mName + " attacks!", game.Text("AttackTitle"));
        game.Wait(1.5f);
        Assert.False(game.Active("AttackEffectGroup"));
        // After attacking, the counter starts again from 0.
        Assert.Equal(0, enemy.mCurrentTurn);
        // With 6 shield points the block takes the whole hit, so health stays at its full 38.
        Assert.Equal(38, Hero.health);
        Assert.InRange(enemy.mLastCalculatedDamage.mShieldsTaken, 1, enemy.mAttack);
        Assert.Equal(6 - enemy.mLastCalculatedDamage.mShieldsTaken, Hero.shield);
        Assert.Contains("Your shields blocked " + enemy.mAttack + " damage.", game.Text("DialogueText"));
        // With only 1 shield point left, that point absorbs 1 and the rest reaches health.
        Hero.shield = 1;
        enemy.mCurrentTurn = enemy.mMaxTurn - 1;
        game.Tap(0, 4);
        game.Wait(2f);
        // For an attack of 6, health drops from 38 to 33.
        Assert.Equal(38 - enemy.mAttack + 1, Hero.health);
    }

    [Fact]
    public void SwordsAndMagicDamageTheEnemyAndItsHealthLabelAndBarFollow()
    {
        using var game = BoardPlay.Start();
        BoardPlay.Board("SSS....", ".......", "MM.....", ".......", ".......", ".......", ".....TT");
        Enemy enemy = game.Battle(0.5f);
        int full = enemy.mMaxHealth;
        game.Tap(0, 0);
        // Three swords take 7 HP at once, before any wait, so damage is applied on the tap itself.
        Assert.Equal(full - 7, enemy.health);
        game.Wait(1f);
        game.Tap(0, 2);
        // Two magic blocks take 3 more.
        Assert.Equal(full - 7 - 3, enemy.health);
        game.Wait(1.5f);
        Assert.Equal("HP " + (full - 10) + "/" + full, game.Text("EnemyHealth"));
        // The bar is 153 units wide at full health and shrinks in proportion; with 50 max HP and
        // 40 left it is 153 × 40 / 50 = 122.4.
        Assert.Equal(153f * (full - 10) / full, game.Find("EnemyHealthBar").transform.localScale.x, 1);
    }

    // The kill comes 31 s into the battle: too late for the quest of a kill within 30 s.
    [Fact]
    public void DefeatedEnemyGivesEXPByLevelDifferenceAndTheWalkResumes()
    {
        using var game = BoardPlay.Start();
        BoardPlay.Board("SS.....", ".......", ".......", ".......", ".......", ".......", ".....TT");
        SerializeManager.GetInstance().profile.mQuests[0] = "QUEST_FASTKILL_2";
        Enemy enemy = game.Battle(31f);
        Weaken(enemy);
        // Level 1 gives 25 EXP and each level above adds 15, so a level-3 enemy gives 55.
        int exp = 25 + (enemy.mLevel - 1) * 15;
        game.Tap(0, 0);
        game.Wait(1.5f);
        Assert.Equal("+ " + exp + " EXP!", game.Text("VictoryBanner/VictoryEXP"));
        Assert.Equal(exp, Hero.mExperience);
        // Kill score is 50 per enemy level.
        Assert.Equal(enemy.mLevel * 50, Hero.mScore.killScore);
        Assert.Single(Hero.mScore.defeatedMonsters);
        Assert.DoesNotContain("QUEST_FASTKILL_2", SerializeManager.GetInstance().profile.mBeatenQuests);
        game.Wait(2f);
        // Two seconds after the victory banner, the enemy is gone and the walk theme plays again.
        Assert.False(game.Active("Enemy"));
        Assert.False(Hero.inBattle);
        Assert.Equal("WalkTheme", Theme);
        float marker = game.Find("MapPlayerGroup").transform.localPosition.x;
        game.Wait(0.5f);
        // The map marker moves again, so the walk really resumed.
        Assert.True(game.Find("MapPlayerGroup").transform.localPosition.x > marker);
    }

    // 98 EXP set, then two swords out of battle give the last two.
    [Fact]
    public void LevelUpRaisesTheChosenStatAndHealsButNotBeforeAChoice()
    {
        using var game = BoardPlay.Start();
        BoardPlay.Board("SS.....", ".......", ".......", ".......", ".......", ".......", ".....TT");
        // Two more points reach 100, which opens the level-up dialogue.
        Hero.mExperience = 98;
        Hero.health = 5;
        int vitality = Hero.mVitality;
        game.Tap(0, 0);
        game.Wait(1f);
        Assert.True(game.Active("LevelUpDialogueGroup"));
        // Commands.Click returns false while no stat option is chosen, so Apply cannot be pressed
        // yet.
        Assert.False(Commands.Click("ApplyLevelUpBG"));
        // The first option is the one the test expects to raise vitality.
        game.Click("LevelUpOption1/LevelUpBG");
        game.Click("ApplyLevelUpBG");
        game.Wait(1f);
        Assert.False(game.Active("LevelUpDialogueGroup"));
        Assert.Equal(vitality + 1, Hero.mVitality);
        // The new maximum is 44 instead of 38, and the hero is healed to full from 5 HP.
        Assert.Equal("44/44", game.Text("HealthText"));
        // Applying the choice unpauses the board again.
        Assert.False(Grid.GetInstance().mbPaused);
    }

    // The hero is left with 1 HP and the enemy's counter one short of its attack.
    [Fact]
    public void HeroAtZeroHealthDiesAndTheGameOverScreenOpens()
    {
        using var game = BoardPlay.Start();
        BoardPlay.Board("CC.....", ".......", ".......", ".......", ".......", ".......", ".....TT");
        Enemy enemy = game.Battle(0.5f);
        Hero.health = 1;
        // The next move brings the enemy's attack, and that attack brings the hero's health to
        // zero.
        enemy.mCurrentTurn = enemy.mMaxTurn - 1;
        game.Tap(0, 0);
        game.Wait(2f);
        Assert.True(Hero.IsDead());
        Assert.True(game.Active("GameOverGroup"));
    }

    // The hero is put at the end of the map, and the boss brought to 1 HP: playing there takes long.
    [Fact]
    public void BossAtTheEndOfTheMapGivesAStarblockAndTheHeroWalksIntoAnotherRegion()
    {
        using var game = BoardPlay.Start();
        BoardPlay.Board("SS.....", ".......", ".......", ".......", ".......", ".......", ".....TT");
        int starBlocks = SerializeManager.GetInstance().profile.starBlocks;
        // 239.9 is just short of the map's end, so half a second of walking reaches the boss.
        InGameUIController.GetInstance().CurrentPlayerPosition = 239.9f;
        game.Wait(0.5f);
        Enemy boss = Enemy.GetInstance();
        Assert.True(boss.mbIsBoss);
        // The forest boss is drawn from its own atlas.
        Assert.Equal("Treanta", game.Find("BossSprite").GetComponent<UISprite>().atlas.name);
        Assert.Equal("BossTheme", Theme);
        Weaken(boss);
        game.Tap(0, 0);
        game.Wait(0.5f);
        Assert.Equal(starBlocks + 1, SerializeManager.GetInstance().profile.starBlocks);
        Assert.True(game.Active("StarBlockGroup"));
        // Exactly one boss is recorded: the forest region's boss ID.
        Assert.Equal(new[] { RegionManager.GetInstance().GetRegionDataForType(EnvironmentType.Forest).mBossID }, Hero.mScore.defeatedBosses);
        game.Wait(3f);
        EnvironmentType region = InGameUIController.GetInstance().mEnvironmentUIController.mCurrentEnvironment;
        Assert.NotEqual(EnvironmentType.Forest, region);
        string name = EnvironmentUIController.GetEnvironmentNameForType(region);
        Assert.Equal(name, game.Find("MapBG").GetComponent<UISprite>().spriteName);
        Assert.Equal(name, game.Find("CurrentBGPattern").GetComponent<UISprite>().spriteName);
        // The marker starts again near the left end of the new region's map.
        Assert.InRange(game.Find("MapPlayerGroup").transform.localPosition.x, -250f, -240f);
        // The new region's own theme or the walk theme may play, so either one passes.
        Assert.Contains(Theme, new[] { RegionManager.GetInstance().GetRegionDataForType(region).mUID, "WalkTheme" });
        // The expected score is 20 for the sword pair, plus the kill score, plus 500 for the boss.
        Assert.Equal(20 + Hero.mScore.killScore + 500, Hero.mScore.score);
    }

    // The hero is put just before the first town point (half a minute of walking).
    [Fact]
    public void PassingATownPointOnTheMapOpensTheTown()
    {
        using var game = BoardPlay.Start();
        // Half a second of walking from −90.1 passes the first town point.
        InGameUIController.GetInstance().CurrentPlayerPosition = -90.1f;
        game.Wait(0.5f);
        Assert.True(game.Active("NPCGroup"));
        Assert.NotEmpty(game.Text("TownName"));
        // The town pauses the board while it is open.
        Assert.True(Grid.GetInstance().mbPaused);
    }
}
