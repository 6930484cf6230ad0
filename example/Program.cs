// The start: loads the "Loading" scene and runs 1/60 s frames between commands read from
// standard input (see README.md): tap, press, release, drag, touch, untouch, wait, key, focus,
// show, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program
{
    /// <summary>
    /// The one simulated finger, kept across frames so that Frame can move its phase on; null while
    /// nothing touches the screen.
    /// </summary>
    static Touch? finger;

    static void Main()
    {
        // Set for the whole process, so number parsing and printing anywhere in the game uses '.'
        // as the decimal point, not only the calls here that name the culture.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        EngineHost.Start("Loading");
        string line;
        // Reading stops at end of input, or as soon as a quit command or the game itself sets
        // QuitRequested.
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            int hash = line.IndexOf('#');
            // A '#' starts a comment only at the start of a line or after a space, so in "tap
            // Skin#3" it stays the N-th marker that Find reads.
            if (hash >= 0 && (hash == 0 || line[hash - 1] == ' ')) line = line.Substring(0, hash);
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (!Run(words)) Console.Error.WriteLine("Bad command: " + line.Trim());
        }
    }

    /// <summary>
    /// Gives false for an unknown command or a missing target. Commands that leave the switch by
    /// break run one frame after acting; quit, wait, show and key return on their own.
    /// </summary>
    static bool Run(string[] w)
    {
        switch (w[0])
        {
            case "quit": EngineHost.QuitRequested = true; return true;
            case "wait":
                // Seconds are rounded to whole frames: with a frame time of 1/60 s, "wait 0.5"
                // runs 30 frames and "wait 0.01" runs 1.
                int frames = (int)Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) / EngineHost.FrameTime);
                // A quit raised during one of these frames stops the wait early.
                for (int i = 0; i < frames && !EngineHost.QuitRequested; i++) Frame();
                return true;
            case "show":
                GameObject shown = Find(w[1]);
                if (shown == null) return false;
                Show(shown, 0);
                return true;
            case "key":
                // The key is held for exactly one frame, then released.
                Input.HeldKeys.Add(Enum.Parse<KeyCode>(w[1]));
                Frame();
                Input.HeldKeys.Clear();
                return true;
            case "focus":
                EngineHost.SendFocus(bool.Parse(w[1]));
                break;
            case "touch":
                // The touch is not delivered here; the frame run after the switch reports it as
                // Began.
                finger = new Touch { position = new Vector2(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture)), phase = TouchPhase.Began };
                break;
            case "untouch":
                if (finger == null) return false;
                // Ending keeps the last position; with no finger down the command is refused.
                finger = new Touch { position = finger.Value.position, phase = TouchPhase.Ended };
                break;
            case "tap":
            case "press":
            case "release":
            case "drag":
                GameObject target = Find(w[1]);
                if (target == null) return false;
                // tap sends OnPress(true), OnPress(false) and OnClick; press sends only
                // OnPress(true); release sends only OnPress(false); drag sends only OnDrag with
                // the given delta. Objects that lack a handler ignore the message.
                if (w[0] != "release" && w[0] != "drag") target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                if (w[0] == "tap" || w[0] == "release") target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
                if (w[0] == "tap") target.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
                if (w[0] == "drag")
                    target.SendMessage("OnDrag", new Vector2(float.Parse(w[2], CultureInfo.InvariantCulture), float.Parse(w[3], CultureInfo.InvariantCulture)), SendMessageOptions.DontRequireReceiver);
                break;
            default: return false;
        }
        Frame();
        return true;
    }

    /// <summary>One frame, with the finger's phase as Unity reports it: Began once, then Stationary; Ended once.</summary>
    static void Frame()
    {
        // The touch list is rebuilt every frame from finger, so it holds at most one touch.
        Input.Touches.Clear();
        if (finger != null) Input.Touches.Add(finger.Value);
        EngineHost.Frame();
        // The phase moves on only after the frame has run, so Began and Ended are each seen in
        // exactly one frame, and the finger is gone after Ended.
        if (finger?.phase == TouchPhase.Began) finger = new Touch { position = finger.Value.position, phase = TouchPhase.Stationary };
        else if (finger?.phase == TouchPhase.Ended) finger = null;
    }

    /// <summary>Names separated by '/', each among the active descendants of the one before; NAME#N is the N-th.</summary>
    static GameObject Find(string path)
    {
        // A null current means the first name is looked up among all active objects.
        GameObject current = null;
        foreach (string part in path.Split('/'))
        {
            string name = part;
            int n = 1, hash = part.LastIndexOf('#');
            // hash > 0 keeps a leading '#' in the name. For "Skin#3" the name is "Skin" and n is
            // 3, so two matches are skipped.
            if (hash > 0) { name = part.Substring(0, hash); n = int.Parse(part.Substring(hash + 1)); }
            GameObject within = current;
            // A match may sit at any depth below the previous object, not only as its child; ties
            // follow the order of ActiveObjects.
            current = EngineHost.ActiveObjects.Where(o => o.name == name && (within == null || IsBelow(o, within))).Skip(n - 1).FirstOrDefault();
            if (current == null) return null;
        }
        return current;
    }

    static bool IsBelow(GameObject o, GameObject ancestor)
    {
        for (Transform t = o.transform.parent; t != null; t = t.parent) if (t.gameObject == ancestor) return true;
        return false;
    }

    /// <summary>
    /// Prints one line per object, indented two spaces per level. A label adds its text in quotes
    /// with newlines written as \n. A sprite adds its name in brackets, and "fill=0.33" for a fill
    /// of 0.333. A disabled button adds "(off)", and an object with a Collider2D adds its world
    /// x,y.
    /// </summary>
    static void Show(GameObject o, int depth)
    {
        string line = new string(' ', 2 * depth) + o.name;
        UILabel label = o.GetComponent<UILabel>();
        if (label != null) line += " \"" + label.text.Replace("\n", "\\n") + "\"";
        UISprite sprite = o.GetComponent<UISprite>();
        if (sprite != null)
        {
            line += " [" + sprite.spriteName + "]";
            if (sprite.fillAmount < 1f) line += " fill=" + sprite.fillAmount.ToString("0.##", CultureInfo.InvariantCulture);
        }
        UIButton button = o.GetComponent<UIButton>();
        if (button != null && !button.enabled) line += " (off)";
        if (o.GetComponent<Collider2D>() != null)
        {
            Vector3 p = o.transform.position;
            line += " @" + p.x.ToString("0.##", CultureInfo.InvariantCulture) + "," + p.y.ToString("0.##", CultureInfo.InvariantCulture);
        }
        Console.WriteLine(line);
        foreach (Transform child in o.transform)
            if (child.gameObject.activeSelf) Show(child.gameObject, depth + 1);
    }
}
