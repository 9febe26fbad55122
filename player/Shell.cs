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
/// The player's typed commands: frames, click, key, texts, scene, quit.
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
                Host.Frames(int.Parse(rest));
                break;
            case "click":
                Click(rest, output);
                Host.Frame();
                break;
            case "key":
                Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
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
            case "quit":
                return false;
            default:
                output.WriteLine("unknown command: " + words[0]);
                break;
        }
        return !Host.QuitRequested;
    }

    /// <summary>
    /// click [object name or path:]Class.Method [arg]: calls the public method on the scene's
    /// component of that class, as the button, slider or toggle wired to it would.
    /// </summary>
    private static void Click(string command, TextWriter output)
    {
        var parts = command.Split(new[] { ' ' }, 2);
        var target = parts[0];
        string where = null;
        var colon = target.LastIndexOf(':');
        if (colon >= 0)
        {
            where = target.Substring(0, colon);
            target = target.Substring(colon + 1);
        }
        var dot = target.LastIndexOf('.');
        var className = target.Substring(0, dot);
        var methodName = target.Substring(dot + 1);
        var component = Live<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == className
            && (where == null || c.name == where || PathOf(c.transform).EndsWith(where)));
        if (component == null)
        {
            output.WriteLine("no active " + className + (where == null ? string.Empty : " at " + where));
            return;
        }
        var method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public)
            .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (parts.Length > 1 ? 1 : 0));
        if (method == null)
        {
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
        return System.Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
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
        return animator != null && animator.StateName(0) != null ? "Animator " + animator.StateName(0) : component.GetType().Name;
    }

    public static string PathOf(Transform transform)
    {
        return transform.parent == null ? transform.name : PathOf(transform.parent) + "/" + transform.name;
    }
}
