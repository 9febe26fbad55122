/*
 * Sets up one level card on the level-select screen: a localized title, a preview from
 * Resources/Images/<LevelName>, and either a lock overlay or a start button with targets or a
 * description. A level is locked when cups are below its StarsForOpen and it was not bought;
 * challenge cards are never locked. The start button chooses the game mode, records the current
 * map and animates the preview to fullscreen into gameplay. Opened records which branch ran.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardManager : BaseCardManager {
	/// <summary>
	/// One row of this prefab is added per target; _textPrefab holds the description in Derbi and
	/// Challenge modes.
	/// </summary>
	[SerializeField] GameObject _targetPrefab;
	[SerializeField] GameObject _textPrefab;
	GameObject _notOpeningGameObject;
	GameObject _targetsGameObject;
	RectTransform _subImageTransform;
	RectTransform _imageTransform;

	List<AchievementNode> _targets;

	public override void Init() {
		LevelNameText.text = LanguageManager.GetWordOfCurrentLanguage(LevelName);
		// The lock child is optional; the unlocked branch checks it before use.
		if (transform.Find("Not Opening")) {
			_notOpeningGameObject = transform.Find("Not Opening").gameObject;
			NeedToUnlockText = transform.Find("Not Opening/Need To Unlock").GetComponent<Text>();
		}
		_subImageTransform = transform.Find("Sub Image").GetComponent<RectTransform>();
		_imageTransform = transform.Find("Sub Image/Image").GetComponent<RectTransform>();
		transform.Find("Sub Image/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/" + LevelName);
		_targetsGameObject = transform.Find("Sub Image/Targets Panel").gameObject;
		var successAchievements = Scores.Instance.GetCurrentMapScore(LevelName).AchievementsSuccess;
		// Challenge cards list the map's Challenges, other modes its Targets.
		var targets = GameMode == GameMode.Challenge ? Scores.Instance.GetCurrentMap(LevelName).Challenges : Scores.Instance.GetCurrentMap(LevelName).Targets;
		// With StarsForOpen 12, 7 cups and the level not bought, the card is locked and shows "5".
		if (GameMode != GameMode.Challenge && Scores.Instance.Cups < Scores.Instance.GetCurrentMap(LevelName).StarsForOpen && !Scores.Instance.BuyedLevels.Contains(LevelName)) {
			Opened = false;
			transform.Find("Tint Image").gameObject.SetActive(true);
			_notOpeningGameObject.SetActive(true);
			NeedToUnlockText.text = (Scores.Instance.GetCurrentMap(LevelName).StarsForOpen - Scores.Instance.Cups).ToString();
		} else {
			transform.Find("Tint Image").gameObject.SetActive(false);
			if (_notOpeningGameObject) _notOpeningGameObject.SetActive(false);
			transform.Find("Button Mask/Start Game Button").GetComponent<Button>().onClick.AddListener(() => {
				// Career runs show a video ad before loading, except on the Attraction level.
				if (GameMode == GameMode.Career && LevelName != "Attraction") {
					StartCoroutine(AdDisplayer.Instance.ShowVideoAds("before-career-load"));
				}
				if (GameMode == GameMode.Career) {
					// Career becomes Freeride once every target is done: 3 of 3 done gives
					// Freeride, 2 of 3 gives Career.
					Scores.Instance.GameMode = successAchievements.Count < targets.Count ? GameMode.Career : GameMode.Freeride;
				} else {
					Scores.Instance.GameMode = GameMode;
				}
				Scores.Instance.CurrentMap = LevelName;
				GameControllers.TrackEvent("SelectLevel", LevelName);
				StartCoroutine(GameControllers.Instance.ImageToFullscreen(_subImageTransform, _imageTransform, GameState.GAMEPLAY));
			});
			Opened = true;
			var index = 0;
			var content = _targetsGameObject.transform.Find("Awards/Scroll View/Viewport/Content");
			switch (GameMode) {
				case GameMode.Career:
				case GameMode.Testdrive:
				case GameMode.Freeride:
					// index walks with target, so targets[index] is the current target.
					foreach (var target in targets) {
						var achievePanel = Instantiate(_targetPrefab, content).transform;
						// Completed targets are greyed out, matched by SpecifiedName as a string.
						if (successAchievements.Contains(target.SpecifiedName.ToString())) {
							achievePanel.Find("Place Text").GetComponent<Text>().color = Color.grey;
							achievePanel.Find("Cup Image").GetComponent<Image>().color = Color.grey;
							achievePanel.Find("Award Text Cup").GetComponent<Text>().color = Color.grey;
							achievePanel.Find("Award Text").GetComponent<Text>().color = Color.grey;
						}
						if (achievePanel.Find("Place Text")) {
							var placeText = achievePanel.Find("Place Text").GetComponent<Text>();
							placeText.text = LanguageManager.GetWordOfCurrentLanguage(targets[index].SpecifiedName.ToString());
						}
						// An AwardValue of 0 hides the cup icon and its text; AwardValueDop is
						// always shown.
						if (targets[index].AwardValue == 0) {
							achievePanel.Find("Cup Image").gameObject.SetActive(false);
							achievePanel.Find("Award Text Cup").gameObject.SetActive(false);
						} else
							achievePanel.Find("Award Text Cup").GetComponent<Text>().text = targets[index].AwardValue.ToString();
						achievePanel.Find("Award Text").GetComponent<Text>().text = targets[index].AwardValueDop.ToString();
						index++;
					}
					break;
				case GameMode.Derbi:
					// Derbi and Challenge hide the career header and show a single localized
					// description; Challenge uses the key LevelName + " Description".
					_targetsGameObject.transform.Find("Career Target Text").gameObject.SetActive(false);
					Instantiate(_textPrefab, content).GetComponent<Text>().text = LanguageManager.GetWordOfCurrentLanguage("Derbi Description");
					break;
				case GameMode.Challenge:
					_targetsGameObject.transform.Find("Career Target Text").gameObject.SetActive(false);
					Instantiate(_textPrefab, content).GetComponent<Text>().text = LanguageManager.GetWordOfCurrentLanguage(LevelName + " Description");
					break;
			}
		}
	}
}
