// The host: it plays the engine's part. It builds the boot scene, runs frames and reads typed
// commands from standard input (or a file named on its command line), printing what they give.
//   dotnet run --project example [-- [--save DIR] [--stats URL] [COMMANDS-FILE]]
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Frames run after the boot scene is requested and before the first command is read, so the
    /// loading scene has time to act before any command reaches it.
    /// </summary>
    const int BootFrames = 10;
    /// <summary>
    /// Resolve searches this assembly's types by simple name when a path's first part names no
    /// object in the scene.
    /// </summary>
    static readonly Assembly game = typeof(GameManager).Assembly;

    public static int Main(string[] args)
    {
        string save = null;
        string script = null;
        // Arguments are read in one pass. --save and --stats each take the argument after them,
        // and any other argument becomes the command file, so a later bare argument replaces an
        // earlier one. A trailing --save or --stats with nothing after it is itself taken as the
        // file name.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--save" && i + 1 < args.Length) save = args[++i];
            else if (args[i] == "--stats" && i + 1 < args.Length) Scenes.statsUrl = args[++i];
            else script = args[i];
        }
        PlayerPrefs.UseFolder(save);
        // Registration comes before LoadScene so that the name "1.Loading" has a builder when the
        // load runs.
        Scenes.Register();
        // Every scene load prints a marker line, so a transcript shows where each scene's output
        // begins.
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("== scene " + scene.name);
        Engine.Run(() => SceneManager.LoadScene("1.Loading"));
        Engine.Frames(BootFrames);

        // A named command file replaces standard input entirely; it is not read in addition to it.
        TextReader input = script != null ? new StreamReader(script) : Console.In;
        // Commands are echoed when they come from a file or from redirected input, so the output
        // alone shows which command produced each result. Typed input is already visible and is
        // not echoed.
        bool echo = script != null || Console.IsInputRedirected;
        string line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without an echo. The quit check
            // runs after the echo, so a transcript shows where the run stopped, and Main returns 0
            // either way.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (echo) Console.WriteLine("> " + line);
            if (line == "quit") break;
            Engine.Run(() => Execute(line));
        }
        return 0;
    }

    /// <summary>
    /// Errors from one command are reported here so that the loop in Main goes on to the next line.
    /// MethodInfo.Invoke wraps an exception thrown by the called game method in
    /// TargetInvocationException, so that exception is unwrapped and logged through Debug instead.
    /// </summary>
    static void Execute(string line)
    {
        try
        {
            Command(line);
        }
        catch (ArgumentException e)
        {
            Console.WriteLine("error: " + e.Message);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
    }

    static void Command(string line)
    {
        // Splits only at the first space, so everything after the command word stays together as
        // its arguments.
        string[] words = line.Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
        switch (words[0])
        {
            case "tap":
                Engine.RunPendingStarts();
                Tap(rest);
                break;
            case "get":
                Console.WriteLine(Show(Resolve(rest).Get()));
                break;
            case "set":
                // The value is everything after the path's first space. It is parsed to the
                // member's declared type before Set runs. With no value, an empty string is
                // passed, which clears a string member.
                string[] pair = rest.Split(' ', 2);
                Target target = Resolve(pair[0]);
                target.Set(Parse(pair.Length > 1 ? pair[1] : string.Empty, target.Type));
                Console.WriteLine("ok");
                break;
            case "frames":
                // Without a count, exactly one frame runs.
                Engine.Frames(rest.Length > 0 ? int.Parse(rest) : 1);
                break;
            case "screen":
                Screen(rest);
                break;
            case "load":
                SceneManager.LoadScene(rest);
                break;
            case "pause":
                Engine.ApplicationPause(true);
                break;
            case "resume":
                Engine.ApplicationPause(false);
                break;
            default:
                Console.WriteLine("commands: tap PATH [ARGS], get PATH, set PATH VALUE, frames N, screen [PATH], load SCENE, pause, resume, quit");
                break;
        }
    }

    /// <summary>Clicks a button or event trigger, or calls a method with the arguments parsed to its parameters.</summary>
    static void Tap(string rest)
    {
        // The path is the first word; the remaining text is the argument list.
        string path = rest.Split(' ', 2)[0];
        string argText = rest.Length > path.Length ? rest.Substring(path.Length).Trim() : string.Empty;
        // Passing true lets a path whose last part names a method come back with Methods set
        // instead of failing.
        Target target = Resolve(path, true);
        if (target.Methods == null)
        {
            object value = target.Get();
            GameObject go = value as GameObject ?? (value as Component)?.gameObject;
            // The value itself is used if it handles clicks. Otherwise its GameObject's Button is
            // used, and failing that its EventTrigger.
            IPointerClickHandler handler = (value as IPointerClickHandler) ?? go?.GetComponent<Button>() ?? (IPointerClickHandler)go?.GetComponent<EventTrigger>();
            if (handler == null) throw new ArgumentException(path + " is neither a button, an event trigger nor a method");
            // A handler on an inactive object, or a disabled handler, is reported and not clicked,
            // much as a hidden control cannot be touched.
            if (!((Behaviour)handler).isActiveAndEnabled)
            {
                Console.WriteLine("nothing happens: " + path + " is hidden or disabled");
                return;
            }
            handler.OnPointerClick(new PointerEventData(EventSystem.current));
            Console.WriteLine("ok");
            return;
        }
        string[] args = SplitArgs(argText);
        // Picks the first overload that can take this many arguments: at least that many
        // parameters, and no more required ones than that. For Foo(int a, int b = 2) and one
        // argument, 2 >= 1 and 1 <= 1, so Foo is chosen with b left at 2.
        MethodInfo method = target.Methods.FirstOrDefault(m => m.GetParameters().Length >= args.Length && m.GetParameters().Count(p => !p.IsOptional) <= args.Length)
            ?? throw new ArgumentException(path + " takes other arguments");
        ParameterInfo[] ps = method.GetParameters();
        // Parameters past the given arguments receive their declared default values.
        object[] values = ps.Select((p, i) => i < args.Length ? Parse(args[i], p.ParameterType) : p.DefaultValue).ToArray();
        // A static method is invoked with no instance. An instance method uses the object the path
        // reached just before the method name.
        object result = method.Invoke(method.IsStatic ? null : target.Owner, values);
        Console.WriteLine(method.ReturnType == typeof(void) ? "ok" : Show(result));
    }

    /// <summary>
    /// Splits on spaces outside braces and brackets, so a JSON argument keeps its inner spaces. For
    /// example, 1 {"a": 2} x gives 1, {"a": 2} and x. Runs of spaces produce no empty arguments
    /// because only i &gt; start adds a word. Running to i == text.Length flushes the last word.
    /// </summary>
    static string[] SplitArgs(string text)
    {
        List<string> args = new List<string>();
        int depth = 0;
        int start = 0;
        for (int i = 0; i <= text.Length; i++)
        {
            if (i == text.Length || (text[i] == ' ' && depth == 0))
            {
                if (i > start) args.Add(text.Substring(start, i - start));
                start = i + 1;
            }
            else if (text[i] == '{' || text[i] == '[') depth++;
            else if (text[i] == '}' || text[i] == ']') depth--;
        }
        return args.ToArray();
    }

    /// <summary>A value reached by a path: OBJECT[/CHILD...][.Component][.member...], or TYPE.staticMember...</summary>
    class Target
    {
        /// <summary>
        /// The instance that Member is read from, or null when Member is static.
        /// </summary>
        public object Owner;
        /// <summary>
        /// The field or property this target reads; null when the target is the object, component
        /// or type itself, held in Value.
        /// </summary>
        public MemberInfo Member;
        /// <summary>
        /// Filled only when Resolve was asked for methods and the path ends at a method name; it
        /// holds every public overload of that name.
        /// </summary>
        public MethodInfo[] Methods;
        public object Value;

        public Type Type
        {
            // The declared type of the field or property; otherwise the runtime type of Value,
            // which is null when Value is null.
            get { return Member is FieldInfo f ? f.FieldType : Member is PropertyInfo p ? p.PropertyType : Value?.GetType(); }
        }

        public object Get()
        {
            // Members are read anew on each call, so Get shows the current state rather than the
            // state when the path was resolved.
            if (Member is FieldInfo f) return f.GetValue(Owner);
            if (Member is PropertyInfo p) return p.GetValue(Owner);
            return Value;
        }

        public void Set(object value)
        {
            if (Member is FieldInfo f) f.SetValue(Owner, value);
            else if (Member is PropertyInfo p) p.SetValue(Owner, value);
            else throw new ArgumentException("only a field or a property can be set");
        }
    }

    static Target Resolve(string path, bool methods = false)
    {
        // Paths are split on every dot, so an object whose name contains a dot cannot be reached.
        string[] parts = path.Split('.');
        Target target = new Target();
        int next = 1;
        // A second part that matches a component type name on the object selects that component.
        // Otherwise next stays 1, and the second part is looked up as a member of the GameObject.
        GameObject go = FindObject(parts[0]);
        if (go != null)
        {
            target.Value = go;
            if (parts.Length > 1)
            {
                Component c = go.GetComponents<Component>().FirstOrDefault(each => each.GetType().Name == parts[1]);
                if (c != null)
                {
                    target.Value = c;
                    next = 2;
                }
            }
        }
        else
        {
            // When several game types share a simple name, the first one GetTypes returns is used.
            Type type = game.GetTypes().FirstOrDefault(t => t.Name == parts[0]) ?? throw new ArgumentException("no object or game type named " + parts[0]);
            target.Value = type;
        }
        for (int i = next; i < parts.Length; i++)
        {
            // Each step reads the value reached so far, so properties along the path are evaluated
            // as the walk goes.
            object owner = target.Get();
            Type type = owner as Type ?? owner?.GetType() ?? throw new ArgumentException(parts[i - 1] + " is null");
            // Only public members are found: static ones when the owner is a type, instance ones
            // otherwise.
            BindingFlags flags = BindingFlags.Public | (owner is Type ? BindingFlags.Static : BindingFlags.Instance);
            // A field takes precedence over a property with the same name.
            MemberInfo member = (MemberInfo)type.GetField(parts[i], flags) ?? type.GetProperty(parts[i], flags);
            // On a GameObject, a part that is neither a field nor a property may name one of its
            // components, at any depth in the path.
            if (member == null && owner is GameObject g && g.GetComponents<Component>().FirstOrDefault(each => each.GetType().Name == parts[i]) is Component comp)
            {
                target = new Target { Value = comp };
                continue;
            }
            MethodInfo[] found = type.GetMethods(flags).Where(m => m.Name == parts[i]).ToArray();
            target = new Target { Owner = owner is Type ? null : owner, Member = member };
            // A method name is accepted only as the last part and only when methods were
            // requested. Any other part without a matching field or property ends the lookup with
            // an error.
            if (member == null && found.Length > 0 && methods && i == parts.Length - 1) target.Methods = found;
            else if (member == null) throw new ArgumentException(type.Name + " has no public member " + parts[i]);
        }
        return target;
    }

    /// <summary>An object by its path of names; NAME[N] is the Nth (from 0) of the children so named.</summary>
    static GameObject FindObject(string path)
    {
        // The first segment is matched among the scene's root objects. Each later segment is
        // matched among the children of the object found before it, since enumerating a Transform
        // yields its direct children.
        IEnumerable<Transform> level = AllObjects().Select(go => go.transform);
        Transform found = null;
        foreach (string part in path.Split('/'))
        {
            // at > 0 is required, so a segment that is only a bracketed number is treated as a
            // literal name. For Panel/Item[2], index 2 skips two children named Item and takes the
            // third; too few matches returns null.
            int at = part.EndsWith("]") ? part.LastIndexOf('[') : -1;
            string name = at > 0 ? part.Substring(0, at) : part;
            int index = at > 0 ? int.Parse(part.Substring(at + 1, part.Length - at - 2)) : 0;
            found = level.Where(t => t.name == name).Skip(index).FirstOrDefault();
            if (found == null) return null;
            level = found.Cast<Transform>();
        }
        return found?.gameObject;
    }

    static IEnumerable<GameObject> AllObjects()
    {
        // Only the active scene's root objects are searched.
        return SceneManager.GetActiveScene().GetRootGameObjects();
    }

    static IEnumerable<GameObject> Hierarchy(IEnumerable<GameObject> roots)
    {
        // Depth-first, parent before children. Each level is copied to an array before it is
        // walked, so the level being enumerated is a fixed snapshot.
        foreach (GameObject root in roots.ToArray())
        {
            yield return root;
            foreach (GameObject child in Hierarchy(root.transform.Cast<Transform>().Select(t => t.gameObject))) yield return child;
        }
    }

    static object Parse(string text, Type type)
    {
        // Order matters: strings are taken as typed, enum names ignore case, and bool accepts true
        // or false in any case.
        if (type == typeof(string)) return text;
        if (type.IsEnum) return Enum.Parse(type, text, true);
        if (type == typeof(bool)) return bool.Parse(text);
        // The invariant culture makes 1.5 parse the same on every machine locale.
        if (type.IsPrimitive || type == typeof(decimal)) return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
        // Any other type is read as JSON, for example {"x":1,"y":2,"z":0} for a vector.
        return JsonUtility.FromJson(text, type);
    }

    static string Show(object value)
    {
        // Case order matters. A string and a Transform are both enumerable, and putting them first
        // stops a string from being listed as characters and a Transform as its children.
        // Comparing a Unity object with == null also catches destroyed objects.
        switch (value)
        {
            case null:
                return "null";
            case string s:
                return s;
            case UnityEngine.Object o:
                return o == null ? "null" : o.name;
            case Enum _:
            case IFormattable _:
            case bool _:
                return value.ToString();
            case IEnumerable items:
                // Elements are shown recursively, so a list of objects prints their names.
                return "[" + string.Join(", ", items.Cast<object>().Select(Show)) + "]";
        }
        // Types that override ToString print through it; the rest print as JSON of their
        // serialized fields.
        bool hasText = value.GetType().GetMethod("ToString", Type.EmptyTypes).DeclaringType != typeof(object);
        return hasText ? value.ToString() : JsonUtility.ToJson(value);
    }

    /// <summary>The active texts as "path: text" and the active images' sprite names, under PATH or everywhere.</summary>
    static void Screen(string path)
    {
        // With a path, only that object's subtree is printed; without one, the whole active scene
        // is.
        IEnumerable<GameObject> roots = path.Length > 0
            ? new[] { FindObject(path) ?? throw new ArgumentException("no object " + path) }
            : AllObjects().Where(go => go.transform.parent == null);
        foreach (GameObject go in Hierarchy(roots))
        {
            // An inactive object is skipped. Its descendants are inactive in the hierarchy too, so
            // they are skipped as well.
            if (!go.activeInHierarchy) continue;
            string name = PathOf(go.transform);
            Text text = go.GetComponent<Text>();
            // A Text prints only when enabled. A TextMesh prints whenever its object is active.
            if (text != null && text.enabled) Console.WriteLine(name + ": " + text.text);
            TextMesh mesh = go.GetComponent<TextMesh>();
            if (mesh != null) Console.WriteLine(name + ": " + mesh.text);
            Image image = go.GetComponent<Image>();
            if (image != null && image.enabled) Console.WriteLine(name + ": [" + (image.sprite == null ? "no sprite" : image.sprite.name) + "]");
        }
    }

    static string PathOf(Transform t)
    {
        // Produces the slash form that FindObject accepts. It has no [N] indexes, so among
        // siblings with the same name it leads back to the first one.
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }
}
