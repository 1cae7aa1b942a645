// The start: it stands in for the Unity player. It builds SampleScene (Scene.cs), runs the engine
// stand-in's frames and takes the player's input as typed commands, one a line (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Turns each typed command line into frames and input for the scene and prints whatever text the
/// command returns.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Host.Start();
        string line;
        // The loop ends at the end of input or once the engine reports a quit request, whichever
        // comes first.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var output = Host.Execute(line);
            if (output.Length > 0) Console.Write(output);
            // A typed quit ends the loop here, whatever QuitRequested says afterwards.
            if (line.Trim() == "quit") break;
        }
        return 0;
    }
}

/// <summary>The host's part: frames, keys, pointer, UI clicks and the screen listing.</summary>
public static class Host
{
    /// <summary>
    /// The 3D object the pointer last entered. It is tracked apart from EventSystem.hovered, which
    /// holds the hovered UI element.
    /// </summary>
    static GameObject hovered3D;
    /// <summary>
    /// Numbers in commands are parsed, and numbers in listings printed, with '.' as the decimal
    /// mark, whatever the machine's locale.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    /// <summary>A fresh player: forgets everything and builds SampleScene.</summary>
    public static void Start()
    {
        // The engine is reset before the scene is registered and loaded, and both hover fields are
        // cleared, so nothing from an earlier run stays hovered.
        Engine.Reset();
        PlayerPrefs.Reload();
        hovered3D = null;
        EventSystem.hovered = null;
        SceneManager.Register("SampleScene", Scene.Build);
        SceneManager.LoadScene("SampleScene");
    }

    public static void Wait(float seconds)
    {
        // Seconds become a whole number of frames, never fewer than one. With 0.02 s frames, "wait
        // 0.5" runs 25 frames, and "wait 0" or a negative time still runs 1.
        int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / Engine.FrameTime));
        // Stops early if a frame asks to quit.
        for (int i = 0; i < frames && !Engine.QuitRequested; i++) Engine.Frame();
    }

    /// <summary>An input frame: one frame (0.02 s) in which the game sees the input.</summary>
    static void InputFrame(Action beforeUpdate = null)
    {
        // The input is applied before the frame, so the game's updates in that frame see it.
        beforeUpdate?.Invoke();
        Engine.Frame();
    }

    public static string Execute(string line)
    {
        // The line splits into the command word and the rest, so a path with spaces stays whole in
        // the argument.
        var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # produce no output.
        if (parts.Length == 0 || parts[0].StartsWith("#")) return "";
        var arg = parts.Length > 1 ? parts[1].Trim() : "";
        try
        {
            switch (parts[0])
            {
                case "wait": Wait(float.Parse(arg, Inv)); return "";
                // A tap is seen in one frame only. "hold" and "release" keep a key down across any
                // number of frames in between.
                case "key": { var k = Key(arg); InputFrame(() => Input.Tap(k)); return ""; }
                case "hold": { var k = Key(arg); InputFrame(() => Input.Press(k)); return ""; }
                case "release": { var k = Key(arg); InputFrame(() => Input.Release(k)); return ""; }
                case "mouse":
                    {
                        var xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        // A missing y coordinate throws IndexOutOfRangeException, which becomes a
                        // "bad command" reply.
                        Input.mousePosition = new Vector3(float.Parse(xy[0], Inv), float.Parse(xy[1], Inv), 0);
                        // The 3D hover is updated inside the same frame that sees the new
                        // position.
                        InputFrame(UpdateHover);
                        return "";
                    }
                case "scroll": InputFrame(() => Input.Scroll(float.Parse(arg, Inv))); return "";
                case "click": Click(Button(arg)); return "";
                case "press":
                    {
                        // A trailing left, right or middle picks the button; otherwise the left
                        // button is used.
                        var (path, button) = SplitButton(arg);
                        var go = FindUI(path);
                        if (go == null) return "no active element " + path + "\n";
                        Press(go, button);
                        return "";
                    }
                case "hover": { var go = FindUI(arg); if (go == null) return "no active element " + arg + "\n"; InputFrame(() => Hover(go)); return ""; }
                case "leave": { var go = FindUI(arg); if (go == null) return "no active element " + arg + "\n"; InputFrame(() => Leave(go)); return ""; }
                case "set":
                    {
                        // The path is the shortest prefix that names an active element; the rest is the value.
                        int i = arg.IndexOf(' ');
                        while (i > 0 && FindUI(arg.Substring(0, i)) == null) i = arg.IndexOf(' ', i + 1);
                        // No prefix up to a space named an active element, or there was no space
                        // at all.
                        if (i < 0) return "usage: set PATH VALUE\n";
                        var go = FindUI(arg.Substring(0, i));
                        if (go == null) return "no active element " + arg.Substring(0, i) + "\n";
                        var err = Set(go, arg.Substring(i + 1));
                        // One frame runs so the game reacts to the new value.
                        Engine.Frame();
                        return err;
                    }
                case "screen": return Screen();
                case "objects": return Objects(arg);
                case "quit": Application.Quit(); return "";
                default: return "unknown command: " + parts[0] + "\n";
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            return "bad command: " + line + " (" + e.Message + ")\n";
        }
    }

    /// <summary>
    /// Names match KeyCode members ignoring case. An unknown name throws ArgumentException, caught
    /// in Execute.
    /// </summary>
    static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

    /// <summary>
    /// An empty name means the left button, so "click" alone clicks left.
    /// </summary>
    static PointerEventData.InputButton Button(string name) => name switch
    {
        "right" => PointerEventData.InputButton.Right,
        "middle" => PointerEventData.InputButton.Middle,
        "" or "left" => PointerEventData.InputButton.Left,
        _ => throw new ArgumentException("button is left, right or middle"),
    };

    /// <summary>
    /// For example, "Menu/Ok right" gives ("Menu/Ok", Right) and "Menu/Ok" gives ("Menu/Ok", Left).
    /// A lone "right", with no space, is kept as a path.
    /// </summary>
    static (string, PointerEventData.InputButton) SplitButton(string arg)
    {
        var i = arg.LastIndexOf(' ');
        if (i > 0 && (arg.EndsWith(" left") || arg.EndsWith(" right") || arg.EndsWith(" middle"))) return (arg.Substring(0, i), Button(arg.Substring(i + 1)));
        return (arg, PointerEventData.InputButton.Left);
    }

    // ---- pointer events, as the EventSystem sends them ----
    static PointerEventData Data(PointerEventData.InputButton b, GameObject go) =>
        new PointerEventData(EventSystem.current) { button = b, position = Input.mousePosition, pointerEnter = go, pointerPress = go };

    /// <summary>
    /// Components that are Behaviours count only while active and enabled; any other component
    /// always counts.
    /// </summary>
    static IEnumerable<T> Handlers<T>(GameObject go) => go.GetComponents<Component>().OfType<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled);

    /// <summary>The first object from go up its parents that handles T gets the event.</summary>
    static void ExecuteUp<T>(GameObject go, Action<T> send)
    {
        // Stops at the nearest object, going up from go, that has any handler, and sends the event
        // to every handler there. A null or destroyed go sends nothing.
        for (var t = go ? go.transform : null; t != null; t = t.parent)
        {
            var hs = Handlers<T>(t.gameObject).ToList();
            if (hs.Count == 0) continue;
            foreach (var h in hs) send(h);
            return;
        }
    }

    /// <summary>
    /// Unlike ExecuteUp, every ancestor's enter handlers run. ToList takes a snapshot first, so
    /// handlers that change components do not alter the list being walked.
    /// </summary>
    static void Enter(GameObject go)
    {
        var d = Data(PointerEventData.InputButton.Left, go);
        for (var t = go.transform; t != null; t = t.parent)
            foreach (var h in Handlers<IPointerEnterHandler>(t.gameObject).ToList()) h.OnPointerEnter(d);
    }
    static void Exit(GameObject go)
    {
        // A destroyed or null object gets no exit.
        if (!go) return;
        var d = Data(PointerEventData.InputButton.Left, go);
        for (var t = go.transform; t != null; t = t.parent)
            foreach (var h in Handlers<IPointerExitHandler>(t.gameObject).ToList()) h.OnPointerExit(d);
    }

    /// <summary>The button goes down over go: pointer down (up and click follow with ReleaseOn).</summary>
    static void ClickOn(GameObject go, PointerEventData.InputButton b)
    {
        var d = Data(b, go);
        ExecuteUp<IPointerDownHandler>(go, h => h.OnPointerDown(d));
    }
    /// <summary>The button comes up a frame after it went down: then the EventSystem sends up and click.</summary>
    static void ReleaseOn(GameObject go, PointerEventData.InputButton b)
    {
        // go is null when the click found nothing or the object was destroyed between the two
        // frames.
        if (!go) return;
        var d = Data(b, go);
        ExecuteUp<IPointerUpHandler>(go, h => h.OnPointerUp(d));
        ExecuteUp<IPointerClickHandler>(go, h => h.OnPointerClick(d));
    }

    static void Hover(GameObject go)
    {
        // The previously hovered element gets an exit only if it differs; go gets an enter again
        // even when it was already hovered.
        if (EventSystem.hovered && EventSystem.hovered != go) Exit(EventSystem.hovered);
        EventSystem.hovered = go;
        Enter(go);
    }
    static void Leave(GameObject go)
    {
        Exit(go);
        // Hover is cleared only when it was go, so leaving some other element keeps the current
        // hover.
        if (EventSystem.hovered == go) EventSystem.hovered = null;
    }

    /// <summary>The 3D object under the pointer, as a PhysicsRaycaster finds it from the main camera.</summary>
    public static GameObject Under()
    {
        // With no main camera nothing is under the pointer. The ray reaches only as far as the
        // camera's far clip plane.
        var cam = Camera.main;
        if (cam == null) return null;
        return Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out var hit, cam.farClipPlane) ? hit.collider.gameObject : null;
    }

    static void UpdateHover()
    {
        // While a UI element is hovered, the 3D hover stays as it is.
        if (EventSystem.hovered) return;
        var now = Under();
        if (now == hovered3D) return;
        if (hovered3D) Exit(hovered3D);
        hovered3D = now;
        if (now) Enter(now);
    }

    /// <summary>
    /// Two input frames: the button goes down in the first and comes up in the second. go is
    /// captured in the first and reused in the second. The mouse key is offset by the button
    /// number, so Right (1) taps Mouse1.
    /// </summary>
    static void Click(PointerEventData.InputButton b)
    {
        GameObject go = null;
        InputFrame(() =>
        {
            Input.Tap(KeyCode.Mouse0 + (int)b);
            if (EventSystem.hovered) go = EventSystem.hovered;
            else { UpdateHover(); go = Under(); }
            if (go) ClickOn(go, b);
        });
        InputFrame(() => ReleaseOn(go, b));
    }

    /// <summary>Clicks a UI element: the pointer is over it while the mouse button goes down, and up a frame later.</summary>
    public static void Press(GameObject go, PointerEventData.InputButton b = PointerEventData.InputButton.Left)
    {
        // The element hovered before the press, restored in the second frame.
        GameObject was = null;
        InputFrame(() =>
        {
            was = EventSystem.hovered;
            Hover(go);
            EventSystem.current?.SetSelectedGameObject(go);
            Input.Tap(KeyCode.Mouse0 + (int)b);
            ClickOn(go, b);
        });
        InputFrame(() =>
        {
            ReleaseOn(go, b);
            if (go) Leave(go);
            if (was && was != go) Hover(was);
        });
    }

    /// <summary>
    /// The first matching component wins, checked in the order slider, toggle, dropdown, text
    /// field.
    /// </summary>
    static string Set(GameObject go, string value)
    {
        if (go.GetComponent<Slider>() is Slider s) { s.value = float.Parse(value, Inv); return ""; }
        // Any other value, such as "yes", turns the toggle off.
        if (go.GetComponent<Toggle>() is Toggle t) { t.isOn = value == "on" || value == "true" || value == "1"; return ""; }
        if (go.GetComponent<TMP_Dropdown>() is TMP_Dropdown d)
        {
            // An option's text is matched first. Only when no option's text matches is the value
            // read as an index, so "2" picks an option named "2" before index 2.
            var i = d.options.FindIndex(o => o.text == value);
            d.value = i >= 0 ? i : int.Parse(value, Inv);
            return "";
        }
        if (go.GetComponent<TMP_InputField>() is TMP_InputField f) { f.text = value; return ""; }
        return go.name + " is not a slider, toggle, dropdown or text field\n";
    }

    // ---- finding and listing ----
    static IEnumerable<Transform> Roots() => Engine.AllObjects().Where(g => g.transform.parent == null).Select(g => g.transform);

    /// <summary>
    /// "Item#3" picks the third active "Item"; a name starting with '#' is not split. When TryParse
    /// fails it sets n to 0, so the else branch puts it back to 1.
    /// </summary>
    static Transform Named(IEnumerable<Transform> candidates, string part)
    {
        int n = 1;
        var hash = part.LastIndexOf('#');
        if (hash > 0 && int.TryParse(part.Substring(hash + 1), out n)) part = part.Substring(0, hash); else n = 1;
        return candidates.Where(t => t.name == part && t.gameObject.activeInHierarchy).Skip(n - 1).FirstOrDefault();
    }

    /// <summary>
    /// Depth first: each root, then its children in order, each followed by its own children.
    /// </summary>
    static IEnumerable<Transform> All() => Roots().SelectMany(Descend);
    static IEnumerable<Transform> Descend(Transform t) { yield return t; foreach (Transform c in t) foreach (var d in Descend(c)) yield return d; }

    /// <summary>An active object by name, NAME#N for the Nth of that name, or a path NAME/child/... .</summary>
    public static GameObject FindUI(string path)
    {
        // The first part is searched through the whole scene at any depth; each later part only
        // among the current object's direct children. Inactive objects never match.
        var parts = path.Split('/');
        var cur = Named(All(), parts[0]);
        for (int i = 1; i < parts.Length && cur != null; i++) cur = Named(cur.Cast<Transform>(), parts[i]);
        return cur ? cur.gameObject : null;
    }

    /// <summary>
    /// Names from the root down, joined by '/'.
    /// </summary>
    public static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    /// <summary>What the player sees: active texts, buttons, toggles, sliders and dropdowns.</summary>
    public static string Screen()
    {
        // Only active UI objects not flattened to zero scale are listed. One object can give
        // several lines, one for each listed component.
        var sb = new StringBuilder();
        foreach (var t in All())
        {
            if (!t.gameObject.activeInHierarchy || !(t is RectTransform) || Hidden(t)) continue;
            var p = PathOf(t);
            foreach (var c in t.GetComponents<Component>())
            {
                // Disabled components are left out of the listing.
                if (c is Behaviour b && !b.enabled) continue;
                switch (c)
                {
                    case TMP_Text x when x.text.Length > 0: sb.Append("text   ").Append(p).Append(": ").AppendLine(OneLine(x.text)); break;
                    case Text x when x.text.Length > 0: sb.Append("text   ").Append(p).Append(": ").AppendLine(OneLine(x.text)); break;
                    case UnityEngine.UI.Button x: sb.Append("button ").Append(p).AppendLine(x.interactable ? "" : " (not interactable)"); break;
                    case Toggle x: sb.Append("toggle ").Append(p).Append(": ").AppendLine(x.isOn ? "on" : "off"); break;
                    case Slider x: sb.Append("slider ").Append(p).Append(": ").AppendLine(x.value.ToString("0.##", Inv)); break;
                    // An index with no matching option is printed alone.
                    case TMP_Dropdown x: sb.Append("dropdown ").Append(p).Append(": ").AppendLine(x.options.Count > x.value ? x.value + " " + x.options[x.value].text : x.value.ToString()); break;
                    case TMP_InputField x: sb.Append("field  ").Append(p).Append(": ").AppendLine(x.text); break;
                }
            }
        }
        return sb.ToString();
    }
    /// <summary>A UI element under a zero scale is not seen.</summary>
    static bool Hidden(Transform t) { var s = t.lossyScale; return s.x == 0 || s.y == 0; }
    /// <summary>
    /// Multi-line text is printed on one line, with " | " between the lines.
    /// </summary>
    static string OneLine(string s) => s.Replace("\r", "").Replace("\n", " | ");

    /// <summary>Active scene objects whose name holds word, with screen and world position.</summary>
    public static string Objects(string word)
    {
        // Only non-UI objects are listed. An empty word matches every name, since every string
        // contains the empty string.
        var sb = new StringBuilder();
        var cam = Camera.main;
        foreach (var t in All())
        {
            if (!t.gameObject.activeInHierarchy || t is RectTransform || !t.name.Contains(word)) continue;
            sb.Append(PathOf(t));
            if (cam != null)
            {
                var s = cam.WorldToScreenPoint(t.position);
                // A screen position is printed only for points in front of the camera.
                if (s.z > 0) sb.Append(" screen ").Append(Mathf.RoundToInt(s.x)).Append(' ').Append(Mathf.RoundToInt(s.y));
            }
            sb.Append(" world ").AppendLine(F(t.position));
        }
        return sb.ToString();
    }
    /// <summary>
    /// Each coordinate is printed with at most two decimals.
    /// </summary>
    static string F(Vector3 v) => string.Format(Inv, "{0:0.##} {1:0.##} {2:0.##}", v.x, v.y, v.z);
}
