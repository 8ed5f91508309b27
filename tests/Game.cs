using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A game played through the player's commands, with a save folder of its own, deleted when it is disposed.</summary>
sealed class Game : IDisposable
{
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    Player player;

    /// <summary>The keys of a game past all tutorials.</summary>
    public static readonly object[] Past = { "PrefsTutorial", 1, "PrefsPoisonTutorial", 1, "PrefsFeverTutorial", 1 };

    /// <summary>A save past all tutorials, with more key, value pairs.</summary>
    public static object[] Save(params object[] more) { return Past.Concat(more).ToArray(); }

    /// <summary>Starts a game from a save of key, value pairs (int or string values); none: a first run.</summary>
    public Game(params object[] prefs)
    {
        Directory.CreateDirectory(Dir);
        var lines = new List<string>();
        for (int i = 0; i < prefs.Length; i += 2)
            lines.Add(prefs[i] + "\t" + (prefs[i + 1] is int ? "int" : "string") + "\t" + prefs[i + 1]);
        File.WriteAllLines(Path.Combine(Dir, "PlayerPrefs.txt"), lines);
        UnityEngine.Random.InitState(1);
        Start();
    }

    public string Output { get; private set; }

    public void Start() { Output = Capture(() => player = new Player(Dir)); }

    public void Restart() { Do("quit"); Start(); }

    /// <summary>Runs the commands and returns what they printed.</summary>
    public string Do(params string[] commands)
    {
        return Output = Capture(() => { foreach (var c in commands) player.Do(c); });
    }

    /// <summary>Runs the action and returns what it printed; an exception that the game reported fails the test.</summary>
    static string Capture(Action action)
    {
        var old = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try { action(); } finally { Console.SetOut(old); }
        string thrown = writer.ToString().Split('\n').FirstOrDefault(l => l.StartsWith("Exception: "));
        if (thrown != null) Assert.Fail("The game threw: " + thrown);
        return writer.ToString();
    }

    public void Dispose() { Directory.Delete(Dir, true); }

    public static string In(int seconds) { return DateTime.Now.AddSeconds(seconds).ToString(CultureInfo.InvariantCulture); }

    public GameObject Obj(string name) { return Player.Find(name); }
    public bool Active(string name) { return Obj(name).activeInHierarchy; }
    public string Text(string name) { return Obj(name).GetComponent<UILabel>().text; }
    public string Sprite(string name) { return Obj(name).GetComponent<UISprite>().spriteName; }

    /// <summary>What a digit display shows: its digit sprites read from the highest digit.</summary>
    public int Number(string name, bool leftToRight = false)
    {
        var sprites = Obj(name).transform.Cast<Transform>().Select(t => t.GetComponent<UISprite>().spriteName);
        if (!leftToRight) sprites = sprites.Reverse();
        string digits = string.Concat(sprites.Where(s => s != "clear").Select(s => s.Substring(s.Length - 1)));
        return digits.Length == 0 ? -1 : int.Parse(digits);
    }

    /// <summary>Seconds a TimerNumber shows (h:mm:ss).</summary>
    public int Timer(string name)
    {
        string text = string.Concat(Obj(name).transform.Cast<Transform>().Select(t => t.GetComponent<UISprite>().spriteName.Substring(5)));
        var p = text.Split('c').Select(int.Parse).ToArray();
        return p[0] * 3600 + p[1] * 60 + p[2];
    }

    public int Pref(string key) { return PlayerPrefs.GetInt(key); }

    public static string[] Repeat(int times, string command) { return Enumerable.Repeat(command, times).ToArray(); }
}
