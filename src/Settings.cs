/*
 * Holds the game's user preferences as one shared instance that is read from and written to XML.
 * The first read of Instance calls Load. Load uses the saved file in the persistent data folder if
 * one exists. Otherwise it reads a bundled Resources text asset, overwrites the quality fields
 * according to the device benchmark score, and picks a UI language from the system language.
 * Either way it then asks a SoundManager in the scene to reapply volumes. Save serializes the
 * current instance back to the persistent file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using UnityEngine;

[XmlRoot("Settings")]
public class Settings
{
	/// <summary>
	/// Backing store for Instance; it stays null until a load succeeds, so each read of Instance
	/// before then runs Load again.
	/// </summary>
	private static Settings _instance;

	[XmlElement("TextureQuality")]
	public int TextureQuality;

	[XmlElement("DetailView")]
	public float DetailView;

	[XmlElement("Shadow")]
	public bool Shadow;

	[XmlElement("Smoke")]
	public bool Smoke;

	[XmlElement("Tires")]
	public bool Tires;

	[XmlElement("Effects")]
	public bool Effects;

	[XmlElement("SoundVolume")]
	public int SoundVolume;

	[XmlElement("MusicVolume")]
	public int MusicVolume;

	[XmlElement("DamagePriority")]
	public DamagePriority DamagePriority;

	private string _userLanguage;

	[XmlElement("ControlType")]
	public int ControlType;

	/// <summary>
	/// XmlSerializer builds the object through the parameterless constructor, so these initializers
	/// remain when the XML lacks the element: a file without DerbiPlayers still yields 3.
	/// </summary>
	[XmlElement("DerbiPlayers")]
	public int DerbiPlayers = 3;

	[XmlElement("PhysicsCareerEnabled")]
	public bool PhysicsCareerEnabled = true;

	/// <summary>
	/// Base name shared by the saved XML file and the bundled Resources text asset used as
	/// first-run defaults.
	/// </summary>
	private static string fileName = "MyGameSettings";

	/// <summary>
	/// The file in the persistent data folder.
	/// </summary>
	private static string path = Application.persistentDataPath + "/" + fileName + ".xml";

	/// <summary>
	/// Lazily loads on first read; Load itself stores its result through the setter.
	/// </summary>
	public static Settings Instance
	{
		get
		{
			if (_instance == null)
			{
				Load();
			}
			return _instance;
		}
		set
		{
			_instance = value;
		}
	}

	[XmlElement("PhysicsDerbiEnabled")]
	public bool PhysicsDerbiEnabled
	{
		get
		{
			return false;
		}
		set
		{
		}
	}

	/// <summary>
	/// XmlSerializer assigns through this setter, so loading a file also switches LanguageManager;
	/// the inequality check skips re-setting the language when the value is unchanged.
	/// </summary>
	[XmlElement("UserLanguage")]
	public string UserLanguage
	{
		get
		{
			return _userLanguage;
		}
		set
		{
			if (_userLanguage != value)
			{
				_userLanguage = value;
				LanguageManager.Instance.CurrentLanguage = _userLanguage;
			}
		}
	}

	[XmlElement("WarningShowed")]
	public bool WarningShowed
	{
		get;
		set;
	}

	[XmlElement("OptimizeTx")]
	public bool OptimizeTx
	{
		get
		{
			return false;
		}
		set
		{
		}
	}

	public static void Load()
	{
		try
		{
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(Settings));
			// A saved file takes priority; the device-based defaults below apply only when no
			// saved file exists yet.
			if (File.Exists(path))
			{
				using (FileStream fileStream = new FileStream(path, FileMode.Open))
				{
					Instance = (xmlSerializer.Deserialize(fileStream) as Settings);
				}
			}
			else
			{
				TextAsset textAsset = (TextAsset)Resources.Load(fileName, typeof(TextAsset));
				using (StringReader textReader = new StringReader(textAsset.text))
				{
					Instance = (xmlSerializer.Deserialize(textReader) as Settings);
					if (Instance == null)
					{
						return;
					}
					// The benchmark runs here so that first-run defaults fit the device. The bands
					// below are upper bounds checked in ascending order: a score of 3.5 passes
					// neither the 1 nor the 2 test and lands in the 4 band, giving texture quality
					// 4, shadows off and High damage priority.
					DeviceRating deviceRating = UnityEngine.Object.FindObjectOfType<DeviceRating>();
					deviceRating.DetectScore();
					if (DeviceRating.AverageScore <= 1f)
					{
						Instance.Effects = true;
						Instance.Shadow = false;
						Instance.Tires = false;
						Instance.Smoke = true;
						Instance.TextureQuality = 2;
						Instance.PhysicsCareerEnabled = false;
						Instance.PhysicsDerbiEnabled = false;
						Instance.DamagePriority = DamagePriority.Medium;
					}
					else if (DeviceRating.AverageScore <= 2f)
					{
						Instance.Effects = true;
						Instance.Shadow = false;
						Instance.Tires = false;
						Instance.Smoke = true;
						Instance.TextureQuality = 3;
						Instance.PhysicsCareerEnabled = false;
						Instance.PhysicsDerbiEnabled = false;
						Instance.DamagePriority = DamagePriority.High;
					}
					else if (DeviceRating.AverageScore <= 4f)
					{
						Instance.Effects = true;
						Instance.Shadow = false;
						Instance.Tires = false;
						Instance.Smoke = true;
						Instance.TextureQuality = 4;
						Instance.PhysicsCareerEnabled = false;
						Instance.PhysicsDerbiEnabled = false;
						Instance.DamagePriority = DamagePriority.High;
					}
					else if (DeviceRating.AverageScore <= 6f)
					{
						Instance.Effects = true;
						Instance.Shadow = false;
						Instance.Tires = false;
						Instance.Smoke = true;
						Instance.TextureQuality = 4;
						Instance.PhysicsCareerEnabled = false;
						Instance.PhysicsDerbiEnabled = false;
						Instance.DamagePriority = DamagePriority.High;
					}
					else if (DeviceRating.AverageScore <= 8f)
					{
						// Shadows turn on from scores above 6; this band, for example a score of
						// 7, uses texture quality 3.
						Instance.Effects = true;
						Instance.Shadow = true;
						Instance.Tires = false;
						Instance.Smoke = true;
						Instance.TextureQuality = 3;
						Instance.PhysicsCareerEnabled = false;
						Instance.PhysicsDerbiEnabled = false;
						Instance.DamagePriority = DamagePriority.High;
					}
					else if (DeviceRating.AverageScore <= 10f)
					{
						Instance.Effects = true;
						Instance.Shadow = true;
						Instance.Tires = false;
						Instance.Smoke = true;
						Instance.TextureQuality = 4;
						Instance.PhysicsCareerEnabled = false;
						Instance.PhysicsDerbiEnabled = false;
						Instance.DamagePriority = DamagePriority.High;
					}
					else
					{
						Instance.Effects = true;
						Instance.Shadow = true;
						Instance.Tires = false;
						Instance.Smoke = true;
						Instance.TextureQuality = 4;
						Instance.PhysicsCareerEnabled = false;
						Instance.PhysicsDerbiEnabled = false;
						Instance.DamagePriority = DamagePriority.High;
					}
					// The enum name of the OS language, such as "Russian". Any language not in the
					// list, such as "German", falls back to "English".
					string systemLanguage = Application.systemLanguage.ToString();
					List<string> languages = new List<string>
					{
						"Russian", 
						"English"
					};
					Instance.UserLanguage = ((!languages.Contains(systemLanguage)) ? "English" : systemLanguage);
				}
			}
			// Runs after either branch so audio picks up the loaded volumes; it is skipped when
			// the scene has no SoundManager.
			SoundManager soundManager = UnityEngine.Object.FindObjectOfType<SoundManager>();
			if (soundManager)
			{
				soundManager.VolumeChanged();
			}
		}
		catch (Exception ex)
		{
			// Failures are only logged; _instance keeps its previous value, which may still be
			// null.
			Debug.LogError("File Settings : Exception loading file: " + ex);
		}
	}

	public void Save()
	{
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(Settings));
		// FileMode.Create replaces any existing file, so each save fully rewrites every serialized
		// element.
		using (FileStream stream = new FileStream(path, FileMode.Create))
		{
			XmlTextWriter xmlWriter = new XmlTextWriter(stream, System.Text.Encoding.UTF8);
			xmlSerializer.Serialize(xmlWriter, this);
		}
	}
}
