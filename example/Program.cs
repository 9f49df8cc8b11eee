/*
 * Runs a console loop that reads one command per line from standard input and turns it into
 * simulated player input through EngineHost. After each input, game time is advanced with Frames,
 * and then Printer and SoundWatch print the screen. Run returns whether that print is still due.
 * Swipe, Pinch and Menu print their own extra output, and Say reports errors without a new screen.
 * Names in commands are resolved against the active hierarchy: by object name first, then by shown
 * text. Every writer reads the static output that Main sets before anything else runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace Example
{
    /// <summary>
    /// The console host: registers the prefabs and scenes, loads the menu, then turns each typed
    /// line into a player's input and prints the screen.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Printed through Say, so asking for help prints no screen afterwards.
        /// </summary>
        const string Help =
            "commands (tap runs 1 s of game time, the others 0.1 s):\n" +
            "  tap NAME             tap a button, by object name or shown text; NAME#k = k-th match\n" +
            "  hold NAME            press and keep holding (Gas, Nitro); release NAME lets go\n" +
            "  tilt X Y Z           accelerometer (flat phone = 0 0 -1; X steers)\n" +
            "  axis NAME VALUE      a keyboard axis (axis Vertical 1 = up arrow, the gas)\n" +
            "  swipe NAME DX DY     drag on NAME by DX,DY pixels (SwipeArea turns the menu camera)\n" +
            "  pinch [IN|OUT]       two fingers together / apart (zooms the menu camera)\n" +
            "  key NAME             press a key once (Tab = screenshot)\n" +
            "  wait SECONDS         let the game run\n" +
            "  focus off|on         the app loses / gets focus\n" +
            "  menu OBJECT ITEM [ARG]  run an editor context menu item on OBJECT (name or script)\n" +
            "  gizmos               draw the gizmos and list them\n" +
            "  screen, help, quit";

        const float TapSeconds = 1f;
        const float ShortSeconds = 0.1f;

        /// <summary>
        /// Shared by Say, Show, Swipe, Pinch and Menu; it must be assigned in Main before any of
        /// them is called.
        /// </summary>
        static TextWriter output;

        static int Main(string[] args)
        {
            output = Console.Out;
            // Game logs go through LogWriter into the same stream, so "log: " lines appear between
            // the screen prints in the order they happened.
            Debug.Output = new Printer.LogWriter(output);

            // Prefabs and scenes are registered before the first LoadScene call below.
            Prefabs.RegisterAll();
            Scenes.RegisterAll();

            // A flat phone has an X of zero, so the car is not steered until a tilt command
            // changes it.
            EngineHost.SetAcceleration(new Vector3(0, 0, -1));
            EngineHost.LoadScene(0);
            EngineHost.SetFocus(true);
            // A short run lets the menu's first frames happen before the first screen is printed.
            Frames.Run(ShortSeconds);
            Show();

            // With input from a file or pipe, no prompt is written and each command is echoed with
            // "> ", so the transcript shows what was run before its result.
            bool echo = Console.IsInputRedirected;
            if (!echo)
                output.WriteLine("(type help for the commands)");
            while (true)
            {
                if (!echo)
                    output.Write("> ");
                string line = Console.ReadLine();
                if (line == null)
                    break;
                line = line.Trim();
                // Blank lines and lines starting with # are skipped without being echoed, so
                // command files can carry their own comments.
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                if (echo)
                    output.WriteLine("> " + line);
                // quit is handled here, not in Run, and ends the loop just as end of input does.
                if (line.Equals("quit", StringComparison.OrdinalIgnoreCase))
                    break;
                if (Run(line))
                    Show();
            }

            EngineHost.Quit();
            return 0;
        }

        static void Show()
        {
            Printer.Print(output);
            SoundWatch.Print(output);
        }

        /// <summary>Runs one command; false when there is no new screen to print.</summary>
        static bool Run(string line)
        {
            // The line is trimmed and non-empty here, so w[0] always exists. rest keeps the text
            // after the first word with its inner spaces, so a shown text with spaces can be a
            // target.
            string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            string rest = After(line, 1);
            float x = 0, y = 0, z = 0;
            GameObject go;
            switch (w[0].ToLowerInvariant())
            {
                case "tap":
                    // Target has already printed why nothing was found, so this just returns
                    // false.
                    if ((go = Target(rest)) == null)
                        return false;
                    if (!Tappable(go))
                        return Say(go.name + " can't be tapped now");
                    EngineHost.Click(go);
                    Frames.Run(TapSeconds);
                    return true;
                case "hold":
                case "release":
                    if ((go = Target(rest)) == null)
                        return false;
                    // hold and release share the lookup and use pointer id 0. The pointer stays
                    // down between commands until release.
                    if (w[0].ToLowerInvariant() == "hold")
                        EngineHost.PointerDown(go, 0);
                    else
                        EngineHost.PointerUp(go, 0);
                    Frames.Run(ShortSeconds);
                    return true;
                case "tilt":
                    // The command needs exactly three numbers, parsed in invariant culture; "tilt
                    // 0.2 0 -1" sets the acceleration to (0.2, 0, -1).
                    if (w.Length != 4 || !Number(w[1], out x) || !Number(w[2], out y) || !Number(w[3], out z))
                        return Say("usage: tilt X Y Z (e.g. tilt 0.2 0 -1)");
                    EngineHost.SetAcceleration(new Vector3(x, y, z));
                    Frames.Run(ShortSeconds);
                    return true;
                case "axis":
                    if (w.Length != 3 || !Number(w[2], out x))
                        return Say("usage: axis NAME VALUE (e.g. axis Vertical 1)");
                    EngineHost.SetAxis(w[1], x);
                    Frames.Run(ShortSeconds);
                    return true;
                case "swipe":
                    if (w.Length != 4 || !Number(w[2], out x) || !Number(w[3], out y))
                        return Say("usage: swipe NAME DX DY (e.g. swipe SwipeArea 300 0)");
                    // Unlike tap, the swipe target is the single word w[1], because the two
                    // numbers follow it.
                    if ((go = Target(w[1])) == null)
                        return false;
                    Swipe(go, new Vector2(x, y));
                    // Swipe prints the screen and the camera line itself, so no second print is
                    // asked for.
                    return false;
                case "pinch":
                    // With no argument the pinch goes OUT. Either argument is accepted in any
                    // case.
                    string way = w.Length > 1 ? w[1].ToUpperInvariant() : "OUT";
                    if (way != "IN" && way != "OUT")
                        return Say("usage: pinch [IN|OUT]");
                    Pinch(way == "OUT");
                    return false;
                case "key":
                    if (w.Length != 2 || !Enum.TryParse(w[1], true, out KeyCode key))
                        return Say("unknown key '" + rest + "' (e.g. key Tab)");
                    // Snapshot of the .png files in the working directory. Only files that appear
                    // after the key press are reported, so older screenshots are not listed again.
                    var before = new HashSet<string>(Directory.GetFiles(".", "*.png"));
                    EngineHost.PressKey(key);
                    Frames.Run(ShortSeconds);
                    foreach (string file in Directory.GetFiles(".", "*.png").Where(f => !before.Contains(f)))
                        output.WriteLine("screenshot saved: " + Path.GetFullPath(file));
                    return true;
                case "wait":
                    if (w.Length != 2 || !Number(w[1], out x) || x < 0)
                        return Say("usage: wait SECONDS");
                    // A wait of 0 still runs one frame step; negative values are rejected above.
                    Frames.Run(Math.Max(x, EngineHost.FrameStep));
                    return true;
                case "focus":
                    // Unlike the command word, on and off must be lowercase here.
                    if (rest != "on" && rest != "off")
                        return Say("usage: focus on|off");
                    EngineHost.SetFocus(rest == "on");
                    Frames.Run(ShortSeconds);
                    return true;
                case "menu":
                    return Menu(w, line);
                case "gizmos":
                    EngineHost.DrawGizmos();
                    output.WriteLine(Gizmos.Drawn.Count == 0 ? "gizmos: nothing drawn" : string.Join("\n", Gizmos.Drawn.Select(g => "gizmo: " + g)));
                    // Cleared after listing, so the next gizmos command shows only what that draw
                    // produced.
                    Gizmos.Drawn.Clear();
                    return false;
                case "screen":
                    return true;
                case "help":
                    return Say(Help);
                default:
                    return Say("unknown command '" + w[0] + "' (type help)");
            }
        }

        /// <summary>The line from its n-th word on.</summary>
        static string After(string line, int n)
        {
            // Drops n leading words and keeps the rest with its inner spacing; After("menu Cam
            // Reset a  b", 3) goes through "Cam Reset a  b" and "Reset a  b" to "a  b".
            string rest = line.Trim();
            for (int i = 0; i < n && rest.Length > 0; i++)
            {
                int space = rest.IndexOfAny(new[] { ' ', '\t' });
                rest = space < 0 ? "" : rest.Substring(space).TrimStart();
            }
            return rest;
        }

        static bool Say(string text)
        {
            output.WriteLine(text);
            return false;
        }

        static Touch Finger(int id, Vector2 at, Vector2 delta, TouchPhase phase)
        {
            return new Touch { fingerId = id, position = at, deltaPosition = delta, phase = phase };
        }

        /// <summary>Touch 0 goes down at the screen centre, moves by delta over 10 frames, then up.</summary>
        static void Swipe(GameObject go, Vector2 delta)
        {
            // The drag is split into ten equal steps: swipe 300 0 moves 30 px per frame and ends
            // 300 px right of the centre.
            Vector2 at = new Vector2(Screen.width / 2f, Screen.height / 2f), step = delta / 10;
            // The touch Began and the pointer down are set in the same frame, and one frame runs
            // so the press registers before any movement.
            EngineHost.SetTouches(Finger(0, at, Vector2.zero, TouchPhase.Began));
            EngineHost.PointerDown(go, 0);
            Frames.One();
            for (int i = 0; i < 10; i++)
            {
                at += step;
                EngineHost.SetTouches(Finger(0, at, step, TouchPhase.Moved));
                Frames.One();
            }
            EngineHost.SetTouches(Finger(0, at, Vector2.zero, TouchPhase.Ended));
            EngineHost.PointerUp(go, 0);
            Frames.One();
            // Called with no touches, so no finger stays on the screen for the later frames.
            EngineHost.SetTouches();
            Frames.Run(ShortSeconds);
            Show();
            Printer.PrintCamera(output);
        }

        /// <summary>Two touches about the screen centre move apart or together over 10 frames.</summary>
        static void Pinch(bool apart)
        {
            var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
            // Apart, the gap goes 100, 108, … 180 over the 11 frames; together, it shrinks from
            // 180 to 100.
            float gap = apart ? 100 : 180, change = (apart ? 8f : -8f);
            for (int i = 0; i <= 10; i++)
            {
                TouchPhase phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved;
                // Each finger moves half the change per frame in opposite directions: finger 0 by
                // -d and finger 1 by +d, so apart moves 4 px each way. The Began frame has no
                // movement.
                var d = new Vector2(i == 0 ? 0 : change / 2, 0);
                var half = new Vector2(gap / 2, 0);
                EngineHost.SetTouches(Finger(0, centre - half, -d, phase), Finger(1, centre + half, d, phase));
                Frames.One();
                gap += change;
            }
            EngineHost.SetTouches();
            Frames.Run(ShortSeconds);
            Show();
            Printer.PrintCamera(output);
        }

        /// <summary>
        /// An editor context menu: the method with [ContextMenu(ITEM)] on one of OBJECT's scripts,
        /// else a method named ITEM taking nothing or one string (the rest of the line).
        /// </summary>
        static bool Menu(string[] w, string line)
        {
            if (w.Length < 3)
                return Say("usage: menu OBJECT ITEM [ARG]");
            // Exact object name first; otherwise, the first active object in hierarchy order that
            // carries a script whose type name is w[1].
            GameObject go = FindByName(w[1]).FirstOrDefault()
                ?? AllActive().FirstOrDefault(o => o.GetComponents<MonoBehaviour>().Any(m => m.GetType().Name == w[1]));
            if (go == null)
                return Say("no object or script named '" + w[1] + "'");
            // The argument is everything from the fourth word on, spaces kept; without it, only
            // parameterless methods are matched.
            string arg = w.Length > 3 ? After(line, 3) : null;
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
            {
                MethodInfo[] methods = script.GetType().GetMethods(all);
                // A [ContextMenu] item with no parameters wins over a method name. A name match
                // needs zero parameters without an argument, or one string parameter with it.
                // Scripts are tried in component order, and the first that matches is run.
                MethodInfo method = methods.FirstOrDefault(m => m.GetCustomAttribute<ContextMenu>()?.menuItem == w[2] && m.GetParameters().Length == 0)
                    ?? methods.FirstOrDefault(m => m.Name == w[2] && (m.GetParameters().Length == (arg == null ? 0 : 1))
                        && m.GetParameters().All(p => p.ParameterType == typeof(string)));
                if (method == null)
                    continue;
                try
                {
                    // Static methods are invoked without an instance.
                    method.Invoke(method.IsStatic ? null : script, arg == null ? null : new object[] { arg });
                }
                catch (TargetInvocationException e)
                {
                    // As in the editor: the exception is logged and the editor goes on.
                    Debug.LogException(e.InnerException);
                }
                // Frames still run and the inspector still prints when the method threw; returning
                // true also prints the screen after the inspector.
                Frames.Run(ShortSeconds);
                output.WriteLine("menu: ran " + script.GetType().Name + "." + method.Name + " on " + go.name);
                Printer.PrintInspector(output, go.transform);
                return true;
            }
            return Say("no menu item '" + w[2] + "' on " + go.name);
        }

        /// <summary>
        /// An active object of that name, else one showing that text (its nearest ancestor-or-self
        /// with a pointer handler). NAME#k picks the k-th match.
        /// </summary>
        static GameObject Target(string name)
        {
            if (name.Length == 0)
            {
                Say("which object? (e.g. tap bPlay)");
                return null;
            }
            // Only a # after the first character splits the name: "bPlay#2" picks the second
            // bPlay, while "x#0" or "x#a" stays as the whole name with k = 1.
            int k = 1, hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out k) && k >= 1)
                name = name.Substring(0, hash);
            else
                k = 1;
            // Text is searched only when no object has that name, so a name match always hides
            // text matches.
            List<GameObject> matches = FindByName(name);
            if (matches.Count == 0)
                matches = FindByText(name);
            if (matches.Count >= k)
                return matches[k - 1];
            Say(matches.Count == 0 ? "nothing named or showing '" + name + "' on screen" : "only " + matches.Count + " match(es) for '" + name + "'");
            return null;
        }

        static IEnumerable<GameObject> AllActive()
        {
            return EngineHost.Roots().Where(r => r != null).SelectMany(r => Tree(r.transform));
        }

        static IEnumerable<GameObject> Tree(Transform t)
        {
            // An inactive object removes its whole subtree from the search.
            if (!t.gameObject.activeInHierarchy)
                return Enumerable.Empty<GameObject>();
            // Depth-first pre-order, so matches and the #k count follow hierarchy order.
            return new[] { t.gameObject }.Concat(Enumerable.Range(0, t.childCount).SelectMany(i => Tree(t.GetChild(i))));
        }

        static List<GameObject> FindByName(string name)
        {
            return AllActive().Where(go => go.name == name).ToList();
        }

        static List<GameObject> FindByText(string shown)
        {
            var result = new List<GameObject>();
            foreach (GameObject go in AllActive())
            {
                var text = go.GetComponent<Text>();
                // Compared trimmed and ignoring case, but otherwise whole; a multi-line text must
                // match all its lines.
                if (text == null || !string.Equals(text.text.Trim(), shown, StringComparison.OrdinalIgnoreCase))
                    continue;
                Transform t = go.transform;
                // Walks up to the nearest object with a click or pointer-down handler. Texts with
                // no such ancestor are skipped, and a handler reached twice is listed once.
                while (t != null && !t.GetComponents<MonoBehaviour>().Any(m => m is IPointerClickHandler || m is IPointerDownHandler))
                    t = t.parent;
                if (t != null && !result.Contains(t.gameObject))
                    result.Add(t.gameObject);
            }
            return result;
        }

        /// <summary>
        /// A CanvasGroup that blocks raycasts off (e.g. the results' buttons while they count up)
        /// keeps taps from reaching what is inside it.
        /// </summary>
        static bool Tappable(GameObject go)
        {
            // The object itself and every ancestor are checked; one group with blocksRaycasts off
            // is enough to refuse the tap.
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.blocksRaycasts)
                    return false;
            }
            return true;
        }

        static bool Number(string s, out float value)
        {
            // Invariant culture, so "0.5" parses the same on any system locale and "0,5" is
            // rejected.
            return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}
