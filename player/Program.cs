// The host's part: loads the Menu scene, then plays the game from commands read on standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Tags whose objects Road reports as pickups ahead of the bike. The order here does not
    /// matter, because Road sorts everything it finds by distance.
    /// </summary>
    static readonly string[] PickupTags = { "Coin", "Fuel", "Booster", "magnet", "2x" };
    /// <summary>
    /// loaded is set by the sceneLoaded handler and cleared by Settle. installed makes Start
    /// register its handlers only once, however many times Start is called.
    /// </summary>
    static bool loaded, installed;

    /// <summary>
    /// Reads commands until standard input ends or the line "quit" arrives. Blank lines and lines
    /// starting with "#" are skipped without being echoed. Every other line is echoed with a "&gt;
    /// " prefix before it runs, so the output shows each command next to its effect.
    /// PlayerPrefs.Save runs on both ways out of the loop.
    /// </summary>
    static void Main()
    {
        Start();
        Screen();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            Console.WriteLine("> " + line);
            if (line == "quit")
                break;
            Command(line);
        }
        PlayerPrefs.Save();
    }

    public static void Start()
    {
        if (!installed)
        {
            Scenes.Install();
            // Multicast delegates run in subscription order, so the Scenes handler registered just
            // above builds the scene before this handler sets loaded.
            SceneManager.sceneLoaded += (scene, mode) => loaded = true;
            installed = true;
        }
        // After the load request, one Host.Frame call is made, and then Settle keeps making frames
        // for as long as further loads are reported.
        SceneManager.LoadScene("Menu");
        Host.Frame();
        Settle();
    }

    /// <summary>
    /// A BadCommand from argument checking prints "bad command" with the line. Any other exception
    /// goes to Host.Log, so one failing command does not end the input loop. Settle runs on every
    /// path, so a scene load started by the command is handled before the next line is read.
    /// </summary>
    public static void Command(string line)
    {
        try
        {
            Run(line);
        }
        catch (BadCommand)
        {
            Console.WriteLine("bad command: " + line);
        }
        catch (Exception e)
        {
            Host.Log(e);
        }
        Settle();
    }

    /// <summary>
    /// The flag is cleared before each frame. If that frame reports another load, the loop runs
    /// again, and it stops after the first frame that reports none.
    /// </summary>
    static void Settle()
    {
        while (loaded)
        {
            loaded = false;
            Host.Frame();
        }
    }

    /// <summary>
    /// Marker for malformed arguments. Only Command catches it by type.
    /// </summary>
    class BadCommand : Exception
    {
    }

    /// <summary>
    /// An index past the end throws BadCommand. For example, "wait" with nothing after it has an
    /// empty args array, so index 0 fails.
    /// </summary>
    static string Arg(string[] args, int index)
    {
        if (index >= args.Length)
            throw new BadCommand();
        return args[index];
    }

    /// <summary>
    /// Parsing uses the invariant culture, so "0.5" is read the same way on any system locale. Text
    /// such as "abc" or "1,5" fails to parse and throws BadCommand.
    /// </summary>
    static float Number(string text)
    {
        if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
            throw new BadCommand();
        return value;
    }

    static int Whole(string text)
    {
        if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value))
            throw new BadCommand();
        return value;
    }

    /// <summary>
    /// Returns the first component of type T whose object name matches exactly, or null when none
    /// matches.
    /// </summary>
    static T Named<T>(string name) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);
    }

    static void Run(string line)
    {
        // Splits into at most two pieces, the command and everything after it. rest keeps its
        // inner spaces, so "tap Play" looks for a button named "Play", and "type Name Bob Smith"
        // later splits into "Name" and "Bob Smith".
        var words = line.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
        string command = words[0], rest = words.Length > 1 ? words[1].Trim() : "";
        var args = rest.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        switch (command)
        {
            case "wait":
                Host.Run(Number(Arg(args, 0)));
                break;
            case "tap":
                // Only enabled buttons with exactly this name are considered, and an interactable
                // one is preferred. The message tells apart "no such button" from "button exists
                // but is not interactable". Two frames follow the click.
                var buttons = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.name == rest && b.enabled).ToList();
                var button = buttons.FirstOrDefault(b => b.interactable);
                if (button == null)
                {
                    Console.WriteLine(buttons.Count == 0 ? "no button " + rest : rest + " is not interactable");
                    break;
                }
                button.onClick.Invoke();
                Host.Frame();
                Host.Frame();
                break;
            case "press":
                // press looks up the on-screen controls built in the race scene by their names,
                // such as "accelerate" or "left". A control whose Image has raycastTarget turned
                // off is refused as not touchable. Otherwise its pointer-down handler runs,
                // followed by Host.Press. release names no control and only calls Host.Release.
                var control = Named<EventTriggerButton>(rest);
                if (control == null)
                {
                    Console.WriteLine("no control " + rest);
                    break;
                }
                var touchable = control.GetComponent<Image>();
                if (touchable != null && !touchable.raycastTarget)
                {
                    Console.WriteLine(rest + " is not touchable");
                    break;
                }
                control._OnPointerDown();
                Host.Press();
                Host.Frame();
                break;
            case "release":
                Host.Release();
                Host.Frame();
                break;
            case "tilt":
                Host.Tilt(Number(Arg(args, 0)));
                break;
            case "key":
                // Parses case-insensitively, so "space" matches KeyCode.Space. A name that does
                // not parse throws BadCommand.
                if (!Enum.TryParse(Arg(args, 0), true, out KeyCode key))
                    throw new BadCommand();
                Host.Key(key);
                Host.Frame();
                break;
            case "type":
                // The text is split once more, so the new value may contain spaces. With only a
                // name given, the text is set to empty.
                var parts = rest.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
                var text = Named<Text>(Arg(parts, 0));
                if (text == null)
                    Console.WriteLine("no text " + parts[0]);
                else
                    text.text = parts.Length > 1 ? parts[1] : "";
                break;
            case "choose":
                // args[0] can be indexed directly here because Arg has already checked that it
                // exists.
                var dropdown = Named<Dropdown>(Arg(args, 0));
                if (dropdown == null)
                    Console.WriteLine("no dropdown " + args[0]);
                else
                    dropdown.value = Whole(Arg(args, 1));
                break;
            case "switch":
                var toggle = Named<Toggle>(Arg(args, 0));
                // The on/off word is checked whether or not the toggle exists, so "switch Fog
                // maybe" is a bad command even when there is no Fog toggle.
                if (Arg(args, 1) != "on" && args[1] != "off")
                    throw new BadCommand();
                if (toggle == null)
                    Console.WriteLine("no toggle " + args[0]);
                else
                    toggle.isOn = args[1] == "on";
                break;
            case "seed":
                UnityEngine.Random.InitState(Whole(Arg(args, 0)));
                break;
            case "screen":
                Screen();
                break;
            default:
                Console.WriteLine("unknown command: " + command);
                break;
        }
    }

    /// <summary>
    /// Prints the active scene name and then the visible UI tree from every root transform. A road
    /// summary follows only when an object named Runner_Main exists, so the Menu scene prints no
    /// road line.
    /// </summary>
    static void Screen()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
            Show(root);
        var bike = GameObject.Find("Runner_Main");
        if (bike != null)
            Console.WriteLine("road: " + Road(bike.transform));
    }

    /// <summary>
    /// An inactive object or a disabled Canvas hides its whole subtree. An enabled button prints as
    /// [name] when interactable and as (name) otherwise, with " dimmed" added when its image alpha
    /// is below 1. A non-button image that is partly filled prints its fill, for example "Fuel:
    /// fill 0.25". Multi-line text is joined with " / ".
    /// </summary>
    static void Show(Transform t)
    {
        if (!t.gameObject.activeSelf)
            return;
        var canvas = t.GetComponent<Canvas>();
        if (canvas != null && !canvas.enabled)
            return;
        var button = t.GetComponent<Button>();
        var image = t.GetComponent<Image>();
        var text = t.GetComponent<Text>();
        if (button != null && button.enabled)
        {
            var name = button.interactable ? "[" + t.name + "]" : "(" + t.name + ")";
            Console.WriteLine(image != null && image.color.a < 1 ? name + " dimmed" : name);
        }
        else if (image != null && image.enabled && image.fillAmount < 1)
            Console.WriteLine(t.name + ": fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        var dropdown = t.GetComponent<Dropdown>();
        if (dropdown != null && dropdown.enabled)
            Console.WriteLine(t.name + ": choice " + dropdown.value);
        var toggle = t.GetComponent<Toggle>();
        if (toggle != null && toggle.enabled)
            Console.WriteLine(t.name + ": " + (toggle.isOn ? "on" : "off"));
        if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
            Console.WriteLine(t.name + ": " + text.text.Replace("\n", " / "));
        for (int i = 0; i < t.childCount; i++)
            Show(t.GetChild(i));
    }

    /// <summary>
    /// Lists at most three pickups and at most three traffic vehicles, only those ahead of the bike
    /// (distance above 0), merged and sorted by distance, so up to six entries appear. For example,
    /// with the bike at z 100 and a Coin at x 1.5, z 112.34, the entry reads "Coin 1.50 +12.3".
    /// Untagged vehicles are shown as "Traffic".
    /// </summary>
    static string Road(Transform bike)
    {
        var z = bike.position.z;
        var ahead = new List<(string tag, float x, float distance)>();
        foreach (var tag in PickupTags)
            ahead.AddRange(GameObject.FindGameObjectsWithTag(tag).Select(g => (tag, g.transform.position.x, g.transform.position.z - z)));
        var pickups = ahead.Where(a => a.distance > 0).OrderBy(a => a.distance).Take(3);
        var traffic = UnityEngine.Object.FindObjectsOfType<TrainMovement>()
            .Select(v => (v.tag == "Untagged" ? "Traffic" : v.tag, v.transform.position.x, v.transform.position.z - z))
            .Where(a => a.Item3 > 0).OrderBy(a => a.Item3).Take(3);
        var line = string.Format(CultureInfo.InvariantCulture, "x {0:0.00} z {1:0.0}", bike.position.x, z);
        var rival = GameObject.Find("Runner_AI");
        if (rival != null)
            line += string.Format(CultureInfo.InvariantCulture, ", rival x {0:0.00} z {1:0.0}", rival.transform.position.x, rival.transform.position.z);
        var near = pickups.Concat(traffic).OrderBy(a => a.Item3)
            .Select(a => string.Format(CultureInfo.InvariantCulture, "{0} {1:0.00} +{2:0.0}", a.Item1, a.Item2, a.Item3)).ToList();
        return near.Count == 0 ? line : line + ", ahead: " + string.Join(", ", near);
    }
}
