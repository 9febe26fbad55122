/*
 * XML data model for cars, skins and levels, loaded from an encrypted Resources text asset into a
 * lazily created singleton. Load decrypts with Scores.Decrypt and then deserializes; Save
 * serializes, encrypts and writes into the data path. SkinStruct derives its currency and price
 * from three hard-coded names first, then from its luck tier. GetAwardForValueType gathers
 * candidates from every car, filtered by a luck threshold, and returns up to ten shuffled picks
 * with the index of the winning one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

[Serializable]
public struct SkinStruct {
	/// <summary>
	/// These XmlIgnore fields are filled in during the award draw, not read from XML.
	/// </summary>
	[XmlIgnore] public String CarName;
	[XmlIgnore] public String SkinType;
	[XmlIgnore] public Boolean AlreadyExist;
	[XmlElement("Name")] public String Name;
	[XmlElement("Luck")] public LuckKoef Luck;

	/// <summary>
	/// Horns costs money, while Thorns and Izotop cost gold; otherwise COMMON, RARE and LEGENDARY
	/// cost money and EPIC and BRILLIANT cost gold, with NONE falling back to MONEY.
	/// </summary>
	public ValueType CostType {
		get {
			switch (Name) {
				case "Horns": return ValueType.MONEY;
				case "Thorns": return ValueType.GOLD;
				case "Izotop": return ValueType.GOLD;
				default:
					switch (Luck) {
						case LuckKoef.NONE:
							break;
						case LuckKoef.COMMON:
						case LuckKoef.RARE:
						case LuckKoef.LEGENDARY:
							return ValueType.MONEY;
						case LuckKoef.EPIC:
						case LuckKoef.BRILLIANT:
							return ValueType.GOLD;
					}
					break;
			}
			return ValueType.MONEY;
		}
	}

	/// <summary>
	/// An unnamed EPIC item costs 50, paid in gold per CostType; a NONE item costs 0.
	/// </summary>
	public int Cost {
		get {
			switch (Name) {
				case "Horns": return 3000;
				case "Thorns": return 50;
				case "Izotop": return 100;
				default:
					switch (Luck) {
						case LuckKoef.NONE:
							break;
						case LuckKoef.COMMON: return 1500;
						case LuckKoef.RARE: return 4000;
						case LuckKoef.EPIC: return 50;
						case LuckKoef.LEGENDARY: return 7000;
						case LuckKoef.BRILLIANT: return 100;
					}
					break;
			}
			return 0;
		}
	}
}

[Serializable]
public class LevelStruct {
	[XmlElement("TargetName")] public String TargetName;
	[XmlElement("StarsForOpen")] public Int32 StarsForOpen;
	[XmlArray("Targets"), XmlArrayItem("Target")] public List<AchievementNode> Targets = new List<AchievementNode>();
	[XmlArray("Challenges"), XmlArrayItem("Target")] public List<AchievementNode> Challenges = new List<AchievementNode>();
}

[XmlRoot("CarList")]
[XmlType("CarList")]
public class CarsAndLevelsStruct {
	/// <summary>
	/// Shared generator whose values serve as random sort keys for shuffling.
	/// </summary>
	static readonly System.Random random = new System.Random();
	static readonly string fileName = "Cars";
	static CarsAndLevelsStruct _instance;

	[XmlElement("AllCars")] public AllCarsStruct DefaultCar;

	[XmlArray("Cars"), XmlArrayItem("Car")]
	public List<CarStruct> Cars = new List<CarStruct>();

	[XmlArray("Levels"), XmlArrayItem("Level")]
	public List<LevelStruct> Levels = new List<LevelStruct>();

	/// <summary>
	/// Loads on first access; if Load fails it only logs and _instance stays null, so the next
	/// access tries again.
	/// </summary>
	public static CarsAndLevelsStruct Instance {
		get {
			if (_instance == null) {
				Load();
			}
			return _instance;
		}
		set { _instance = value; }
	}

	public static void Load() {
		try {
			var serializer = new XmlSerializer(typeof(CarsAndLevelsStruct));
			TextAsset asset = (TextAsset)Resources.Load(fileName, typeof(TextAsset));
			using (var reader = new StringReader(asset.text)) {
				Instance = serializer.Deserialize(new StringReader(Scores.Decrypt(reader.ReadToEnd()))) as CarsAndLevelsStruct;
			}
		} catch (Exception e) {
			Debug.LogError("File Settings : Exception loading file: " + e);
		}
	}

	/// <summary>
	/// Overwrites Cars.xml under Application.dataPath with the encrypted XML; Load reads from
	/// Resources instead.
	/// </summary>
	public void Save() {
		var serializer = new XmlSerializer(typeof(CarsAndLevelsStruct));
		using (var textWriter = new System.IO.StringWriter()) {
			serializer.Serialize(textWriter, this);
			using (var streamWriter = new FileStream(Application.dataPath + "/" + fileName + ".xml", FileMode.Create)) {
				var bytes = Encoding.UTF8.GetBytes(Scores.Encrypt(textWriter.ToString()));
				streamWriter.Write(bytes, 0, bytes.Length);
			}
		}
	}

	/// <summary>
	/// luck is a threshold: an item joins when its Luck is at or below it, unless unnamed or
	/// "Default". Details and skins come only from cars whose Cost is not -1. Wheels are tried for
	/// every car but kept with a chance of 1 in Cars.Count; with 5 cars each wheel has a 1-in-5
	/// chance per car.
	/// </summary>
	public SkinStruct[] GetAwardForValueType(LuckKoef luck, out int winNumber, Boolean onlyUserCars) {
		var buySkins = new List<SkinStruct>();
		foreach (var  car in Cars) {
			var selfScore = Scores.Instance.GetCurrentCarScore(car.TargetName);
			if (car.Cost != -1) {
				foreach (var details in DefaultCar.Details) {
					if (luck >= details.Luck && details.Name != null && details.Name != "Default") {
						// s is a struct copy, so setting its fields leaves DefaultCar and Skins
						// unchanged.
						var s = details;
						// Owned items stay in the pool and are only flagged.
						s.AlreadyExist = selfScore.Details.Contains(details.Name);
						s.CarName = car.TargetName;
						s.SkinType = "Details";
						buySkins.Add(s);
					}
				}
				foreach (var skin in car.Skins) {
					if (luck >= skin.Luck && skin.Name != null && skin.Name != "Default") {
						var s = skin;
						s.AlreadyExist = selfScore.Skins.Contains(skin.Name);
						s.CarName = car.TargetName;
						s.SkinType = "Skins";
						buySkins.Add(s);
					}
				}
			}
			foreach (var wheels in DefaultCar.Wheels) {
				if (luck >= wheels.Luck && wheels.Name != null && UnityEngine.Random.Range(0, Cars.Count) == 0 && wheels.Name != "Default") {
					var s = wheels;
					s.AlreadyExist = selfScore.Wheels.Contains(wheels.Name);
					s.CarName = car.TargetName;
					s.SkinType = "Wheels";
					buySkins.Add(s);
				}
			}
		}
		
		var result = new List<SkinStruct>();
		var buyedCars = Scores.Instance.Cars.Where(car => car.Buyed).Select(car => car.TargetName).ToList();
		// With no entry for a bought car in buySkins, the picks are drawn as for any car.
		if (onlyUserCars && buySkins.Any(win => buyedCars.Contains(win.CarName))) {
			bool success = false;
			// Reshuffles until the 10 picks include a bought car.
			while (!success) {
				result = buySkins.OrderBy(x => random.Next()).Take(10).ToList();
				if (result.Any(win => buyedCars.Contains(win.CarName))) {
					success = true;
				}
			}

			// Redraws the index until it lands on a bought car's entry; the loop above guarantees
			// such an entry exists.
			do {
				winNumber = UnityEngine.Random.Range(0, result.Count);
			} while (!buyedCars.Contains(result[winNumber].CarName));
			
		} else {
			result = buySkins.OrderBy(x => random.Next()).Take(10).ToList();
			winNumber = UnityEngine.Random.Range(0, result.Count);
		}

		// A pool of under ten is padded with a second shuffle of the same pool, so entries can
		// repeat: a pool of 4 yields 8.
		if (result.Count < 10) {
			result.AddRange(buySkins.OrderBy(x => random.Next()).Take(10 - result.Count));
		}

		return result.ToArray();
	}
}
