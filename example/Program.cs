// The start: loads the game's scene and plays it with commands typed one a line (see README.md).
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        // Sets Application.platform before Build, so scripts see it from their first Awake. NAME
        // must be a RuntimePlatform member, or Enum.Parse throws before the loop starts.
        if (args.Length == 2 && args[0] == "--platform") Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[1]);
        if (Environment.GetEnvironmentVariable("GAME_SERVER_ROOT") == null)
            Environment.SetEnvironmentVariable("GAME_SERVER_ROOT", "http://127.0.0.1:5080/customer");
        Scene.Build();
        // Build wakes the scripts, but Start runs only inside a frame, so one frame passes before
        // the first status is printed.
        Engine.Frame();
        Console.WriteLine(Scene.Status());
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "") continue;
            Console.WriteLine("> " + line);
            // Splits into at most four parts, a command and three arguments, with the last one
            // keeping its spaces. So "send Obj Method a b" passes "a b" as one argument.
            try { Run(line.Trim().Split(new[] { ' ' }, 4)); }
            catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException) { Console.WriteLine("? " + e.Message); }
            if (!Engine.QuitRequested) Console.WriteLine(Scene.Status());
        }
        return 0;
    }

    static void Run(string[] command)
    {
        string rest = string.Join(" ", command, 1, command.Length - 1);
        switch (command[0])
        {
            case "click": Scene.Click(rest); break;
            case "type": Scene.Find(command[1]).GetComponent<UnityEngine.UI.InputField>().text = command.Length > 2 ? string.Join(" ", command, 2, command.Length - 2) : ""; break;
            case "slide": Scene.Find(command[1]).GetComponent<UnityEngine.UI.Slider>().value = float.Parse(command[2], CultureInfo.InvariantCulture); break;
            case "wait": Engine.Run(float.Parse(command[1], CultureInfo.InvariantCulture)); return;
            case "gui": GUI.Press(rest); break;
            case "send": Scene.Send(command[1], command[2], command.Length > 3 ? command[3] : null); break;
            case "pause": Engine.SendToAll("OnApplicationPause", true); break;
            case "resume": Engine.SendToAll("OnApplicationPause", false); break;
            case "quit": Engine.SendToAll("OnApplicationQuit"); Engine.QuitRequested = true; return;
            default: throw new ArgumentException("commands: click, type, slide, wait, gui, send, pause, resume, quit");
        }
        // One frame after each command lets Start, Update, coroutines and finished requests react
        // before the status is read. wait and quit return before it.
        Engine.Frame();
    }
}
