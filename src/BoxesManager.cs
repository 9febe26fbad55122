/*
 * Binds each on-screen box element to the Box from BoxController with the same name, then wires
 * its click handler. A click first spends a stored box of that kind from the Scores counters and
 * shows the award. With none stored, it falls back to OpenBox, which branches on the box state: a
 * rewarded ad, a free claim, or a gold purchase behind a confirmation dialog. _lastBox carries the
 * chosen box across the ad callback. Update redraws stock counts and countdowns every frame from
 * Scores and each box's state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class BoxesManager : MonoBehaviour {
	/// <summary>
	/// Set in the inspector; an element whose BoxName matches no Box.BoxName keeps Box unset.
	/// </summary>
	[SerializeField] BoxElement[] _boxElements;
	/// <summary>
	/// Recorded when an ad is requested, so RewardedAdSuccess knows which box to award; a second
	/// request before the callback replaces it.
	/// </summary>
	Box _lastBox;
	/// <summary>
	/// Gold price for ONLY_BUY boxes; it is shown in the dialog and charged as a negative delta.
	/// </summary>
	int _platinumCost = 25;

	void Start () {
		foreach (var boxElement in _boxElements) {
			// Names match exactly, and the first match wins.
			foreach (var box in BoxController.Instance.Boxes) {
				if (box.BoxName == boxElement.BoxName) {
					boxElement.Box = box;
					break;
				}
			}
			boxElement.BoxPanel.onClick.AddListener(() => {
				// The names are case-sensitive here, unlike the lowercased match in Update; any
				// other name makes the click do nothing.
				switch (boxElement.BoxName) {
					case "Simple":
						if (Scores.Instance.AvailablesSimpleBoxes > 0) {
							Scores.Instance.AvailablesSimpleBoxes--;
							AwardBoxShow(boxElement.Box);
						} else {
							OpenBox(boxElement);
						}
						break;
					case "Gold":
						if (Scores.Instance.AvailablesGoldBoxes > 0) {
							Scores.Instance.AvailablesGoldBoxes--;
							AwardBoxShow(boxElement.Box);
						} else {
							OpenBox(boxElement);
						}
						break;
					case "Platinum":
						if (Scores.Instance.AvailablesPlatinumBoxes > 0) {
							Scores.Instance.AvailablesPlatinumBoxes--;
							AwardBoxShow(boxElement.Box);
						} else {
							OpenBox(boxElement);
						}
						break;
				}
			});
		}
	}

	void OpenBox(BoxElement boxElement) {
		// States not listed here, such as WAIT_TO_UNLOCK, make a click do nothing.
		switch (boxElement.Box.CurrentState) {
			case BoxState.MAY_FOR_ADS:
				AdDisplayer.Instance.ShowRewardedAd("for-box", RewardedAdSuccess);
				_lastBox = boxElement.Box;
				break;
			case BoxState.TAKED_FOR_ADS:
			// A box that is unlocked or was already taken for an ad is marked taken and awarded at
			// once, advancing the tutorial.
			case BoxState.UNLOCKED:
				TutorialManager.StaticNextState();
				boxElement.Box.CurrentState = BoxState.TAKED_FOR_ADS;
				AwardBoxShow(boxElement.Box);
				break;
			case BoxState.ONLY_BUY:
				// With Gold 30 against the cost of 25, a yes/no dialog opens and gold is deducted
				// only in YesAction; with Gold 20, an OK dialog reports too little money.
				if (Scores.Instance.Gold >= _platinumCost) {
					var dialogue = Instantiate(Resources.Load<GameObject>("Dialog Window"), transform).GetComponent<DialogueWindow>();
					dialogue.SetMode(DialogueMode.YES_NO, LanguageManager.GetWordOfCurrentLanguage("You Really Want Buy This"),
						string.Empty, ValueType.GOLD, _platinumCost);
					dialogue.YesAction += () => {
						Scores.SetvalueByType(ValueType.GOLD, -_platinumCost);
						TutorialManager.StaticNextState();
						AwardBoxShow(boxElement.Box);
					};
				} else {
					var dialogue = Instantiate(Resources.Load<GameObject>("Dialog Window"), transform).GetComponent<DialogueWindow>();
					dialogue.SetMode(DialogueMode.OK, LanguageManager.GetWordOfCurrentLanguage("Not Enough Money"), string.Empty, ValueType.GOLD, _platinumCost);
				}
				break;
		}
	}

	/// <summary>
	/// On a failed ad nothing is awarded and _lastBox is kept.
	/// </summary>
	void RewardedAdSuccess(bool success) {
		if (success) {
			AwardBoxShow(_lastBox);
		}
	}

	/// <summary>
	/// Spawns the "Show Box" prefab under the parent canvas and hands it the box to present.
	/// </summary>
	void AwardBoxShow(Box box) {
		Instantiate(Resources.Load<GameObject>("Show Box"), GetComponentInParent<Canvas>().transform).GetComponent<ShowBox>().Box = box;
	}

	void Update() {
		foreach (var boxElement in _boxElements) {
			var amountOfThisType = 0;
			// Matches lowercased names, so "GOLD" and "Gold" both read the gold counter; unknown
			// names count as 0.
			switch (boxElement.BoxName.ToLower()) {
				case "simple":
					amountOfThisType = Scores.Instance.AvailablesSimpleBoxes;
					break;
				case "gold":
					amountOfThisType = Scores.Instance.AvailablesGoldBoxes;
					break;
				case "platinum":
					amountOfThisType = Scores.Instance.AvailablesPlatinumBoxes;
					break;
			}
			// With stock on hand the "X" count is shown and the countdown is hidden; with none, a
			// waiting box shows its time until reward.
			var needDisableAll = amountOfThisType <= 0;
			boxElement.CurrentXText.gameObject.SetActive(!needDisableAll);
			// The text is set even while hidden; a count of 3 gives "X3".
			boxElement.CurrentXText.text = "X"+ amountOfThisType;
			// Platinum boxes have no timer; only the free panel follows the stock.
			if (boxElement.BoxName == "Platinum") {
				boxElement.FreePanel.SetActive(!needDisableAll);
				continue;
			}
			
			// Hidden first, so every state except WAIT_TO_UNLOCK with empty stock ends with the
			// timer hidden.
			boxElement.TimeGameObject.SetActive(false);
			switch (boxElement.Box.CurrentState) {
				case BoxState.WAIT_TO_UNLOCK:
					if (!needDisableAll) {
						boxElement.TimeGameObject.SetActive(false);
					} else {
						boxElement.TimeGameObject.SetActive(true);
						var t = boxElement.Box.TimeUntilReward;
						// TimeUntilReward of 1 h 5 min 9 s gives "01:05:09"; whole days are not
						// shown because only Hours, Minutes and Seconds are used.
						boxElement.CurrentTimeText.text = string.Format("{0:00}:{1:00}:{2:00}", t.Hours, t.Minutes, t.Seconds);
						
					}
					break;
				default:
					if (boxElement.TimeGameObject.activeInHierarchy) {
						boxElement.TimeGameObject.SetActive(false);
					}
					break;
			}
		}
	}
}
