using System;
using System.Xml.Serialization;

/// <summary>
/// Saved state of one subscription. A struct: callers copy an entry, change it and write it back by
/// index.
/// </summary>
public struct Subscription
{
    [XmlElement("Name")]
    public string Name;
    [XmlElement("Buyed")]
    public bool Buyed;
    [XmlElement("StartDate")]
    public DateTime StartDate;
    [XmlElement("EndDate")]
    public DateTime EndDate;
    [XmlElement("LastAwardDate")]
    public DateTime LastAwardDate;
}
