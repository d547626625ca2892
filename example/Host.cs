/*
 * Boot registers the two scene builders under their level names and loads Splash, and Quit
 * broadcasts OnApplicationQuit and then saves PlayerPrefs. Command splits each typed line into a
 * verb and the rest, then acts on the engine or on a control found by path. Unless the verb was
 * quit, it then advances the engine one Step. Pointer commands reach their control through Input,
 * which runs each step under Guard, so an exception from a step goes to Engine.Report instead of
 * ending the command loop. Show reads the scene back as lines of text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's part, as the device and Unity would play it: loads the levels, runs frames, and
/// hands the player's typed commands to the game (see README.md for the commands).
/// </summary>
public static class Host
{
    public static void Boot()
    {
        Engine.RegisterLevel("Splash", Scenes.Splash);
        Engine.RegisterLevel("Slots", Scenes.Slots);
        Engine.LoadLevel("Splash");
    }

    public static void Quit()
    {
        Engine.Broadcast("OnApplicationQuit", null);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Runs one command, then one frame; false once the player quits.
    /// </summary>
    public static bool Command(string line)
    {
        line = line.Trim();
        // Example: "swipe Slots/Sheet -40" gives verb "swipe", rest "Slots/Sheet -40", path
        // "Slots/Sheet" and last "-40". With no space in rest, path is all of rest and last is
        // empty. Tap, type, wait and focus use the whole rest, so their argument may hold spaces.
        var verb = line.Split(' ')[0];
        var rest = line.Substring(verb.Length).Trim();
        var cut = rest.LastIndexOf(' ');
        var path = cut < 0 ? rest : rest.Substring(0, cut);
        var last = cut < 0 ? "" : rest.Substring(cut + 1);
        switch (verb)
        {
            case "tap":
                // A tap is a press, then a tap, with no release; UIControl.OnInput calls Tapped
                // and, by default, the wired method on the tap.
                Input(rest, c => Send(c, POINTER_INFO.INPUT_EVENT.PRESS), c => Send(c, POINTER_INFO.INPUT_EVENT.TAP));
                break;
            case "swipe":
                Input(path, c => Send(c, POINTER_INFO.INPUT_EVENT.PRESS),
                    c => Send(c, POINTER_INFO.INPUT_EVENT.DRAG, new Vector3(Number(last), 0f, 0f)),
                    c => Send(c, POINTER_INFO.INPUT_EVENT.RELEASE));
                break;
            case "slide":
                // The slider's value is set directly between press and release, which raises its
                // value-changed delegates. A control that is not a UISlider throws
                // InvalidCastException, which Guard reports.
                Input(path, c => Send(c, POINTER_INFO.INPUT_EVENT.PRESS), c => ((UISlider)c).Value = Number(last),
                    c => Send(c, POINTER_INFO.INPUT_EVENT.RELEASE));
                break;
            case "type":
                Engine.Type(rest);
                break;
            case "wait":
                Engine.Run(Number(rest));
                break;
            case "focus":
                Engine.Broadcast("OnApplicationFocus", rest == "on");
                break;
            case "video":
                // The ad network reports the video watched to its end, then the ad closed.
                Guard(() => FlurryAndroidManager.onVideoCompletedEvent?.Invoke("VideoAd"));
                Guard(() => FlurryAndroidManager.onAdClosedEvent?.Invoke("VideoAd"));
                break;
            case "show":
                foreach (var shown in Show())
                    Console.WriteLine(shown);
                break;
            case "quit":
                return false;
            case "":
                break;
            default:
                Console.WriteLine("unknown command: " + verb);
                break;
        }
        // Runs after every command but quit, so an empty or unknown line still advances one frame.
        Engine.Step();
        return true;
    }

    /// <summary>
    /// The screen as text: showing panels, visible texts, items out of a pool and playing clips.
    /// </summary>
    public static IEnumerable<string> Show()
    {
        foreach (var g in Engine.Scene())
        {
            var panel = g.GetComponent<UIBistateInteractivePanel>();
            if (panel != null && panel.showing) yield return "panel " + Path(g);
            var text = g.GetComponent<SpriteText>();
            // Hidden checks this object and every ancestor, so a text under any hidden bistate
            // panel is left out.
            if (text != null && !Hidden(g.transform)) yield return "text " + Path(g) + ": " + text.Text;
            string prefab;
            foreach (var pool in PoolManager.Pools.Values)
                if (pool.spawned.TryGetValue(g.transform, out prefab))
                    yield return "item " + Path(g.transform.parent.gameObject) + ": " + prefab;
            var animation = g.GetComponent<Animation>();
            var playing = animation == null ? null : animation.Cast<AnimationState>().FirstOrDefault(s => animation.IsPlaying(s.name));
            if (playing != null) yield return "anim " + Path(g) + ": " + playing.name;
        }
    }

    public static string Path(GameObject g)
    {
        return g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;
    }

    private static bool Hidden(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            var panel = t.GetComponent<UIBistateInteractivePanel>();
            if (panel != null && !panel.showing) return true;
        }
        return false;
    }

    // Where siblings share a name, each is tried: the first active control found gets the input.
    private static void Input(string path, params Action<UIControl>[] steps)
    {
        var controls = Engine.Find(path).Select(g => g.GetComponent<UIControl>()).Where(c => c != null).ToList();
        // The fallback can pick an inactive control. UIControl.OnInput ignores that control's
        // pointer events, though a slide still sets its value.
        var control = controls.FirstOrDefault(c => c.gameObject.activeInHierarchy) ?? controls.FirstOrDefault();
        if (control == null)
        {
            Console.WriteLine("no control at " + path);
            return;
        }
        foreach (var step in steps)
            Guard(() => step(control));
    }

    private static void Send(UIControl control, POINTER_INFO.INPUT_EVENT evt, Vector3 delta = default(Vector3))
    {
        control.OnInput(new POINTER_INFO { evt = evt, inputDelta = delta });
    }

    private static void Guard(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Engine.Report(e);
        }
    }

    private static float Number(string text)
    {
        // The invariant culture always reads a dot as the decimal point; an empty or non-numeric
        // text throws FormatException.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }
}
