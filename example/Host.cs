// The Unity player's part: starts the game, runs the frames and turns typed commands into
// touches, keys and device input. It holds no game logic.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Prime31;
using UnityEngine;

/// <summary>
/// Drives the game from outside: each command sends messages to scripts, sets the Input fields the
/// game reads, or prints state. Time moves only through Frames.
/// </summary>
public static class Host
{
    /// <summary>
    /// Seconds per simulated frame; wait divides by it, so wait 0.5 runs 25 frames and wait 1 runs
    /// 50.
    /// </summary>
    public const float frame = 0.02f;
    /// <summary>
    /// The factories are registered only on the first Start, so a later Start just resets the
    /// engine and reloads.
    /// </summary>
    static bool registered;

    public static void Start()
    {
        if (!registered) Scenes.Register();
        registered = true;
        Engine.Reset();
        Application.LoadLevel("LoadGameplay");
        // Three frames let the loading scene run before the first command is read.
        Frames(3);
    }

    public static void Frames(int n)
    {
        // Stops early once Engine.quit is set, so a quit raised during a long wait ends it at
        // once.
        for (int i = 0; i < n && !Engine.quit; i++) Engine.Frame(frame);
    }

    static GameObject Find(string name, bool active_only, bool scripted = false)
    {
        // Exact name match over every engine object; with scripted, objects carrying no
        // MonoBehaviour are skipped.
        var named = Engine.objects.Where(g => g.name == name && (!scripted || g.GetComponents<MonoBehaviour>().Length > 0));
        // An active match wins over an inactive one, which matters because names such as back and
        // map0 repeat across panels. An inactive match is returned only when active_only is false.
        return named.FirstOrDefault(g => g.activeInHierarchy) ?? (active_only ? null : named.FirstOrDefault());
    }

    // A touchable object (one with a script), or null after saying why not.
    static GameObject Touchable(string name)
    {
        GameObject go = Find(name, true, true);
        // Hidden means a scripted object of that name exists but none is active in the hierarchy.
        if (go == null) Console.WriteLine(Find(name, false, true) != null ? name + " is hidden" : "no " + name);
        return go;
    }

    /// <summary>
    /// Invariant culture makes a value like 0.5 parse the same whatever the machine's locale.
    /// </summary>
    static float ParseFloat(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>
    /// Commands that change the game fall through to one final frame. Queries such as show, find,
    /// prefs and help return early and leave time where it is.
    /// </summary>
    public static void Do(string line)
    {
        // RemoveEmptyEntries keeps doubled spaces from shifting the arguments.
        string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return;
        string arg = a.Length > 1 ? a[1] : "";
        GameObject go;
        switch (a[0])
        {
            // Press, release and click all land in the same frame, followed by the one frame at
            // the end.
            case "click":
                if ((go = Touchable(arg)) == null) return;
                go.SendMessage("OnPress", true);
                go.SendMessage("OnPress", false);
                go.SendMessage("OnClick");
                break;
            // Unlike click, the press is held across one frame, so scripts that check it in their
            // updates see it; a tap costs two frames in all.
            case "tap":
                if ((go = Touchable(arg)) == null) return;
                go.SendMessage("OnPress", true);
                Frames(1);
                go.SendMessage("OnPress", false);
                go.SendMessage("OnClick");
                break;
            case "press":
            case "release":
                // Sends only OnPress, never OnClick, so a button can stay held across other
                // commands and waits.
                if ((go = Touchable(arg)) != null) go.SendMessage("OnPress", a[0] == "press");
                break;
            case "wait":
                // Rounded to whole frames; the return skips the extra frame that the other acting
                // commands get.
                Frames((int)Math.Round(ParseFloat(arg) / frame));
                return;
            case "key":
                // The name must match a KeyCode member exactly, for example Space; otherwise
                // Enum.Parse throws.
                Input.keys_down.Add(Enum.Parse<KeyCode>(arg));
                break;
            case "tilt":
                // Only x is set; y and z go back to zero each time.
                Input.acceleration = new Vector3(ParseFloat(arg), 0, 0);
                break;
            case "touch":
                // Needs both X and Y. The position and the touching flag persist until untouch or
                // another touch.
                Input.mousePosition = new Vector3(ParseFloat(arg), ParseFloat(a[2]), 0);
                Input.touching = true;
                break;
            case "untouch":
                Input.touching = false;
                break;
            case "slide":
                if ((go = Touchable(arg)) == null) return;
                UISlider slider = go.GetComponent<UISlider>();
                slider.value = ParseFloat(a[2]);
                // The handler is called after the value is set, so the callbacks wired in Scenes,
                // such as SliderGas, read the new value.
                slider.onChange?.Invoke();
                break;
            case "pad":
                // One joystick entry is enough for the game to see a controller.
                Input.joysticks = new[] { "Gamepad" };
                break;
            case "axis":
                Input.axes[arg] = ParseFloat(a[2]);
                break;
            case "button":
                // Down and up arrive a frame apart, and then the usual final frame runs.
                Input.buttons_down.Add(arg);
                Frames(1);
                Input.buttons_up.Add(arg);
                break;
            case "show":
                Show(arg);
                return;
            case "find":
                // Matches the component's short type name, case-sensitive, and looks at active
                // objects only.
                foreach (GameObject g in Engine.objects.Where(g => g.activeInHierarchy && g.GetComponents<Component>().Any(c => c.GetType().Name == arg)))
                {
                    Component c = g.GetComponents<Component>().First(x => x.GetType().Name == arg);
                    // Lists the public bool fields that are true on the first matching component,
                    // for example the flag a Kit button was made with.
                    var flags = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.FieldType == typeof(bool) && (bool)f.GetValue(c)).Select(f => f.Name);
                    Console.WriteLine(g.name + " " + g.transform.position + " " + string.Join(" ", flags));
                }
                return;
            case "prefs":
                // Sorted by key so the listing is stable; values print in invariant culture.
                foreach (var kv in PlayerPrefs.values.OrderBy(kv => kv.Key))
                    Console.WriteLine(kv.Key + " = " + Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
                return;
            case "pick":
                if (!PlayGameServices.pick(arg)) Console.WriteLine("no " + arg + " in a shown list");
                break;
            case "peer":
                if (!Peer(a)) Console.WriteLine("peer: not in a room, or no such player (peer join|connect|ready|spawn|leave ID ...)");
                break;
            case "quit":
                // Frames and Program's read loop both check this flag, so the session ends after
                // this command.
                Engine.quit = true;
                return;
            case "help":
                Console.WriteLine("click NAME | tap NAME | press NAME | release NAME | wait SECONDS | key NAME | tilt X | touch X Y | untouch | slide NAME VALUE | pad | axis NAME VALUE | button NAME | show NAME | find TYPE | prefs | pick NAME | peer join|connect|leave ID | peer ready ID [host MAP] | peer spawn ID N | quit");
                return;
            default:
                Console.WriteLine("unknown command " + a[0] + " (help lists them)");
                return;
        }
        // One frame after each acting command lets the game react before the next line is read.
        Frames(1);
    }

    // What a remote player's copy of the game does: join, connect, get ready (as host of a map),
    // hand out a spawn point, leave. Messages are built with the game's own message classes.
    static bool Peer(string[] a)
    {
        // Every form needs a subcommand and a player id.
        if (a.Length < 3) return false;
        string id = a[2];
        switch (a[1])
        {
            case "join": return GPGMultiplayer.PeerJoins(id);
            case "connect": return GPGMultiplayer.PeerConnects(id);
            case "leave": return GPGMultiplayer.PeerLeaves(id);
            case "ready":
                // Host is true only when both host and a map follow. peer ready p1 host 3 sends
                // from_host 1 and map_id 3, while peer ready p1 sends from_host 0 and map_id -1.
                bool host = a.Length > 4 && a[3] == "host";
                // The plate text is the id upper-cased, so p1 shows as P1; the vehicle category
                // and id are 0.
                var init = new InitMessage { msg_id = MainMenu_GPGS.msg_init, from_host = host ? 1 : 0, map_id = host ? int.Parse(a[4]) : -1, veh_cat = 0, veh_id = 0, plate_text = id.ToUpper() };
                return GPGMultiplayer.PeerSends(id, init.Serialize());
            case "spawn":
                // Needs N as a fourth word. peer spawn p1 2 sends spawn 2, while a missing N
                // returns false and prints the usage line.
                return a.Length > 3 && GPGMultiplayer.PeerSends(id, new SpawnPointMessage { msg_id = MainMenu_GPGS.msg_spawnpoint, spawn = int.Parse(a[3]) }.Serialize());
        }
        // An unknown subcommand gets the same usage message.
        return false;
    }

    static void Show(string name)
    {
        // Not limited to active objects, so hidden panels and buttons can still be inspected.
        GameObject go = Find(name, false);
        if (go == null) { Console.WriteLine("no " + name); return; }
        string s = name + ": " + (go.activeInHierarchy ? "active" : "hidden") + " at " + go.transform.position;
        Vector3 e = go.transform.eulerAngles;
        // Rotation is printed only when some Euler angle is non-zero.
        if (e.x != 0 || e.y != 0 || e.z != 0) s += " rotated " + e;
        // Each extra part is added only when the object carries that component. The bar value
        // prints to two decimals, so 0.5 shows as 0.50.
        if (go.GetComponent<UILabel>() is UILabel l) s += " text \"" + l.text + "\"";
        if (go.GetComponent<UIProgressBar>() is UIProgressBar b) s += " value " + b.value.ToString("0.00", CultureInfo.InvariantCulture);
        if (go.GetComponent<UIButton>() is UIButton btn) s += " color " + btn.defaultColor;
        Console.WriteLine(s);
    }
}
