using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Upgrade stages of each line, read from the plain XML resource "Upgrades"; index = stage.
/// </summary>
[XmlRoot("Upgrades")]
public class Upgrades
{
    static readonly string fileName = "Upgrades";

    [XmlArray("SpeedUpgrades"), XmlArrayItem("Stage")]
    public List<UpgradeStruct> SpeedUpgrades = new List<UpgradeStruct>();
    [XmlArray("NitroUpgrades"), XmlArrayItem("Stage")]
    public List<UpgradeStruct> NitroUpgrades = new List<UpgradeStruct>();
    [XmlArray("StrengthUpgrades"), XmlArrayItem("Stage")]
    public List<UpgradeStruct> StrengthUpgrades = new List<UpgradeStruct>();

    /// <summary>
    /// Logs and returns an empty table when the resource is missing or malformed.
    /// </summary>
    public static Upgrades Load()
    {
        try
        {
            var serializer = new XmlSerializer(typeof(Upgrades));
            TextAsset asset = (TextAsset)Resources.Load(fileName, typeof(TextAsset));
            using (var reader = new StringReader(asset.text))
            {
                return serializer.Deserialize(reader) as Upgrades;
            }
        }
        catch (Exception e)
        {
            Debug.LogError("File Upgrades : Exception loading file: " + e);
            return new Upgrades();
        }
    }
}
