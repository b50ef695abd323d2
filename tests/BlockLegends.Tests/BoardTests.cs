/*
 * Gives tests a fresh MainGame run and sets every tile of the grid to a given layout, so that taps
 * hit known clusters. Board turns each row string into tile types and the special-sword flag. Each
 * '.' is filled with a type that matches none of its four neighbours, so that cell never forms a
 * cluster of its own. BoardTests then checks breaking, falling, the effect of each block type,
 * combos, special swords, rebuilding when no moves are left, the score and keyboard control.
 */
using System.Linq;
using BlockLegendsExample;
using UnityEngine;
using Xunit;

namespace BlockLegendsTests;

// A new run in MainGame (first help already seen), and boards set as a test needs them.
public static class BoardPlay
{
    public static Player Hero => Player.GetInstance();
    public static Tile[,] Tiles => Grid.GetInstance().mTiles;

    public static Game Start()
    {
        // Null scene argument with a 2-second setting; the returned Game must be disposed, which
        // each test does with using.
        return Game.NewRun(null, 2f);
    }

    // Rows as Commands.Board shows them (C coin, T chest, M magic, S sword, X special sword, H health, D shield);
    // '.' is a filler block that matches none of its neighbours.
    public static void Board(params string[] rows)
    {
        // Holds the letters decided so far, indexed [column, row]; '\0' marks a cell not yet
        // visited, which At reads from the raw rows instead.
        char[,] letters = new char[Grid.kNumCols, Grid.kNumRows];
        char At(int x, int y)
        {
            // Cells outside the grid give ' ', which matches no block type. Cells left or above
            // are already decided, while cells right or below still show their raw letter. The
            // rows must have at least kNumRows strings of kNumCols characters each, or the index
            // fails.
            char c = x < 0 || y < 0 || x >= Grid.kNumCols || y >= Grid.kNumRows ? ' ' : letters[x, y] != '\0' ? letters[x, y] : rows[y][x];
            // A special sword counts as a sword for matching, so fillers also avoid 'S' next to an
            // 'X'.
            return c == 'X' ? 'S' : c;
        }
        for (int y = 0; y < Grid.kNumRows; y++)
        {
            for (int x = 0; x < Grid.kNumCols; x++)
            {
                // A '.' takes the first of six types that differs from all four neighbours. At
                // most four types are excluded, so a type is always found. If the left is C and
                // the top is T, with '.' to the right and below, the filler becomes D.
                letters[x, y] = rows[y][x] != '.' ? rows[y][x] : "TDHMCS".First(t => t != At(x - 1, y) && t != At(x, y - 1) && t != At(x + 1, y) && t != At(x, y + 1));
                // The letter's position in "CTMSHD" is the TileType value: C is 0, T is 1, and so
                // on up to D at 5.
                Tiles[x, y].SetTileType((TileType)"CTMSHD".IndexOf(At(x, y)));
                // Tests the stored letter, not At, because At has already turned 'X' into 'S'.
                Tiles[x, y].mbSpecial = letters[x, y] == 'X';
            }
        }
    }

}

public class BoardTests
{
    static Player Hero => BoardPlay.Hero;

    [Fact]
    public void TapBreaksTheClusterAndColumnFallsButNotLoneBlocksOrWhileClearingOrPaused()
    {
        using var game = BoardPlay.Start();
        BoardPlay.Board("H......", "C......", "C......", "C......", ".......", ".......", ".....TT");
        Tile top = BoardPlay.Tiles[0, 0], broken = BoardPlay.Tiles[0, 2];
        // (3,3) is a lone filler, so tapping it breaks nothing.
        game.Tap(3, 3);
        game.Tap(0, 2);
        // The chest pair is tapped while the coins are still clearing, so it must be ignored; the
        // count stays 3.
        game.Tap(5, 6);
        game.Wait(1f);
        Assert.Equal(3, Hero.mScore.numTilesCleared);
        // The health block at the top falls three rows into the gap, and the Tile object is moved
        // rather than recreated.
        Assert.Same(top, BoardPlay.Tiles[0, 3]);
        Assert.Equal(3, top.col);
        // A broken tile is first reparented under DestroyPanel; later it is destroyed.
        Assert.Equal("DestroyPanel", broken.transform.parent.name);
        // The status screen pauses the board, so the chest tap below is ignored too.
        game.Click("StatusButton");
        game.Tap(5, 6);
        game.Wait(3f);
        Assert.Equal(3, Hero.mScore.numTilesCleared);
        // Uses == null because Unity's overloaded equality reports destroyed objects as null.
        Assert.True(broken == null);
        Assert.DoesNotContain('.', Commands.Board());
    }

    // Health and shield set below their maximum to show the healing and the cap.
    [Fact]
    public void EachBlockTypeHasItsEffectOutOfBattle()
    {
        using var game = BoardPlay.Start();
        // Each pair or run is separated by fillers, so every tap below breaks only its own
        // cluster.
        BoardPlay.Board("CCC.SS.", ".......", "MMMM...", ".......", "DDD.HH.", ".......", "TT...CC");
        Hero.health = 10;
        Hero.shield = 6;
        game.Tap(0, 0);
        // Three coins give 18 gold, shown at once as a floating damage text.
        Assert.Equal("+18", game.Text("DamageText(Clone)"));
        foreach (var (x, y) in new[] { (4, 0), (0, 2), (0, 4), (4, 4), (0, 6) })
        {
            game.Wait(1f);
            game.Tap(x, y);
        }
        game.Wait(1f);
        Assert.Equal("18", game.Text("GoldText"));
        // Two swords out of battle give 2 EXP.
        Assert.Equal(2, Hero.mExperience);
        // Two health blocks heal 10 to 14.
        Assert.Equal("14/38", game.Text("HealthText"));
        // Three shield blocks would give more than 8, so the shield is capped at 8.
        Assert.Equal("8/8", game.Text("ShieldText"));
        Assert.Equal("4/59", game.Text("ChestText"));
    }

    // The chest bar is set two blocks short of full.
    [Fact]
    public void FullChestGivesAnItemOrGoldWhenOneIsHeld()
    {
        using var game = BoardPlay.Start();
        BoardPlay.Board("TT.....", ".......", "TT.....", ".......", ".......", ".......", ".....CC");
        // Two chest blocks take the bar from 57 to a full 59.
        Hero.chest = 57;
        game.Tap(0, 0);
        game.Wait(1f);
        string item = Hero.itemID;
        Assert.NotEmpty(item);
        Assert.Equal(ItemManager.GetInstance().GetUseableItemForUID(item).mName, game.Text("ItemName"));
        Assert.Equal("0/59", game.Text("ChestText"));
        Hero.chest = 57;
        game.Tap(0, 2);
        game.Wait(1f);
        // The second full chest keeps the held item and pays 100 gold instead.
        Assert.Equal(item, Hero.itemID);
        Assert.Equal(100, Hero.gold);
    }

    [Fact]
    public void SameTypeAgainWithAsManyBlocksRaisesTheComboAndFewerEndIt()
    {
        using var game = BoardPlay.Start();
        BoardPlay.Board("CCC....", ".......", "CCC....", ".......", "CC.....", ".......", ".....TT");
        game.Tap(0, 0);
        game.Wait(1f);
        game.Tap(0, 2);
        // The second run of three coins matches the last type and size, so the combo becomes 2 and
        // the payout rises from 18 to 25.
        Assert.Equal("2", game.Text("ComboLabel(Clone)/ComboNumber"));
        Assert.Equal(18 + 25, Hero.gold);
        game.Wait(1f);
        game.Tap(0, 4);
        game.Wait(1f);
        // A smaller coin run ends the combo, returns it to 1 and pays 12.
        Assert.Equal(1, Hero.mCurrentCombo);
        Assert.Equal(18 + 25 + 12, Hero.gold);
        // Score is 80 plus 10 per gold plus 30 for each of the two combo steps; with 55 gold that
        // is 80 + 550 + 60 = 690.
        Assert.Equal(80 + 10 * Hero.gold + 2 * 30, Hero.mScore.score);
    }

    [Fact]
    public void SpecialSwordBreaksItsSquareOnlyInBattle()
    {
        using var game = BoardPlay.Start();
        BoardPlay.Board("XS.....", ".......", ".......", ".......", "...XS..", ".......", ".....TT");
        game.Tap(0, 0);
        game.Wait(1f);
        // Out of battle the special sword breaks only its pair: 2 tiles.
        Assert.Equal(2, Hero.mScore.numTilesCleared);
        game.Battle(0.5f);
        Tile corner = BoardPlay.Tiles[2, 3];
        game.Tap(3, 4);
        // In battle it clears its pair and the 3×3 square around it, 9 more tiles, so the corner
        // at (2,3) is marked.
        Assert.Equal(2 + 9, Hero.mScore.numTilesCleared);
        Assert.True(corner.matched);
    }

    // The check that follows every refill, run on a board left with no pair (a random refill cannot be made to leave none).
    [Fact]
    public void NoMovesLeftCostsFatigueAndRebuildsTheBoard()
    {
        using var game = BoardPlay.Start();
        // Every cell is a filler, so no two neighbours match.
        BoardPlay.Board(".......", ".......", ".......", ".......", ".......", ".......", ".......");
        Tile old = BoardPlay.Tiles[3, 3];
        Grid.GetInstance().FillTiles();
        game.Wait(0.5f);
        // Having no moves left costs 9 HP, from 38 to 29.
        Assert.Equal("29/38", game.Text("HealthText"));
        Assert.True(game.Active("NoMatchesText"));
        Assert.True(old.matched);
        Assert.NotSame(old, BoardPlay.Tiles[3, 3]);
        // The rebuilt board contains at least one pair again.
        Assert.True(Grid.GetInstance().CheckForASingleMatch());
    }

    [Fact]
    public void BlocksGoldAndTreasureAddToTheScoreThatTheLabelCountsUpTo()
    {
        using var game = BoardPlay.Start();
        BoardPlay.Board("CCC....", ".......", "TT.....", ".......", ".......", ".......", ".....MM");
        game.Tap(0, 0);
        int shown = int.Parse(game.Text("ScoreText"));
        // Right after the tap, the label is still counting toward the new total.
        Assert.InRange(shown, 1, 209);
        game.Wait(1f);
        // Three coins bring the score to 210.
        Assert.Equal("210", game.Text("ScoreText"));
        game.Tap(0, 2);
        game.Wait(1f);
        // Two chest blocks add 20, and the filled chest adds 100 more.
        Assert.Equal(210 + 20 + 100, Hero.mScore.score);
        Assert.Equal("330", game.Text("ScoreText"));
    }

    [Fact]
    public void KeysMoveTheBoxBreakUnderItOpenMenuAndStatusAndCancelClosesWhatRegistered()
    {
        using var game = BoardPlay.Start();
        BoardPlay.Board(".......", "..CC...", ".......", ".......", ".......", ".......", ".....TT");
        game.Press("RightArrow");
        game.Press("RightArrow");
        game.Press("DownArrow");
        // Two steps right and one down put the box over (2,1), the left half of the coin pair.
        Assert.Equal(new Vector3(-75f, 108f, -200f), game.Find("Player1Selector").transform.localPosition);
        game.Press("X");
        Assert.Equal(2, Hero.mScore.numTilesCleared);
        game.Wait(1f);
        // Return opens the options, A opens the status, and Z closes whichever screen is open.
        game.Press("Return");
        Assert.True(game.Active("OptionsGroup"));
        game.Press("Z");
        game.Wait(1f);
        Assert.False(game.Active("OptionsGroup"));
        game.Press("A");
        Assert.True(game.Active("StatusGroup"));
        game.Press("Z");
        game.Wait(1f);
        Assert.False(game.Active("StatusGroup"));
        game.Click("HelpButton");
        Assert.True(game.Active("HelpGroup"));
        game.Press("Z");
        game.Wait(1f);
        Assert.False(game.Active("HelpGroup"));
        // After every screen has closed, the board is no longer paused.
        Assert.False(Grid.GetInstance().mbPaused);
    }
}
