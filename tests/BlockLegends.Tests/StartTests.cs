/*
 * Runs the example session from the README through Program.Main as console input and checks the
 * captured output: the title and main game were reached, a tapped board scored, no exception text
 * appeared, and quitting saved the run. ReadmePath finds the README by walking up from the test's
 * output directory. Console.In and Console.Out are swapped around the call and put back in a
 * finally, so later tests write to the real streams even if the run throws.
 */
using System;
using System.IO;
using System.Linq;
using BlockLegendsExample;
using UnityEngine;
using Xunit;

namespace BlockLegendsTests
{
    public class StartTests
    {
        // The README's session, typed into the start as a new player would: title after the splash, customization, a
        // game whose board takes a tap; nothing thrown, and the quit saves the run.
        [Fact]
        public void ReadmeSessionReachesATappedBoardAndSavesOnQuit()
        {
            string readme = File.ReadAllText(ReadmePath());
            // Everything before the "A short session" heading is dropped, so the heading has to be
            // present for Substring to get a valid start.
            string session = readme.Substring(readme.IndexOf("A short session"));
            // Keeps only the first run of indented lines after the heading, which is the example
            // block. Lines before it are skipped, the first unindented line ends it, and each line
            // is trimmed to one command.
            session = string.Join("\n", session.Split('\n').SkipWhile(l => !l.StartsWith("    ")).TakeWhile(l => l.StartsWith("    ")).Select(l => l.Trim()));
            using (new Game(null))
            {
                StringWriter output = new StringWriter();
                TextReader stdin = Console.In;
                TextWriter stdout = Console.Out;
                Console.SetIn(new StringReader(session));
                Console.SetOut(output);
                try
                {
                    Program.Main(new[] { "--seed", "1" });
                }
                finally
                {
                    Console.SetIn(stdin);
                    Console.SetOut(stdout);
                    Engine.Output = null;
                }
                string text = output.ToString();
                Assert.Contains("Scene: TitleScreen", text);
                Assert.Contains("Scene: MainGame", text);
                // A score of 20 is the evidence that a tap on the board cleared something.
                Assert.Contains("ScoreText: 20", text);
                Assert.DoesNotContain("Exception", text);
                Assert.DoesNotContain("Nothing to", text);
                Assert.True(Engine.QuitRequested && PlayerPrefs.HasKey("SaveGame"));
            }
        }

        static string ReadmePath()
        {
            string dir = AppContext.BaseDirectory;
            // Climbs one parent directory at a time until a directory holding README.md is
            // reached.
            while (!File.Exists(Path.Combine(dir, "README.md")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return Path.Combine(dir, "README.md");
        }
    }
}
