// The host's part, standing in for the engine's player: loads level 0 (or the level given, as an editor opens a scene), then runs one command a line from standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Invariant culture makes every float parse and print with a dot; the first argument picks the
    /// starting level, and one that is not a number throws FormatException.
    /// </summary>
    public static void Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        PlayerPrefs.FilePath = Environment.GetEnvironmentVariable("PLAYER_PREFS");
        Commands.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit") Commands.Run(line);
        PlayerPrefs.Save();
    }
}

public static class Commands
{
    /// <summary>
    /// The object last sent OnMouseEnter, so that the next hover can send it OnMouseExit first.
    /// </summary>
    static GameObject hovered;

    /// <summary>A fresh run: only the stored prefs, the first level loaded.</summary>
    public static void Start(int level)
    {
        Host.Reset();
        // Reset deletes all prefs, so it must come before Load.
        PlayerPrefs.Load();
        hovered = null;
        Host.LevelBuilder = Levels.Build;
        Host.LoadLevel(level);
    }

    public static void Run(string line)
    {
        string[] words = line.Trim().Split(' ');
        // rest is the line after the first word and one space, so "press Log In" gives Log In.
        string rest = words.Length > 1 ? line.Trim().Substring(words[0].Length + 1) : "";
        Console.WriteLine("> " + line.Trim());
        switch (words[0])
        {
            // wait 1 runs 1 / 0.02 = 50 frames.
            case "wait": Host.Wait(Number(words[1])); break;
            // One Step follows the press, so scripts see GetKeyDown in exactly that frame before
            // EndFrame clears it.
            case "key": Input.Press(rest); Host.Step(); break;
            case "axis": Input.SetAxis(words[1], Number(words[2])); break;
            // "type 0 my name" puts my name into field 0; it takes effect only in the next Step,
            // as type itself runs no frame.
            case "type": GUI.Type(int.Parse(words[1]), rest.Substring(words[1].Length).TrimStart()); break;
            case "press": GUI.Press(rest); Host.Step(); break;
            case "show": Show(); break;
            case "":
                break;
            default:
                GameObject target = GameObject.Find(words.Length > 1 ? words[1] : "");
                if (!target) { Console.WriteLine("no object " + (words.Length > 1 ? words[1] : "named")); return; }
                On(target, words);
                break;
        }
    }

    static void On(GameObject target, string[] words)
    {
        switch (words[0])
        {
            case "hover":
                if (hovered) Host.Send(hovered, "OnMouseExit");
                hovered = target;
                Host.Send(target, "OnMouseEnter");
                break;
            // The click's OnMouseUp runs inside a frame, after Start and before Update.
            case "click": Host.Step(() => Host.Send(target, "OnMouseUp")); break;
            case "enter":
                GameObject other = GameObject.Find(words[2]);
                if (!other) { Console.WriteLine("no object " + words[2]); return; }
                // "enter A B" sends A OnTriggerEnter with B's Collider.
                Host.Send(target, "OnTriggerEnter", other.GetComponent<Collider>());
                break;
            case "collide":
                Vector3 forward = target.transform.forward;
                // "collide A 10" feigns a head-on hit: a relative velocity of 10 against A's
                // forward, with the contact normal along it.
                var collision = new Collision { relativeVelocity = forward * -Number(words[2]), contacts = new[] { new ContactPoint { normal = forward } } };
                Host.Send(target, "OnCollisionEnter", collision);
                break;
            case "speed": target.GetComponent<Rigidbody>().velocity = target.transform.forward * Number(words[2]); break;
            case "send":
                // With a fourth word the message gets it as a string argument; without one, it
                // gets none.
                Host.Step(() => { if (words.Length > 3) target.SendMessage(words[2], words[3]); else Host.Send(target, words[2]); });
                break;
            case "inspect": Inspect(target); break;
            default: Console.WriteLine("unknown command " + words[0]); break;
        }
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static void Show()
    {
        Console.WriteLine("level " + Application.loadedLevel);
        Console.WriteLine("camera " + (Camera.main ? Camera.main.name : "none"));
        // Lists only GUITexts that are enabled and hold text, and TextMeshes with no renderer or
        // an enabled one.
        foreach (GUIText t in UnityEngine.Object.FindObjectsOfType(typeof(GUIText)).Cast<GUIText>().Where(t => t.enabled && t.text != ""))
            Console.WriteLine("text " + t.name + " \"" + t.text + "\" " + t.material.color);
        foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)).Cast<TextMesh>().Where(t => !t.renderer || t.renderer.enabled))
            Console.WriteLine("mesh " + t.name + " \"" + t.text + "\" " + (t.renderer ? t.renderer.material.color.ToString() : ""));
        foreach (string control in GUI.LastPass) Console.WriteLine("gui " + control);
    }

    static void Inspect(GameObject target)
    {
        Console.WriteLine(target.name + " position " + target.transform.position + " rotation " + target.transform.rotation + " active " + target.active);
        // GetComponentsInChildren is narrowed to the target's own components, each printed with
        // its public instance fields.
        foreach (Component c in target.GetComponentsInChildren(typeof(Component)).Where(c => c.gameObject == target))
            Console.WriteLine("  " + c.GetType().Name + string.Concat(c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Select(f => " " + f.Name + "=" + Format(f.GetValue(c)))));
    }

    static string Format(object value)
    {
        var array = value as Array;
        // Arrays print as [a, b], nested ones in turn; anything else, null included as an empty
        // string, goes through Convert.ToString.
        if (array != null) return "[" + string.Join(", ", array.Cast<object>().Select(Format)) + "]";
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
