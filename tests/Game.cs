using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the game through the example's scenes and the engine stand-in's frame loop, in a
/// data folder of its own, with English as the system language. A script's exception fails it.
/// </summary>
public abstract class Game : IDisposable
{
    protected readonly string dir = Path.Combine(Path.GetTempPath(), "juego-test-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> trace = new List<string>();

    protected Game()
    {
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        Engine.Reset();
        Engine.DataPath = dir;
        Engine.SceneBuilder = Scenes.Build;
        Engine.Output = trace.Add;
    }

    public void Dispose()
    {
        Directory.Delete(dir, true);
        Assert.Empty(Engine.Errors);
    }

    protected static void Do(params string[] commands) { foreach (string c in commands) Host.Command(c); }
    protected static void Wait(double seconds) => Engine.Run(seconds);
    protected static void Scene(string name) { Engine.LoadNow(name); Engine.Frame(); }
    protected static T Get<T>(string path) => GameObject.Find(path).GetComponent<T>();
    protected static string Text(string path) => Get<UnityEngine.UI.Text>(path).text;
    protected static bool Shown(string path) => GameObject.Find(path).activeInHierarchy;
    protected static List<string> Triggers(string path) => Get<Animator>(path).triggers;
    protected JSONNode Data => JSON.Parse(File.ReadAllText(Path.Combine(dir, "data.json")));

    protected void SetData(Action<JSONNode> change)
    {
        JSONNode d = Data;
        change(d);
        File.WriteAllText(Path.Combine(dir, "data.json"), d.ToString());
    }

    /// <summary>The main menu's first start: prefs defaults and data.json.</summary>
    protected static void FirstRun() => Scene("MenuPrincipal");

    protected const string PlayerCamera = "\"ARCore Device/First Person Camera\"";

    /// <summary>A round under way after a first run (unless the test made one to set prefs or data
    /// first), the tutorial already seen; the player at the origin facing +z.</summary>
    protected static void Round()
    {
        if (!PlayerPrefs.HasKey("Vidas")) FirstRun();
        PlayerPrefs.SetInt("FirstTime", 1);
        Scene("Gameplay");
        Do("call UIManager playPressed");
        Wait(2.4);
    }

    protected static GameObject[] Monsters => GameObject.FindGameObjectsWithTag("Enemy");

    /// <summary>Waits for the next monster to spawn and puts it on the floor ahead of the player, facing them.</summary>
    protected static GameObject MonsterAhead(float distance)
    {
        var seen = Monsters.ToList();
        while (Monsters.All(seen.Contains)) Engine.Frame();
        Engine.Frame();
        GameObject m = Monsters.First(x => !seen.Contains(x));
        m.transform.position = new Vector3(0, -2.3f, distance);
        m.transform.rotation = Quaternion.Euler(0, 180, 0);
        return m;
    }

    /// <summary>Leaves a pickup (0 chest, 1 heart, 2 spell) at the player's feet.</summary>
    protected static void Drop(int kind)
    {
        UnityEngine.Object.Instantiate(Get<MManager>("MonsterManager").items[kind]).transform.position = new Vector3(0, -2.3f, 0);
        Wait(0.1);
    }

    protected static void Tap(string button) => Do("down Canvas/PanelInferior/" + button, "up Canvas/PanelInferior/" + button);

    protected static void Hold(string button)
    {
        Do("down Canvas/PanelInferior/" + button);
        Wait(1.3);
        Do("up Canvas/PanelInferior/" + button);
    }
}
