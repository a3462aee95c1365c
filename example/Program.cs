/*
 * Main registers the two scene builders from Scenes, loads one, and calls Host.Frame once before
 * any input is read. It then splits each input line on spaces and passes the words to Run. Run
 * picks a command by its first word and sends key, mouse, touch or UI input to Host. Commands that
 * end in break get one more Host.Frame at the end of Run. Key, hold, wait, pause, screen and
 * unknown commands return without it.
 */
using System;
using UnityEngine;

/// <summary>
/// Does the engine's part: registers the two scenes, loads the one the argument names (0 if none),
/// runs the commands read from standard input, one a line, and quits at the end of input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Host.RegisterScene(0, Scenes.Game);
        Host.RegisterScene(1, Scenes.Editor);
        // int.Parse throws on an argument that is not a number; with no argument, scene 0 (the
        // game) loads.
        Host.LoadScene(args.Length > 0 ? int.Parse(args[0]) : 0);
        Host.Frame();

        string line;
        // Console.ReadLine gives null at the end of input, which ends the loop and leads to
        // Host.Quit.
        while ((line = Console.ReadLine()) != null)
            Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        Host.Quit();
    }

    /// <summary>
    /// Reads two words from index at onward as x and y; "click 100 200" gives (100, 200).
    /// </summary>
    static Vector2 Point(string[] words, int at)
    {
        return new Vector2(float.Parse(words[at]), float.Parse(words[at + 1]));
    }

    static void Run(string[] words)
    {
        // A blank line, or one with only spaces, splits to no words because of RemoveEmptyEntries.
        if (words.Length == 0)
            return;
        switch (words[0])
        {
            case "key":
            case "hold":
                // Enum.Parse throws on a name that is not a KeyCode member. The key is held for
                // the optional seconds word, or Time.Step, then released.
                KeyCode key = Enum.Parse<KeyCode>(words[1]);
                Host.Key(key, true);
                Host.Run(words.Length > 2 ? float.Parse(words[2]) : Time.Step);
                Host.Key(key, false);
                return;
            case "click":
                // The press and release share one point with one frame between them, and the break
                // adds a frame after the release.
                Host.Mouse(Point(words, 1), true);
                Host.Frame();
                Host.Mouse(Point(words, 1), false);
                break;
            case "drag":
                Vector2 from = Point(words, 1), to = Point(words, 3);
                for (int i = 0; i < 10; i++)
                {
                    // i / 9f runs from 0 to 1 over ten steps, so the first frame is at from and
                    // the tenth at to. From (0,0) to (90,0), that is x = 0, 10, …, 90.
                    Host.Mouse(from + (to - from) * (i / 9f), true);
                    Host.Frame();
                }
                Host.Mouse(to, false);
                break;
            case "swipe":
                Vector2 start = Point(words, 1), end = Point(words, 3);
                // The touch takes the given seconds from Began to Ended, or three frames.
                int moves = words.Length > 5 ? Math.Max(1, (int)Math.Round(float.Parse(words[5]) / Time.Step) - 1) : 1;
                // Moved positions sit at i/(moves+1), strictly between start and end. With moves =
                // 1 the only Moved is at the midpoint. Ended gets its frame from the break.
                Host.Touch(TouchPhase.Began, start);
                Host.Frame();
                for (int i = 1; i <= moves; i++)
                {
                    Host.Touch(TouchPhase.Moved, start + (end - start) * (i / (moves + 1f)));
                    Host.Frame();
                }
                Host.Touch(TouchPhase.Ended, end);
                break;
            case "tap":
                // Press and release come with no frame between them, so the frame after the break
                // sees both.
                Host.PressUI(words[1]);
                Host.ReleaseUI(words[1]);
                break;
            case "press":
                Host.PressUI(words[1]);
                break;
            case "release":
                Host.ReleaseUI(words[1]);
                break;
            case "wait":
                Host.Run(float.Parse(words[1]));
                return;
            case "pause":
                Host.Pause(true);
                return;
            case "resume":
                Host.Pause(false);
                break;
            case "screen":
                Console.WriteLine(Host.Screen());
                return;
            default:
                // Prints the words joined by single spaces, so repeated spaces in the input are
                // not kept.
                Console.WriteLine("[Example] unknown command: " + string.Join(" ", words));
                return;
        }
        Host.Frame();
    }
}
