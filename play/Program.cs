// The start: does the Unity host's part. Builds the scenes, reads the player's commands, prints the screen.
using System;
using System.Globalization;
using UnityEngine;

// Registers the scene builders, queues the first scene (the first argument, else SplashImage) and
// runs one frame so it loads. Each input line then drives the engine until input ends or "quit" is
// typed, and quitting saves the preferences.
Scenes.Register();
UnityEngine.SceneManagement.SceneManager.LoadScene(args.Length > 0 ? args[0] : "SplashImage");
Engine.Step();
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (w.Length == 0)
        continue;
    try
    {
        switch (w[0])
        {
            // The time is rounded to whole 0.02 s frames: "wait 1" runs 50 frames, and "wait 0.01"
            // runs none.
            case "wait": Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
            case "click": Engine.Click(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture)); break;
            case "key": Engine.Key(Enum.Parse<KeyCode>(w[1], true)); break;
            case "press": Scenes.Press(w[1], w.Length > 2 ? int.Parse(w[2]) : null); break;
            case "show": Console.Write(Scenes.Show()); break;
            default: Console.WriteLine("commands: wait S | click X Y | key NAME | press METHOD [N] | show | quit"); break;
        }
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || (e is ArgumentException && w[0] == "key"))
    {
        // Only unreadable numbers, missing words or an unknown key name land here; any other
        // exception ends the program.
        Console.WriteLine("cannot read: " + line);
    }
}
Engine.Quit();
