using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The start: the engine's part for the game's scripts. Builds scene Splash, then reads one command a
/// line on standard input and runs frames between them, printing what a player would see or hear.
/// </summary>
public static class Host
{
    public const string Help = "commands: wait <seconds> | down <path> | up <path> | call <path> <method> [arg] | key Escape | (quote a path with spaces) | move <path> <x> <y> <z> [yaw] | quit";

    public static void Main()
    {
        Engine.SceneBuilder = Scenes.Build;
        Console.WriteLine(Help);
        Console.WriteLine("data and prefs: " + Application.persistentDataPath);
        Engine.LoadNow("Splash");
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit") Command(line);
        PlayerPrefs.Save();
    }

    /// <summary>Carries out one command; every command but wait runs one frame after it.</summary>
    public static void Command(string line)
    {
        string[] w = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
        if (w.Length == 0) return;
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        if (w[0] == "wait" && w.Length == 2) { Engine.Run(F(1)); return; }
        if (w[0] == "key" && w.Length == 2 && Enum.TryParse(w[1], out KeyCode key)) Engine.PressKey(key);
        else if (w.Length < 2 || !new[] { "down", "up", "call", "move" }.Contains(w[0])) { Console.WriteLine(Help); return; }
        else
        {
            GameObject go = GameObject.Find(w[1]);
            if (go == null) { Console.WriteLine("no object " + w[1]); return; }
            if (w[0] == "down") Engine.PointerDown(go);
            else if (w[0] == "up") Engine.PointerUp(go);
            else if (w[0] == "call" && w.Length >= 3)
            {
                if (!Engine.SendCall(go, w[2], w.Length > 3 ? w[3] : null)) Console.WriteLine("no method " + w[2]);
            }
            else if (w[0] == "move" && w.Length >= 5)
            {
                go.transform.position = new Vector3(F(2), F(3), F(4));
                if (w.Length > 5) go.transform.rotation = Quaternion.Euler(0, F(5), 0);
            }
            else { Console.WriteLine(Help); return; }
        }
        Engine.Frame();
    }
}
