/*
 * Reads an optional "--seed n" argument pair, registers the scenes and loads the first one in the
 * build order. It steps once and prints the help. It then runs one command per line until a quit
 * is requested or input ends. Run splits each line into a verb and the rest, and also into
 * space-separated parts for the two-argument commands. Commands that act on the game are followed
 * by Engine.Step. Commands that only print, wait or quit return before it.
 */
using System;
using UnityEngine;

namespace BlockLegendsExample
{
    /// <summary>
    /// The start: does Unity's part. It builds the scenes in their build order, loads the first one, runs the frames and
    /// reads a player's commands from standard input. Logs, opened addresses and what a callback throws are printed.
    /// </summary>
    public static class Program
    {
        const string kHelp = "Commands: click <name|Parent/Child|name#n>, tap <x> <y>, key <name>, slider <name> <0..1>, button <label>, "
            + "type <text>, wait <seconds>, show, board, help, quit";

        public static int Main(string[] args)
        {
            // The bound i + 1 < args.Length keeps args[i + 1] in range, so a trailing "--seed"
            // with no value is ignored; if the pair is given twice, the later seed wins.
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--seed")
                {
                    UnityEngine.Random.seed = int.Parse(args[i + 1]);
                }
            }
            Engine.Output = Console.WriteLine;
            Scenes.Register();
            // Scenes.Register must run before this load; BuildOrder[0] is "PreTitle".
            Engine.LoadScene(Scenes.BuildOrder[0]);
            Engine.Step();
            Console.WriteLine(kHelp);
            string line;
            // ReadLine gives null at the end of input, which ends the loop as a quit request does.
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                Run(line.Trim());
            }
            // When input ran out without a quit command, Application.Quit is still called once
            // here.
            if (!Engine.QuitRequested)
            {
                Application.Quit();
            }
            return 0;
        }

        static void Run(string line)
        {
            // Blank lines and lines starting with # are skipped, so command scripts can hold
            // comments.
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return;
            }
            // With a count of 2, only the first space splits: "click Parent/Child" keeps the whole
            // name in rest, and "slider Volume 0.5" gives rest "Volume 0.5" and parts ["Volume",
            // "0.5"].
            string[] words = line.Split(new char[] { ' ' }, 2);
            string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
            string[] parts = rest.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // done stays true for key, button and type, which report no result.
            bool done = true;
            try
            {
                switch (words[0])
                {
                    case "click": done = Commands.Click(rest); break;
                    case "tap": done = Commands.Tap(int.Parse(parts[0]), int.Parse(parts[1])); break;
                    case "key": Engine.PressKey(rest); break;
                    case "slider": done = Commands.Slide(parts[0], Commands.Number(parts[1])); break;
                    case "button": Engine.PressButton(rest); break;
                    case "type": Engine.TypeText(rest); break;
                    // These cases return early and skip the Engine.Step at the end.
                    case "wait": Engine.Wait(Commands.Number(rest)); return;
                    case "show": Console.Write(Commands.Show()); return;
                    case "board": Console.Write(Commands.Board()); return;
                    case "quit": Application.Quit(); return;
                    case "help": Console.WriteLine(kHelp); return;
                    default: Console.WriteLine("Unknown command. " + kHelp); return;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is OverflowException)
            {
                // "tap 3" raises IndexOutOfRangeException on parts[1], "tap a b" raises
                // FormatException, and a number beyond int raises OverflowException; all three
                // print this and skip the step.
                Console.WriteLine("Bad arguments. " + kHelp);
                return;
            }
            if (!done)
            {
                // Reached when Click, Tap or Slide returned false; the step below still runs.
                Console.WriteLine("Nothing to " + words[0] + " there: " + rest);
            }
            Engine.Step();
        }
    }
}
