/*
 * Checks interface pieces the scenes depend on: a sliced background's generated geometry, a HUD
 * bar's fill type, the title's viewport camera, music and effect choice at saved volumes, and the
 * in-game debug menu. Tests start from the title scene or from a run in the main game. They drive
 * it with clicks, key presses and simulated time, then read back scene objects and singletons.
 */
using System.Linq;
using BlockLegendsExample;
using UnityEngine;
using Xunit;

namespace BlockLegendsTests
{
    public class WidgetTests
    {
        static Game InGame()
        {
            return Game.NewRun(null, 0.5f);
        }

        /// <summary>
        /// Presses each labelled debug button in order, waiting 0.05 s after each so the menu
        /// reacts before the next press.
        /// </summary>
        static void PressDebugButtons(Game game, params string[] buttons)
        {
            foreach (string button in buttons)
            {
                Engine.PressButton(button);
                game.Wait(0.05f);
            }
        }

        /// <summary>
        /// This is the clip on the audio manager's source, which the tests treat as the current
        /// music.
        /// </summary>
        static string Clip => AudioManager.GetInstance().GetComponent<AudioSource>().clip.name;

        // The collection's dimmed background given a 52 px window sprite with 16 px borders; the scene's widget is 1280 x 720.
        [Fact]
        public void SlicedBackgroundTilesSidesAndCentreWithPartialLastTilesOrFillsPlainAndHudBarsAreFilled()
        {
            using var game = new Game();
            game.Click("CollectionButtonBG");
            UICustomSlicedSprite background = game.Find("CollectionBackground").GetComponent<UICustomSlicedSprite>();
            background.atlas = SceneKit.Atlas("WindowAtlas");
            background.atlas.spriteList.Add(new UIAtlas.Sprite { name = "Window", outer = new Rect(0f, 0f, 52f, 52f), inner = new Rect(16f, 16f, 20f, 20f) });
            background.atlas.spriteList.Add(new UIAtlas.Sprite { name = "Plain", outer = new Rect(0f, 0f, 52f, 52f), inner = new Rect(0f, 0f, 52f, 52f) });
            background.spriteName = "Window";
            background.tileSides = true;
            BetterList<Vector3> verts = new BetterList<Vector3>();
            BetterList<Vector2> uvs = new BetterList<Vector2>();
            background.OnFill(verts, uvs, new BetterList<Color32>());
            // The inner width of 1280 - 2 * 16 = 1248 over 20 px tiles is 62.4, rounded up to 63
            // with a partial last tile. The height of 688 over 20 is 34.4, giving 35. Four
            // corners, two sides of each count and the 63 x 35 centre add four vertices per quad.
            Assert.Equal(4 * (4 + 2 * 63 + 2 * 35 + 63 * 35), verts.size);
            Assert.All(verts.ToArray(), v => Assert.True(v.x >= 0f && v.x <= 1f && v.y >= -1f && v.y <= 0f));
            // Quad 99 assumes the order corner, 35 left tiles, corner, then the top row, which
            // makes it the 63rd top tile.
            int lastTopTile = 4 * (1 + 35 + 1 + 62);
            // That tile ends 16 px inside the right edge. Its u stops 0.4 of the way across the 20
            // px inner region, the fraction left over from 62.4, and is divided by 256.
            Assert.Equal(1f - 16f / 1280f, verts[lastTopTile].x, 4);
            Assert.Equal((16f + 0.4f * 20f) / 256f, uvs[lastTopTile].x, 4);
            // Without centre fill, only the 4 corners and 2 * 63 + 2 * 35 side quads remain.
            background.fillCenter = false;
            verts.Clear();
            background.OnFill(verts, uvs, new BetterList<Color32>());
            Assert.Equal(4 * (4 + 2 * 63 + 2 * 35), verts.size);
            // Plain's inner rect equals its outer rect, so there are no borders and the fill is
            // one quad.
            background.spriteName = "Plain";
            verts.Clear();
            background.OnFill(verts, uvs, new BetterList<Color32>());
            Assert.Equal(4, verts.size);
            game.Load("MainGame");
            UISprite bar = game.Find("Player1HUDGroup/HealthBar").GetComponent<UISprite>();
            // The health bar keeps Filled even after Simple is assigned.
            bar.type = UISprite.Type.Simple;
            Assert.Equal(UISprite.Type.Filled, bar.type);
        }

        // The title's viewport camera frames a 200 x 200 box around the walking hero.
        [Fact]
        public void ViewportCameraFollowsTheBoxBetweenItsAnchors()
        {
            using var game = new Game();
            Camera camera = game.Find("ViewportCamera").GetComponent<Camera>();
            game.Wait(3f);
            // The box is centred horizontally, (1280 - 200) / 2 = 540, with its bottom 110 px up,
            // and each value is divided by the screen size. An orthographic size of 100 is half
            // the 200 px height, so one world unit spans one pixel.
            Assert.Equal(540f / 1280f, camera.rect.x, 4);
            Assert.Equal(110f / 720f, camera.rect.y, 4);
            Assert.Equal(200f / 1280f, camera.rect.width, 4);
            Assert.Equal(200f / 720f, camera.rect.height, 4);
            Assert.Equal(100f, camera.orthographicSize, 3);
            game.Click("CreditsButton");
            game.Wait(1f);
            // After Credits the box sits 1200 px further left, off screen, while the size is
            // unchanged.
            Assert.Equal(-660f / 1280f, camera.rect.x, 4);
            Assert.Equal(100f, camera.orthographicSize, 3);
        }

        // Enemies are shown as an encounter shows them; the region is chosen in the profile as customization stores it.
        [Fact]
        public void EachScreenPlaysItsThemeActionsTheirEffectsAtTheSavedVolumes()
        {
            using var game = new Game(null);
            PlayerPrefs.SetFloat("MusicVolume", 0.4f);
            PlayerPrefs.SetFloat("SFXVolume", 0.5f);
            SerializeManager.GetInstance().profile.mbSeenInGameTutorial = true;
            game.Load("TitleScreen");
            game.Wait(1.5f);
            Assert.Equal("Title_Theme", Clip);
            Assert.Equal(0.4f, AudioManager.GetInstance().GetComponent<AudioSource>().volume);
            game.Click("StartButtonBG");
            game.Wait(0.5f);
            Assert.Equal("Customization", Clip);
            game.Load("MainGame");
            game.Wait(0.5f);
            Assert.Equal("WalkTheme", Clip);
            // Two adjacent shields let one tap break them and spawn a one-shot effect source,
            // which is found as the latest such object.
            Grid.GetInstance().mTiles[0, 0].SetTileType(TileType.Shield);
            Grid.GetInstance().mTiles[1, 0].SetTileType(TileType.Shield);
            game.Tap(0, 0);
            AudioSource effect = Engine.Objects.Last(go => go.name == "One shot audio").GetComponent<AudioSource>();
            Assert.Equal("Shield", effect.clip.name);
            Assert.Equal(0.5f, effect.volume);
            // A normal enemy brings the battle theme. After the cave region is selected, the
            // reloaded game plays a clip named after the region, and a boss brings the boss theme.
            InGameUIController.GetInstance().ShowEnemy(false, false, string.Empty);
            Assert.Equal("BattleTheme", Clip);
            SerializeManager.GetInstance().profile.selectedRegionID = "REGION_CAVE";
            game.Load("MainGame");
            game.Wait(0.5f);
            Assert.Equal("REGION_CAVE", Clip);
            InGameUIController.GetInstance().ShowEnemy(true, false, string.Empty);
            Assert.Equal("BossTheme", Clip);
        }

        [Fact]
        public void DebugMenuInTheGameHealsKillsShieldsAndGivesGoldThenCloses()
        {
            using var game = InGame();
            Player player = Player.GetInstance();
            game.Press("d");
            game.Wait(0.05f);
            // Outside a battle, the menu opened by D offers no Kill Enemy button.
            Assert.DoesNotContain("Button: Kill Enemy", Engine.GUIControls);
            PressDebugButtons(game, "Heal Shields", "Give Gold");
            Assert.Equal(player.maxShield + "/" + player.maxShield, game.Text("ShieldText"));
            Assert.Equal("1000", game.Text("GoldText"));
            // After Kill HP ends the game, Heal HP still restores full health, and close removes
            // every debug control.
            PressDebugButtons(game, "Kill HP");
            Assert.Equal(0, player.health);
            Assert.True(game.Active("GameOverGroup"));
            PressDebugButtons(game, "Heal HP");
            Assert.Equal(player.maxHealth, player.health);
            PressDebugButtons(game, "close");
            Assert.Empty(Engine.GUIControls);
        }

        [Fact]
        public void DebugMenuSpawnsTownEnemyAndBossClosingItselfAndKillsTheEnemy()
        {
            using var game = InGame();
            game.Press("d");
            PressDebugButtons(game, "Spawn Town");
            // Spawn Town closes the menu by itself, unlike the buttons above.
            Assert.Empty(Engine.GUIControls);
            Assert.True(game.Active("NPCGroup"));
            game.Click("LeaveTownButton");
            game.Wait(1f);
            game.Press("d");
            PressDebugButtons(game, "Spawn Enemy");
            game.Wait(1f);
            Assert.True(Player.GetInstance().inBattle && !Enemy.GetInstance().mbIsBoss);
            game.Press("d");
            PressDebugButtons(game, "Kill Enemy", "close");
            // Kill Enemy leaves the enemy at 0 HP, and within four seconds the battle is over.
            Assert.Equal("HP 0/", game.Text("EnemyHealth").Substring(0, 5));
            game.Wait(4f);
            Assert.False(Player.GetInstance().inBattle);
            game.Press("d");
            PressDebugButtons(game, "Spawn Boss");
            game.Wait(1f);
            Assert.True(Enemy.GetInstance().mbIsBoss);
            Assert.Equal(EnemyManager.GetInstance().GetBossDataForUID("BOSS_TREANT").mName, game.Text("EnemyName"));
        }

        // Player's EXP is set one short of a level and the board to swords (outside battle they give EXP).
        [Fact]
        public void DebugMenuActivatesADungeonAndAutoPlayPlaysOnThroughALevelUp()
        {
            using var game = InGame();
            game.Press("d");
            PressDebugButtons(game, "Activate Dungeon");
            Assert.True(InGameUIController.GetInstance().InDungeon());
            game.Load("MainGame");
            game.Wait(0.5f);
            Player.GetInstance().mExperience = 99;
            foreach (Tile tile in Grid.GetInstance().mTiles)
            {
                tile.SetTileType(TileType.Sword);
                tile.mbSpecial = false;
            }
            game.Press("d");
            // AutoPlay keeps breaking blocks after the menu closes, and reaching level 2 must not
            // leave the level-up dialogue open.
            PressDebugButtons(game, "AutoPlay", "close");
            game.Wait(3f);
            Assert.Equal(2, Player.GetInstance().mLevel);
            Assert.False(game.Active("LevelUpDialogueGroup"));
            Assert.NotEmpty(Player.GetInstance().mScore.brokenTiles);
        }
    }
}
