/*
 * Drives the game from text commands. Run turns a command into pointer events or mouse messages on
 * objects found by address, runs frames until the engine is idle, and renders the shown objects as
 * text. Find and Address work over the same list of shown objects, so an address printed by Screen
 * can be typed back in. Press, MoveTo and Release share the pressed object, so a held drag spans
 * several commands and must begin with press.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: loads a scene, runs frames, hands typed input to the objects and
/// shows what is on screen. Objects are named by address: a name ("Continue"), a name with its
/// place among the shown objects of that name ("HandSlot.3"), or a path ("HandSlot.3/Card").
/// </summary>
public static class Host
{
    /// <summary>The least a command lasts: a second of game time, as a person takes.</summary>
    public const int MIN_FRAMES = 30;
    const int MAX_FRAMES = 200000;
    /// <summary>
    /// The object that took the last press: set by Press, read by MoveTo and cleared by Release.
    /// </summary>
    static GameObject pressed;

    const string HELP = "click A | dclick A | hover A | drag A B | press A | moveto B | release | show | quit";

    public static void Start(string scene = "Menu")
    {
        // Every scene load goes through Scenes.Build, which makes the scene's objects in code.
        Engine.sceneBuilder = Scenes.Build;
        Engine.quitRequested = false;
        Engine.LoadNow(scene);
        Engine.RunUntilIdle(MIN_FRAMES, MAX_FRAMES);
    }

    /// <summary>Runs one command, then frames until nothing is pending; returns the screen.</summary>
    public static string Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return Screen();
        }
        try
        {
            switch (words[0])
            {
                // A command with no name leaves words[1] out of range, which is caught below and
                // answered as a missing name.
                case "click": Click(Find(words[1])); break;
                // Find runs again before the second click because the first click can change what
                // is shown; no frames run between the two clicks.
                case "dclick": Click(Find(words[1])); Click(Find(words[1])); break;
                case "hover": Hover(Find(words[1])); break;
                case "drag": Drag(Find(words[1]), Find(words[2])); break;
                // Press and moveto run only two frames, so a held press carries over to the next
                // command instead of lasting the usual minimum.
                case "press": Press(Find(words[1])); return Frames(2);
                case "moveto": MoveTo(Find(words[1])); return Frames(2);
                case "release": Release(); break;
                case "quit": Application.Quit(); return "";
                case "show": break;
                default: return "unknown command: " + words[0] + "\n" + HELP + "\n";
            }
        }
        catch (ArgumentException e)
        {
            return e.Message + "\n";
        }
        catch (IndexOutOfRangeException)
        {
            return "missing a name\n" + HELP + "\n";
        }
        Engine.RunUntilIdle(MIN_FRAMES, MAX_FRAMES);
        return Screen();
    }

    static string Frames(int count)
    {
        Engine.RunUntilIdle(count, count);
        return Screen();
    }

    /// <summary>A button, toggle or entry takes a pointer click; a sprite takes the mouse down and up.</summary>
    public static void Click(GameObject go)
    {
        // Each handler is called through its own Send, so one that throws is logged and the others
        // still run.
        IPointerClickHandler[] handlers = go.GetComponents<IPointerClickHandler>();
        if (handlers.Length > 0)
        {
            foreach (IPointerClickHandler handler in handlers)
            {
                Send(() => handler.OnPointerClick(new PointerEventData { button = PointerEventData.InputButton.Left, position = go.transform.position }));
            }
            return;
        }
        // An object with no pointer-click handler gets a press and a release, with no frames
        // between them.
        Press(go);
        Release();
    }

    public static void Hover(GameObject go)
    {
        Input.mousePosition = go.transform.position;
        // Both the mouse message and any pointer-enter handlers are sent, so sprite objects and UI
        // objects both see the hover.
        go.SendMessage("OnMouseEnter");
        foreach (IPointerEnterHandler handler in go.GetComponents<IPointerEnterHandler>())
        {
            Send(() => handler.OnPointerEnter(new PointerEventData { position = go.transform.position }));
        }
    }

    public static void Press(GameObject go)
    {
        pressed = go;
        Input.mousePosition = go.transform.position;
        // The button state is set only while OnMouseDown is delivered and is cleared right after.
        Input.SetMouseButton(0, true, false);
        go.SendMessage("OnMouseDown");
        Input.SetMouseButton(0, false, false);
    }

    public static void MoveTo(GameObject target)
    {
        if (!pressed)
        {
            throw new ArgumentException("nothing is pressed");
        }
        Input.mousePosition = target.transform.position;
        // The drag message goes to the pressed object, not to the target; the target only supplies
        // the new mouse position.
        pressed.SendMessage("OnMouseDrag");
    }

    public static void Release()
    {
        if (!pressed)
        {
            throw new ArgumentException("nothing is pressed");
        }
        Input.SetMouseButton(0, false, true);
        pressed.SendMessage("OnMouseUp");
        Input.SetMouseButton(0, false, false);
        // Because pressed is cleared here, a second release without a new press throws.
        pressed = null;
    }

    /// <summary>A sprite is pressed, moved over the target and let go; a UI entry is dragged and dropped on the list the target is in.</summary>
    public static void Drag(GameObject go, GameObject target)
    {
        DraggableUIObject ui = go.GetComponent<DraggableUIObject>();
        if (ui == null)
        {
            // Two frames run after the press and after the move, so the sprite's handlers can
            // react between the steps.
            Press(go);
            Engine.RunUntilIdle(2, 2);
            MoveTo(target);
            Engine.RunUntilIdle(2, 2);
            Release();
            return;
        }
        Transform list = target.transform;
        // Walks up from the target to the first object with a drop handler, so an entry inside a
        // list drops on that list.
        while (list != null && list.GetComponent<IDropHandler>() == null)
        {
            list = list.parent;
        }
        if (list == null)
        {
            throw new ArgumentException(target.name + " is in no list to drop on");
        }
        // The engine's layout group would set these: entries side by side, 100 apart.
        LayOut(go.transform.parent);
        LayOut(list);
        // With entries 100 apart, a point 50 left of the target lies halfway to the entry before
        // it. When the target is the list itself, the point lies 1000 to the right of the list.
        Vector2 point = target.transform.position + new Vector3(target.transform == list ? 1000f : -50f, 0f);
        PointerEventData data = new PointerEventData { position = go.transform.position };
        // The calls follow the event system's order for one drag: begin at the entry's place, drag
        // to the point, enter the list, drop, then end.
        Send(() => ((IBeginDragHandler)ui).OnBeginDrag(data));
        data.position = point;
        Send(() => ((IDragHandler)ui).OnDrag(data));
        Send(() => ((IPointerEnterHandler)list.GetComponent<IDropHandler>()).OnPointerEnter(data));
        Send(() => list.GetComponent<IDropHandler>().OnDrop(data));
        Send(() => ((IEndDragHandler)ui).OnEndDrag(data));
    }

    /// <summary>Calls a handler as the engine's event system does: what it throws is logged, and the game goes on.</summary>
    static void Send(Action call)
    {
        try
        {
            call();
        }
        catch (Exception e)
        {
            Engine.LogException(e);
        }
    }

    /// <summary>
    /// True when t or any of its ancestors has a MiniCard; Screen leaves such text to the card's
    /// own line.
    /// </summary>
    static bool OnCard(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            if (t.GetComponent<MiniCard>() != null)
            {
                return true;
            }
        }
        return false;
    }

    static void LayOut(Transform list)
    {
        for (int i = 0; i < list.childCount; i++)
        {
            list.GetChild(i).localPosition = new Vector3(i * 100f, 0f);
        }
    }

    /// <summary>The shown objects, depth first in the order they were made.</summary>
    static List<GameObject> Shown()
    {
        List<GameObject> shown = new List<GameObject>();
        foreach (GameObject go in Engine.Objects)
        {
            if (go.transform.parent == null)
            {
                // Only roots start a walk, because their children are reached through Walk.
                Walk(go.transform, shown);
            }
        }
        return shown;
    }

    static void Walk(Transform t, List<GameObject> shown)
    {
        // activeSelf is checked on each object, so an inactive object hides its whole subtree.
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        shown.Add(t.gameObject);
        for (int i = 0; i < t.childCount; i++)
        {
            Walk(t.GetChild(i), shown);
        }
    }

    static string BaseName(GameObject go)
    {
        // Clones are listed under their template's name.
        return go.name.Replace("(Clone)", "");
    }

    public static GameObject Find(string address)
    {
        List<GameObject> shown = Shown();
        GameObject found = null;
        foreach (string part in address.Split('/'))
        {
            string[] pieces = part.Split('.');
            // A number after the last dot is the index among the matches; otherwise the whole part
            // is the name, with index 0. For "HandSlot.3/Card", the first part picks the fourth
            // shown HandSlot anywhere, and the second part picks the first Card whose parent is
            // that slot.
            int index = pieces.Length > 1 && int.TryParse(pieces[pieces.Length - 1], out int n) ? n : 0;
            string name = pieces.Length > 1 && int.TryParse(pieces[pieces.Length - 1], out _) ? part.Substring(0, part.LastIndexOf('.')) : part;
            List<GameObject> matches = shown.FindAll(go => BaseName(go) == name && (found == null || go.transform.parent == found.transform));
            if (index >= matches.Count)
            {
                throw new ArgumentException("nothing shown is named " + address);
            }
            found = matches[index];
        }
        return found;
    }

    /// <summary>
    /// Builds an address that Find resolves back to go. It is the plain name when go is the only
    /// shown object of that name and is either a root or not a clone. Otherwise it is the parent's
    /// address plus the name, with an index when several siblings share the name. A root with
    /// duplicates gets its index among all shown objects of that name.
    /// </summary>
    public static string Address(GameObject go, List<GameObject> shown)
    {
        string name = BaseName(go);
        List<GameObject> same = shown.FindAll(o => BaseName(o) == name);
        Transform parent = go.transform.parent;
        if (same.Count == 1 && (parent == null || !go.name.EndsWith("(Clone)")))
        {
            return name;
        }
        if (parent != null)
        {
            List<GameObject> siblings = same.FindAll(o => o.transform.parent == parent);
            return Address(parent.gameObject, shown) + "/" + name + (siblings.Count > 1 ? "." + siblings.IndexOf(go) : "");
        }
        return name + "." + same.IndexOf(go);
    }

    /// <summary>Every shown text with its object's address, then the cards, then what can be clicked.</summary>
    public static string Screen()
    {
        List<GameObject> shown = Shown();
        StringBuilder screen = new StringBuilder();
        List<string> clickable = new List<string>();
        foreach (GameObject go in shown)
        {
            Text text = go.GetComponent<Text>();
            // Empty and disabled texts are left out, and so is text on a card, which the card's
            // line sums up.
            if (text != null && text.enabled && text.text != "" && !OnCard(go.transform))
            {
                screen.Append(Address(go, shown)).Append(": ").Append(text.text.Replace("\n", " ")).Append('\n');
            }
            MiniCard card = go.GetComponent<MiniCard>();
            if (card != null && card.card != null)
            {
                screen.Append(Address(go, shown)).Append(": card ").Append(card.card.data.cardName)
                    .Append(' ').Append(card.card.level).Append(" star, cost ").Append(card.card.data.cost).Append('\n');
            }
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null)
            {
                clickable.Add(Address(go, shown) + (toggle.isOn ? "[x]" : "[ ]"));
            }
            else if (go.GetComponent<IPointerClickHandler>() != null || card != null || go.GetComponent<DraggableUIObject>() != null)
            {
                clickable.Add(Address(go, shown));
            }
        }
        // The clickable addresses end the screen on one line after "> ", separated by two spaces.
        screen.Append("> ").Append(string.Join("  ", clickable)).Append('\n');
        return screen.ToString();
    }
}
