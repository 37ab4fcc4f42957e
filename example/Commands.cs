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
            case "type":
                var typed = arg.Split(' ');
                InputField input = null;
                int pathWords = 0;
                while (input == null && ++pathWords < typed.Length)
                {
                    var at = Lookup(string.Join(" ", typed.Take(pathWords)));
                    if (at != null) input = at.GetComponent<InputField>();
                }
                if (input != null) input.text = string.Join(" ", typed.Skip(pathWords));
                else Console.WriteLine("no input field at " + arg);
                break;
            case "background":
            case "foreground":
                Engine.Broadcast("OnApplicationPause", parts[0] == "background");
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

    /// <summary>The active object at a path of names, such as MainMenu/btnPlay; `name#N` is the N-th
    /// active object of that name among its siblings, as `show` prints rows copied from one template.</summary>
    public static GameObject Find(string path)
    {
        var found = Lookup(path);
        if (found == null) Console.WriteLine("no active object at " + path);
        return found;
    }

    static GameObject Lookup(string path)
    {
        return path.Contains("#") ? FindNumbered(path) : GameObject.Find(path);
    }

    /// <summary>"path: text" for every active text under the path (the whole scene without one): the UI's
    /// texts, and the world's texts (TextMesh) within the main camera's view.</summary>
    public static string[] Texts(string path)
    {
        var root = string.IsNullOrEmpty(path) ? null : Find(path);
        if (!string.IsNullOrEmpty(path) && root == null) return new string[0];
        var texts = root != null ? root.GetComponentsInChildren<Text>()
            : UnityEngine.Object.FindObjectsOfType<Text>();
        var onScreen = (root != null ? root.GetComponentsInChildren<TextMesh>() : UnityEngine.Object.FindObjectsOfType<TextMesh>())
            .Where(t => InView(t.transform.position)).Select(t => new { t.transform, t.text });
        return texts.Select(t => new { t.transform, t.text }).Concat(onScreen)
            .Where(t => t.transform.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text))
            .Select(t => PathOf(t.transform) + ": " + t.text).ToArray();
    }

    /// <summary>Whether a point of the world is within the main camera's view (world texts show only there).</summary>
    static bool InView(Vector3 point)
    {
        var camera = Camera.main;
        if (camera == null) return false;
        var offset = point - camera.transform.position;
        return Mathf.Abs(offset.y) <= camera.orthographicSize && Mathf.Abs(offset.x) <= camera.orthographicSize * camera.aspect;
    }

    public static string PathOf(Transform t)
    {
        var twins = Siblings(t.parent, t.name);
        var name = twins.Length > 1 ? t.name + "#" + (Array.IndexOf(twins, t) + 1) : t.name;
        return t.parent == null ? name : PathOf(t.parent) + "/" + name;
    }

    static GameObject FindNumbered(string path)
    {
        Transform found = null;
        foreach (var part in path.Split('/'))
        {
            var mark = part.LastIndexOf('#');
            int number = 1;
            var name = mark >= 0 && int.TryParse(part.Substring(mark + 1), out number) ? part.Substring(0, mark) : part;
            var twins = Siblings(found, name);
            if (number < 1 || number > twins.Length) return null;
            found = twins[number - 1];
        }
        return found.gameObject;
    }

    /// <summary>The active objects of a name under a parent (the scene's roots without one), in order.</summary>
    static Transform[] Siblings(Transform parent, string name)
    {
        var all = parent != null ? Enumerable.Range(0, parent.childCount).Select(parent.GetChild)
            : UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null);
        return all.Where(t => t.name == name && t.gameObject.activeInHierarchy).ToArray();
    }
}
