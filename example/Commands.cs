using System;
using System.Globalization;
using System.Linq;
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
            case "pan":
                var words = arg.Split(' ');
                var panned = Find(string.Join(" ", words.Take(words.Length - 2)));
                var delta = new Vector3(float.Parse(words[words.Length - 2], CultureInfo.InvariantCulture), float.Parse(words[words.Length - 1], CultureInfo.InvariantCulture), 0f);
                if (panned != null) foreach (var pan in panned.GetComponents<TouchScript.Gestures.PanGesture>()) pan.Pan(delta);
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
        var found = GameObject.Find(path);
        if (found == null) Console.WriteLine("no active object at " + path);
        return found;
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

    public static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }
}
