/*
 * Turns text command lines into engine input and inspection output. Run trims and splits a line,
 * hands it to Do, which either drives Input and calls Engine.Step or reads live objects through
 * reflection. Run then turns a HostError into a "? " answer and any other exception into an
 * "[Exception]" line, and reports a scene change or a new quit. Input commands set Input state and
 * then step, so a press, click or drag spans separate frames. The constructor points the static
 * Engine hooks at this Host's Print, so the Host created last receives engine output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's and editor's hands: runs one command a line (see JOBS.md) against the engine stand-in.
/// Everything printed (logs, sounds, command answers) goes through one output and is kept in Lines.
/// </summary>
public class Host
{
    /// <summary>
    /// Grows for the Host's whole life and is never cleared, so it holds echoed commands ("&gt;
    /// ...") and engine output interleaved in order.
    /// </summary>
    public List<string> Lines { get; } = new List<string>();
    /// <summary>
    /// Set either by the quit command or by Run when Engine.QuitRequested turns true during a
    /// command; nothing resets it.
    /// </summary>
    public bool Quit { get; private set; }

    readonly Action<string> output;
    /// <summary>
    /// The scene name last announced. Run compares it after each command so each scene change
    /// prints one "[Scene]" line, whatever caused it.
    /// </summary>
    string shownScene = Engine.SceneName;
    /// <summary>
    /// Invariant culture so "0.5" parses and numbers print with a dot on every machine locale.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public Host(Action<string> output = null)
    {
        this.output = output;
        // Engine.Output is static, so a second Host takes over the output and the first one stops
        // recording.
        Engine.Output = Print;
        Engine.SoundStarted = (clip, pos) => Print("[Sound] " + clip + " at " + pos);
        Engine.QuitRequested = false; // a new run, with the player's hands off every key, button and the mouse
        // Clears every key and mouse buttons 0 to 2 that an earlier run may have left held, for
        // example after a "hold" with no "release".
        foreach (KeyCode k in Enum.GetValues(typeof(KeyCode))) Input.SetKey(k, false);
        for (int b = 0; b < 3; b++) Input.SetMouseButton(b, false);
        Input.PointerOverUI = false;
        Input.SetMousePosition(Vector3.zero);
    }

    public void Print(string line)
    {
        Lines.Add(line);
        // The callback is optional; with none, lines are only kept in Lines.
        output?.Invoke(line);
    }

    /// <summary>Opens a scene and presses play: builds it and runs its first frame (Awake, OnEnable, Start, Update).</summary>
    public void LoadScene(string name)
    {
        Engine.LoadScene(name);
        // Updating shownScene here keeps Run's check after the command from announcing the same
        // load a second time.
        shownScene = Engine.SceneName;
        Print("[Scene] " + shownScene + " loaded");
        Engine.Step();
    }

    public void Run(string commandLine)
    {
        // Null counts as empty. Blank lines and lines starting with '#' are skipped without being
        // echoed.
        var line = (commandLine ?? "").Trim();
        if (line.Length == 0 || line.StartsWith("#")) return;
        Print("> " + line);
        // A null separator array splits on any whitespace, and RemoveEmptyEntries folds runs of
        // spaces. parts[0] always exists because the trimmed line is non-empty.
        var parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // Taken before the command, so only a quit that happens during this command is announced.
        bool quitBefore = Engine.QuitRequested;
        try
        {
            // Only the command word is lowercased; the arguments keep their case. The raw line
            // goes along so Rest can recover names that contain spaces.
            Do(parts[0].ToLowerInvariant(), parts.Skip(1).ToArray(), line);
        }
        catch (HostError e)
        {
            Print("? " + e.Message);
        }
        catch (Exception e)
        {
            Print("[Exception] " + e.GetType().Name + ": " + e.Message);
        }
        // Also catches scene loads started by game code, such as a button listener running inside
        // a ui or click command.
        if (Engine.SceneName != shownScene) { shownScene = Engine.SceneName; Print("[Scene] " + shownScene + " loaded"); }
        // If quitBefore was already true, nothing is printed and Quit is not set again here.
        if (Engine.QuitRequested && !quitBefore) { Print("[Quit] the game quit"); Quit = true; }
    }

    /// <summary>
    /// Marks usage and lookup errors, which print as "? message" rather than as an "[Exception]"
    /// line.
    /// </summary>
    class HostError : Exception { public HostError(string m) : base(m) { } }

    void Do(string cmd, string[] a, string line)
    {
        switch (cmd)
        {
            case "scene": Need(a, 1, "scene NAME"); LoadScene(Rest(line, 1)); break;
            // The seconds value goes to Engine.Run as a float, so "wait 0.25" is accepted.
            case "wait": Need(a, 1, "wait SECONDS"); Engine.Run(Num(a[0])); break;
            case "press":
                Need(a, 1, "press KEY");
                // The key is down for one Step and up for the next, so scripts see the press and
                // the release on different frames. Key parses the name twice, so an unknown key
                // throws before any input changes.
                Input.SetKey(Key(a[0]), true); Engine.Step();
                Input.SetKey(Key(a[0]), false); Engine.Step();
                break;
            // The key stays down across later commands until a matching release.
            case "hold": Need(a, 1, "hold KEY"); Input.SetKey(Key(a[0]), true); Engine.Step(); break;
            case "release": Need(a, 1, "release KEY"); Input.SetKey(Key(a[0]), false); Engine.Step(); break;
            case "mouse":
                Need(a, 2, "mouse X Y");
                Input.SetMousePosition(new Vector3(Num(a[0]), Num(a[1]), 0)); Engine.Step();
                break;
            case "point": Need(a, 1, "point OBJECT"); Point(Rest(line, 1)); break;
            case "click":
                {
                    // With no argument, button 0 is used. The cast truncates, so "click 1.9"
                    // becomes button 1.
                    int b = a.Length > 0 ? (int)Num(a[0]) : 0;
                    if (b != 0 && b != 1) throw new HostError("click takes 0 or 1");
                    Input.SetMouseButton(b, true); Engine.Step();
                    Input.SetMouseButton(b, false); Engine.Step();
                    break;
                }
            case "drag": Need(a, 2, "drag X Y"); Drag(Num(a[0]), Num(a[1])); break;
            case "scroll": Need(a, 1, "scroll N"); Input.SetMouseScroll(Num(a[0])); Engine.Step(); break;
            case "ui": Need(a, 1, "ui OBJECT"); Ui(Rest(line, 1)); break;
            // The object name is only a[0] and cannot contain spaces. The argument is everything
            // after the third word, so "send Hero Say hello there" passes "hello there".
            case "send": Need(a, 2, "send OBJECT METHOD [ARG]"); Send(a[0], a[1], a.Length > 2 ? Rest(line, 3) : null); break;
            case "show": Need(a, 1, "show OBJECT"); Show(Find(Rest(line, 1))); break;
            case "screen": ShowScreen(); break;
            case "list": ListObjects(); break;
            case "quit":
                Application.Quit();
                // If Application.Quit set Engine.QuitRequested, Run's check after the command
                // prints the quit line, so it is not printed twice.
                if (!Engine.QuitRequested) Print("[Quit] the game quit");
                Quit = true;
                break;
            default: throw new HostError("unknown command '" + cmd + "'");
        }
    }

    // ---- parsing ----

    static void Need(string[] a, int n, string usage)
    {
        // Checks only a minimum count; extra words are ignored by commands that do not use Rest.
        if (a.Length < n) throw new HostError("usage: " + usage);
    }

    /// <summary>The line after its first n words (keeps spaces inside names and string arguments).</summary>
    static string Rest(string line, int n)
    {
        // Drops one word per pass. Example: Rest("scene  Goat Scene", 1) finds the space after
        // "scene", keeps "  Goat Scene", and trims it to "Goat Scene". If the line has fewer than
        // n words, the result is "".
        var s = line;
        for (int i = 0; i < n; i++)
        {
            s = s.TrimStart();
            int sp = s.IndexOfAny(new[] { ' ', '\t' });
            s = sp < 0 ? "" : s.Substring(sp);
        }
        return s.Trim();
    }

    static float Num(string s)
    {
        // NumberStyles.Float accepts a sign, a decimal point and an exponent, but no thousands
        // separators.
        if (float.TryParse(s, NumberStyles.Float, Inv, out var f)) return f;
        throw new HostError("not a number: " + s);
    }

    static KeyCode Key(string s)
    {
        // A single digit maps to its top-row key, so "5" becomes "Alpha5". Longer all-digit
        // strings reach Enum.TryParse, which accepts them as a numeric enum value.
        if (s.Length == 1 && char.IsDigit(s[0])) s = "Alpha" + s;
        // Key names are matched ignoring case, so "space" finds KeyCode.Space.
        if (Enum.TryParse<KeyCode>(s, true, out var k)) return k;
        throw new HostError("unknown key '" + s + "'");
    }

    // "NAME#n" picks the n-th object of that name or path (clones made by the game share one name).
    static GameObject Find(string name)
    {
        // Example: "Enemy#3" gives hash 5, n 3 and key "Enemy". The hash > 0 test means a name
        // that starts with '#' is taken whole.
        int n = 1, hash = name.LastIndexOf('#');
        string key = hash > 0 && int.TryParse(name.Substring(hash + 1), out n) ? name.Substring(0, hash) : name;
        // Beyond the first match, objects are matched by path suffix "/key" in LiveObjects order,
        // so key may also be a trailing path such as "Bar/Button".
        var go = n == 1 ? Engine.Find(key) : Engine.LiveObjects().Where(g => PathOf(g).EndsWith("/" + key)).Skip(n - 1).FirstOrDefault();
        if (go == null) throw new HostError("no object '" + name + "'");
        return go;
    }

    /// <summary>
    /// Builds the path from the root down, for example "/Hero/SwordHolder/Sword" for the sword.
    /// </summary>
    static string PathOf(GameObject go) => go.transform.parent == null ? "/" + go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;

    // ---- pointer and UI ----

    void Point(string name)
    {
        var go = Find(name);
        var cam = Camera.main;
        if (cam == null) throw new HostError("no main camera");
        // Projects the object's world position through the main camera and drops the depth, so the
        // pointer lands on the pixel where the object is drawn.
        var p = cam.WorldToScreenPoint(go.transform.position);
        Input.SetMousePosition(new Vector3(p.x, p.y, 0));
        // Printed before the Step, so the pointer line comes before anything the frame logs.
        Print("pointer at (" + F(p.x) + ", " + F(p.y) + ")");
        Engine.Step();
    }

    void Drag(float dx, float dy)
    {
        // A drag takes 12 Steps: button down, ten moves, button up.
        const int frames = 10;
        var pos = Input.mousePosition;
        Input.SetMouseButton(0, true);
        Engine.Step();
        for (int i = 1; i <= frames; i++)
        {
            Input.MoveMouse(dx / frames, dy / frames);
            // Each position is computed from the start rather than summed, so the last frame lands
            // exactly on the target. Example: "drag 100 0" from (200, 50) visits x = 210, 220 ...
            // 300, each with a delta of 10.
            Input.SetMousePosition(new Vector3(pos.x + dx * i / frames, pos.y + dy * i / frames, 0));
            Engine.Step();
        }
        Input.SetMouseButton(0, false);
        Engine.Step();
    }

    void Ui(string name)
    {
        var go = Find(name);
        // A missing Button is an error, while a hidden or non-interactable button only prints
        // "ignored" and runs no frame.
        var button = go.GetComponent<Button>();
        if (button == null) throw new HostError(go.name + " has no Button");
        if (Hidden(go)) { Print("ui " + go.name + ": ignored (hidden)"); return; }
        if (!button.interactable) { Print("ui " + go.name + ": ignored (not interactable)"); return; }
        // The pointer stays on the button for the click's down frame and up frame; the button fires on release.
        Input.PointerOverUI = true;
        Input.SetMouseButton(0, true);
        Engine.Step();
        Input.SetMouseButton(0, false);
        // Listeners run here, before the up frame's Step, so their effects appear in that frame.
        button.Click();
        Engine.Step();
        // Reset so later mouse input is not treated as over the UI.
        Input.PointerOverUI = false;
    }

    void Send(string name, string method, string arg)
    {
        // A scene asset (an inventory, a mission...) has no SendMessage: its method is called with each argument.
        if (Engine.Find(name) == null && Build.Assets.TryGetValue(name, out var target))
        {
            // Each space-separated word is converted on its own with Value, so a quoted string
            // with spaces is split into several arguments here.
            var args = arg == null ? new object[0] : arg.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Value).ToArray();
            // Takes the first public method with that name and argument count, without checking
            // types. A type mismatch makes Invoke throw ArgumentException, which Run prints as an
            // "[Exception]" line.
            var m = target.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m == null) throw new HostError(name + " has no method " + method + " with " + args.Length + " argument(s)");
            // An exception thrown inside the method reaches Run wrapped in
            // TargetInvocationException, so that is the type name printed.
            var result = m.Invoke(target, args);
            if (m.ReturnType != typeof(void)) Print(name + "." + method + " returned " + result);
            return;
        }
        var go = Find(name);
        // Here the whole rest of the line becomes one value, so an unquoted "hello there" stays a
        // single string.
        if (arg == null) go.SendMessage(method);
        else go.SendMessage(method, Value(arg));
    }

    static object Value(string arg)
    {
        // Checks run in order: quoted text, int, float, asset name, then plain text. So "3" is an
        // int, "3.5" a float, and "\"42\"" the string 42. Length > 1 stops a lone quote mark from
        // being stripped.
        if (arg.Length > 1 && arg[0] == '"' && arg[arg.Length - 1] == '"') return arg.Substring(1, arg.Length - 2);
        if (int.TryParse(arg, NumberStyles.Integer, Inv, out var i)) return i;
        if (float.TryParse(arg, NumberStyles.Float, Inv, out var f)) return f;
        if (Build.Assets.TryGetValue(arg, out var asset)) return asset;
        return arg;
    }

    // ---- show, screen, list ----

    void Show(GameObject go)
    {
        var t = go.transform;
        // Three cases: inactive itself, active but under an inactive parent, or fully active.
        Print(go.name + (go.activeSelf ? (go.activeInHierarchy ? " active" : " active (parent hidden)") : " inactive")
            + " pos " + V(t.position) + " rot " + V(t.eulerAngles)
            + (t.parent != null ? " parent " + t.parent.name : ""));
        foreach (var c in go.GetComponents<Component>())
        {
            // Null entries are skipped. The Transform is left out because the header line already
            // shows position, rotation and parent.
            if (c == null || c is Transform) continue;
            var parts = new List<string>();
            // The enabled flag is shown only when it is off.
            if (c is Behaviour b && !b.enabled) parts.Add("enabled=False");
            string ui = UiState(c);
            if (ui != null) parts.Add(ui);
            parts.AddRange(Fields(c));
            Print("  " + c.GetType().Name + (parts.Count > 0 ? ": " + string.Join(", ", parts) : ""));
        }
    }

    /// <summary>What a UI component shows, or null.</summary>
    static string UiState(Component c)
    {
        // The first matching type wins, so a component is described by only one of these cases.
        switch (c)
        {
            case Text t: return "text=" + Short(t.text);
            case TMP_Text t: return "text=" + Short(t.text);
            case Slider s: return "value=" + F(s.value) + " (" + F(s.minValue) + ".." + F(s.maxValue) + ")";
            case Image i: return "sprite=" + (i.sprite != null ? i.sprite.name : "none") + " fill=" + F(i.fillAmount);
            case Button b: return "interactable=" + b.interactable;
            // Animator describes itself; an empty description adds nothing.
            case Animator an: return an.Describe() is var d && d.Length > 0 ? d : null;
            case Renderer r: return "materials=" + string.Join("/", r.sharedMaterials.Select(m => m != null ? m.name : "none"));
        }
        return null;
    }

    /// <summary>
    /// Names left out of Fields because the header line or UiState already shows them.
    /// </summary>
    static readonly HashSet<string> SkipProps = new HashSet<string>
    {
        "name", "tag", "transform", "gameObject", "enabled", "isActiveAndEnabled", "hideFlags",
        "material", "materials", "sharedMaterial", "sharedMaterials", "useGUILayout", "runInEditMode",
        "text", "sprite", "fillAmount", "value", "minValue", "maxValue", "interactable",
    };

    /// <summary>Public (and [SerializeField]) fields; for engine stand-in components also their simple public properties.</summary>
    static IEnumerable<string> Fields(Component c)
    {
        // User scripts list public fields and private [SerializeField] fields. Engine-assembly
        // types list only public fields of simple types not in SkipProps, plus their readable
        // simple properties.
        var type = c.GetType();
        var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (var f in type.GetFields(flags))
        {
            // "engine" means the field is declared in the same assembly as Component.
            bool engine = f.DeclaringType.Assembly == typeof(Component).Assembly;
            if (!f.IsPublic && (engine || f.GetCustomAttribute<SerializeField>() == null)) continue;
            // Skips auto-property backing fields, which would otherwise show up under
            // compiler-made names.
            if (f.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false)) continue;
            if (engine && (!IsSimple(f.FieldType) || SkipProps.Contains(f.Name))) continue;
            // Depth 1 lets one level of a [Serializable] nested value expand into its fields.
            yield return f.Name + "=" + Val(f.GetValue(c), 1);
        }
        // Properties of user scripts are never read.
        if (type.Assembly != typeof(Component).Assembly) yield break;
        foreach (var p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
        {
            if (SkipProps.Contains(p.Name) || p.GetIndexParameters().Length > 0 || !p.CanRead || !IsSimple(p.PropertyType)) continue;
            // Skips properties inherited from the base Component, Behaviour and Object types.
            if (p.DeclaringType == typeof(Component) || p.DeclaringType == typeof(Behaviour) || p.DeclaringType == typeof(UnityEngine.Object)) continue;
            string s;
            // A getter that throws just drops that property instead of stopping the whole listing.
            try { s = Val(p.GetValue(c), 1); } catch { continue; }
            yield return p.Name + "=" + s;
        }
    }

    static bool IsSimple(Type t)
    {
        // Object references count as simple because Val prints them by name.
        return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(Vector3) || t == typeof(Vector2)
            || t == typeof(Quaternion) || t == typeof(Color) || typeof(UnityEngine.Object).IsAssignableFrom(t);
    }

    /// <summary>A short text for a value: objects by name, lists by their first items, floats rounded.</summary>
    static string Val(object v, int depth)
    {
        switch (v)
        {
            case null: return "null";
            // Uses the object's bool conversion, so an object that tests false prints "null", the
            // same as a missing one.
            case UnityEngine.Object o: return o ? Short(o.name) : "null";
            case string s: return Short(s);
            case float f: return F(f);
            // Doubles are narrowed to float so they round the same way as floats.
            case double d: return F((float)d);
            case Vector3 v3: return V(v3);
            case Vector2 v2: return "(" + F(v2.x) + ", " + F(v2.y) + ")";
            case Quaternion q: return V(q.eulerAngles);
            case Color col: return "rgba(" + F(col.r) + ", " + F(col.g) + ", " + F(col.b) + ", " + F(col.a) + ")";
            case IList list:
                {
                    // At most five items, each at depth 0. Example: eight items print as "[a, b,
                    // c, d, e, ... 8 in all]".
                    var items = list.Cast<object>().Take(5).Select(x => Val(x, 0));
                    return "[" + string.Join(", ", items) + (list.Count > 5 ? ", ... " + list.Count + " in all" : "") + "]";
                }
        }
        var t = v.GetType();
        // Ints, bools and enum names print in invariant form.
        if (t.IsPrimitive || t.IsEnum) return Convert.ToString(v, Inv);
        // Past the depth limit, or for types not marked [Serializable], only the type name is
        // printed.
        if (depth <= 0 || t.GetCustomAttribute<SerializableAttribute>() == null) return t.Name;
        // Shows the first six public instance fields, one level less deep.
        var fs = t.GetFields(BindingFlags.Instance | BindingFlags.Public).Take(6).Select(f => f.Name + "=" + Val(f.GetValue(v), depth - 1));
        return "{" + string.Join(", ", fs) + "}";
    }

    static string Short(string s)
    {
        if (s == null) return "null";
        // Newlines are escaped so every value stays on one output line.
        s = s.Replace("\n", "\\n");
        // Text longer than 60 characters keeps 57 of them plus "...", so the quoted body is never
        // more than 60 characters.
        return "\"" + (s.Length > 60 ? s.Substring(0, 57) + "..." : s) + "\"";
    }

    /// <summary>
    /// Rounds to two decimals and drops trailing zeros. For example, 3.14159 prints 3.14 and 2f
    /// prints 2.
    /// </summary>
    static string F(float f) { return Math.Round(f, 2).ToString(Inv); }
    static string V(Vector3 v) { return "(" + F(v.x) + ", " + F(v.y) + ", " + F(v.z) + ")"; }

    /// <summary>Not on screen: inactive, or under a canvas that is switched off.</summary>
    static bool Hidden(GameObject go)
    {
        if (!go.activeInHierarchy) return true;
        // Walks from the object itself up to the root. Example: an active text under a disabled
        // HeroCanvas counts as hidden.
        for (var t = go.transform; t != null; t = t.parent)
        {
            var canvas = t.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled) return true;
        }
        return false;
    }

    void ShowScreen()
    {
        int n = 0;
        // ToList takes a snapshot of the visible objects before their components are read.
        foreach (var go in Engine.LiveObjects().Where(g => !Hidden(g)).ToList())
            foreach (var c in go.GetComponents<Component>())
            {
                string s = null;
                // A disabled Canvas never prints, and other disabled behaviours are skipped.
                if (c is Canvas cv) { if (cv.enabled) s = "canvas"; }
                else if (c is Behaviour b && !b.enabled) continue;
                else if (c is Text || c is TMP_Text || c is Slider) s = UiState(c);
                else if (c is Image img && (img.sprite != null || img.fillAmount < 1f)) s = UiState(c);
                if (s != null) { Print("  " + go.name + ": " + s); n++; }
            }
        // GUI labels and the skybox count toward n, so "(nothing on screen)" appears only when all
        // three sources are empty.
        foreach (var label in Engine.GuiLabels) { Print("  [GUI] " + label); n++; }
        if (RenderSettings.skybox != null) { Print("  [Skybox] " + RenderSettings.skybox.name); n++; }
        if (n == 0) Print("  (nothing on screen)");
    }

    void ListObjects()
    {
        var all = Engine.LiveObjects().ToList();
        // Starts from root objects only; ListTree walks each object's children through its
        // Transform.
        foreach (var go in all.Where(g => g.transform.parent == null)) ListTree(go.transform, 0);
        // The count covers every live object, including children and inactive ones.
        Print("  (" + all.Count + " objects)");
    }

    void ListTree(Transform t, int depth)
    {
        // Indents two spaces per level. Only an object that is itself inactive is marked; children
        // under an inactive parent print without a mark.
        Print(new string(' ', 2 + depth * 2) + t.name + (t.gameObject.activeSelf ? "" : " (inactive)"));
        foreach (Transform child in t) ListTree(child, depth + 1);
    }
}
