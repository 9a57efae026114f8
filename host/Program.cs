/*
 * Drives the game from a console: Main starts the scenes through GameScenes, lets frames run until
 * the TaskManager reports its boot complete, then reads typed lines and hands their words to Run.
 * Run dispatches each command to the lookup, listing, press or drag code. Both press and drag
 * first ask Refused whether a player could touch the object, and they report its answer instead of
 * acting. After touching, they let a couple of frames run so the effects show before the next
 * prompt.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Starts the game from its first scene and runs its frames; the player's touches come as typed commands.
/// </summary>
public static class Program
{
    private const string Help =
        "press <object> [handler [args...]]  touch an object: its Button or Toggle, or the handler the scene wires to it\n" +
        "                                    (<object> is a name, or Parent/name where several share it)\n" +
        "drag <object> <x> <y>               touch the object and drag it to the screen point (x, y), then let go\n" +
        "wait [frames]                       let frames run (default 30)\n" +
        "show <object>                       what the object and its children on screen show\n" +
        "menus                               the menus and whether they are showing\n" +
        "tasks                               the scene's tasks and how far they got\n" +
        "quit";

    public static void Main(string[] args)
    {
        // The word after "--server" is passed on. If the flag is absent or is the last argument,
        // null is passed.
        int i = Array.IndexOf(args, "--server");
        GameScenes.Start(i >= 0 && i + 1 < args.Length ? args[i + 1] : null);
        if (GameScenes.Missing.Count > 0) Console.WriteLine("Not in the build yet: " + string.Join(", ", GameScenes.Missing));
        // The predicate sleeps 5 ms each time it is checked, which paces the frames while the
        // scenes boot.
        Engine.RunUntil(() => { System.Threading.Thread.Sleep(5); return UnityEngine.Object.FindObjectOfType<zaltanix.taskmanager.TaskManager>().bootCompleted; }, 600);
        Console.WriteLine(Help);
        // Prompt always returns true and only prints the active scene's name. The loop ends on end
        // of input or on quit.
        for (string line; Prompt() && (line = Console.ReadLine()) != null;)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            try
            {
                Console.WriteLine(Run(words));
            }
            catch (Exception e)
            {
                // Handlers called through reflection throw their exceptions wrapped in an outer
                // one. Unwrapping it reports the handler's own exception and the method that threw
                // it.
                e = e.InnerException ?? e;
                Console.WriteLine(e.GetType().Name + " in " + e.TargetSite?.DeclaringType?.Name + "." + e.TargetSite?.Name + ": " + e.Message);
            }
        }
    }

    private static bool Prompt()
    {
        Console.Write("[" + SceneManager.GetActiveScene().name + "] > ");
        return true;
    }

    public static string Run(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                // "wait 5" runs five frames, each after a 5 ms sleep. A count that is not a number
                // throws FormatException, which Main prints.
                for (int frames = words.Length > 1 ? int.Parse(words[1]) : 30; frames > 0; frames--)
                {
                    System.Threading.Thread.Sleep(5);
                    Engine.Step();
                }
                return "";
            case "menus":
                // FindObjectsOfTypeAll also returns inactive objects, so menus that are hidden are
                // listed without the showing mark.
                return string.Join("\n", Resources.FindObjectsOfTypeAll<zaltanix.ui.BasicMenu>()
                    .Select(m => m.name + (m.isVisible ? "  (showing)" : "")));
            case "tasks":
                return string.Join("\n", Resources.FindObjectsOfTypeAll<zaltanix.taskmanager.Task>()
                    .Select(t => t.name + (t.completed ? "  done" : t.started ? "  running" : "")));
            case "show":
                // Any component with a public string property named text is read by reflection,
                // and empty texts are skipped. Inactive children are not included.
                return string.Join("\n", Find(words[1]).GetComponentsInChildren<Component>()
                    .Select(c => (c, p: c.GetType().GetProperty("text", typeof(string))))
                    .Where(x => x.p != null && !string.IsNullOrEmpty((string)x.p.GetValue(x.c)))
                    .Select(x => x.c.name + ": " + x.p.GetValue(x.c)));
            case "drag":
                var dragged = Find(words[1]);
                // Press makes this same check inside Press itself.
                if (Refused(dragged) is string refused) return refused;
                Drag(dragged, new Vector2(float.Parse(words[2]), float.Parse(words[3])));
                return "";
            case "press":
                var said = Press(Find(words[1]), words.Skip(2).ToArray());
                // Two frames run even when the press was refused or did nothing.
                Engine.Run(2);
                return said;
            default:
                return Help;
        }
    }

    /// <summary>An object by name, or by "Parent/child" where several share a name.</summary>
    private static GameObject Find(string path)
    {
        var names = path.Split('/');
        // The first match is used. A "Parent/name" path matches Parent at any depth above, and
        // only the first and last parts of a longer path are compared.
        return Resources.FindObjectsOfTypeAll<Transform>().FirstOrDefault(t => t.name == names[^1]
                && (names.Length == 1 || IsUnder(t, names[0])))?.gameObject
            ?? throw new ArgumentException("No object " + path);
    }

    private static bool IsUnder(Transform t, string parent)
    {
        for (var p = t.parent; p != null; p = p.parent)
        {
            if (p.name == parent) return true;
        }
        return false;
    }

    /// <summary>A finger that grabs the object where it is, moves over a few frames to the point and lifts.</summary>
    private static void Drag(GameObject target, Vector2 to)
    {
        Vector2 from = target.transform.position;
        // Moving the engine's mouse along with each event gives polled input and the drag handlers
        // the same position.
        PointerEventData At(Vector2 point)
        {
            Engine.SetMousePosition(point);
            return new PointerEventData(EventSystem.current) { position = point };
        }
        Engine.SetMouseButton(0, true);
        foreach (var handler in target.GetComponents<IBeginDragHandler>()) handler.OnBeginDrag(At(from));
        // Step k is placed at k/10 of the way. From (0,0) to (100,50), step 3 lands at (30,15),
        // and step 10 lands exactly on the target.
        for (int step = 1; step <= 10; step++)
        {
            foreach (var handler in target.GetComponents<IDragHandler>()) handler.OnDrag(At(Vector2.Lerp(from, to, step / 10f)));
            Engine.Step();
        }
        // The button is released before OnEndDrag, as when a finger lifts.
        Engine.SetMouseButton(0, false);
        foreach (var handler in target.GetComponents<IEndDragHandler>()) handler.OnEndDrag(At(to));
        Engine.Run(2);
    }

    /// <summary>
    /// Why a player can't touch the object: it is not shown (inactive, or in a group faded out), or its Button or Toggle is
    /// not interactable; null if it can.
    /// </summary>
    private static string Refused(GameObject target)
    {
        // GetComponentsInParent includes the object's own CanvasGroup. Any group at alpha 0 makes
        // it count as not shown.
        bool shown = target.activeInHierarchy && target.transform.GetComponentsInParent<CanvasGroup>().All(g => g.alpha > 0);
        // The Button is checked first, then the Toggle. An object with neither counts as
        // interactable.
        return shown && (target.GetComponent<Button>()?.IsInteractable() ?? target.GetComponent<Toggle>()?.IsInteractable() ?? true) ? null
            : target.name + " cannot be touched: it is " + (shown ? "not interactable" : "not shown");
    }

    /// <summary>Touches the object as a player would, unless Refused names why not.</summary>
    private static string Press(GameObject target, string[] handler)
    {
        var button = target.GetComponent<Button>();
        var toggle = target.GetComponent<Toggle>();
        if (Refused(target) is string refused) return refused;
        if (handler.Length == 0)
        {
            if (button != null) button.onClick.Invoke();
            else if (toggle != null) toggle.OnPointerClick(new PointerEventData(EventSystem.current));
            else return target.name + " has no Button or Toggle: name its handler";
            return "";
        }
        foreach (var component in target.GetComponents<MonoBehaviour>())
        {
            // This takes the first public method with that name whose argument count fits. "press
            // Door Open 2" fits Open(int n, bool fast = false): it has 2 parameters, which is at
            // least 1 argument, and 1 required parameter, which is at most 1 argument.
            var method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == handler[0] && m.GetParameters().Length >= handler.Length - 1
                    && m.GetParameters().Count(p => !p.IsOptional) <= handler.Length - 1);
            if (method == null) continue;
            // Parameters without a typed argument take their defaults, enums parse by name, and
            // other values are converted. In the example above, the values are [2, false].
            var values = method.GetParameters().Select((p, k) => k + 1 >= handler.Length ? p.DefaultValue
                : p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, handler[k + 1])
                : Convert.ChangeType(handler[k + 1], p.ParameterType)).ToArray();
            method.Invoke(component, values);
            return "";
        }
        // Reached only when no component on the object has a method that fits.
        throw new ArgumentException(target.name + " has no handler " + handler[0]);
    }
}
