/*
 * Holds the XML-serialized data for one achievement. It stores the achievement type, a challenge
 * value and two award amounts, each paired with a ValueType, plus the achievement identifiers for
 * Google Play and Game Center.
 */
using System.Xml.Serialization;
using System;

	public struct AchievementNode
	{
		[XmlElement("AchievementName")]
		public AchievementType AchievementName;
		

		[XmlElement("SpecifiedName")]
		public Challenge SpecifiedName;


		[XmlElement("AwardValueType")]
		public ValueType AwardValueType;

		/// <summary>
		/// Backing field for AwardValue, which AchievemenElementUI prints as the row's award text.
		/// </summary>
		private int _awardValue;
		
		[XmlElement("AwardValue")]
		public int AwardValue{ get { return _awardValue;} set { _awardValue = value; } }

		[XmlElement("AwardValueDopType")]
		public ValueType AwardValueDopType;

		private int _awardValueDop;
		
		[XmlElement("AwardValueDop")]
		public int AwardValueDop{ get { return _awardValueDop;} set { _awardValueDop = value; } }

		[XmlElement("GooglePlayID")]
		public string GooglePlayID;


		[XmlElement("GameCenterID")]
		public string GameCenterID;
	}
