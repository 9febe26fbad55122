using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Details and wheels offered for every car (element "AllCars" of the "Cars" data).
/// </summary>
public class AllCarsStruct
{
    [XmlArray("Details"), XmlArrayItem("Detail")]
    public List<SkinStruct> Details = new List<SkinStruct>();
    [XmlArray("Wheels"), XmlArrayItem("Wheel")]
    public List<SkinStruct> Wheels = new List<SkinStruct>();
}
