using System.Xml.Serialization;

/// <summary>
/// One stat change of an upgrade stage; UpgradeValue is a fraction (0.1 adds 10 percent).
/// </summary>
public struct UpgradeNode
{
    [XmlElement("UpgradeType")]
    public UpgradeType UpgradeType;
    [XmlElement("UpgradeValue")]
    public float UpgradeValue;
}
