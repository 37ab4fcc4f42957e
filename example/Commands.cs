using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start's typed commands, one a line: what a player does to the game on a device.
/// </summary>
public static class Commands
{
    /// <summary>Runs one command and then one frame; false when the command is quit.</summary>
    public static bool Run(string line)
    {
        var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return true;
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "quit":
                return false;
            case "wait":
                Engine.Advance(float.Parse(arg, CultureInfo.InvariantCulture));
                return true;
            case "click":
                var target = Find(arg);
                if (target != null) EventSystem.Click(target);
                break;
            case "tap":
                var tapped = Find(arg);
                if (tapped != null) foreach (var tap in tapped.GetComponents<TouchScript.Gestures.TapGesture>()) tap.Tap();
                break;
            case "touch":
                Input.touches = arg == "none" ? new Touch[0]
                    : new[] { new Touch { position = new Vector2(arg == "left" ? Screen.width * 0.25f : Screen.width * 0.75f, Screen.height * 0.5f) } };
                break;
            case "tilt":
                Input.acceleration = new Vector3(float.Parse(arg, CultureInfo.InvariantCulture), 0f, 0f);
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                break;
            case "show":
                foreach (var text in Texts(arg)) Console.WriteLine(text);
                return true;
            default:
                Console.WriteLine("unknown command: " + parts[0]);
                return true;
        }
        Engine.Step();
        return true;
    }

    /// <summary>The active object at a path of names, such as MainMenu/btnPlay.</summary>
    public static GameObject Find(string path)
    {
        var found = path.Contains("[") ? FindIndexed(path) : GameObject.Find(path);
        if (found == null) Console.WriteLine("no active object at " + path);
        return found;
    }

    /// <summary>A path whose names may carry an index among active siblings of that name: Box[1] is the second Box.</summary>
    static GameObject FindIndexed(string path)
    {
        var level = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null);
        Transform found = null;
        foreach (var part in path.Split('/'))
        {
            var m = Regex.Match(part, @"^(.*)\[(\d+)\]$");
            string name = m.Success ? m.Groups[1].Value : part;
            found = level.Where(t => t.name == name && t.gameObject.activeInHierarchy).ElementAtOrDefault(m.Success ? int.Parse(m.Groups[2].Value) : 0);
            if (found == null) return null;
            level = found.Cast<Transform>();
        }
        return found.gameObject;
    }

    /// <summary>"path: text" for every active text under the path (the whole scene without one).</summary>
    public static string[] Texts(string path)
    {
        var root = string.IsNullOrEmpty(path) ? null : Find(path);
        if (!string.IsNullOrEmpty(path) && root == null) return new string[0];
        var texts = root != null ? root.GetComponentsInChildren<Text>()
            : UnityEngine.Object.FindObjectsOfType<Text>();
        return texts.Where(t => t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text))
            .Select(t => PathOf(t.transform) + ": " + t.text).ToArray();
    }

    /// <summary>The path of names, with [i] after a name that i earlier active siblings share.</summary>
    public static string PathOf(Transform t)
    {
        if (t.parent == null) return t.name;
        int i = t.parent.Cast<Transform>().Where(c => c.name == t.name && c.gameObject.activeSelf).ToList().IndexOf(t);
        return PathOf(t.parent) + "/" + t.name + (i > 0 ? "[" + i + "]" : "");
    }
}
