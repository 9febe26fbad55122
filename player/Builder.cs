using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// One object of a scene or prefab, as a scene file would hold it: its path, its components and
/// the values of their serialized fields.
/// </summary>
public class Obj
{
    public string Path;
    public Type[] Components;
    public string Tag;
    public bool Active = true;
    /// <summary>Field (or an engine component's property) name -> value. A string "@a/b" is the object at that path (or its component of the field's type), a string[] of them an array or list; "field.member" a member of a nested serializable object, "Class.enabled" a component switched off or on; an int on an array or list field is its count of blank entries; a Func&lt;object&gt; makes a fresh value for each build.</summary>
    public readonly Dictionary<string, object> Values = new Dictionary<string, object>();

    public Obj(string path, params Type[] components)
    {
        Path = path;
        Components = components;
    }

    public Obj With(string field, object value)
    {
        Values[field] = value;
        return this;
    }

    public Obj Tagged(string tag)
    {
        Tag = tag;
        return this;
    }

    public Obj Inactive()
    {
        Active = false;
        return this;
    }
}

/// <summary>
/// Builds objects from the table and fills, in one generic place, the serialized references that a
/// scene wires to its child objects: a null GameObject or component field gets a blank child of its
/// type, a game script already in the same build is linked, lists and arrays get the entries that
/// the table counts.
/// </summary>
public static class Builder
{
    private const int MaxDepth = 4;

    public static GameObject Build(IEnumerable<Obj> objects)
    {
        var built = new List<(Obj spec, GameObject go)>();
        var byPath = new Dictionary<string, GameObject>();
        GameObject first = null;
        foreach (var spec in objects)
        {
            var go = ObjectAt(spec.Path, byPath);
            first = first ?? Root(go);
            foreach (var type in spec.Components)
            {
                if (go.GetComponent(type) == null)
                {
                    go.AddComponent(type);
                }
            }
            if (spec.Tag != null)
            {
                go.tag = spec.Tag;
            }
            built.Add((spec, go));
        }
        var scripts = built.SelectMany(b => b.go.GetComponents<Component>()).ToList();
        // Parts that name the same object add to it: it is wired once, with all their values.
        foreach (var same in built.GroupBy(b => b.go))
        {
            var values = same.SelectMany(b => b.spec.Values).GroupBy(v => v.Key).ToDictionary(v => v.Key, v => v.Last().Value);
            foreach (var component in same.Key.GetComponents<Component>())
            {
                Wire(component, same.Key, values, byPath, scripts, 0);
                // "Class.enabled": a component that the object holds switched off.
                if (component is Behaviour behaviour && values.TryGetValue(component.GetType().Name + ".enabled", out var enabled))
                {
                    behaviour.enabled = (bool)enabled;
                }
            }
        }
        foreach (var (spec, go) in built)
        {
            if (!spec.Active)
            {
                go.SetActive(false);
            }
        }
        return first;
    }

    private static GameObject Root(GameObject go)
    {
        return go.transform.root.gameObject;
    }

    private static GameObject ObjectAt(string path, Dictionary<string, GameObject> byPath)
    {
        if (byPath.TryGetValue(path, out var found))
        {
            return found;
        }
        var cut = path.LastIndexOf('/');
        var go = new GameObject(cut < 0 ? path : path.Substring(cut + 1));
        if (cut >= 0)
        {
            go.transform.SetParent(ObjectAt(path.Substring(0, cut), byPath).transform, false);
        }
        byPath[path] = go;
        return go;
    }

    /// <summary>The fields Unity would serialize: public or [SerializeField], not static, not [NonSerialized].</summary>
    private static IEnumerable<FieldInfo> SerializedFields(Type type)
    {
        for (var t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
        {
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && !f.IsInitOnly)
                {
                    yield return f;
                }
            }
        }
    }

    private static void Wire(object target, GameObject owner, Dictionary<string, object> values, Dictionary<string, GameObject> byPath, List<Component> scripts, int depth)
    {
        if (depth > MaxDepth)
        {
            return;
        }
        if (target.GetType().Assembly == typeof(Object).Assembly)
        {
            // An engine component takes only the values the table gives it (an Animator's states, ...).
            foreach (var field in target.GetType().GetFields().Where(f => values != null && values.ContainsKey(f.Name)))
            {
                field.SetValue(target, Convert(values[field.Name], field.FieldType, byPath));
            }
            foreach (var property in target.GetType().GetProperties().Where(p => p.CanWrite && values != null && values.ContainsKey(p.Name)))
            {
                property.SetValue(target, Convert(values[property.Name], property.PropertyType, byPath));
            }
            return;
        }
        foreach (var field in SerializedFields(target.GetType()))
        {
            var type = field.FieldType;
            var current = field.GetValue(target);
            if (values != null && values.TryGetValue(field.Name, out var value))
            {
                if (value is int count && IsCollection(type))
                {
                    field.SetValue(target, Collection(type, count, field.Name, owner, byPath, scripts, depth));
                }
                else
                {
                    field.SetValue(target, Convert(value, type, byPath));
                }
                continue;
            }
            if (current is Object existing && existing != null)
            {
                continue;
            }
            if (IsReference(type))
            {
                field.SetValue(target, Blank(type, field.Name, owner, byPath, scripts, depth));
            }
            else if (IsCollection(type) && current == null)
            {
                field.SetValue(target, Collection(type, 0, field.Name, owner, byPath, scripts, depth));
            }
            else if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !IsCollection(type) && type != typeof(string))
            {
                current = current ?? Activator.CreateInstance(type);
                Wire(current, owner, Nested(values, field.Name), byPath, scripts, depth + 1);
                field.SetValue(target, current);
            }
        }
    }

    /// <summary>The values named "field.member", for the members of a nested serializable object.</summary>
    private static Dictionary<string, object> Nested(Dictionary<string, object> values, string field)
    {
        return values?.Where(v => v.Key.StartsWith(field + ".")).ToDictionary(v => v.Key.Substring(field.Length + 1), v => v.Value);
    }

    private static bool IsReference(Type type)
    {
        return type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract);
    }

    private static bool IsCollection(Type type)
    {
        return type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>));
    }

    private static Type ElementType(Type type)
    {
        return type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
    }

    private static object Collection(Type type, int count, string name, GameObject owner, Dictionary<string, GameObject> byPath, List<Component> scripts, int depth)
    {
        var element = ElementType(type);
        var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
        for (var i = 0; i < count; i++)
        {
            object item = null;
            if (IsReference(element))
            {
                item = Blank(element, name + " " + i, owner, byPath, null, depth);
            }
            else if (element.IsValueType || element.GetConstructor(Type.EmptyTypes) != null)
            {
                item = Activator.CreateInstance(element);
                if (element.IsClass && element != typeof(string))
                {
                    Wire(item, owner, null, byPath, scripts, depth + 1);
                }
            }
            list.Add(item);
        }
        if (!type.IsArray)
        {
            return list;
        }
        var array = Array.CreateInstance(element, count);
        list.CopyTo(array, 0);
        return array;
    }

    /// <summary>A game script already built with the object is linked; anything else gets a blank child of its type.</summary>
    private static object Blank(Type type, string name, GameObject owner, Dictionary<string, GameObject> byPath, List<Component> scripts, int depth)
    {
        var linked = scripts?.FirstOrDefault(c => c != null && type.IsInstanceOfType(c) && type.Assembly != typeof(Object).Assembly);
        if (linked != null)
        {
            return linked;
        }
        var child = new GameObject(name);
        child.transform.SetParent(owner.transform, false);
        if (type == typeof(GameObject))
        {
            return child;
        }
        var component = child.GetComponent(type) ?? child.AddComponent(type);
        Wire(component, child, null, byPath, scripts, depth + 1);
        return component;
    }

    private static object Convert(object value, Type type, Dictionary<string, GameObject> byPath)
    {
        if (value is Func<object> make)
        {
            return make();
        }
        if (value is string[] paths && IsCollection(type))
        {
            var items = paths.Select(p => Convert(p, ElementType(type), byPath)).ToArray();
            var array = Array.CreateInstance(ElementType(type), items.Length);
            items.CopyTo(array, 0);
            return type.IsArray ? array : Activator.CreateInstance(type, array);
        }
        if (value is string path && path.StartsWith("@"))
        {
            var go = byPath[path.Substring(1)];
            return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
        }
        if (type.IsEnum)
        {
            return Enum.Parse(type, value.ToString());
        }
        if (value != null && !type.IsInstanceOfType(value) && value is IConvertible)
        {
            return System.Convert.ChangeType(value, type);
        }
        return value;
    }
}
