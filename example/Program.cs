using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host example: loads the first scene (Splash, or the one named on the command line), runs the
/// frames and takes the player's commands, one a line, from standard input.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "Splash";
        if (args.Length > 1)
        {
            Scenes.ExampleClip = LoadClip(args[1]);
        }
        Scenes.Register();
        Host.Load(scene);
        string line;
        while (!Host.Quitted && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0)
            {
                Console.WriteLine("> " + line.Trim());
                Console.WriteLine(Run(line));
            }
        }
        if (Host.Quitted)
        {
            Console.WriteLine("The game quit.");
        }
        return 0;
    }

    /// <summary>
    /// One command: wait SECONDS, click NAME, key NAME, down NAME, up NAME, slide NAME VALUE,
    /// toggle NAME on|off, show. Returns what it did.
    /// </summary>
    public static string Run(string line)
    {
        string[] words = line.Trim().Split(' ');
        string verb = words[0].ToLowerInvariant();
        string rest = string.Join(" ", words.Skip(1));
        string last = words.Length > 2 ? words[words.Length - 1] : string.Empty;
        string name = words.Length > 2 ? string.Join(" ", words.Skip(1).Take(words.Length - 2)) : rest;
        float number;
        switch (verb)
        {
            case "wait":
                Host.Wait(float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 1f);
                return "waited until " + Time.time.ToString("F2", CultureInfo.InvariantCulture) + " s";
            case "click":
                return Host.Click(rest) ? "clicked " + rest : "no button " + rest;
            case "key":
                return Host.Key(rest) ? "pressed " + rest : "no key " + rest;
            case "down":
                return Host.PointerDown(rest) ? "pointer down on " + rest : "nothing to press: " + rest;
            case "up":
                return Host.PointerUp(rest) ? "pointer up on " + rest : "nothing to release: " + rest;
            case "slide":
                return float.TryParse(last, NumberStyles.Float, CultureInfo.InvariantCulture, out number) && Host.Slide(name, number)
                    ? "slid " + name + " to " + last : "no slider " + name;
            case "toggle":
                return (last == "on" || last == "off") && Host.Toggle(name, last == "on")
                    ? "toggled " + name + " " + last : "no toggle " + name;
            case "show":
                return Show();
            default:
                return "commands: wait SECONDS, click NAME, key NAME, down NAME, up NAME, slide NAME VALUE, toggle NAME on|off, show";
        }
    }

    /// <summary>
    /// What is on screen: each visible text, slider, toggle and button, each moving note with its lane
    /// and Y, and the lines drawn last frame.
    /// </summary>
    public static string Show()
    {
        var lines = new System.Collections.Generic.List<string> { "scene " + Application.loadedLevelName };
        foreach (var go in Host.Objects)
        {
            var text = go.GetComponent<Text>();
            var slider = go.GetComponent<Slider>();
            var toggle = go.GetComponent<Toggle>();
            var button = go.GetComponent<Button>();
            var note = go.GetComponent<FrameNode>();
            if (text && text.enabled) lines.Add("text " + go.name + ": " + text.text.Replace("\t", " "));
            if (slider) lines.Add("slider " + go.name + ": " + slider.value.ToString("F2", CultureInfo.InvariantCulture));
            if (toggle) lines.Add("toggle " + go.name + ": " + (toggle.isOn ? "on" : "off"));
            if (button) lines.Add("button " + go.name + (button.interactable ? string.Empty : " (not interactable)"));
            if (note) lines.Add("note " + note.Freqency + " Y=" + note.Y.ToString("F2", CultureInfo.InvariantCulture));
        }
        lines.Add("lines drawn last frame: " + Host.LinesLastFrame);
        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>
    /// Reads a song file through the engine's WWW, as a script would.
    /// </summary>
    public static AudioClip LoadClip(string path)
    {
        var www = new WWW("file://" + System.IO.Path.GetFullPath(path));
        while (!www.isDone)
        {
            Host.Step();
        }
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
        }
        return www.audioClip;
    }
}
