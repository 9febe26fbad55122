/*
 * Runs the player profile screen, made of five tabs whose buttons and panels sit at matching
 * indexes in _profileButtons and _profileModes. ChangeSettingsMode unmarks the current tab and
 * calls the Load method for the new index. That method clears the tab's container and rebuilds it
 * from Scores.Instance, and then the new tab is marked; Start opens tab 0. While enabled, handlers
 * on Scores' change events update the nickname, flags, emblem, level progress, level and cups in
 * place. The nested serializable classes group the inspector references for each tab, and the
 * Country enum ties dropdown indexes to stored country names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProfileManager : MonoBehaviour
{
	public ProfileManager.AchievementsUI AchievementsUi;

	public ProfileManager.AwardsUI AwardsUi;

	public ProfileManager.LevelsUI LevelsUi;

	public ProfileManager.GeneralUI GeneralsUi;

	public ProfileManager.AdvancedUI AdvancedUi;

	public ProfileManager.EmblemesUI EmblemesUi;

	/// <summary>
	/// Indexed by the same tab number as _profileModes; each button needs a child named Image,
	/// which serves as the selected marker.
	/// </summary>
	[SerializeField]
	private GameObject[] _profileButtons;

	[SerializeField]
	private GameObject[] _profileModes;

	/// <summary>
	/// Index of the open tab; it starts at 0, the tab Start opens.
	/// </summary>
	private int _settingsMode;

	public ProfileManager()
	{
	}

	private void OnEnable()
	{
		// Subscribed here and removed in OnDisable, so handlers don't pile up across enable cycles
		// and a disabled screen isn't updated.
		Scores.OnStringChanged += this.OnStringChanged;
		Scores.OnValueChanged += this.OnValueChanged;
	}

	private void OnStringChanged(ValueType type, string oldValue, string newValue)
	{
		switch (type)
		{
			case ValueType.NICKNAME:
			{
				// Counting the change before LoadAdvanced lets that panel switch from the
				// free-change note to the priced text; SetNickname charges gold once this count is
				// non-zero.
				Scores.Instance.NicknameChangedNumber++;
				this.LoadAdvanced();
				this.GeneralsUi.UserName.text = newValue;
				return;
			}
			case ValueType.COUNTRY:
			{
				// Both the header flag and the region image load flags/<country>.png in coroutines
				// run on this object.
				base.StartCoroutine(GameControllers.Instance.LoadSprite(this.GeneralsUi.UserFlag, string.Concat("flags/", newValue), ".png"));
				base.StartCoroutine(GameControllers.Instance.LoadSprite(this.AdvancedUi.CurrentRegionImage, string.Concat("flags/", newValue), ".png"));
				return;
			}
			case ValueType.EMBLEME:
			{
				this.GeneralsUi.UserAvatar.sprite = Resources.Load<Sprite>(string.Concat("emblemes/", newValue));
				return;
			}
			default:
			{
				return;
			}
		}
	}

	private void OnValueChanged(ValueType type, int oldValue, int newValue)
	{
		switch (type)
		{
			case ValueType.POINTS:
			{
				// Progress within the current level: points past the LevelSums entry for the
				// previous level (none at level 0), divided by LevelValues for this level. For
				// example, Points 350, LevelSums 300 and LevelValues 200 give 0.25, so the bar
				// fills a quarter and the text reads 75%. The values come from Scores.Instance,
				// not from the event arguments.
				float points = Scores.Instance.Points - (Scores.Instance.Level == 0 ? 0 : Scores.LevelSums[Scores.Instance.Level - 1]);
				points /= Scores.LevelValues[Scores.Instance.Level];
				this.GeneralsUi.BeforeNewLevel.text = string.Concat((int)(100f - points * 100f), "%");
				this.GeneralsUi.UserPoints.fillAmount = points;
				return;
			}
			case ValueType.LEVEL:
			{
				this.GeneralsUi.Level.text = newValue.ToString();
				return;
			}
			case ValueType.CUPS:
			{
				this.GeneralsUi.Cups.text = newValue.ToString();
				return;
			}
			default:
			{
				return;
			}
		}
	}

	private void OnDisable()
	{
		Scores.OnStringChanged -= this.OnStringChanged;
		Scores.OnValueChanged -= this.OnValueChanged;
	}

	public void ChangeSettingsMode(int mode)
	{
		// Unmarks the open tab first; mode must be a valid index into both arrays, and values
		// above 4 load nothing but still switch the tab.
		this._profileButtons[this._settingsMode].GetComponent<Button>().interactable = true;
		this._profileButtons[this._settingsMode].transform.Find("Image").gameObject.SetActive(false);
		this._profileModes[this._settingsMode].SetActive(false);
		this._settingsMode = mode;
		switch (this._settingsMode)
		{
			case 0:
			{
				this.LoadUserInfo();
				break;
			}
			case 1:
			{
				this.LoadAdvanced();
				break;
			}
			case 2:
			{
				this.LoadEmblemes();
				break;
			}
			case 3:
			{
				this.LoadLevels();
				break;
			}
			case 4:
			{
				this.LoadAwards();
				break;
			}
		}
		this._profileButtons[this._settingsMode].GetComponent<Button>().interactable = false;
		this._profileButtons[this._settingsMode].transform.Find("Image").gameObject.SetActive(true);
		this._profileModes[this._settingsMode].SetActive(true);
	}

	public void CloudSave()
	{
		// Without a connection it returns with no message; otherwise the success dialog follows
		// after the 3-second delay in ShowDialogueWindow.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			return;
		}
		Scores.Instance.SaveScore();
		base.StartCoroutine(this.ShowDialogueWindow("Cloud Save Success"));
	}

	private string GetCountryString(ProfileManager.Country country)
	{
		// USA and Russia get their own display strings; every other value falls back to one fixed
		// string.
		switch (country)
		{
			case ProfileManager.Country.USA:
			{
				return "USA";
			}
			case ProfileManager.Country.Russia:
			{
				return "РОССИЯ";
			}
			default:
			{
				return "WonderWafel";
			}
		}
	}

	/// <summary>
	/// Converts the stored country name to a dropdown index in the Country enum order that
	/// OnCountryChanged uses; unknown names give -1.
	/// </summary>
	private int GetCountryByString(string country)
	{
		if (country == "Russia")
		{
			return 0;
		}
		if (country == "USA")
		{
			return 1;
		}
		// Other names fall back to their position among the enum names: Canada gives 2 and Poland
		// gives 4.
		return Array.IndexOf(Enum.GetNames(typeof(ProfileManager.Country)), country);
	}

	private void LoadAchievements()
	{
		// Rebuilds the achievement list with one element per node, counts the nodes whose name
		// string is in Scores.Instance.Achievements, and shows the result as unlocked/total.
		int unlocked = 0;
		List<AchievementNode> achievementNodes = AchievementUnlocker.Instance.achievements;
		int count = achievementNodes.Count;
		// Destroy is deferred to the end of the frame, so children can be removed while the loop
		// walks them.
		foreach (Transform transforms in this.AchievementsUi.AchievementsBlock.transform)
		{
			UnityEngine.Object.Destroy(transforms.gameObject);
		}
		for (int i = 0; i < count; i++)
		{
			// Keeps the world position when parenting, then resets the scale to one so the
			// container's scale doesn't resize the element.
			GameObject achievementsPrefab = UnityEngine.Object.Instantiate<GameObject>(this.AchievementsUi.AchievementsPrefab, this.AchievementsUi.AchievementsBlock.transform, true);
			achievementsPrefab.transform.localScale = Vector3.one;
			achievementsPrefab.GetComponent<AchievemenElementUI>().SetAch(achievementNodes[i]);
			if (Scores.Instance.Achievements.Contains(achievementNodes[i].AchievementName.ToString()))
			{
				unlocked++;
			}
		}
		this.AchievementsUi.TotalAchievements.text = string.Concat(unlocked, "/", count);
	}

	private void LoadAdvanced()
	{
		// Zero changes means the next change is free, so the free note shows; otherwise the priced
		// text shows.
		bool nicknameChanged = Scores.Instance.NicknameChangedNumber != 0;
		this.AdvancedUi.NowFreeWarningText.gameObject.SetActive(!nicknameChanged);
		this.AdvancedUi.NowFreeMoneyText.gameObject.SetActive(nicknameChanged);
		this.AdvancedUi.SetNewNicknameButton.gameObject.SetActive(true);
		// Selects the dropdown entry for the stored country; GetCountryByString gives -1 for a
		// name it doesn't know.
		this.AdvancedUi.DropdownCountry.value = this.GetCountryByString(Scores.Instance.Country);
	}

	private void LoadAwards()
	{
		foreach (Transform transforms in this.AwardsUi.AwardsBlock.transform)
		{
			UnityEngine.Object.Destroy(transforms.gameObject);
		}
		// One element per inspector-assigned award, in list order.
		foreach (LevelAward awards in this.AwardsUi.Awards)
		{
			GameObject awardsPrefab = UnityEngine.Object.Instantiate<GameObject>(this.AwardsUi.AwardsPrefab, this.AwardsUi.AwardsBlock.transform, true);
			awardsPrefab.transform.localScale = Vector3.one;
			awardsPrefab.GetComponent<AwardElementUI>().SetAward(awards);
		}
	}

	private void LoadEmblemes()
	{
		// Reloads every sprite under Resources/emblemes each time the tab opens; the array index
		// decides which emblems are unlocked.
		this.EmblemesUi.EmblemeImages = Resources.LoadAll<Sprite>("emblemes");
		foreach (Transform emblemesTransform in this.EmblemesUi.EmblemesTransform)
		{
			UnityEngine.Object.Destroy(emblemesTransform.gameObject);
		}
		// Shows the unlocked emblems: one more than the level, at most count.
		this.EmblemesUi._currentAvailable.text = string.Concat(Mathf.Clamp(Scores.Instance.Level + 1, 1, this.EmblemesUi.EmblemeImages.Length), "/", this.EmblemesUi.EmblemeImages.Length);
		for (int i = 0; i < this.EmblemesUi.EmblemeImages.Length; i++)
		{
			GameObject emblemePrefab = UnityEngine.Object.Instantiate<GameObject>(this.EmblemesUi.EmblemePrefab, this.EmblemesUi.EmblemesTransform);
			emblemePrefab.GetComponent<Image>().sprite = this.EmblemesUi.EmblemeImages[i];
			// The entry whose sprite name matches the saved emblem is marked and kept as
			// LastEmbleme for the click handlers.
			if (this.EmblemesUi.EmblemeImages[i].name == Scores.Instance.Embleme)
			{
				emblemePrefab.transform.Find("Selected").gameObject.SetActive(true);
				this.EmblemesUi.LastEmbleme = emblemePrefab;
			}
			// Index i is unlocked when it is at most Level, which matches the count shown above:
			// at level 2, entries 0 to 2 are clickable and the rest are tinted grey with no
			// listener.
			if (i > Scores.Instance.Level)
			{
				emblemePrefab.GetComponent<Image>().color = MyColorUtility.HexToColor("747474FF");
			}
			else
			{
				// Copied per iteration, because a lambda that captured i directly would see the
				// loop's final value.
				int index = i;
				emblemePrefab.GetComponent<Button>().onClick.AddListener(() => {
					Scores.Instance.Embleme = this.EmblemesUi.EmblemeImages[index].name;
					// Moves the Selected marker from the previously chosen entry to this one, then
					// keeps this entry as LastEmbleme.
					this.EmblemesUi.LastEmbleme.transform.Find("Selected").gameObject.SetActive(false);
					this.EmblemesUi.LastEmbleme = emblemePrefab;
					emblemePrefab.transform.Find("Selected").gameObject.SetActive(true);
				});
			}
		}
	}

	private void LoadLevels()
	{
		foreach (Transform transforms in this.LevelsUi.AwardsBlock.transform)
		{
			UnityEngine.Object.Destroy(transforms.gameObject);
		}
		// Level numbers start at 1 and follow the order of Scores.LevelAwards.
		int level = 1;
		foreach (LevelBoxAward levelAwards in Scores.LevelAwards)
		{
			GameObject awardsPrefab = UnityEngine.Object.Instantiate<GameObject>(this.LevelsUi.AwardsPrefab, this.LevelsUi.AwardsBlock.transform, true);
			awardsPrefab.transform.localScale = Vector3.one;
			awardsPrefab.GetComponent<LevelAwardElementUI>().SetAward(level, levelAwards);
			level++;
		}
	}

	private void LoadUserInfo()
	{
		this.GeneralsUi.UserIdText.text = string.Concat("ID: ", Scores.Instance.UserID);
		this.GeneralsUi.Cups.text = Scores.Instance.Cups.ToString();
		this.GeneralsUi.Level.text = Scores.Instance.Level.ToString();
		GameObject medalPrefab = Resources.Load<GameObject>("MedalPrefab");
		int shownMedals = 0;
		foreach (Transform medal in this.GeneralsUi.Medals)
		{
			UnityEngine.Object.Destroy(medal.gameObject);
		}
		// Walks medals from the last index down and stops after three, so at most the three newest
		// medal sprites are added.
		for (int i = Scores.Instance.Medals.Count - 1; i >= 0; i--)
		{
			UnityEngine.Object.Instantiate<GameObject>(medalPrefab, this.GeneralsUi.Medals).GetComponent<Image>().sprite = Resources.Load<Sprite>(string.Concat("Medals/medal (", i, ")"));
			shownMedals++;
			if (shownMedals > 2)
			{
				break;
			}
		}
		this.GeneralsUi.RankNoText.SetActive(false);
		// The rank sprite uses Rank as is, while the text key uses Rank + 1: Rank 0 loads
		// Ranks/rank (0) with the text for rank (1).
		this.GeneralsUi.RankImage.sprite = Resources.Load<Sprite>(string.Concat("Ranks/rank (", Scores.Instance.Rank, ")"));
		this.GeneralsUi.RankText.text = LanguageManager.GetWordOfCurrentLanguage(string.Concat("rank (", Scores.Instance.Rank + 1, ")"), true, string.Empty);
		this.GeneralsUi.UserName.text = Scores.Instance.Nickname;
		// Same level-progress calculation as the POINTS case in OnValueChanged.
		float points = Scores.Instance.Points - (Scores.Instance.Level == 0 ? 0 : Scores.LevelSums[Scores.Instance.Level - 1]);
		points /= Scores.LevelValues[Scores.Instance.Level];
		this.GeneralsUi.BeforeNewLevel.text = string.Concat((int)(100f - points * 100f), "%");
		this.GeneralsUi.UserPoints.fillAmount = points;
		this.GeneralsUi.UserAvatar.sprite = Resources.Load<Sprite>(string.Concat("emblemes/", Scores.Instance.Embleme));
		base.StartCoroutine(GameControllers.Instance.LoadSprite(this.GeneralsUi.UserFlag, string.Concat("flags/", Scores.Instance.Country), ".png"));
		base.StartCoroutine(GameControllers.Instance.LoadSprite(this.AdvancedUi.CurrentRegionImage, string.Concat("flags/", Scores.Instance.Country), ".png"));
		this.GeneralsUi.BestScoreText.text = Scores.Instance.EnemyDestroyed.ToString();
		string hours = LanguageManager.GetWordOfCurrentLanguage("Hours", true, string.Empty);
		string minutes = LanguageManager.GetWordOfCurrentLanguage("Minutes", true, string.Empty);
		// Stored time is in seconds; shown as whole hours and minutes.
		TimeSpan timeSpan = TimeSpan.FromSeconds(Scores.Instance.Time);
		// TotalHours is not wrapped at a day, so 90061 seconds show as 25 hours and 1 minute.
		this.GeneralsUi.TimeInGameText.text = string.Format("{0}{1}{2}{3}", new object[] { (int)timeSpan.TotalHours, hours, timeSpan.Minutes, minutes });
		int boughtCars = 0;
		// Shows bought cars over all cars, counting the entries whose Buyed flag is set.
		foreach (SelfScore car in Scores.Instance.Cars)
		{
			if (!car.Buyed)
			{
				continue;
			}
			boughtCars++;
		}
		this.GeneralsUi.CurrentAutoText.text = string.Concat(boughtCars, "/", Scores.Instance.Cars.Count);
		this.GeneralsUi.TotalMoneyText.text = Scores.Instance.TotalMoney.ToString();
	}

	public void OnCountryChanged(int country)
	{
		// The dropdown index is cast straight to Country, so the options must be in enum order;
		// indexes outside 0 to 4 leave the stored country unchanged.
		switch ((ProfileManager.Country)country)
		{
			case ProfileManager.Country.Russia:
			{
				Scores.Instance.Country = "Russia";
				break;
			}
			case ProfileManager.Country.USA:
			{
				Scores.Instance.Country = "USA";
				break;
			}
			case ProfileManager.Country.Canada:
			{
				Scores.Instance.Country = "Canada";
				break;
			}
			case ProfileManager.Country.Netherlands:
			{
				Scores.Instance.Country = "Netherlands";
				break;
			}
			case ProfileManager.Country.Poland:
			{
				Scores.Instance.Country = "Poland";
				break;
			}
		}
	}

	public void RestorePurchases()
	{
		// With no connection there is no check and no message; otherwise CheckSubs runs and a
		// success dialog appears after 3 seconds.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			return;
		}
		SubscriptionsController.Instance.CheckSubs();
		base.StartCoroutine(this.ShowDialogueWindow("Restore Purchases Success"));
	}

	public void SetNickname()
	{
		// The first change is free and applies at once; after that each change costs 30 gold and
		// needs confirmation.
		if (Scores.Instance.NicknameChangedNumber != 0)
		{
			if (Scores.Instance.Gold >= 30)
			{
				DialogueWindow dialogueWindow = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Dialog Window"), base.transform.parent).GetComponent<DialogueWindow>();
				dialogueWindow.SetMode(DialogueMode.YES_NO, LanguageManager.GetWordOfCurrentLanguage("You Really Want Change Nickname", true, string.Empty), string.Empty, ValueType.GOLD, 30, true);
				dialogueWindow.YesAction += () => {
					// Gold is checked again on confirmation because it can change while the dialog
					// is open; the nickname is read from the text field at that moment.
					if (Scores.Instance.Gold < 30)
					{
						return;
					}
					Scores.SetvalueByType(ValueType.GOLD, -30);
					Scores.Instance.Nickname = this.AdvancedUi.CurrentNicknameText.text;
				};
			}
			else
			{
				DialogueWindow dialogueWindow1 = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Dialog Window"), base.transform.parent).GetComponent<DialogueWindow>();
				// Shown when gold is below 30; nothing is charged or changed.
				dialogueWindow1.SetMode(DialogueMode.OK, LanguageManager.GetWordOfCurrentLanguage("Not Enough Money", true, string.Empty), string.Empty, ValueType.MONEY, 0, true);
			}
		}
		else
		{
			Scores.Instance.Nickname = this.AdvancedUi.CurrentNicknameText.text;
		}
	}

	private IEnumerator ShowDialogueWindow(string dialogueText)
	{
		// Waits 3 seconds, then opens an OK dialog under this object with the localized text for
		// the given key.
		yield return new WaitForSeconds(3f);
		DialogueWindow dialogueWindow = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Dialog Window"), base.transform).GetComponent<DialogueWindow>();
		dialogueWindow.SetMode(DialogueMode.OK, LanguageManager.GetWordOfCurrentLanguage(dialogueText, true, string.Empty), string.Empty, ValueType.MONEY, 0, true);
	}

	private void Start()
	{
		// Because _settingsMode also starts at 0, tab 0 is unmarked and then marked again.
		this.ChangeSettingsMode(0);
	}

	[Serializable]
	public class AchievementsUI
	{
		[SerializeField]
		public GameObject AchievementsPrefab;

		[SerializeField]
		public GameObject AchievementsBlock;

		[SerializeField]
		public Text TotalAchievements;

		public AchievementsUI()
		{
		}
	}

	[Serializable]
	public class AdvancedUI
	{
		[SerializeField]
		public Text NowFreeMoneyText;

		[SerializeField]
		public Text NowFreeWarningText;

		[SerializeField]
		public Text CurrentNicknameText;

		[SerializeField]
		public Text CurrentRegionText;

		[SerializeField]
		public Image CurrentRegionImage;

		[SerializeField]
		public Button SetNewNicknameButton;

		[SerializeField]
		public Dropdown DropdownCountry;

		public AdvancedUI()
		{
		}
	}

	[Serializable]
	public class AwardsUI
	{
		[SerializeField]
		public GameObject AwardsPrefab;

		[SerializeField]
		public Transform AwardsBlock;

		[SerializeField]
		public List<LevelAward> Awards;

		public AwardsUI()
		{
		}
	}

	/// <summary>
	/// This order sets the dropdown indexes used by OnCountryChanged and the fallback lookup in
	/// GetCountryByString.
	/// </summary>
	public enum Country
	{
		Russia,
		USA,
		Canada,
		Netherlands,
		Poland
	}

	[Serializable]
	public class EmblemesUI
	{
		[SerializeField]
		public GameObject EmblemePrefab;

		[SerializeField]
		public Text _currentAvailable;

		[SerializeField]
		public Transform EmblemesTransform;

		public int MaxRank;

		/// <summary>
		/// The entry that currently shows its Selected marker; set by LoadEmblemes and by the
		/// emblem click handlers.
		/// </summary>
		public GameObject LastEmbleme;

		/// <summary>
		/// Filled from Resources by LoadEmblemes.
		/// </summary>
		public Sprite[] EmblemeImages;

		public EmblemesUI()
		{
		}
	}

	[Serializable]
	public class GeneralUI
	{
		[SerializeField]
		public Image UserAvatar;

		[SerializeField]
		public Image UserFlag;

		[SerializeField]
		public Image UserPoints;

		[SerializeField]
		public Text Level;

		[SerializeField]
		public Transform Medals;

		[SerializeField]
		public GameObject RankNoText;

		[SerializeField]
		public Image RankImage;

		[SerializeField]
		public Text RankText;

		[SerializeField]
		public Text UserName;

		[SerializeField]
		public Text Cups;

		[SerializeField]
		public Text BeforeNewLevel;

		[SerializeField]
		public Text UserIdText;

		[SerializeField]
		public Text BestScoreText;

		[SerializeField]
		public Text TimeInGameText;

		[SerializeField]
		public Text CurrentAutoText;

		[SerializeField]
		public Text TotalMoneyText;

		public GeneralUI()
		{
		}
	}

	[Serializable]
	public class LevelsUI
	{
		[SerializeField]
		public GameObject AwardsPrefab;

		[SerializeField]
		public Transform AwardsBlock;

		public LevelsUI()
		{
		}
	}
}
