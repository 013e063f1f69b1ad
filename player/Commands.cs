/*
 * Turns one typed line per call into an action on the running game and prints one result line for
 * it. Run splits the line and dispatches on the first word. Most commands locate an object with
 * Find, then send it the message its handlers expect (OnClick, OnDrag, OnDragGesture, OnSwipe,
 * OnPress), using Send to report a missing handler or an inactive object. card and drop form a
 * pair: card stores the pressed card in cardPressed and sets UICamera.currentTouch.pos, and drop
 * moves on from that position and clears the field, so card must come first. Parse failures print
 * a message and are not thrown to the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The typed commands, one a line, each printing what it did or why it could not:
/// wait S | call Type.Method [args] | click PATH | drag PATH [x0 y0] x1 y1 | swipe PATH dx dy |
/// card N | drop PATH | type PATH TEXT | show [PATH] | back | quit.
/// A PATH names objects from a root down ("UI Root/Camera/PanelMenu"); it may start at any object.
/// Screen coordinates are pixels from the bottom left, as the gestures carry them.
/// </summary>
public static class Commands
{
    /// <summary>
    /// The invariant culture makes "0.5" parse and print the same whatever the machine's locale;
    /// every float read or written here goes through it.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    /// <summary>
    /// call searches this assembly for types, and show uses it to tell the game's scripts from
    /// other components.
    /// </summary>
    static readonly Assembly Game = typeof(GameManager).Assembly;
    /// <summary>
    /// Set by card and cleared by drop; drop refuses to run while it is null.
    /// </summary>
    static CardGame cardPressed;

    public static void Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Everything after the command word, with inner spaces kept, so "click UI Root/Camera"
        // gives the path "UI Root/Camera".
        string rest = line.Substring(w[0].Length).Trim();
        try
        {
            switch (w[0])
            {
                // With no argument, wait lasts one second.
                case "wait": Wait(w.Length > 1 ? float.Parse(w[1], Inv) : 1f); break;
                case "call": Call(w[1], w.Skip(2).ToArray()); break;
                case "click": Click(rest); break;
                case "drag": Drag(w); break;
                case "swipe": Swipe(w); break;
                case "card": Card(int.Parse(w[1])); break;
                case "drop": Drop(rest); break;
                // The first word is the path and the rest of the line is the text: "type
                // Panel/Input hello world" types "hello world".
                case "type": Type(w[1], rest.Substring(w[1].Length).Trim()); break;
                case "show": Show(rest); break;
                case "back": Back(); break;
                default: Console.WriteLine("error: unknown command '" + w[0] + "' (wait, call, click, drag, swipe, card, drop, type, show, back, quit)"); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            // An argument missing from the line or a number that does not parse ends up here and
            // prints a usage line. Any other exception prints its type and message, so one bad
            // line never stops the run.
            Console.WriteLine("error: bad arguments for '" + w[0] + "'");
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
        }
    }

    static void Wait(float seconds)
    {
        Engine.Run(seconds);
        Console.WriteLine("waited " + seconds.ToString(Inv) + "s; time " + Time.time.ToString("0.00", Inv) + ", scene " + SceneManager.GetActiveScene().name);
    }

    // The live object at a path; the first name may be any object's, a root's first.
    static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        GameObject found = null;
        // Objects without a parent sort first, because false orders before true. A later match
        // replaces an earlier one only when it is active and the earlier one is not. The first
        // active match therefore wins, and when none is active the first match wins.
        foreach (GameObject start in Engine.Objects.OrderBy(g => g.transform.parent != null))
        {
            if (start.name != parts[0])
                continue;
            Transform t = start.transform;
            // The walk stops as soon as a name has no child, which leaves t null.
            for (int i = 1; i < parts.Length && t != null; i++)
                t = Child(t, parts[i]);
            if (t != null && (found == null || (t.gameObject.activeInHierarchy && !found.activeInHierarchy)))
                found = t.gameObject;
        }
        if (found == null)
            Console.WriteLine("error: no object at '" + path + "'");
        // Null after an error has been printed; every caller simply returns on null.
        return found;
    }

    static Transform Child(Transform t, string name)
    {
        Transform found = null;
        // Among siblings with the same name, an active child replaces an earlier find. The result
        // is the last active one, or the first one when none is active.
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).name == name && (found == null || t.GetChild(i).gameObject.activeInHierarchy))
                found = t.GetChild(i);
        return found;
    }

    static string PathOf(GameObject go)
    {
        // Built recursively from the root, giving a path such as "UI Root/Camera/PanelMenu", which
        // Find accepts.
        return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
    }

    // As a button wired in the editor: a public method of the active instance of the type; an
    // argument "null" passes none (no callback, for instance).
    static void Call(string target, string[] args)
    {
        // The last dot separates the method, so a type name that contains dots stays whole. A
        // result under 1 means there is no dot, or only a leading one.
        int dot = target.LastIndexOf('.');
        if (dot < 1)
        {
            Console.WriteLine("error: call Type.Method [args]");
            return;
        }
        string typeName = target.Substring(0, dot), name = target.Substring(dot + 1);
        // The game's types are searched before those of Engine's assembly, matched by short or
        // full name; the first match is used.
        System.Type type = Game.GetTypes().Concat(typeof(Engine).Assembly.GetTypes())
            .FirstOrDefault(t => t.Name == typeName || t.FullName == typeName);
        if (type == null)
        {
            Console.WriteLine("error: no type " + typeName);
            return;
        }
        object obj = null;
        // A component is looked up on the objects under the roots. Any other type is reached
        // through its static instance field or Instance property.
        if (typeof(Component).IsAssignableFrom(type))
            obj = Engine.Roots.SelectMany(g => g.GetComponentsInChildren<Component>()).FirstOrDefault(c => type.IsInstanceOfType(c));
        else
            obj = type.GetField("instance", BindingFlags.Public | BindingFlags.Static)?.GetValue(null)
                ?? type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
        // Overloads are tried in order. One fits when it has the name, has at least as many
        // parameters as there are arguments, has defaults for the rest, and every argument
        // converts. A method (int a, bool b = false) therefore takes one or two arguments.
        foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
        {
            ParameterInfo[] ps = m.GetParameters();
            if (m.Name != name || args.Length > ps.Length || ps.Skip(args.Length).Any(p => !p.HasDefaultValue))
                continue;
            // Default values are filled in first; the arguments then overwrite the leading slots.
            object[] values = ps.Select(p => p.HasDefaultValue ? p.DefaultValue : null).ToArray();
            bool fits = true;
            for (int i = 0; i < args.Length && fits; i++)
                fits = TryConvert(args[i], ps[i].ParameterType, out values[i]);
            if (!fits)
                continue;
            // Static methods need no instance, so only instance methods fail here.
            if (!m.IsStatic && obj == null)
            {
                Console.WriteLine("error: no active " + typeName);
                return;
            }
            object result;
            try
            {
                // Invoke wraps whatever the method throws in a TargetInvocationException.
                // Unwrapping it reports the method's own exception instead of the wrapper.
                result = m.Invoke(m.IsStatic ? null : obj, values);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("called " + target + ": it threw " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
                return;
            }
            // A method that returns IEnumerator only builds the routine. It is started on the
            // instance as StartCoroutine would, and without this it would never run.
            if (result is IEnumerator routine && obj is MonoBehaviour mb)
            {
                mb.StartCoroutine(routine);
                Console.WriteLine("called " + target + ": coroutine started");
            }
            else
                Console.WriteLine("called " + target + (m.ReturnType == typeof(void) ? "" : " -> " + (result ?? "null")));
            return;
        }
        // Reached only when no overload fitted the name, the argument count and the conversions.
        Console.WriteLine("error: " + typeName + " has no public method " + name + " taking " + args.Length + " argument(s) like those");
    }

    static bool TryConvert(string s, System.Type t, out object value)
    {
        value = null;
        try
        {
            // "null" is accepted only for reference types. Enums parse ignoring case, and other
            // types go through Convert.ChangeType with the invariant culture. Any failure returns
            // false, so call moves on to the next overload.
            if (s == "null" && !t.IsValueType) value = null;
            else if (t == typeof(string)) value = s;
            else if (t.IsEnum) value = Enum.Parse(t, s, true);
            else if (t == typeof(bool)) value = bool.Parse(s);
            else value = Convert.ChangeType(s, t, Inv);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    // The components of one object (the engine stand-in lists them only with the children's).
    static IEnumerable<Component> Comps(GameObject go)
    {
        return go.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == go);
    }

    static bool Send(GameObject go, string message, object arg = null)
    {
        // The handler is searched for on each script and its base classes, public or not.
        // SendMessage with DontRequireReceiver would stay silent without a receiver, so a missing
        // handler is reported here instead. The result is true only when the message was sent.
        bool any = false, active = go.activeInHierarchy;
        foreach (MonoBehaviour m in Comps(go).OfType<MonoBehaviour>())
            for (System.Type t = m.GetType(); t != null; t = t.BaseType)
                any |= t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Any(mi => mi.Name == message);
        if (!any)
            Console.WriteLine("error: " + PathOf(go) + " has no " + message);
        else if (!active)
            Console.WriteLine("error: " + PathOf(go) + " is not active");
        else
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        return any && active;
    }

    static void Click(string path)
    {
        GameObject go = Find(path);
        if (go != null && Send(go, "OnClick"))
            Console.WriteLine("clicked " + PathOf(go));
    }

    // Where an object of the match (orthographic camera looking down z) is on the screen.
    static Vector2 ToScreen(Vector3 world)
    {
        Camera cam = Camera.main;
        if (cam == null)
            return new Vector2(Screen.width / 2f, Screen.height / 2f);
        // The point is taken into camera space and scaled by the half-sizes of the view. With
        // orthographicSize 5 on a 1920x1080 screen, w is about 8.89, so local (0,0) lands at
        // (960,540) and local x 8.89 lands at the right edge. Without a main camera the result is
        // the screen centre.
        Vector3 local = Quaternion.Inverse(cam.transform.rotation) * (world - cam.transform.position);
        float h = cam.orthographicSize, w = h * Screen.width / Screen.height;
        return new Vector2((local.x / w + 1f) / 2f * Screen.width, (local.y / h + 1f) / 2f * Screen.height);
    }

    static float F(string s) => float.Parse(s, Inv);

    // A finger dragged from one screen point to another over ten frames (from the object when
    // no start is given), as the drag gesture reports it to the object it began on, or as NGUI's
    // OnDrag(delta) to an object taking that.
    static void Drag(string[] w)
    {
        GameObject go = Find(w[1]);
        if (go == null)
            return;
        // With six words, the start and end points are both given. With four, the drag starts at
        // the object's screen position and the two numbers are the end point.
        Vector2 from = w.Length >= 6 ? new Vector2(F(w[2]), F(w[3])) : ToScreen(go.transform.position);
        Vector2 to = w.Length >= 6 ? new Vector2(F(w[4]), F(w[5])) : new Vector2(F(w[2]), F(w[3]));
        var g = new DragGesture { StartSelection = go, StartPosition = from, Position = from, Phase = ContinuousGesturePhase.Started };
        // An object whose scripts have an OnDrag method gets NGUI drag deltas; any other object
        // gets DragGesture messages.
        bool ngui = Comps(go).Any(c => c.GetType().GetMethod("OnDrag", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null);
        // Set before the first message because the handlers may read the touch position.
        UICamera.currentTouch.pos = from;
        // The opening message is a zero delta for NGUI or the Started phase for a gesture. If it
        // cannot be sent, no moves follow.
        if (!(ngui ? Send(go, "OnDrag", Vector2.zero) : Send(go, "OnDragGesture", g)))
            return;
        // Ten moves, a frame each, as a finger's drag reports several before it lifts (the game
        // passes every sixth aim on to the other player).
        const int moves = 10;
        for (int i = 1; i <= moves; i++)
        {
            // Each move runs a frame, then sets the position to i/10 of the way and reports it;
            // the tenth move is Ended. From (0,0) to (100,0), NGUI receives ten deltas of (10,0).
            Engine.Frame();
            Vector2 last = g.Position;
            g.Position = Vector2.Lerp(from, to, i / (float)moves);
            g.Phase = i < moves ? ContinuousGesturePhase.Updated : ContinuousGesturePhase.Ended;
            UICamera.currentTouch.pos = g.Position;
            go.SendMessage(ngui ? "OnDrag" : "OnDragGesture", ngui ? (object)(g.Position - last) : g, SendMessageOptions.DontRequireReceiver);
        }
        Console.WriteLine("dragged " + PathOf(go) + " from " + from + " to " + to);
    }

    static void Swipe(string[] w)
    {
        GameObject go = Find(w[1]);
        if (go == null)
            return;
        // The swipe starts at the object's screen position; Move is the offset and Position is
        // where it ends.
        Vector2 from = ToScreen(go.transform.position), move = new Vector2(F(w[2]), F(w[3]));
        var g = new SwipeGesture { StartSelection = go, StartPosition = from, Position = from + move, Move = move };
        if (Send(go, "OnSwipe", g))
            Console.WriteLine("swiped " + PathOf(go) + " by " + move);
    }

    // Presses hand card N (from 0): a tap raises it; drop then drags it and lets go.
    static void Card(int n)
    {
        UICardGameManager manager = UnityEngine.Object.FindObjectsOfType<UICardGameManager>().FirstOrDefault();
        // The hand is that of the first UICardGameManager found, and n counts from 0 within its
        // listCards.
        if (manager == null || n < 0 || n >= manager.listCards.Count)
        {
            Console.WriteLine("error: no hand card " + n + (manager == null ? " (no match on screen)" : " (hand of " + manager.listCards.Count + ")"));
            return;
        }
        cardPressed = manager.listCards[n];
        // The touch starts at the bottom middle of the screen, and drop moves on from there.
        UICamera.currentTouch.pos = new Vector2(Screen.width / 2f, 0f);
        if (Send(cardPressed.gameObject, "OnPress", true))
            Console.WriteLine("pressed card " + n + " (id " + cardPressed.idCard + ")" + (manager.cardSelected == cardPressed ? ", selected" : ", not selected"));
    }

    static void Drop(string path)
    {
        if (cardPressed == null)
        {
            Console.WriteLine("error: press a card first (card N)");
            return;
        }
        GameObject target = Find(path);
        if (target == null)
            return;
        // The path runs from the touch left by card to the target's screen position, in five
        // steps. Each delta is measured from the current touch, so the deltas add up to to minus
        // from: (960,0) to (960,500) gives five deltas of (0,100).
        Vector2 from = UICamera.currentTouch.pos, to = ToScreen(target.transform.position);
        for (int i = 1; i <= 5; i++)
        {
            Vector2 pos = Vector2.Lerp(from, to, i / 5f);
            Vector2 delta = pos - UICamera.currentTouch.pos;
            UICamera.currentTouch.pos = pos;
            cardPressed.gameObject.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
            Engine.Frame();
        }
        // The id is read before the release message. Clearing cardPressed afterwards means the
        // next drop needs a new card press.
        int id = cardPressed.idCard;
        cardPressed.gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        Console.WriteLine("dropped card (id " + id + ") on " + PathOf(target) + " at " + to);
        cardPressed = null;
    }

    static void Type(string path, string text)
    {
        GameObject go = Find(path);
        if (go == null)
            return;
        UIInput input = go.GetComponent<UIInput>();
        if (input == null)
        {
            Console.WriteLine("error: " + PathOf(go) + " has no UIInput");
            return;
        }
        // The value is set directly, without sending any key events.
        input.value = text;
        Console.WriteLine("typed '" + text + "' in " + PathOf(go));
    }

    static void Back()
    {
        // The action is read before DoBack so the output can name what the back press ran; null
        // means there was nothing to close.
        Action action = AndroidBack.instance.currentAction;
        AndroidBack.instance.DoBack();
        Console.WriteLine(action == null ? "back: nothing to close" : "back: " + action.Method.DeclaringType.Name + "." + action.Method.Name);
    }

    // The screen as text: what is under each camera (or under PATH): active objects, indented, with
    // what each shows, the game's scripts on them and where the pitch's pieces are; objects with
    // none of these under them are left out.
    static void Show(string path)
    {
        var lines = new List<string>();
        // With no path, every root that has a camera under it is described.
        if (path.Length == 0)
            foreach (GameObject root in Engine.Roots.FindAll(g => g.GetComponentsInChildren<Camera>().Length > 0))
                Describe(root, 0, lines);
        else if (Find(path) is GameObject go)
            if (go.activeInHierarchy)
                Describe(go, 0, lines);
            else
                lines.Add(PathOf(go) + " is not active");
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name + ":");
        foreach (string l in lines)
            Console.WriteLine(l);
    }

    // A sprite's tint other than white, as " #RRGGBB".
    static string Tint(Color c)
    {
        // White, where r+g+b reaches 3, prints nothing and alpha is ignored. (1, 0.5, 0) prints "
        // #FF8000", since 0.5*255 = 127.5 rounds to 128.
        return c.r + c.g + c.b >= 3f ? "" : " #" + string.Concat(new[] { c.r, c.g, c.b }.Select(v => Mathf.RoundToInt(v * 255).ToString("X2")));
    }

    static bool Describe(GameObject go, int depth, List<string> lines)
    {
        // An inactive object and everything under it are left out.
        if (!go.activeInHierarchy)
            return false;
        string info = "";
        List<Component> comps = Comps(go).ToList();
        // Each component adds at most one note, from the first kind it matches. A game script
        // named like its object is not repeated.
        foreach (Component c in comps)
        {
            if (c is UILabel label)
                info += " \"" + label.text.Replace("\n", "\\n") + "\"";
            else if (c is UISprite sprite && (sprite.spriteName != "" || Tint(sprite.color) != ""))
                info += " [" + sprite.spriteName + "]" + Tint(sprite.color);
            else if (c is UITexture texture && texture.mainTexture != null)
                info += " <" + texture.mainTexture.name + ">" + (texture.color.Equals(Color.gray) ? " grey" : "");
            else if (c is UIProgressBar bar)
                info += " " + Mathf.RoundToInt(bar.value * 100) + "%";
            else if (c is UIInput input)
                info += " input \"" + input.value + "\"";
            else if (c is CharacterAnimator anim)
                info += " (CharacterAnimator " + anim.currentAnimation + ", turned " + go.transform.localEulerAngles.y.ToString("0", Inv) + ")";
            else if (c is MonoBehaviour && c.GetType().Assembly == Game && c.GetType().Name != go.name)
                info += " (" + c.GetType().Name + ")";
        }
        // The children are described first. This object's line is then inserted at the index noted
        // here, above theirs, because whether any child was kept is only known afterwards.
        int at = lines.Count;
        bool any = false;
        for (int i = 0; i < go.transform.childCount; i++)
            any |= Describe(go.transform.GetChild(i).gameObject, depth + 1, lines);
        bool ui = comps.Any(c => c is UIRect), script = comps.Any(c => c.GetType().Assembly == Game);
        // Objects with game scripts that are not UI and not under a UIRoot are pitch pieces, so
        // their world x and y are added.
        if (script && !ui && go.transform.root.GetComponent<UIRoot>() == null)
            info += " at (" + go.transform.position.x.ToString("0.##", Inv) + ", " + go.transform.position.y.ToString("0.##", Inv) + ")";
        bool own = info != "" || ui || script;
        // A line is kept when the object has a note, a UI widget or a game script of its own, or
        // when any descendant was kept.
        if (own || any)
            lines.Insert(at, new string(' ', depth * 2) + go.name + info);
        return own || any;
    }
}
