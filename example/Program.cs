// The host: plays Unity's part. It builds the scene, runs frames and passes on the taps and the
// button presses that it reads from standard input, one command a line, and prints the screen
// after each.
using System;
using System.Linq;
using UnityEngine;

GameProcess game = Scene.Build();
// One frame runs before the first print so that every script's Start has run.
Engine.Frame();
Console.WriteLine(Screenshot());
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // Only a one-word line can name a button. A longer line or an unknown word gives null and
    // falls through to the tap and wait forms.
    Action button = words.Length != 1 ? null : words[0] switch
    {
        "play" => game.StartNewGame,
        "next" => game.IncStep,
        "home" => game.GoHome,
        "rate" => game.Rate,
        "leaderboard" => game.Leaderboard,
        "sound" => game.ChangeSound,
        _ => null,
    };
    if (button != null)
    {
        // The press runs inside the frame, after physics and before Update, where Unity's UI would
        // handle a click.
        Engine.Frame(button);
    }
    else if (words.Length == 3 && words[0] == "tap" && float.TryParse(words[1], out float x) && float.TryParse(words[2], out float y))
    {
        Input.mousePosition = new Vector3(x, y, 0);
        Input.held = true;
        Engine.Frame();
        Input.held = false;
    }
    else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], out float seconds))
    {
        // Seconds become fixed frames: wait 1 gives 1 / 0.02 * 1 = 50 frames, and at timeScale 0.5
        // it gives 25.
        for (int i = (int)Math.Round(seconds / Time.fixedDeltaTime * Time.timeScale); i > 0; i--)
        {
            Engine.Frame();
        }
    }
    else
    {
        Console.WriteLine("usage: play | next | home | rate | leaderboard | sound | tap X Y (pixels of 800 x 600, origin bottom-left) | wait SECONDS");
        continue;
    }
    Console.WriteLine(Screenshot());
}

string Screenshot()
{
    // A panel is listed while it is active in the hierarchy and its alpha is above zero, so one
    // still fading in or out appears.
    GameObject[] panels = game.invismain.Concat(game.invislose).Concat(game.invisstart).Concat(game.learnsteps).Where(p => p.activeInHierarchy && p.GetComponent<CanvasGroup>().alpha > 0).ToArray();
    return "score " + game.scoretext.text + " | " + game.best.text
        + " | cube " + (game.player.activeSelf ? game.player.transform.position.ToString() : "hidden")
        + " | blocks " + GameObject.FindGameObjectsWithTag("Block").Length
        + " | panels " + string.Join(", ", panels.Select(p => p.name));
}
