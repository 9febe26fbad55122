using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The boxes screen of MenuScene: BoxesManager with one element per box (its button "BoxPanel", the timer
/// "TimeGameObject/CurrentTimeText", hidden for the platinum box that has none, the stock count "CurrentXText" and
/// "FreePanel"), and the "Show Box" window with the ten items, the winner and its picture.
/// </summary>
public static partial class SceneTable
{
    private const string BoxesScreen = "Canvas/Menu/Screens/BOXES/";
    private static readonly string[] BoxNames = { "Simple", "Gold", "Platinum" };

    public static readonly Dictionary<string, Obj[]> BoxesScenes = new Dictionary<string, Obj[]>
    {
        ["MenuScene"] = new[] { new Obj(BoxesScreen.TrimEnd('/'), typeof(BoxesManager)).With("_boxElements", (Func<object>)BoxElements) }
            .Concat(BoxNames.SelectMany(name => new[]
            {
                new Obj(BoxesScreen + name + "/BoxPanel", typeof(Button)),
                name == "Platinum" ? new Obj(BoxesScreen + name + "/TimeGameObject").Inactive() : new Obj(BoxesScreen + name + "/TimeGameObject"),
                new Obj(BoxesScreen + name + "/TimeGameObject/CurrentTimeText", typeof(Text)),
                new Obj(BoxesScreen + name + "/CurrentXText", typeof(Text)),
                new Obj(BoxesScreen + name + "/FreePanel"),
            }))
            .ToArray(),
    };

    public static readonly Dictionary<string, Obj[]> BoxesPrefabs = new Dictionary<string, Obj[]>
    {
        ["Show Box"] = new[] { new Obj("Show Box", typeof(ShowBox)).With("_itemTexts", 10) },
    };

    /// <summary>BoxesManager's elements (BoxElement is internal to the game): BoxName and the objects named like
    /// the fields under the box's object.</summary>
    private static object BoxElements()
    {
        var type = typeof(BoxesManager).GetField("_boxElements", BindingFlags.NonPublic | BindingFlags.Instance).FieldType.GetElementType();
        var elements = Array.CreateInstance(type, BoxNames.Length);
        for (var i = 0; i < BoxNames.Length; i++)
        {
            var element = Activator.CreateInstance(type);
            var box = GameObject.Find(BoxesScreen + BoxNames[i]).transform;
            type.GetField("BoxName").SetValue(element, BoxNames[i]);
            foreach (var field in type.GetFields().Where(f => f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)))
            {
                var found = box.Find(field.Name) ?? box.Find("TimeGameObject/" + field.Name);
                field.SetValue(element, field.FieldType == typeof(GameObject) ? (object)found.gameObject : found.gameObject.GetComponent(field.FieldType));
            }
            elements.SetValue(element, i);
        }
        return elements;
    }
}
