using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityStub;
using Object = UnityEngine.Object;

/// <summary>
/// What lasts between the physics events: bodies that touch (contact A B, until separate A B) and
/// objects inside a trigger (trigger enter, until trigger leave) get OnCollisionStay / OnTriggerStay
/// each physics step; fingers on the screen (touch); and what a scene object holds (show).
/// </summary>
public static class Contacts
{
    private static readonly List<(GameObject a, GameObject b, bool trigger)> Pairs = new List<(GameObject, GameObject, bool)>();

    public static void Start()
    {
        Pairs.Clear();
        Host.FixedStep = Step;
    }

    /// <summary>
    /// contact A B: OnCollisionEnter on both at no speed, then they touch; separate A B: OnCollisionExit on both.
    /// touch PHASE X,Y DX,DY [PHASE X,Y DX,DY]: one or two fingers (phase, position, move since the last frame)
    /// on the screen during the next frame. show NAME or show Class.Member: the values. Then a frame runs (not after show).
    /// </summary>
    public static void Command(string command, string[] args, TextWriter output)
    {
        switch (command)
        {
            case "contact":
            case "separate":
                var a = World.Find(args[0]);
                var b = World.Find(args[1]);
                Track(command == "contact", a, b, false);
                var message = command == "contact" ? "OnCollisionEnter" : "OnCollisionExit";
                World.Deliver(a, message, new Collision(b, Vector3.zero));
                World.Deliver(b, message, new Collision(a, Vector3.zero));
                break;
            case "touch":
                Host.PutTouches(Enumerable.Range(0, args.Length / 3).Select(i => new Touch
                {
                    phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), args[3 * i], true),
                    position = Pair(args[3 * i + 1]),
                    deltaPosition = Pair(args[3 * i + 2]),
                }).ToArray());
                break;
            case "show":
                Show(string.Join(" ", args), output);
                return;
        }
        Host.Frame();
    }

    /// <summary>A pair starts (enter) or stops (leave) touching.</summary>
    public static void Track(bool enter, GameObject a, GameObject b, bool trigger)
    {
        Pairs.RemoveAll(p => p.trigger == trigger && (p.a == a && p.b == b || p.a == b && p.b == a));
        if (enter)
        {
            Pairs.Add((a, b, trigger));
        }
    }

    private static void Step()
    {
        Pairs.RemoveAll(p => !p.a || !p.b || !p.a.activeInHierarchy || !p.b.activeInHierarchy);
        foreach (var (a, b, trigger) in Pairs.ToArray())
        {
            if (trigger)
            {
                World.Deliver(a, "OnTriggerStay", b.GetComponentInChildren<Collider>());
                World.Deliver(b, "OnTriggerStay", a.GetComponentInChildren<Collider>());
            }
            else
            {
                World.Deliver(a, "OnCollisionStay", new Collision(b, Vector3.zero));
                World.Deliver(b, "OnCollisionStay", new Collision(a, Vector3.zero));
            }
        }
    }

    private static Vector2 Pair(string text)
    {
        var xy = text.Split(',');
        return new Vector2(World.Number(xy[0]), World.Number(xy[1]));
    }

    /// <summary>The object's place and its components' public values of plain types, or a static value.</summary>
    private static void Show(string what, TextWriter output)
    {
        var go = FindOrNull(what);
        if (go == null)
        {
            var dot = what.LastIndexOf('.');
            var type = new[] { typeof(Object).Assembly, typeof(GameManager).Assembly }.SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.Name == what.Substring(0, Math.Max(dot, 0)));
            var member = type?.GetMember(what.Substring(dot + 1), BindingFlags.Public | BindingFlags.Static).FirstOrDefault();
            output.WriteLine(what + " = " + (member is PropertyInfo p ? Format(p.GetValue(null)) : member is FieldInfo f ? Format(f.GetValue(null)) : "?"));
            return;
        }
        var t = go.transform;
        output.WriteLine(Shell.PathOf(t) + " at " + t.position + " turned " + t.eulerAngles + " scale " + t.localScale + " tag " + go.tag);
        foreach (var component in go.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            var values = new List<string>();
            for (var type = component.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (var member in type.GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    object value;
                    try
                    {
                        value = member is FieldInfo f ? f.GetValue(component)
                            : member is PropertyInfo p && p.CanRead && p.GetIndexParameters().Length == 0 ? p.GetValue(component) : Skip;
                    }
                    catch (TargetInvocationException)
                    {
                        continue;
                    }
                    var text = value == Skip ? null : Format(value);
                    if (text != null)
                    {
                        values.Add(member.Name + "=" + text);
                    }
                }
            }
            if (component is Behaviour behaviour)
            {
                values.Add("enabled=" + behaviour.enabled);
            }
            output.WriteLine("  " + component.GetType().Name + " " + string.Join(" ", values));
        }
    }

    private static readonly object Skip = new object();

    private static GameObject FindOrNull(string name)
    {
        try
        {
            return World.Find(name);
        }
        catch (ArgumentException)
        {
            return null;
        }
    }

    /// <summary>Plain values as text (an object by its name, a material with its values); null for the rest.</summary>
    private static string Format(object value)
    {
        switch (value)
        {
            case null:
                return "null";
            case Color32 color:
                return ((Color)color).ToString();
            case IEnumerable<UIVertex> vertices:
                return "[" + string.Join(" ", vertices.Select(v => Format(v.color))) + "]";
            case Material material:
                return material ? material.name + "{" + string.Join(" ", material.properties.Values.Select(Format)) + "}" : "null";
            case Object asset:
                return asset ? asset.name : "null";
            case float number:
                return number.ToString("0.##", CultureInfo.InvariantCulture);
            case string text:
                return "\"" + text + "\"";
            case IEnumerable _:
                return null;
        }
        var type = value.GetType();
        return type.IsPrimitive || type.IsEnum || type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Quaternion)
            || type == typeof(Color) ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
    }
}
