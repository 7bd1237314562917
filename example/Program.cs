using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: loads the main menu, feeds the input lines of a session file and runs
/// the frames, printing what changes on screen after each line.
/// </summary>
public static class Program
{
    static List<string> shown = new List<string>();
    static string scene = "";

    public static int Main(string[] args)
    {
        var path = args.Length > 0 ? args[0] : "example/session.txt";
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        Engine.Step();
        Print();
        foreach (var raw in File.ReadLines(path))
        {
            var line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            Play(line);
            Print();
            if (Engine.quitRequested)
            {
                Console.WriteLine("The game asked to quit.");
                break;
            }
        }
        return 0;
    }

    static void Play(string line)
    {
        var words = line.Split(' ');
        var rest = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "key":
                Engine.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true), words[2] == "down");
                Engine.Step();
                break;
            case "mouse":
                Engine.mouseDelta = new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                Engine.Step();
                break;
            case "click":
                Find(rest).GetComponent<Button>().onClick.Invoke();
                Engine.Step();
                break;
            case "text":
                Find(words[1]).GetComponent<InputField>().text = string.Join(" ", words.Skip(2));
                Engine.Step();
                break;
            case "wait":
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            default:
                throw new FormatException("Unknown session line: " + line);
        }
    }

    static GameObject Find(string name)
    {
        var go = GameObject.Find(name);
        if (go == null)
        {
            throw new ArgumentException("No active object named " + name);
        }
        return go;
    }

    /// <summary>
    /// The texts a player would see: enabled texts on active objects under an enabled canvas,
    /// and the GUI boxes of the last frame.
    /// </summary>
    static List<string> Visible()
    {
        var texts = new List<string>();
        foreach (Graphic g in Resources.FindObjectsOfTypeAll(typeof(Graphic)))
        {
            var text = g is Text t ? t.text : g is TextMeshProUGUI tmp ? tmp.text : null;
            var canvas = g.GetComponentInParent<Canvas>();
            if (!string.IsNullOrWhiteSpace(text) && g.enabled && g.gameObject.activeInHierarchy && canvas != null && canvas.enabled)
            {
                texts.Add(text.Trim().Replace("\n", " / "));
            }
        }
        texts.AddRange(Engine.guiBoxes.Select(b => "[" + b + "]"));
        return texts;
    }

    static void Print()
    {
        var name = SceneManager.GetActiveScene().name;
        if (name != scene)
        {
            scene = name;
            Console.WriteLine("  scene: " + name);
        }
        var now = Visible();
        foreach (var gone in shown.Where(s => !now.Contains(s)))
        {
            Console.WriteLine("  - " + gone);
        }
        foreach (var added in now.Where(s => !shown.Contains(s)))
        {
            Console.WriteLine("  + " + added);
        }
        shown = now;
    }
}
