/*
 * Exercises versus mode through the scenes and singletons. Each test enters from the versus
 * customization screen, lays out the board's top-left corner by letter, then presses each player's
 * keys and checks HUD texts and per-player broken-block tallies. Player one uses the arrow keys
 * and X, and player two uses K and P.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace BlockLegendsTests
{
    public class VersusTests
    {
        /// <summary>
        /// Marks the in-game tutorial as seen, clicks the given mode button and lets half a second
        /// pass before the test drives the match.
        /// </summary>
        static Game Versus(string button)
        {
            Game game = new Game("CustomizationScreenVS");
            SerializeManager.GetInstance().profile.mbSeenInGameTutorial = true;
            game.Click(button);
            game.Wait(0.5f);
            return game;
        }

        // Sets blocks from the top-left corner, row by row (C coin, T chest, M magic, S sword, H health, D shield).
        static void Rows(params string[] rows)
        {
            // Rows may differ in length, and tiles beyond a short row or below the last row keep
            // their type, so only the named corner is fixed.
            for (int y = 0; y < rows.Length; y++)
            {
                for (int x = 0; x < rows[y].Length; x++)
                {
                    Tile tile = Grid.GetInstance().mTiles[x, y];
                    tile.SetTileType((TileType)"CTMSHD".IndexOf(rows[y][x]));
                    // The special flag is cleared so that breaks follow the letters alone.
                    tile.mbSpecial = false;
                }
            }
        }

        /// <summary>
        /// Assert.Equal compares dictionaries by content, so this requires exactly one block type
        /// with this count.
        /// </summary>
        static Dictionary<string, int> Broken(string type, int count) => new Dictionary<string, int> { { type, count } };

        // A battle-tiles quest counts each player's own blocks.
        [Fact]
        public void TwoPlayersAreSetUpFromTheSettingsAndBreakBlocksForThemselvesWithTheirOwnKeys()
        {
            using var game = Versus("VSHumanButtonBG");
            Player one = Player.GetInstance(), two = Player.GetInstance2();
            Assert.Equal("Hero", game.Text("Player1HUDGroup/NameText"));
            Assert.Equal("Hera", game.Text("Player2HUDGroup/NameText"));
            Assert.Equal("Lv 5", game.Text("Player2HUDGroup/LevelText"));
            Assert.True(two.mStrength + two.mVitality + two.mAgility + two.mMagic > 12);
            Assert.Equal(two.maxHealth + "/" + two.maxHealth, game.Text("Player2HUDGroup/HealthText"));
            SerializeManager.GetInstance().profile.mQuests[0] = "QUEST_MAGICBATTLE_2";
            // The top row holds two adjacent shields and the first column holds two swords under
            // the health block, which gives the tallies asserted below.
            Rows("HDDC", "SMC", "SC", "C");
            game.Press("RightArrow");
            game.Press("X");
            game.Wait(1f);
            game.Press("K");
            game.Press("P");
            game.Wait(1f);
            Assert.Equal(new Vector3(-150f, 183f, -200f), game.Find("Player1Selector").transform.localPosition);
            Assert.Equal(new Vector3(-225f, 108f, -200f), game.Find("Player2Selector").transform.localPosition);
            // Each tally holds only its own player's break, and player one's two shields also fill
            // their shield gauge.
            Assert.Equal(Broken("Shield", 2), one.mScore.brokenTiles);
            Assert.Equal(Broken("Sword", 2), two.mScore.brokenTiles);
            Assert.Equal("2/" + one.maxShield, game.Text("Player1HUDGroup/ShieldText"));
        }

        // Player 1's EXP, then health, are set directly (earning or losing them would take long).
        [Fact]
        public void SwordsAndMagicHurtTheOtherPlayerCoinsLevelUpAndZeroHealthEndsTheGame()
        {
            using var game = Versus("VSHumanButtonBG");
            Player one = Player.GetInstance(), two = Player.GetInstance2();
            // EXP 90 is set so that the coin pair broken next takes player one to Lv 6 and leaves
            // EXP at 0.
            one.mExperience = 90;
            Rows("MCH", "MCH", "HDD");
            // X breaks the two magic blocks in the first column, which must cost player two health
            // shown on their HUD.
            game.Press("X");
            game.Wait(1f);
            Assert.True(two.health < two.maxHealth);
            Assert.Equal(two.health + "/" + two.maxHealth, game.Text("Player2HUDGroup/HealthText"));
            game.Press("RightArrow");
            game.Press("X");
            game.Wait(1f);
            Assert.Equal("Lv 6", game.Text("Player1HUDGroup/LevelText"));
            Assert.Equal(0, one.mExperience);
            // With one health left, player two's P breaks the first column's sword pair, which
            // drops player one to zero, shows game over and pauses the grid.
            one.health = 1;
            Rows("SHC", "SHC", "DMM");
            game.Press("P");
            game.Wait(1f);
            Assert.Equal("0/" + one.maxHealth, game.Text("Player1HUDGroup/HealthText"));
            Assert.True(game.Active("GameOverGroup") && Grid.GetInstance().mbPaused);
        }

        [Fact]
        public void AKeyReachesTheOpenHelpOnce()
        {
            using var game = Versus("VSHumanButtonBG");
            // One RightArrow press must turn exactly one page.
            game.Click("HelpButton");
            Assert.Equal("1/3", game.Text("PageLabel"));
            game.Press("RightArrow");
            Assert.Equal("2/3", game.Text("PageLabel"));
        }

        [Fact]
        public void WithTheComputerSettingPlayerTwoPlaysByItselfWhileTheBoardIsNotPaused()
        {
            using var game = Versus("VSCPUButtonBG");
            Player one = Player.GetInstance(), two = Player.GetInstance2();
            // Return opens options, which pauses the board, so the computer breaks nothing for
            // three seconds. Once closed, it breaks blocks while the idle player one breaks none.
            game.Press("Return");
            game.Wait(3f);
            Assert.Empty(two.mScore.brokenTiles);
            game.Click("CloseOptionsButton");
            game.Wait(3f);
            Assert.NotEmpty(two.mScore.brokenTiles);
            Assert.Empty(one.mScore.brokenTiles);
        }
    }
}
