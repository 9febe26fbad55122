using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Achievement table (names, awards, store ids), read from the plain XML resource "Achievements".
/// </summary>
[XmlRoot("Achievements")]
public class Achievements
{
    static readonly string fileName = "Achievements";

    [XmlElement("Achievement")]
    public List<AchievementNode> achievements = new List<AchievementNode>();

    /// <summary>
    /// Logs and returns an empty table when the resource is missing or malformed.
    /// </summary>
    public static Achievements Load()
    {
        try
        {
            var serializer = new XmlSerializer(typeof(Achievements));
            TextAsset asset = (TextAsset)Resources.Load(fileName, typeof(TextAsset));
            using (var reader = new StringReader(asset.text))
            {
                return serializer.Deserialize(reader) as Achievements;
            }
        }
        catch (Exception e)
        {
            Debug.LogError("File Achievements : Exception loading file: " + e);
            return new Achievements();
        }
    }
}
