// The start: plays Unity's part for the game's scripts. It builds the scene, runs its frames, turns
// typed lines into the player's actions and prints the active screen after each.
using System;
using UnityEngine;

class Program
{
    const string Usage = "commands: play | runs N | wait S | type mobile|otp TEXT | tap BUTTON | rotate";

    static void Main()
    {
        // The default is the local address on port 8080, which is also the game server's default
        // port.
        GameScene scene = GameScene.Build(Environment.GetEnvironmentVariable("GAME_HOST") ?? "http://127.0.0.1:8080/");
        scene.Frames(5);
        scene.Print();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A line splits into at most three parts, so the last keeps its spaces: type otp 12 34
            // sets the field to 12 34. An empty line gives an empty first word and the usage text.
            string[] words = line.Trim().Split(' ', 3);
            int frames = 5;
            try
            {
                switch (words[0])
                {
                    case "play":
                        Modules.statusGame = StatusGame.play;
                        break;
                    case "runs":
                        scene.Runs(int.Parse(words[1]));
                        break;
                    case "wait":
                        // A game second is thirty frames at time scale 1, so wait 2.5 runs 75
                        // frames.
                        frames = (int)(float.Parse(words[1]) * 30);
                        break;
                    case "type":
                        scene.fields[words[1]].text = words.Length > 2 ? words[2] : string.Empty;
                        break;
                    case "tap":
                        scene.Tap(words[1]);
                        break;
                    case "rotate":
                        Screen.orientation = Screen.orientation == ScreenOrientation.Portrait ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
                        break;
                    default:
                        Console.WriteLine(Usage);
                        continue;
                }
            }
            catch (Exception)
            {
                Console.WriteLine(Usage);
                // A missing word, a bad number or an unknown field name lands here; like an
                // unknown command, it skips the frames and the print.
                continue;
            }
            scene.Frames(frames);
            scene.Print();
        }
        PlayerLoop.Quit();
    }
}
