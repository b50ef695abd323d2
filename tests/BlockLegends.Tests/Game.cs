using System;
using System.IO;
using BlockLegendsExample;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BlockLegendsTests
{
    /// <summary>
    /// One game, as the start runs it: a fresh engine and empty PlayerPrefs, Random seeded, the example's scenes;
    /// then clicks, taps, keys and waits as a player would. Disposing checks that no callback threw.
    /// </summary>
    public sealed class Game : IDisposable
    {
        /// <summary>
        /// With the default seed of 1, every test sees the same random draws. A null scene leaves
        /// the engine without any scene.
        /// </summary>
        public Game(string scene = "TitleScreen", int seed = 1)
        {
            Engine.Reset();
            // All tests share one PlayerPrefs file and empty it here, which is why the assembly
            // turns off test parallelization.
            Engine.PrefsPath = Path.Combine(Path.GetTempPath(), "BlockLegendsTests", "PlayerPrefs.json");
            PlayerPrefs.DeleteAll();
            UnityEngine.Random.seed = seed;
            Scenes.Register();
            if (scene != null)
            {
                Load(scene);
            }
        }

        /// <summary>A new run in MainGame for a player who has seen its first help; setup changes the profile before.</summary>
        public static Game NewRun(Action<Profile> setup = null, float wait = 1f)
        {
            Game game = new Game(null);
            // Set before MainGame loads, so its first help does not open.
            SerializeManager.GetInstance().profile.mbSeenInGameTutorial = true;
            if (setup != null)
            {
                setup(SerializeManager.GetInstance().profile);
            }
            // Setup runs before the load, so MainGame starts from the changed profile.
            game.Load("MainGame");
            game.Wait(wait);
            return game;
        }

        /// <summary>An enemy appears, as when the hero's steps run out.</summary>
        public Enemy Battle(float wait = 1f)
        {
            InGameUIController.GetInstance().ShowEnemy(false, false, string.Empty);
            Wait(wait);
            return Enemy.GetInstance();
        }

        /// <summary>Loads a scene as a scene change does, and runs its first frame.</summary>
        public void Load(string scene)
        {
            Engine.LoadScene(scene);
            // The step runs the scene's first frame, so its start-up code has run before any
            // assertion.
            Engine.Step();
        }

        public void Click(string name)
        {
            // Fails the test when no active object has that name, instead of clicking nothing.
            Assert.True(Commands.Click(name), "nothing to click: " + name);
            Engine.Step();
        }

        public void Tap(int x, int y)
        {
            Assert.True(Commands.Tap(x, y), "no block at " + x + "," + y);
            Engine.Step();
        }

        public void Press(string key)
        {
            Engine.PressKey(key);
            Engine.Step();
        }

        public void Wait(float seconds)
        {
            Engine.Wait(seconds);
        }

        public GameObject Find(string name)
        {
            return Commands.Find(name);
        }

        public string Text(string name)
        {
            GameObject go = Commands.Find(name);
            Assert.True(go != null, "no active object " + name);
            return go.GetComponent<UILabel>().text;
        }

        public bool Active(string name)
        {
            return Commands.Find(name) != null;
        }

        public string Scene
        {
            get { return Application.loadedLevelName; }
        }

        public void Dispose()
        {
            // Only the first recorded exception is shown. The next Game resets the engine again in
            // its constructor.
            Assert.True(Engine.ExceptionCount == 0, Engine.ExceptionCount == 0 ? "" : Engine.Exceptions[0].ToString());
            Engine.Reset();
        }
    }
}
