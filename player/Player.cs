using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the Main scene from typed commands: click, tap, swipe, input, wait, show, pause, resume, quit.
/// </summary>
public class Player
{
    public Player(string saveFolder)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Application.persistentDataPath = Path.GetFullPath(saveFolder);
        PlayerPrefs.Load();
        Time.time = 0;
        Host.SceneBuilder = name =>
        {
            if (name == "Main") Host.Load(MainScene.Build);
            else Debug.LogWarning("No scene named " + name);
        };
        Host.SceneBuilder("Main");
        Host.Frame();
    }

    /// <summary>Runs one command line; false once the game has quit.</summary>
    public bool Do(string line)
    {
        string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return true;
        string arg = parts.Length > 1 ? parts[1] : null;
        switch (parts[0])
        {
            case "click": Click(arg); break;
            case "tap": Tap(arg); break;
            case "swipe": Swipe(arg, parts.Length > 2 ? parts[2] : null); break;
            case "input": TypeInto(arg, parts.Length > 2 ? parts[2] : ""); break;
            case "wait":
                if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) Host.Run(seconds);
                else Console.WriteLine("usage: wait SECONDS");
                break;
            case "show": Show(arg); break;
            case "pause": Host.Pause(true); Host.Frame(); break;
            case "resume": Host.Pause(false); Host.Frame(); break;
            case "quit": Host.Quit(); return false;
            default: Console.WriteLine("commands: click NAME, tap NAME, swipe NAME DX, input NAME TEXT, wait SECONDS, show NAME, pause, resume, quit"); break;
        }
        return true;
    }

    /// <summary>An object by its name where that is unique, else by its path (or the end of it).</summary>
    public static GameObject Find(string name)
    {
        if (string.IsNullOrEmpty(name)) { Console.WriteLine("a NAME is needed"); return null; }
        var all = Host.Objects.ToList();
        var found = all.Where(o => o.name == name).ToList();
        if (found.Count != 1) found = all.Where(o => ("/" + PathOf(o)).EndsWith("/" + name)).ToList();
        if (found.Count == 1) return found[0];
        Console.WriteLine(found.Count == 0 ? "no object " + name : name + " names " + found.Count + " objects: use a path, e.g. " + PathOf(found[0]));
        return null;
    }

    static string PathOf(GameObject o)
    {
        return o.transform.parent == null ? o.name : PathOf(o.transform.parent.gameObject) + "/" + o.name;
    }

    static void Click(string name)
    {
        var go = Find(name);
        if (go == null) return;
        var button = go.GetComponent<UIButton>();
        if (button == null) Console.WriteLine(name + " is not a button");
        else if (!go.activeInHierarchy) Console.WriteLine(name + " is not active");
        else if (!button.isEnabled) Console.WriteLine(name + " does not take touches now");
        else
        {
            try { EventDelegate.Execute(button.onClick); }
            catch (Exception e) { Host.Report(e); }
        }
        // One frame for the click, one for what it opened to start.
        Host.Frame();
        Host.Frame();
    }

    static void Tap(string name)
    {
        var go = Find(name);
        if (go == null) return;
        Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
        if (!go.activeInHierarchy) { Console.WriteLine(name + " is not active"); return; }
        if (p.x < 0 || p.x > Screen.width || p.y < 0 || p.y > Screen.height) { Console.WriteLine(name + " is off screen"); return; }
        Input.SetMouse(p, true);
        Host.Frame();
        Input.SetMouse(p, false);
        Host.Frame();
    }

    static void Swipe(string name, string dxText)
    {
        if (!float.TryParse(dxText, NumberStyles.Float, CultureInfo.InvariantCulture, out float dx)) { Console.WriteLine("usage: swipe NAME DX"); return; }
        var go = Find(name);
        if (go == null) return;
        var box = go.GetComponent<BoxCollider>();
        if (!go.activeInHierarchy || (box != null && !box.enabled)) { Console.WriteLine(name + " does not take touches now"); return; }
        Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
        Input.mousePosition = p;
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        Host.Frame();
        go.SendMessage("OnDrag", new Vector2(dx, 0), SendMessageOptions.DontRequireReceiver);
        Input.mousePosition = new Vector3(p.x + dx, p.y, 0);
        Host.Frame();
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        Host.Frame();
    }

    static void TypeInto(string name, string text)
    {
        var go = Find(name);
        var input = go == null ? null : go.GetComponent<UIInput>();
        if (go != null && input == null) Console.WriteLine(name + " is not an input");
        if (input == null) return;
        input.value = text;
        Host.Frame();
    }

    static void Show(string name)
    {
        var go = Find(name);
        if (go != null) Show(go, "");
    }

    static void Show(GameObject go, string indent)
    {
        string line = indent + go.name + (go.activeInHierarchy ? "" : " (inactive)");
        var label = go.GetComponent<UILabel>();
        var sprite = go.GetComponent<UISprite>();
        var renderer = go.GetComponent<SpriteRenderer>();
        var input = go.GetComponent<UIInput>();
        var audio = go.GetComponent<AudioSource>();
        if (label != null) line += " text=\"" + label.text.Replace("\n", "\\n") + "\"";
        if (input != null) line += " value=\"" + input.value + "\"";
        if (sprite != null && sprite.spriteName != null) line += " sprite=" + sprite.spriteName;
        if (renderer != null && renderer.sprite != null) line += " sprite=" + renderer.sprite.name;
        foreach (var color in new[] { go.GetComponent<UIWidget>()?.color, renderer?.color })
            if (color.HasValue && !color.Equals(Color.white)) line += " color=" + color;
        if (audio != null && audio.clip != null) line += " clip=" + audio.clip.name + (audio.isPlaying ? " (playing)" : "") + (audio.mute ? " (mute)" : "");
        Console.WriteLine(line);
        foreach (Transform child in go.transform)
            if (child.gameObject.activeSelf) Show(child.gameObject, indent + "  ");
    }
}
