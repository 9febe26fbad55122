/*
 * Holds the player's saved progress in a shape for XmlSerializer: run totals, best-run records,
 * upgrade levels and stages, active cosmetics, owned items and finished achievements. Each
 * attribute fixes the element name in the saved XML.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Renaming an XmlElement or XmlArrayItem value changes the XML format, so data saved under the old
/// name would no longer load into that member.
/// </summary>
public class SelfScore
{
    [XmlElement("TargetName")]
    public string TargetName;
    [XmlElement("Time")]
    public int Time;
    [XmlElement("Money")]
    public int Money;
    [XmlElement("Distance")]
    public int Distance;
    [XmlElement("Destroyed")]
    public int Destroyed;
    [XmlElement("Repaired")]
    public int Repaired;
    [XmlElement("Flying")]
    public int Flying;
    [XmlElement("Buyed")]
    public bool Buyed;
    [XmlElement("GamesPlayed")]
    public int GamesPlayed;
    [XmlElement("MaxDistance")]
    public int MaxDistance;
    [XmlElement("MaxFlyingTime")]
    public int MaxFlyingTime;
    [XmlElement("MaxAddedMoney")]
    public int MaxAddedMoney;
    [XmlElement("MaxMoney")]
    public int MaxMoney;
    [XmlElement("MaxDestroyed")]
    public int MaxDestroyed;
    [XmlElement("MaxRepaired")]
    public int MaxRepaired;
    [XmlElement("MaxTime")]
    public int MaxTime;
    [XmlElement("Speed")]
    public int Speed;
    [XmlElement("SpeedUpgradeStage")]
    public int SpeedUpgradeStage;
    [XmlElement("NitroTime")]
    public float NitroTime;
    [XmlElement("NitroTimeUpgradeStage")]
    public int NitroTimeUpgradeStage;
    [XmlElement("Strength")]
    public int Strength;
    [XmlElement("StrengthUpgradeStage")]
    public int StrengthUpgradeStage;
    [XmlElement("ActiveSkin")]
    public string ActiveSkin;
    [XmlElement("ActiveWheel")]
    public string ActiveWheel;
    /// <summary>
    /// Items are written and read under the element name "Deatail" as it stands, which differs from
    /// "Detail" in AvailableDetails.
    /// </summary>
    [XmlArray("ActiveDetails")]
    [XmlArrayItem("Deatail")]
    public List<string> ActiveDetails = new List<string>();
    [XmlArray("AvailableSkins")]
    [XmlArrayItem("Skin")]
    public List<string> Skins = new List<string>();
    [XmlArray("AvailableDetails")]
    [XmlArrayItem("Detail")]
    public List<string> Details = new List<string>();
    [XmlArray("AvailableWheels")]
    [XmlArrayItem("Wheel")]
    public List<string> Wheels = new List<string>();
    [XmlArray("AchievementsSuccess")]
    [XmlArrayItem("Achievement")]
    public List<string> AchievementsSuccess = new List<string>();
    /// <summary>
    /// Not written to or read from the XML, so best scores start empty after each load.
    /// </summary>
    [XmlIgnore]
    public List<BestScore> BestScores = new List<BestScore>();
}

/// <summary>
/// Pairs a display name with a time in seconds, as taken by the constructor.
/// </summary>
public struct BestScore
{
    public string Name;
    public int Time;

    public BestScore(string playerDisplayName, int scoreSeconds)
    {
        Name = playerDisplayName;
        Time = scoreSeconds;
    }
}
