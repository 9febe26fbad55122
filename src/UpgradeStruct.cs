using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// One upgrade stage: its price and the stat changes it applies.
/// </summary>
public class UpgradeStruct
{
    [XmlElement("CostType")]
    public ValueType CostType;
    [XmlElement("Cost")]
    public int Cost;
    [XmlArray("Upgrades"), XmlArrayItem("Upgrade")]
    public List<UpgradeNode> Upgrade = new List<UpgradeNode>();
}
