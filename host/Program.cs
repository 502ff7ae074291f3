// The example host: registers the scene builders, loads "Loading" and runs the commands read from standard input
// (shared/SCENES.md), doing the engine player's part: frames, touches, keys and clicks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// The simulated touches, one per finger id. Touch is a struct, so every change is written back
    /// into the list, and the list is passed to the engine with SendTouches.
    /// </summary>
    static readonly List<Touch> fingers = new List<Touch>();
    /// <summary>
    /// Keys kept down by "hold" until "unhold"; every later SetKeys call sends them as still held.
    /// </summary>
    static readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();

    static int Main()
    {
        // With the invariant culture, numbers print with '.' whatever the machine's locale, so the
        // output stays the same from run to run.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        EngineHost.RegisterScene("Loading", LoadingScene.Build);
        EngineHost.RegisterScene("Menu", MenuScene.Build);
        EngineHost.RegisterScene("Vehicles", VehiclesScene.Build);
        for (int i = 0; i < LevelScene.Names.Length; i++)
        {
            // The copy is needed because a for loop has one shared variable: without it every
            // lambda would see its final value, LevelScene.Names.Length.
            int index = i;
            EngineHost.RegisterScene(LevelScene.Names[i], () => LevelScene.Build(index));
        }
        EngineHost.RegisterScene("Outro", OutroScene.Build);

        SceneManager.LoadScene("Loading");
        // One frame runs before any command is read.
        Frame();
        string line;
        // Input ends on a quit request from the engine, at end of input, or on a "quit" line.
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            if (line == "quit")
            {
                break;
            }
            Run(line);
            // Output is flushed after each command, so whatever reads it sees each reply before
            // sending the next line.
            Console.Out.Flush();
        }
        EngineHost.Shutdown();
        Console.Out.Flush();
        return 0;
    }

    static void Run(string line)
    {
        // The line is trimmed and not empty, so parts[0] exists; arg keeps the rest of the line
        // with its inner spaces, so names with spaces still match.
        string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        string arg = line.Substring(parts[0].Length).Trim();
        switch (parts[0])
        {
            case "wait":
                // Seconds become frames at 60 per second, rounded up; the 1e-4 keeps a product
                // just above a whole number from adding a frame. "wait 0.5" gives 30 frames, and
                // "wait" with no number gives 0.
                int frames = (int)Math.Ceiling(Num(parts, 1) * 60 - 1e-4);
                for (int i = 0; i < frames && !EngineHost.QuitRequested; i++)
                {
                    Frame();
                }
                break;
            case "tap":
                int id = 0;
                // Takes the lowest id no current finger uses, so a tap does not collide with
                // fingers held by "touch".
                while (fingers.Any(f => f.fingerId == id))
                {
                    id++;
                }
                var tap = new Touch { fingerId = id, position = new Vector2(Num(parts, 1), Num(parts, 2)), phase = TouchPhase.Began, tapCount = 1 };
                fingers.Add(tap);
                Frame();
                // The first Frame changed the stored finger to Stationary, so the stale local copy
                // is read again before it is set to Ended; the second Frame sends Ended and then
                // removes it.
                tap = fingers.First(f => f.fingerId == id);
                tap.phase = TouchPhase.Ended;
                fingers[fingers.FindIndex(f => f.fingerId == id)] = tap;
                Frame();
                break;
            case "touch":
                // Coordinates come in pairs, and pair i drives finger i: "touch 10 20 30 40" holds
                // fingers 0 and 1, and a lone trailing number is ignored.
                for (int i = 0; i * 2 + 2 < parts.Length; i++)
                {
                    Hold(i, new Vector2(Num(parts, i * 2 + 1), Num(parts, i * 2 + 2)));
                }
                for (int i = 0; i < fingers.Count; i++)
                {
                    // A finger whose id has no pair this time ends: with five parts, finger 2
                    // needs parts[6], so it ends.
                    if (fingers[i].fingerId * 2 + 2 >= parts.Length)
                    {
                        End(i);
                    }
                }
                // No frame is run here: Canceled fingers are dropped now, Ended ones stay until
                // the next wait, tap, key, click or toggle runs a frame.
                fingers.RemoveAll(f => f.phase == TouchPhase.Canceled);
                SendTouches();
                break;
            case "release":
                for (int i = 0; i < fingers.Count; i++)
                {
                    End(i);
                }
                fingers.RemoveAll(f => f.phase == TouchPhase.Canceled);
                SendTouches();
                break;
            case "key":
            case "hold":
            case "unhold":
                KeyCode key;
                // Key names are matched against KeyCode without regard to case.
                if (!Enum.TryParse(arg, true, out key))
                {
                    Console.WriteLine("no key named " + arg);
                    break;
                }
                if (parts[0] == "unhold")
                {
                    heldKeys.Remove(key);
                    // The second list is empty, so a released key is never reported the way a
                    // newly given key is.
                    EngineHost.SetKeys(heldKeys.ToList(), new KeyCode[0]);
                    break;
                }
                // Distinct keeps a key that is already held from being listed twice.
                EngineHost.SetKeys(heldKeys.Concat(new[] { key }).Distinct().ToList(), new[] { key });
                if (parts[0] == "hold")
                {
                    heldKeys.Add(key);
                    break;
                }
                // A plain "key" is down for exactly one frame, then the held set is sent without
                // it, unless "hold" had added it.
                Frame();
                EngineHost.SetKeys(heldKeys.ToList(), new KeyCode[0]);
                break;
            case "click":
                Button button = FindButton(arg);
                if (button == null)
                {
                    Console.WriteLine("no button named " + arg);
                    break;
                }
                // The click runs the button's listeners directly, without touches, then one frame
                // lets the scene react.
                button.onClick.Invoke();
                Frame();
                break;
            case "toggle":
                Toggle toggle = Engine.ActiveComponents<Toggle>(true).FirstOrDefault(x => x.gameObject.name == arg);
                if (toggle == null)
                {
                    Console.WriteLine("no toggle named " + arg);
                    break;
                }
                // Flipping isOn is the only change; one frame then lets the scene react.
                toggle.isOn = !toggle.isOn;
                Frame();
                break;
            case "screen":
                PrintScreen();
                break;
            case "where":
                Transform w = FindObject(arg);
                if (w == null)
                {
                    Console.WriteLine("no object named " + arg);
                    break;
                }
                Vector3 p = w.position;
                // Coordinates print with at most two decimals: 1.5 prints as 1.5 and 2 as 2.
                Console.WriteLine(string.Format("{0} at ({1:0.##}, {2:0.##}, {3:0.##})", arg, p.x, p.y, p.z));
                break;
            default:
                Console.WriteLine("unknown command " + parts[0]);
                break;
        }
    }

    static float Num(string[] parts, int index)
    {
        float value;
        // A missing or unparsable number counts as 0.
        return index < parts.Length && float.TryParse(parts[index], NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
    }

    // Runs one frame with the current fingers, then moves their phases on (Began/Moved -> Stationary, Ended -> gone).
    static void Frame()
    {
        SendTouches();
        EngineHost.Frame();
        // Ended fingers are kept for exactly one frame so the engine sees them lift.
        fingers.RemoveAll(f => f.phase == TouchPhase.Ended);
        for (int i = 0; i < fingers.Count; i++)
        {
            Touch f = fingers[i];
            f.phase = TouchPhase.Stationary;
            f.deltaPosition = Vector2.zero;
            fingers[i] = f;
        }
        // The settled phases are sent again so the engine holds them until the next command.
        SendTouches();
    }

    static void SendTouches()
    {
        EngineHost.SetTouches(fingers.ToArray());
    }

    static void Hold(int id, Vector2 pos)
    {
        int i = fingers.FindIndex(f => f.fingerId == id);
        if (i < 0)
        {
            fingers.Add(new Touch { fingerId = id, position = pos, phase = TouchPhase.Began, tapCount = 1 });
            return;
        }
        Touch t = fingers[i];
        // The delta is measured from the last position: a finger moved from (10, 20) to (15, 20)
        // gets (5, 0).
        t.deltaPosition = pos - t.position;
        t.position = pos;
        // A finger no frame has seen yet stays Began, so the engine still sees it start.
        if (t.phase != TouchPhase.Began)
        {
            t.phase = TouchPhase.Moved;
        }
        fingers[i] = t;
    }

    // A finger that no frame has seen yet is dropped; any other ends on the next frame.
    static void End(int i)
    {
        Touch t = fingers[i];
        t.phase = t.phase == TouchPhase.Began ? TouchPhase.Canceled : TouchPhase.Ended;
        fingers[i] = t;
    }

    static Transform FindObject(string name)
    {
        return Engine.ActiveComponents<Transform>().FirstOrDefault(t => t.gameObject.name == name);
    }

    // The first active, interactable, shown button whose object has the name, else whose object or children show the
    // text (exact text first, then text starting with it); while a modal dialog is open, only the topmost one's buttons.
    static Button FindButton(string name)
    {
        // The last backdrop found counts as the topmost.
        ModalBackdrop modal = Engine.ActiveComponents<ModalBackdrop>().LastOrDefault();
        List<Button> buttons = Engine.ActiveComponents<Button>(true)
            .Where(b => b.interactable && Shown(b.transform) && (modal == null || b.GetComponentInParent<ModalBackdrop>() == modal)).ToList();
        Func<Button, Func<string, bool>, bool> shows = (b, match) =>
            b.GetComponentsInChildren<Text>().Any(x => x.gameObject.activeInHierarchy && x.text != null && match(x.text.Trim()));
        return buttons.FirstOrDefault(b => b.gameObject.name == name)
            ?? buttons.FirstOrDefault(b => shows(b, s => s == name))
            ?? buttons.FirstOrDefault(b => shows(b, s => s.StartsWith(name, StringComparison.Ordinal)));
    }

    static void PrintScreen()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
        foreach (Canvas canvas in Engine.ActiveComponents<Canvas>(true))
        {
            Transform parent = canvas.transform.parent;
            // Only root canvases are printed, one not nested in another canvas, so no element
            // prints twice.
            if (parent == null || parent.GetComponentInParent<Canvas>() == null)
            {
                Print(canvas.transform, canvas.gameObject.name);
            }
        }
    }

    // Whether the object can be seen: its world scale is not zero on any axis (so neither is any parent's).
    static bool Shown(Transform t)
    {
        Vector3 scale = t.lossyScale;
        return scale.x != 0 && scale.y != 0 && scale.z != 0;
    }

    static void Print(Transform t, string path)
    {
        // A hidden object is skipped together with its whole subtree.
        if (!t.gameObject.activeInHierarchy || !Shown(t))
        {
            return;
        }
        Text text = t.GetComponent<Text>();
        if (text != null && text.enabled)
        {
            // Line breaks become a literal \n, so each element prints on a single line; null text
            // prints as empty.
            Console.WriteLine("text " + path + ": " + (text.text ?? "").Replace("\r", "").Replace("\n", "\\n"));
        }
        // Buttons print whether or not they are interactable.
        if (t.GetComponent<Button>() != null)
        {
            Console.WriteLine("button " + path);
        }
        Image image = t.GetComponent<Image>();
        if (image != null && image.enabled)
        {
            // Fill prints with at most two decimals: 0.5 prints as 0.5 and 1 as 1.
            Console.WriteLine("image " + path + " fill=" + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            // Paths join the object names with '/', starting at the canvas, such as
            // Canvas/MenuBtn/Text.
            Print(child, path + "/" + child.gameObject.name);
        }
    }
}
