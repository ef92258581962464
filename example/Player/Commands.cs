/*
 * Runs each line of the player's script against the live scene. Run splits the line into words and
 * dispatches on the first one. A target is resolved by Find, which scans every GameObject from
 * EngineHost by class name or hierarchy path. Reflection then reads, sets or invokes the named
 * member. Typed words become parameter values through Convert, and each delegate parameter or
 * event gets a compiled Callback that prints through Print and keeps its first argument in Last,
 * which a later "$" word passes on. Most commands that act on the scene then run one
 * EngineHost.Frame, and any error is printed instead of stopping the run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The typed commands that stand for the user's hands and the device. A target "X" is a component
/// class name or a GameObject path ("LocationReviewView/QuickStarRating/Stars2", or its end).
/// </summary>
public static class Commands
{
    /// <summary>
    /// Instance members, public or not, for looking up fields, properties and events by name;
    /// static members are never matched with these flags.
    /// </summary>
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

    /// <summary>Runs one line; false when the player should stop.</summary>
    public static bool Run(string line)
    {
        var words = Split(line);
        // Blank lines and lines starting with "#" do nothing and let the player go on.
        if (words.Count == 0 || words[0].StartsWith("#"))
            return true;
        try
        {
            // arg is the target word (often "X.Member"); rest holds the words after it, which
            // become call arguments.
            string arg = words.Count > 1 ? words[1] : string.Empty;
            string[] rest = words.Skip(2).ToArray();
            switch (words[0])
            {
                case "quit": return false;
                // A non-numeric count makes int.Parse throw, and the catch below prints it like
                // any other error.
                case "frames": EngineHost.Frames(int.Parse(arg)); break;
                case "call": Call(Head(arg), Tail(arg), rest); EngineHost.Frame(); break;
                case "click": Click(arg); EngineHost.Frame(); break;
                // The text is the raw line minus "type", the target and one following whitespace
                // character, so inner spaces survive. For example, "type Form.Name  a b" gives " a
                // b".
                case "type": Type(arg, Regex.Replace(line, @"^\s*type\s+\S+\s?", string.Empty)); EngineHost.Frame(); break;
                case "set": Set(arg, rest.FirstOrDefault()); break;
                // Every word after "add" is a component class name, and the first one also names
                // the new GameObject.
                case "add": Add(words.Skip(1).ToArray()); break;
                case "host": Host(Head(arg), Tail(arg), rest); EngineHost.Frame(); break;
                case "show": Inspect(arg); break;
                case "screen": Screen(); break;
                default: Console.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (Exception e)
        {
            // Errors thrown inside methods called by reflection arrive wrapped, so the loop
            // unwraps to the innermost message.
            while (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            Console.WriteLine("error: " + e.Message);
        }
        // A command can also end the run by making the engine request a quit.
        return !EngineHost.QuitRequested;
    }

    /// <summary>A public method of an active (else an inactive) component (a static one of a component class without one), else of a
    /// plain class's Instance/Controller or a new instance; a delegate parameter gets a callback that prints its call.</summary>
    static void Call(string target, string name, string[] args)
    {
        // An active component first; else a hidden one (a button elsewhere may be wired to it, e.g. a list's Show).
        object obj = Find(target, true, c => HasMethod(c.GetType(), name)) ?? Find(target, false, c => HasMethod(c.GetType(), name));
        // With no matching component, the target is read as a class name.
        var type = obj?.GetType() ?? TypeNamed(target);
        if (type == null)
            throw new Exception("no active " + target + " with " + name);
        // A component class with no instance in the scene allows only its static methods, and no
        // instance is created for it.
        bool staticOnly = obj == null && typeof(Component).IsAssignableFrom(type);
        // A plain class first looks for a public static Instance or Controller property whose type
        // is assignable to the class.
        if (obj == null && !staticOnly)
            obj = type.GetProperties(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                .FirstOrDefault(p => (p.Name == "Instance" || p.Name == "Controller") && type.IsAssignableFrom(p.PropertyType))?.GetValue(null);
        // Overloads are tried in the order reflection returns them, and the first whose parameters
        // accept the words is invoked.
        foreach (var m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).Where(m => m.Name == name && (m.IsStatic || !staticOnly)))
        {
            var values = Convert(m.GetParameters(), args, target + "." + name);
            if (values == null)
                continue;
            // If there is still no instance, one is made with the parameterless constructor just
            // for this call.
            if (!m.IsStatic && obj == null)
                obj = Activator.CreateInstance(type);
            var result = m.Invoke(m.IsStatic ? null : obj, values);
            // A null result or a void method prints nothing.
            if (m.ReturnType != typeof(void) && result != null)
                Console.WriteLine("= " + result);
            return;
        }
        throw new Exception(staticOnly ? "no active " + target + " with " + name : target + " has no " + name + " taking " + args.Length + " argument(s)");
    }

    /// <summary>
    /// Checks public methods only, with any parameter count, so a match here can still fail later
    /// on argument count.
    /// </summary>
    static bool HasMethod(Type t, string name) => t.GetMethods().Any(m => m.Name == name);

    /// <summary>Invokes the OnClick of a Button field (X.Field) or of the button on a GameObject (X).</summary>
    static void Click(string arg)
    {
        // "X.Field" reads a field or property of an active component, while a bare "X" takes the
        // first enabled Button on a matching active object.
        var button = arg.Contains('.') ? Member(Head(arg), Tail(arg), true) as Button
            : Find(arg, true, c => c is Button) as Button;
        if (button == null)
            throw new Exception("no button " + arg);
        // A hidden or non-interactable button is refused, as it could not be pressed on screen.
        if (!button.gameObject.activeInHierarchy || !button.IsInteractable())
            throw new Exception(arg + " is not active or not interactable");
        button.onClick.Invoke();
    }

    /// <summary>Types into an input field letter by letter (each change fires onValueChanged), then ends the edit;
    /// into the Text an input field shows; or drags a slider to the value.</summary>
    static void Type(string arg, string text)
    {
        var field = Member(Head(arg), Tail(arg), true);
        if (field is TMP_InputField tmp)
        {
            if (!tmp.gameObject.activeInHierarchy || !tmp.IsInteractable())
                throw new Exception(arg + " is not active or not interactable");
            // The loop runs from 0 to Length inclusive, so "ab" sets "", "a", then "ab", and
            // listeners see every prefix.
            for (int i = 0; i <= text.Length; i++)
                tmp.text = text.Substring(0, i);
            // onEndEdit receives the full text once, after the last change.
            tmp.onEndEdit.Invoke(text);
        }
        else if (field is InputField input)
        {
            if (!input.gameObject.activeInHierarchy || !input.IsInteractable())
                throw new Exception(arg + " is not active or not interactable");
            for (int i = 0; i <= text.Length; i++)
                input.text = text.Substring(0, i);
            input.onEndEdit.Invoke(text);
        }
        else if (field is Text shown)
        {
            // The text an input field shows (a script may read the field's Text, not the field).
            if (!shown.gameObject.activeInHierarchy)
                throw new Exception(arg + " is not active");
            shown.text = text;
        }
        else if (field is Slider slider)
        {
            // A slider dragged to the value.
            if (!slider.gameObject.activeInHierarchy || !slider.IsInteractable())
                throw new Exception(arg + " is not active or not interactable");
            // Invariant culture means "0.5" always parses with a dot.
            slider.value = float.Parse(text, CultureInfo.InvariantCulture);
        }
        else
            throw new Exception(arg + " is not an input field");
    }

    /// <summary>An inspector value of a component, active or not.</summary>
    static void Set(string arg, string value)
    {
        var name = Tail(arg);
        // Inactive components are searched too, so a hidden screen can be set before it opens.
        var c = Find(Head(arg), false, x => x.GetType().GetField(name, Any) != null || x.GetType().GetProperty(name, Any) != null)
            ?? throw new Exception("no " + Head(arg) + " with " + name);
        var f = c.GetType().GetField(name, Any);
        // When a field and a property share the name, the field wins.
        var p = f == null ? c.GetType().GetProperty(name, Any) : null;
        if (f == null && p == null)
            throw new Exception(Head(arg) + " has no " + name);
        var v = Convert(f?.FieldType ?? p.PropertyType, value, arg);
        if (f != null) f.SetValue(c, v);
        else p.SetValue(c, v);
    }

    /// <summary>What the Inspector shows: a value of a component, active or not, down a dotted path
    /// (X.Field.Property); an event gets a callback that prints each time it is raised.</summary>
    static void Inspect(string arg)
    {
        var path = Tail(arg).Split('.');
        bool Has(Type t, string n) => t.GetField(n, Any) != null || t.GetProperty(n, Any) != null || t.GetEvent(n, Any) != null;
        var c = Find(Head(arg), false, x => Has(x.GetType(), path[0])) ?? throw new Exception("no " + Head(arg) + " with " + path[0]);
        var ev = c.GetType().GetEvent(path[0], Any);
        // Only a one-step path naming an event subscribes. The handler stays attached for the rest
        // of the run and prints each time the event is raised.
        if (ev != null && path.Length == 1)
        {
            ev.AddMethod.Invoke(c, new object[] { Callback(ev.EventHandlerType, arg) });
            Console.WriteLine("listening to " + arg);
            return;
        }
        object value = c;
        foreach (var name in path)
        {
            // A null part way along the path stops here and names the step that could not be read.
            var t = value?.GetType() ?? throw new Exception(arg + ": null before " + name);
            var f = t.GetField(name, Any);
            var p = f == null ? t.GetProperty(name, Any) : null;
            if (f == null && p == null)
                throw new Exception(t.Name + " has no " + name);
            // Each step reads from the previous value, so "X.A.B" reads B of the value of A.
            value = f != null ? f.GetValue(value) : p.GetValue(value);
        }
        Console.WriteLine("= " + Show(value));
    }

    /// <summary>Components on one new GameObject, wired like the scenes' components, then awoken.</summary>
    static void Add(string[] classes)
    {
        // The object starts inactive so that all components are added and wired before activation
        // wakes them.
        var go = new GameObject(classes[0], typeof(RectTransform));
        go.SetActive(false);
        foreach (var name in classes)
        {
            var t = TypeNamed(name);
            if (t == null || !typeof(Component).IsAssignableFrom(t))
                throw new Exception("no component class " + name);
            // GetComponent comes first, so a class already present (added as required by another,
            // or listed twice) is wired rather than added again.
            Scenes.Wire(go.GetComponent(t) ?? go.AddComponent(t));
        }
        go.SetActive(true);
        Console.WriteLine("added " + string.Join(" ", classes));
    }

    /// <summary>A public static method or property of StandIn.{Name}.</summary>
    static void Host(string name, string member, string[] args)
    {
        // The first loaded assembly that defines StandIn.{name} supplies the type.
        var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("StandIn." + name)).FirstOrDefault(t => t != null)
            ?? throw new Exception("no host StandIn." + name);
        var prop = type.GetProperty(member, BindingFlags.Public | BindingFlags.Static);
        // A property is read only when no arguments are given; otherwise methods of that name are
        // tried.
        if (prop != null && args.Length == 0)
        {
            Console.WriteLine("= " + Show(prop.GetValue(null)));
            return;
        }
        foreach (var m in type.GetMethods(BindingFlags.Public | BindingFlags.Static).Where(m => m.Name == member))
        {
            var values = Convert(m.GetParameters(), args, name + "." + member);
            if (values == null)
                continue;
            var result = m.Invoke(null, values);
            // Unlike call, a null result is printed as "null"; only void methods print nothing.
            if (m.ReturnType != typeof(void))
                Console.WriteLine("= " + Show(result));
            return;
        }
        throw new Exception("StandIn." + name + " has no " + member + " taking " + args.Length + " argument(s)");
    }

    /// <summary>Prints what the user sees: the scene, then every shown text, input, button and image, the open popup and the preloader.</summary>
    public static void Screen()
    {
        Console.WriteLine("scene: " + EngineHost.CurrentScene);
        // Only root objects start the walk, and Walk recurses into children.
        foreach (var go in EngineHost.AllGameObjects().Where(g => g.transform.parent == null))
            Walk(go.transform, false);
        var popup = PopupHost.Current;
        if (popup != null)
            Console.WriteLine("popup: " + popup.Title + ": " + popup.Text + " [" + string.Join(" | ", popup.ActionTitles) + "]");
        if (PopupHost.PreloaderShown)
            Console.WriteLine("preloader: " + PopupHost.PreloaderText);
    }

    static void Walk(Transform t, bool inField)
    {
        var go = t.gameObject;
        var canvas = go.GetComponent<Canvas>();
        var group = go.GetComponent<CanvasGroup>();
        // Returning here skips the whole subtree under an inactive object, a disabled Canvas or a
        // fully transparent CanvasGroup.
        if (!go.activeInHierarchy || (canvas != null && !canvas.enabled) || (group != null && group.alpha <= 0))
            return;
        string path = Path(go);
        foreach (var c in go.GetComponents<Component>())
        {
            if (c is Behaviour b && !b.enabled)
                continue;
            // Each component prints at most one line, and the first matching case decides it.
            // Texts inside an input field are left out because the input line already shows the
            // field's text.
            string line = c switch
            {
                Text x when !inField && x.text.Length > 0 => "text " + path + ": " + x.text,
                TMP_Text x when !inField && x.text.Length > 0 => "text " + path + ": " + x.text,
                InputField x => "input " + path + ": \"" + x.text + "\"" + Off(x),
                TMP_InputField x => "input " + path + ": \"" + x.text + "\"" + Off(x),
                TMP_Dropdown x => "dropdown " + path + ": " + (x.options.Count > x.value ? x.options[x.value].text : "") + " (" + x.options.Count + ")",
                Button x => "button " + path + Off(x),
                ModelObject x => "model " + path,
                Camera x => "camera " + path + ": looking " + (x.transform.rotation * Vector3.forward),
                ARLocationButton x => "tag " + path + " at " + x.transform.position,
                UnityEngine.Video.VideoPlayer x when x.isPlaying => "video " + path + ": playing " + (x.clip != null ? x.clip.name : x.url),
                AudioSource x when x.isPlaying => "audio " + path + ": playing " + x.clip.name,
                Animator x when x.CurrentState != null => "panel " + path + ": " + x.CurrentState,
                Image x when x.sprite != null => "image " + path + ": " + x.sprite.name + " " + x.sprite.rect.width + "x" + x.sprite.rect.height + Scale(t),
                RawImage x when x.texture != null => "image " + path + ": " + x.texture.name + " " + x.texture.width + "x" + x.texture.height + Scale(t),
                _ => null
            };
            if (line != null)
                Console.WriteLine("  " + line);
        }
        // Descendants of an input field inherit the flag, so its placeholder and text children
        // stay silent.
        bool field = inField || go.GetComponent<InputField>() != null || go.GetComponent<TMP_InputField>() != null;
        for (int i = 0; i < t.childCount; i++)
            Walk(t.GetChild(i), field);
    }

    /// <summary>A zoomed picture shows its scale.</summary>
    static string Scale(Transform t) => t.localScale.x == 1f && t.localScale.y == 1f ? string.Empty
        : t.localScale.x == t.localScale.y ? " zoom " + t.localScale.x.ToString("0.00", CultureInfo.InvariantCulture)
        : " scale " + new Vector2(t.localScale.x, t.localScale.y);

    /// <summary>
    /// Marks buttons and inputs that are shown but cannot be used.
    /// </summary>
    static string Off(Selectable s) => s.IsInteractable() ? string.Empty : " (off)";

    /// <summary>
    /// Builds the slash path from the root, for example "Canvas/Login/Button".
    /// </summary>
    static string Path(GameObject go) => go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;

    /// <summary>
    /// Arrays print their elements joined by ", ", and null prints as "null".
    /// </summary>
    static string Show(object o) => o is Array a ? string.Join(", ", a.Cast<object>()) : o?.ToString() ?? "null";

    /// <summary>The first component (active ones only if asked) whose class name or GameObject path is the target;
    /// "target#n" takes the n-th.</summary>
    static Component Find(string target, bool activeOnly, Func<Component, bool> match)
    {
        // A trailing "#n" picks the n-th match, so "Stars#2" takes the second; "#1" is the same as
        // no suffix.
        var nth = Regex.Match(target, @"^(.*)#(\d+)$");
        if (nth.Success)
            target = nth.Groups[1].Value;
        return EngineHost.AllGameObjects()
            .Where(g => !activeOnly || g.activeInHierarchy)
            .SelectMany(g => g.GetComponents<Component>())
            .Where(c => !activeOnly || !(c is Behaviour b) || b.enabled)
            .Where(c => c.GetType().Name == target || Path(c.gameObject) == target || Path(c.gameObject).EndsWith("/" + target))
            .Where(c => match == null || match(c))
            .Skip(nth.Success ? int.Parse(nth.Groups[2].Value) - 1 : 0).FirstOrDefault();
    }

    static object Member(string target, string name, bool activeOnly)
    {
        var c = Find(target, activeOnly, x => x.GetType().GetField(name, Any) != null || x.GetType().GetProperty(name, Any) != null)
            ?? throw new Exception("no " + (activeOnly ? "active " : "") + target + " with " + name);
        // The field is read first; if it yields null, the property of the same name is tried.
        return c.GetType().GetField(name, Any)?.GetValue(c) ?? c.GetType().GetProperty(name, Any)?.GetValue(c);
    }

    /// <summary>
    /// MainController's assembly is searched first so project classes win name clashes. Nested
    /// types are excluded, and an assembly that loads only in part still offers its loadable types.
    /// </summary>
    static Type TypeNamed(string name) => AppDomain.CurrentDomain.GetAssemblies()
        .OrderBy(a => a == typeof(MainController).Assembly ? 0 : 1)
        .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
        .FirstOrDefault(t => t.Name == name && !t.IsNested);

    /// <summary>The typed words as the parameters' values (delegates get a printing callback, missing optional
    /// parameters their default); null when they don't fit.</summary>
    static object[] Convert(ParameterInfo[] ps, string[] args, string label)
    {
        // Delegate parameters take no word. A word that fails to convert rejects the overload, so
        // the caller tries the next one. For (string a, int b = 3), ["x"] gives ["x", 3], while
        // ["x", "y", "z"] gives null because words are left over.
        var values = new object[ps.Length];
        int next = 0;
        for (int i = 0; i < ps.Length; i++)
        {
            var t = ps[i].ParameterType;
            if (typeof(Delegate).IsAssignableFrom(t))
                values[i] = Callback(t, label);
            else if (next < args.Length)
            {
                try { values[i] = Convert(t, args[next++], ps[i].Name); }
                catch { return null; }
            }
            else if (ps[i].HasDefaultValue)
                values[i] = ps[i].DefaultValue;
            else
                return null;
        }
        // Every typed word must be used, or the overload does not fit.
        return next == args.Length ? values : null;
    }

    static object Convert(Type t, string s, string what)
    {
        // The word "null" gives null for reference types only; for a value type it falls through
        // and fails to parse.
        if (s == "null" && !t.IsValueType)
            return null;
        // "$" passes on the value the last printed callback received, but only if it is of the
        // parameter's type.
        if (s == "$")
            return t.IsInstanceOfType(Last) ? Last : throw new Exception("the last callback gave no " + t.Name);
        if (t == typeof(string) || t == typeof(object))
            return s;
        if (t.IsEnum)
            return Enum.Parse(t, s, true);
        // Numbers and booleans parse with invariant culture, so a decimal point is always a dot.
        if (t.IsPrimitive || t == typeof(decimal))
            return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        if (t == typeof(Vector2) || t == typeof(Vector3))
        {
            // "x,y" or "x,y,z"
            var v = s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).Concat(new[] { 0f, 0f }).ToArray();
            return t == typeof(Vector2) ? new Vector2(v[0], v[1]) : (object)new Vector3(v[0], v[1], v[2]);
        }
        throw new Exception("can't type a " + t.Name + " for " + what);
    }

    static Delegate Callback(Type t, string label)
    {
        // The compiled lambda has the delegate's own signature, boxes each argument into an object
        // array and passes it with the label to Print.
        var invoke = t.GetMethod("Invoke");
        var ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
        Expression body = Expression.Call(typeof(Commands).GetMethod(nameof(Print), BindingFlags.NonPublic | BindingFlags.Static),
            Expression.Constant(label), Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))));
        // Delegates with a return value get that type's default after printing, so the callback
        // fits the signature.
        if (invoke.ReturnType != typeof(void))
            body = Expression.Block(body, Expression.Default(invoke.ReturnType));
        return Expression.Lambda(t, body, ps).Compile();
    }

    /// <summary>The first value the last printed callback received: the argument "$" hands it on.</summary>
    static object Last;

    static void Print(string label, object[] args)
    {
        // A callback with no arguments sets Last to null.
        Last = args.FirstOrDefault();
        Console.WriteLine(label + " -> " + string.Join(", ", args.Select(Show)));
    }

    /// <summary>
    /// Splits at the first dot only: "A.B.C" gives Head "A" and Tail "B.C".
    /// </summary>
    static string Head(string arg) => arg.Contains('.') ? arg.Substring(0, arg.IndexOf('.')) : arg;

    static string Tail(string arg) => arg.Contains('.') ? arg.Substring(arg.IndexOf('.') + 1) : string.Empty;

    /// <summary>Words split at spaces; "double quotes" keep spaces in one word.</summary>
    static List<string> Split(string line) => Regex.Matches(line ?? string.Empty, "\"([^\"]*)\"|(\\S+)")
        .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
}
