using System.Collections.Generic;
using System.Xml.Serialization;

// CarStruct lives here because src/CarStruct.cs holds the other records of the "Cars" data.

/// <summary>
/// One car of the "Cars" data: price and base stats. Cost -1 means not for sale (award car), 0
/// means owned from the start.
/// </summary>
public struct CarStruct
{
    [XmlElement("TargetName")]
    public string TargetName;
    [XmlElement("Cost")]
    public int Cost;
    [XmlElement("CostType")]
    public ValueType CostType;
    [XmlElement("Speed")]
    public int Speed;
    /// <summary>
    /// int, not float: it travels in Photon instantiation data that is read back with (int).
    /// </summary>
    [XmlElement("NitroTime")]
    public int NitroTime;
    [XmlElement("Strength")]
    public int Strength;
    [XmlArray("Skins"), XmlArrayItem("Skin")]
    public List<SkinStruct> Skins;
}
