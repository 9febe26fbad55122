using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStub;
using Object = UnityEngine.Object;

/// <summary>
/// The player's typed commands: frames, click, key, texts, scene, the physics events, the network's loss, quit.
/// </summary>
public static class Shell
{
    /// <summary>Points the engine at the project's Resources and the save folder, registers the table and loads the boot scene.</summary>
    public static void Start(string root, string saveFolder)
    {
        Host.Reset();
        Host.ResourcesPath = Path.Combine(root, "Resources");
        Host.PersistentDataPath = saveFolder;
        Directory.CreateDirectory(saveFolder);
        SceneTable.Register();
        Physics.RaycastHandler = World.Raycast;
        Contacts.Start();
        Host.LoadScene(SceneTable.BootScene);
        Host.Frame();
    }

    /// <summary>Runs one command line; false once the program has ended.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        var words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return !Host.QuitRequested;
        }
        var rest = words.Length > 1 ? words[1].Trim() : string.Empty;
        switch (words[0])
        {
            case "frames":
                if (!int.TryParse(rest, out var count))
                {
                    output.WriteLine("usage: frames N");
                    break;
                }
                Host.Frames(count);
                break;
            case "click":
                Click(rest, output);
                Host.Frame();
                break;
            case "key":
                if (!Enum.TryParse(rest, true, out KeyCode key))
                {
                    output.WriteLine("usage: key NAME (a KeyCode: Escape, R, UpArrow, ...)");
                    break;
                }
                Host.PressKey(key);
                Host.Frame();
                break;
            case "texts":
                foreach (var text in Live<Text>())
                {
                    output.WriteLine(PathOf(text.transform) + ": " + text.text);
                }
                break;
            case "scene":
                output.WriteLine("scene " + SceneManager.GetActiveScene().name + ", state " + (GameControllers.Instance ? GameControllers.Instance.GameState.ToString() : "-"));
                foreach (var go in Host.SceneObjects.SelectMany(Subtree).Where(g => g.activeInHierarchy))
                {
                    output.WriteLine("  " + PathOf(go.transform) + " [" + string.Join(", ", go.GetComponents<Component>().Select(Describe)) + "]");
                }
                break;
            case "collide":
            case "trigger":
            case "hold":
            case "place":
                try
                {
                    PhysicsEvent(words[0], World.Words(rest));
                }
                catch (ArgumentException e)
                {
                    output.WriteLine(e.Message);
                }
                catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
                {
                    output.WriteLine("usage: " + Usage[words[0]]);
                }
                break;
            case "contact":
            case "separate":
            case "touch":
            case "show":
                Contacts.Command(words[0], World.Words(rest), output);
                break;
            case "disconnect":
                PhotonNetwork.Disconnect();
                Host.Frame();
                break;
            case "quit":
                return false;
            default:
                output.WriteLine("unknown command: " + words[0]);
                break;
        }
        return !Host.QuitRequested;
    }

    /// <summary>How the physics events are typed, told when a word is missing or is not a number.</summary>
    private static readonly Dictionary<string, string> Usage = new Dictionary<string, string>
    {
        ["collide"] = "collide A B SPEED",
        ["trigger"] = "trigger enter|leave A B",
        ["hold"] = "hold KEY-or-BUTTON N",
        ["place"] = "place NAME X Y Z [RX RY RZ]",
    };

    /// <summary>
    /// The physics engine's events (names in "quotes" may hold spaces): collide A B SPEED, trigger
    /// enter|leave A B, hold KEY-or-BUTTON N, place NAME X Y Z [RX RY RZ]; then a frame runs (hold runs its N).
    /// </summary>
    private static void PhysicsEvent(string command, string[] args)
    {
        switch (command)
        {
            case "collide":
                World.Collide(World.Find(args[0]), World.Find(args[1]), World.Number(args[2]));
                break;
            case "trigger":
                World.Trigger(args[0] == "enter", World.Find(args[1]), World.Find(args[2]));
                break;
            case "hold":
                World.Hold(args[0], int.Parse(args[1]));
                return;
            case "place":
                World.Place(World.Find(args[0]), args.Skip(1).Select(World.Number).ToArray());
                break;
        }
        Host.Frame();
    }

    /// <summary>
    /// click [object name or path:]Class.Method [arg]: calls the public method on the scene's
    /// component of that class, as the button, slider or toggle wired to it would.
    /// </summary>
    private static void Click(string command, TextWriter output)
    {
        // A quoted name may hold spaces: click "Start Game Button":Button.onClick
        var close = command.StartsWith("\"") ? command.IndexOf('"', 1) : -1;
        var parts = command.Substring(close + 1).Split(new[] { ' ' }, 2);
        parts[0] = (close > 0 ? command.Substring(1, close - 1) : string.Empty) + parts[0];
        var target = parts[0];
        string where = null;
        var colon = target.LastIndexOf(':');
        if (colon >= 0)
        {
            where = target.Substring(0, colon);
            target = target.Substring(colon + 1);
        }
        // Name#N: the N-th of the objects so named (clones of one prefab share a name).
        var hash = where == null ? -1 : where.LastIndexOf('#');
        var nth = hash < 0 ? 1 : int.Parse(where.Substring(hash + 1));
        where = hash < 0 ? where : where.Substring(0, hash);
        var dot = target.LastIndexOf('.');
        var className = target.Substring(0, dot);
        var methodName = target.Substring(dot + 1);
        var component = Live<MonoBehaviour>().Where(c => c.GetType().Name == className
            && (where == null || c.name == where || PathOf(c.transform).EndsWith(where))).Skip(nth - 1).FirstOrDefault();
        if (component == null)
        {
            output.WriteLine("no active " + className + (where == null ? string.Empty : " at " + where));
            return;
        }
        // Of overloads (ChangeCar(int), ChangeCar(string)) the first that takes the argument, a string last.
        var method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public)
            .Where(m => m.Name == methodName && m.GetParameters().Length == (parts.Length > 1 ? 1 : 0))
            .OrderBy(m => parts.Length > 1 && m.GetParameters()[0].ParameterType == typeof(string))
            .FirstOrDefault(m => parts.Length == 1 || Converts(parts[1], m.GetParameters()[0].ParameterType));
        if (method == null)
        {
            // A button wired at run time (a card): click Name:Button.onClick presses it, unless it is not interactable.
            if (component.GetType().GetProperty(methodName)?.GetValue(component) is UnityEngine.Events.UnityEvent pressed)
            {
                if (component is Selectable locked && !locked.interactable)
                {
                    output.WriteLine(PathOf(component.transform) + " is not interactable");
                    return;
                }
                pressed.Invoke();
                return;
            }
            output.WriteLine("no method " + target);
            return;
        }
        var args = parts.Length > 1 ? new[] { Argument(parts[1], method.GetParameters()[0].ParameterType) } : new object[0];
        method.Invoke(method.IsStatic ? null : component, args);
    }

    private static object Argument(string text, Type type)
    {
        if (type.IsEnum)
        {
            return Enum.Parse(type, text, true);
        }
        if (typeof(UnityEngine.EventSystems.BaseEventData).IsAssignableFrom(type))
        {
            // A pointer handler (click Name:MyToggle.OnPointerUp tap) gets a pointer event, whatever the text.
            return new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        }
        return System.Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    private static bool Converts(string text, Type type)
    {
        try
        {
            Argument(text, type);
            return true;
        }
        catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException)
        {
            return false;
        }
    }

    private static IEnumerable<T> Live<T>() where T : Component
    {
        return Host.SceneObjects.SelectMany(Subtree).Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>());
    }

    private static IEnumerable<GameObject> Subtree(GameObject go)
    {
        yield return go;
        foreach (Transform child in go.transform)
        {
            foreach (var below in Subtree(child.gameObject))
            {
                yield return below;
            }
        }
    }

    private static string Describe(Component component)
    {
        var animator = component as Animator;
        var image = component as Image;
        if (component is RectTransform rect && (rect.anchoredPosition.x != 0f || rect.anchoredPosition.y != 0f))
        {
            return "RectTransform " + rect.anchoredPosition;  // where a bar has moved to
        }
        if (image != null && image.sprite != null)
        {
            return "Image " + image.sprite.name;
        }
        return animator != null && animator.StateName(0) != null ? "Animator " + animator.StateName(0) : component.GetType().Name;
    }

    public static string PathOf(Transform transform)
    {
        return transform.parent == null ? transform.name : PathOf(transform.parent) + "/" + transform.name;
    }
}
