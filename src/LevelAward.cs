/*
 * Holds the XML-serialized data for one level award: its type, which AwardElementUI.SetAward
 * switches on.
 */
using System.Xml.Serialization;

public struct LevelAward{

	[XmlElement("AwardName")]
	public LevelAwardType AwardName;

}
