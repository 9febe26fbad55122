/*
 * Drives the settings screen. Awake subscribes to the checkbox events. Start copies the stored
 * values from Settings.Instance into the toggles and sliders and shows the first tab; that first
 * access may trigger loading. The public handlers write the widget values back into
 * Settings.Instance, and volume changes also raise VolumeChanged at once. Flag buttons switch the
 * UI language. When the component is disabled it raises SettingsChanged, whose default handler
 * saves the settings to disk.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pairs a language name, compared against Settings.UserLanguage, with the flag button that selects
/// it.
/// </summary>
[Serializable]
public class Flag
{
	public string Country;

	public GameObject FlagObject;
}

public class SettingsManager : MonoBehaviour
{
	[Header("Настройки")]
	[SerializeField]
	private GameObject[] _settingsButtons;

	[SerializeField]
	private GameObject[] _settingsModes;

	/// <summary>
	/// Index of the visible tab in the parallel _settingsButtons and _settingsModes arrays; it
	/// starts at 0, which matches Start's first call.
	/// </summary>
	private int _settingsMode;

	[Header("Слайдеры")]
	[SerializeField]
	private Slider _detailViewSlider;

	[SerializeField]
	private Slider _textureQualitySlider;

	[SerializeField]
	private Slider _soundSlider;

	[SerializeField]
	private Slider _musicSlider;

	[SerializeField]
	private Slider _derbiPlayersSlider;

	[SerializeField]
	private Slider _physicsQualitySlider;

	[Header("Переключатели")]
	[SerializeField]
	private MyToggle _shadowToggle;

	[SerializeField]
	private MyToggle _smokeToggle;

	[SerializeField]
	private MyToggle _tiresToggle;

	[SerializeField]
	private MyToggle _effectsToggle;

	[SerializeField]
	private MyToggle _physicsDerbiToggle;

	[SerializeField]
	private MyToggle _physicsCareerToggle;

	[Header("Флаги")]
	[SerializeField]
	private List<Flag> _flags;

	/// <summary>
	/// Both events start with a delegate so they can be raised without a null check;
	/// SettingsChanged's built-in handler saves the settings.
	/// </summary>
	public static event Action VolumeChanged = delegate
	{
	};

	public static event Action SettingsChanged = delegate
	{
		Settings.Instance.Save();
	};

	/// <summary>
	/// Only the two physics toggles are optional; the other four must be assigned, or these
	/// subscriptions throw.
	/// </summary>
	private void Awake()
	{
		_smokeToggle.ChangeChecked += ChangeSmokeMode;
		_tiresToggle.ChangeChecked += ChangeTiresMode;
		_shadowToggle.ChangeChecked += ChangeShadowMode;
		_effectsToggle.ChangeChecked += ChangeEffectsMode;
		if (_physicsDerbiToggle)
		{
			_physicsDerbiToggle.ChangeChecked += ChangePhysicsDerbiEnabled;
		}
		if (_physicsCareerToggle)
		{
			_physicsCareerToggle.ChangeChecked += ChangePhysicsCareerEnabled;
		}
	}

	private void Start()
	{
		UpdateLanguage();
		ChangeSettingsMode(0);
		_smokeToggle.isOn = Settings.Instance.Smoke;
		_tiresToggle.isOn = Settings.Instance.Tires;
		_shadowToggle.isOn = Settings.Instance.Shadow;
		_effectsToggle.isOn = Settings.Instance.Effects;
		if (_physicsCareerToggle)
		{
			_physicsCareerToggle.isOn = Settings.Instance.PhysicsCareerEnabled;
		}
		if (_physicsDerbiToggle)
		{
			_physicsDerbiToggle.isOn = Settings.Instance.PhysicsDerbiEnabled;
		}
		_detailViewSlider.value = Settings.Instance.DetailView;
		_textureQualitySlider.value = Settings.Instance.TextureQuality;
		if (_derbiPlayersSlider)
		{
			_derbiPlayersSlider.value = Settings.Instance.DerbiPlayers;
		}
		if (_physicsQualitySlider)
		{
			// The slider position is the enum's integer value, converted back by
			// ChangePhysicsQualityValue.
			_physicsQualitySlider.value = (float)Settings.Instance.DamagePriority;
		}
		_soundSlider.value = Settings.Instance.SoundVolume;
		_musicSlider.value = Settings.Instance.MusicVolume;
	}

	private void UpdateLanguage()
	{
		// Listeners are cleared first because every flag click calls this method again; without
		// that, each click would add another handler. The selected flag is tinted grey and the
		// rest white.
		foreach (Flag flag in _flags)
		{
			flag.FlagObject.GetComponent<Button>().onClick.RemoveAllListeners();
			flag.FlagObject.GetComponent<Button>().onClick.AddListener(delegate
			{
				Settings.Instance.UserLanguage = flag.Country;
				UpdateLanguage();
			});
			flag.FlagObject.GetComponent<Image>().color = ((!(flag.Country == Settings.Instance.UserLanguage)) ? Color.white : Color.grey);
		}
	}

	/// <summary>
	/// Re-enables the old tab's button and hides its page before showing the new one; mode must be
	/// a valid index in both arrays.
	/// </summary>
	public void ChangeSettingsMode(int mode)
	{
		_settingsButtons[_settingsMode].GetComponent<Button>().interactable = true;
		_settingsButtons[_settingsMode].transform.Find("Image").gameObject.SetActive(false);
		_settingsModes[_settingsMode].SetActive(false);
		_settingsMode = mode;
		_settingsButtons[_settingsMode].GetComponent<Button>().interactable = false;
		_settingsButtons[_settingsMode].transform.Find("Image").gameObject.SetActive(true);
		_settingsModes[_settingsMode].SetActive(true);
	}

	public void ChangeDetailView(float detail)
	{
		Settings.Instance.DetailView = detail;
	}

	public void ChangeTextureQuality(float quality)
	{
		// Slider values are truncated, so 2.7 becomes 2.
		Settings.Instance.TextureQuality = (int)quality;
	}

	public void ChangeSoundValue(float value)
	{
		Settings.Instance.SoundVolume = (int)value;
		// Volume changes notify listeners immediately, while the other values wait for the save in
		// OnDisable.
		SettingsManager.VolumeChanged();
	}

	public void ChangeMusicValue(float value)
	{
		Settings.Instance.MusicVolume = (int)value;
		SettingsManager.VolumeChanged();
	}

	public void ChangeDerbiPlayersValue(float value)
	{
		Settings.Instance.DerbiPlayers = (int)value;
	}

	public void ChangePhysicsQualityValue(float value)
	{
		Settings.Instance.DamagePriority = (DamagePriority)(int)value;
	}

	private void ChangePhysicsOptimizeEnabled(bool activated)
	{
		Settings.Instance.OptimizeTx = activated;
	}

	public void ChangeShadowMode(bool activated)
	{
		Settings.Instance.Shadow = activated;
		// Unlike the other toggles, shadows are also applied to Unity's quality settings right
		// away.
		QualitySettings.shadows = (activated ? ShadowQuality.All : ShadowQuality.Disable);
	}

	public void ChangeSmokeMode(bool activated)
	{
		Settings.Instance.Smoke = activated;
	}

	public void ChangeTiresMode(bool activated)
	{
		Settings.Instance.Tires = activated;
	}

	public void ChangeEffectsMode(bool activated)
	{
		Settings.Instance.Effects = activated;
	}

	public void ChangePhysicsDerbiEnabled(bool activated)
	{
		Settings.Instance.PhysicsDerbiEnabled = activated;
	}

	public void ChangePhysicsCareerEnabled(bool activated)
	{
		Settings.Instance.PhysicsCareerEnabled = activated;
	}

	private void OnDisable()
	{
		// Closing or disabling the screen is the point where changes reach disk.
		SettingsManager.SettingsChanged();
	}

	private void OnDestroy()
	{
		// Detaches the handlers that Awake added to these four toggles.
		_smokeToggle.ChangeChecked -= ChangeSmokeMode;
		_tiresToggle.ChangeChecked -= ChangeTiresMode;
		_shadowToggle.ChangeChecked -= ChangeShadowMode;
		_effectsToggle.ChangeChecked -= ChangeEffectsMode;
	}
}
