/*
 * Builds the level once, then reads standard input to its end and runs each line as one command. A
 * command can set input, run frames, switch or message an object by name, or print the status. A
 * line that cannot be run prints an error, and the loop carries on.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: builds the level, then reads one command a line from standard input and runs the
/// frames that it asks for.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Level.Build();

        string line;
        while ((line = Console.ReadLine()) != null)
            Run(line);
    }

    public static void Run(string pLine)
    {
        string[] words = pLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            // Blank lines and lines that start with # fall into the do-nothing case.
            switch (words.Length == 0 || words[0].StartsWith('#') ? "#" : words[0])
            {
                case "#":
                    break;
                case "axis":
                    Input.SetAxis(words[1], Number(words[2]));
                    break;
                case "mouse":
                    Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]));
                    break;
                case "press":
                case "release":
                    Input.SetMouseButton(int.Parse(words[1]), words[0] == "press");
                    break;
                case "click":
                    // The button is held for exactly one frame, so that frame also sees it as just
                    // pressed.
                    Input.SetMouseButton(int.Parse(words[1]), true);
                    EngineLoop.RunFrame();
                    Input.SetMouseButton(int.Parse(words[1]), false);
                    break;
                case "wait":
                    // Seconds are rounded to whole 0.02 s frames, so wait 1 runs 50 frames.
                    EngineLoop.Run(Number(words[1]));
                    break;
                case "active":
                    Find(words[1]).SetActive(words[2] == "on" ? true : words[2] == "off" ? false : throw new FormatException());
                    break;
                case "send":
                    Find(words[1]).SendMessage(words[2], words.ElementAtOrDefault(3));
                    break;
                case "status":
                    Console.WriteLine(Level.Status());
                    break;
                default:
                    throw new FormatException();
            }
        }
        catch (Exception)
        {
            // A missing word, a bad number, an unknown command or an unknown object name all end
            // up here.
            Console.WriteLine($"error: can't read '{pLine}'");
        }
    }

    /// <summary>
    /// Uses the invariant culture, so 0.5 parses the same under any locale.
    /// </summary>
    private static float Number(string pText) => float.Parse(pText, CultureInfo.InvariantCulture);

    private static GameObject Find(string pName) => EngineLoop.All().First(o => o.name == pName);
}
