using System.Xml.Serialization;

/// <summary>
/// Saved state of one reward box, matched to Box.BoxName by Name. A struct: a missing box reads as
/// default.
/// </summary>
public struct BoxScore
{
    [XmlElement("Name")]
    public string Name;
    /// <summary>
    /// Next reward time as DateTime.ToBinary() text; empty means the reward is due now.
    /// </summary>
    [XmlElement("Time")]
    public string Time;
    [XmlElement("OpenNumbers")]
    public int OpenNumbers;
}
