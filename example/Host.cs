/*
 * Drives a loaded scene from typed commands and reports what the screen shows. The constructor
 * sets the Screen size, loads the game or wheel scene and runs one frame. For the wheel scene it
 * keeps the returned factory until Dispose. Execute turns a space-separated command into drags,
 * keys, clicks, scrolls or waiting, and then appends Changes. Changes compares a fresh Capture
 * with the shown dictionary, which holds the lines last reported, and then replaces that
 * dictionary. So each line is reported once, until it changes or disappears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>The host's part: loads a scene, runs the typed commands through the stand-in's frame loop and
/// tells what the screen shows, or what changed on it since last asked.</summary>
public sealed class Host : IDisposable
{
    /// <summary>
    /// The label and value of each line last reported, shared by Execute and Changes.
    /// </summary>
    readonly Dictionary<string, string> shown = new Dictionary<string, string>();
    /// <summary>
    /// The factory is set only for the wheel scene and stays null otherwise.
    /// </summary>
    readonly IDisposable factory;

    public Host(string scene, int width = 1080, int height = 1920)
    {
        Screen.width = width;
        Screen.height = height;
        if (scene == "wheel") factory = WheelScene.Load();
        else GameScene.Load();
        PlayerLoop.Frame();
    }

    /// <summary>Runs one command and returns what it says, then the screen lines that changed.</summary>
    public List<string> Execute(string command)
    {
        // Runs of spaces are ignored. An empty command leaves w empty, so w[0] throws
        // IndexOutOfRangeException and the command is reported as bad.
        string[] w = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var said = new List<string>();
        try
        {
            switch (w[0])
            {
                case "drag":
                    var points = new List<Vector2>();
                    // Numbers are read in x y pairs, and a trailing odd number is dropped: "drag 1
                    // 2 3" gives the single point (1, 2).
                    for (int i = 1; i + 1 < w.Length; i += 2) points.Add(new Vector2(float.Parse(w[i]), float.Parse(w[i + 1])));
                    EventSystem.Drag(points);
                    break;
                case "key":
                case "hold":
                    // An unknown key name makes Enum.Parse throw ArgumentException, reported as a
                    // bad command.
                    KeyCode key = Enum.Parse<KeyCode>(w[1]);
                    // "key" holds the key for one frame. "hold" runs for the given seconds, and
                    // "hold X 0" acts like "key".
                    float seconds = w[0] == "key" ? 0 : float.Parse(w[2]);
                    Input.SetKey(key, true);
                    if (seconds > 0) PlayerLoop.Run(seconds);
                    else PlayerLoop.Frame();
                    Input.SetKey(key, false);
                    break;
                case "click":
                    // Inactive buttons are searched too, so the reply can say "inactive" rather
                    // than "no button". If two buttons share a name, the first one found is used.
                    Button button = UnityEngine.Object.FindObjectsOfType<Button>(true).FirstOrDefault(b => b.name == w[1]);
                    if (button == null) said.Add("no button " + w[1]);
                    else if (!button.gameObject.activeInHierarchy) said.Add(w[1] + " is inactive");
                    else if (!button.interactable) said.Add(w[1] + " is not interactable");
                    else if (!Shown(button)) said.Add(w[1] + " is not on the screen");
                    else PlayerLoop.Frame(button.onClick.Invoke);
                    break;
                case "scroll":
                    // First throws InvalidOperationException when the scene has no ScrollRect, and
                    // that is reported as a bad command.
                    ScrollRect scroll = UnityEngine.Object.FindObjectsOfType<ScrollRect>().First();
                    PlayerLoop.Frame(() => scroll.horizontalNormalizedPosition = float.Parse(w[1]));
                    break;
                case "wait":
                    PlayerLoop.Run(float.Parse(w[1]));
                    break;
                case "screen":
                    // With the memory cleared, the Changes call below reports every line as new.
                    shown.Clear();
                    break;
                default:
                    said.Add("unknown command: " + command);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is InvalidOperationException)
        {
            said.Add("bad command: " + command);
        }
        // The changes are reported even after a bad or unknown command.
        said.AddRange(Changes());
        return said;
    }

    /// <summary>The screen lines that changed since the last call, and "(gone)" for those no longer shown.</summary>
    public List<string> Changes()
    {
        Dictionary<string, string> now = Capture();
        // New or changed lines come first, then "(gone)" for keys no longer captured.
        var lines = now.Where(l => !shown.TryGetValue(l.Key, out string v) || v != l.Value).Select(l => l.Key + ": " + l.Value)
            .Concat(shown.Keys.Where(k => !now.ContainsKey(k)).Select(k => k + ": (gone)")).ToList();
        shown.Clear();
        foreach (var l in now) shown[l.Key] = l.Value;
        return lines;
    }

    static Dictionary<string, string> Capture()
    {
        var lines = new Dictionary<string, string>();
        if (GameController.i) lines["state"] = GameController.currentState.ToString();
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>().Where(Shown))
            lines[Path(t) + " text"] = "\"" + t.text + "\"";
        foreach (Image i in UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.sprite != null && Shown(i)))
            lines[Path(i) + " image"] = i.sprite.name + " " + Size(i) + " " + i.color + (i.transform.localScale.x != 1 ? FormattableString.Invariant($" scale {i.transform.localScale.x:F2}") : "");
        foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying))
            lines[Path(a) + " audio " + a.clip.name] = FormattableString.Invariant($"playing, pitch {a.pitch:F2}, volume {a.volume:F2}");
        foreach (Rigidbody2D b in UnityEngine.Object.FindObjectsOfType<Rigidbody2D>())
            lines[Path(b) + " body"] = FormattableString.Invariant($"rotation {b.rotation:F1}, angular velocity {b.angularVelocity:F1}");
        foreach (Rigidbody b in UnityEngine.Object.FindObjectsOfType<Rigidbody>())
            lines[Path(b) + " body"] = "angular velocity " + b.angularVelocity;
        foreach (Renderer r in UnityEngine.Object.FindObjectsOfType<Renderer>().Where(r => r.material != null))
            lines[Path(r) + " material"] = "\"" + r.material.name + "\"" + string.Concat(r.material.floats.Select(f => FormattableString.Invariant($" {f.Key}={f.Value + 0f:F3}")));
        return lines;
    }

    /// <summary>Shown when enabled, under no disabled canvas, not scaled to nothing and within the screen.</summary>
    static bool Shown(Behaviour b)
    {
        if (!b.enabled) return false;
        float x = 0, y = 0;
        // The walk goes up to the root, summing local positions, and stops early at a disabled
        // Canvas or a zero scale on the object or any ancestor.
        for (Transform t = b.transform; t != null; t = t.parent)
        {
            Canvas canvas = t.GetComponent<Canvas>();
            if ((canvas != null && !canvas.enabled) || t.localScale.x == 0 || t.localScale.y == 0) return false;
            x += t.localPosition.x;
            y += t.localPosition.y;
        }
        Vector2 size = ((RectTransform)b.transform).sizeDelta;
        // The half-width of 360 grows with wAspect above 1 (1.5 gives 540), while the half-height
        // stays 640. An object counts as shown when any part overlaps the screen: a centre at y
        // 700 with height 200 gives 600 < 640. Scales are not applied to the positions.
        return Math.Abs(x) - size.x / 2 < 360 * Math.Max(1, GameController.wAspect) && Math.Abs(y) - size.y / 2 < 640;
    }

    static string Size(Component c)
    {
        Vector2 size = ((RectTransform)c.transform).sizeDelta;
        // Sizes are rounded to whole units, such as "600x600".
        return FormattableString.Invariant($"{size.x:F0}x{size.y:F0}");
    }

    static string Path(Component c)
    {
        string path = c.name;
        // The names are joined from the root down, such as "Canvas/Game/SpinsIndicator/Spins".
        for (Transform t = c.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
        return path;
    }

    public void Dispose() => factory?.Dispose();
}
