/*
 * Main sets the save folder, starts the host and feeds each line from standard input to
 * Host.Execute until "quit" or end of input. Host.Start registers the menu scenes and one builder
 * per level, then loads "Boot". Execute turns a command into engine calls, and each touch message
 * or key press is followed by its own Engine.Step.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

// The console host: registers the scenes, loads the first one, and runs the frames as the typed
// commands ask (one a line on standard input). Optional argument: the save folder.
public static class Program
{
    public static void Main(string[] args)
    {
        // Without an argument, saves go to a "save" folder under the working directory.
        Application.persistentDataPath = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "save");
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                // Execute returns false only for "quit".
                if (!Host.Execute(line, Console.Out))
                {
                    return;
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                // A missing argument throws IndexOutOfRangeException on words[1], a bad number
                // throws FormatException, and an unknown key name throws ArgumentException. Each
                // is reported and reading continues; other exceptions end the program.
                Console.WriteLine("Bad command: " + line);
            }
        }
    }
}

// The engine's part for a player: scene loading, the frame loop, and touches, keys and GUI presses.
public static class Host
{
    public static void Start()
    {
        MenuScenes.Register();
        for (Level level = Level.Poland; level <= Level.Boss; level++)
        {
            // Each iteration copies the shared loop variable, so each lambda builds its own
            // chapter rather than the value the loop ended on.
            Level chapter = level;
            Engine.RegisterScene(ProgressManager.LevelScenePrefix + chapter, () => LevelScene.Build(chapter));
        }
        Engine.Load("Boot");
    }

    /// <summary>Runs one typed command; false on quit.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        // Empty entries are dropped, so repeated spaces are allowed and a blank line does nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        switch (words[0])
        {
            case "wait":
                // The invariant culture means seconds are written with a dot, as in "wait 0.5".
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "click":
                // A click is down then up, which takes two frames.
                Touch(words[1], output, "OnMouseDown", "OnMouseUp");
                break;
            case "press":
                Touch(words[1], output, "OnMouseDown");
                break;
            case "release":
                Touch(words[1], output, "OnMouseUp");
                break;
            case "drag":
                Drag(words[1], float.Parse(words[2], CultureInfo.InvariantCulture), output);
                break;
            case "key":
                // The key name is parsed ignoring case, and one frame runs after the press.
                Input.PressKey(Enum.Parse<KeyCode>(words[1], true));
                Engine.Step();
                break;
            case "show":
                foreach (GameObject go in Engine.ActiveObjects())
                {
                    SpriteText text = go.GetComponent<SpriteText>();
                    SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
                    // Prints an object's text, or else its sprite's name, or else only the
                    // object's name.
                    string shown = text != null ? text.Text : sprite != null && sprite.sprite != null ? sprite.sprite.name : null;
                    output.WriteLine(shown == null ? go.name : go.name + ": " + shown);
                }
                break;
            case "quit":
                return false;
            default:
                output.WriteLine("Unknown command: " + words[0]);
                break;
        }
        return true;
    }

    // Each touch message reaches the object in its own frame, as the engine delivers them.
    static void Touch(string name, TextWriter output, params string[] messages)
    {
        // When the object is missing, the frames still run, one per message.
        GameObject target = Find(name, output);
        foreach (string message in messages)
        {
            if (target)
            {
                target.SendMessage(message);
            }
            Engine.Step();
        }
    }

    // Down, ten frames of moving the touch by dx in all, then up.
    static void Drag(string name, float dx, TextWriter output)
    {
        GameObject target = Find(name, output);
        if (target == null)
        {
            return;
        }
        // The touch starts at the object's position. Example: dx = 2 moves it to +0.2, +0.4 and so
        // on up to +2.0, over twelve frames in all.
        Vector3 start = target.transform.position;
        Input.mousePosition = start;
        target.SendMessage("OnMouseDown");
        Engine.Step();
        for (int i = 1; i <= 10; i++)
        {
            Input.mousePosition = start + new Vector3(dx * i / 10, 0);
            target.SendMessage("OnMouseDrag");
            Engine.Step();
        }
        target.SendMessage("OnMouseUp");
        Engine.Step();
    }

    static GameObject Find(string name, TextWriter output)
    {
        GameObject found = Engine.Find(name);
        if (found == null)
        {
            output.WriteLine("No active object named " + name);
        }
        return found;
    }
}
