/*
 * Builds a horizontal row of level cards and animates them like an accordion. Clicking a card
 * widens it while the previously wide card shrinks, and the cards are laid out again with a
 * 15-unit gap every frame. A locked flag blocks clicks while an animation runs. Locked levels can
 * be bought for 20 gold through a dialog. When a separate small width is set, clicking the open
 * card again shows an ad once per enable and then joins an online game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FlexManager : MonoBehaviour
{
	private void Start()
	{
		// -1 means there is no separate small width, so cards shrink back to their start width.
		if (this._smallWidth == -1)
		{
			this._smallWidth = this._startWidth;
		}
		this._cards = new List<GameObject>();
		int index = 0;
		// When no card info is set in the inspector, one card is made for each level name, all
		// with the same game mode.
		if (this._levelsInfo.Count == 0)
		{
			for (int i = 0; i < this._levels.Length; i++)
			{
				this._levelsInfo.Add(new CardInfo
				{
					GameMode = this._gameMode,
					LevelName = this._levels[i]
				});
			}
		}
		foreach (CardInfo cardInfo in this._levelsInfo)
		{
			GameObject card = Object.Instantiate<GameObject>(this._flexCard, base.transform);
			card.GetComponent<BaseCardManager>().LevelName = cardInfo.LevelName;
			card.GetComponent<BaseCardManager>().GameMode = cardInfo.GameMode;
			// A copy made on each pass, so each listener keeps its own card's index instead of the
			// counter's final value.
			int cardIndex = index;
			card.GetComponent<Button>().onClick.AddListener(delegate()
			{
				this.OnClickMaps(cardIndex);
			});
			this._cards.Add(card);
			index++;
		}
		this._contentSize = base.GetComponent<RectTransform>();
		// Three cards at the default 476 give 3 * 476 + 15 * 2 = 1458.
		this._contentSize.sizeDelta = new Vector2(this._cards.Count * this._startWidth + 15 * (this._cards.Count - 1), this.height);
		this.locked = false;
		float x = 0f;
		index = 0;
		foreach (GameObject card in this._cards)
		{
			RectTransform cardTransform = card.GetComponent<RectTransform>();
			cardTransform.anchoredPosition = new Vector2(x, 0f);
			index++;
			x += cardTransform.sizeDelta.x + 15f;
		}
	}

	public void OnClickMaps(int number)
	{
		if (this.locked)
		{
			return;
		}
		if (number >= this._cards.Count)
		{
			return;
		}
		// Clicking the open card reaches this branch only when the small width differs from the
		// start width; otherwise it falls through and FlexPlane collapses that card.
		if (this._smallWidth != this._startWidth && number == this._currentActivePanel)
		{
			if (!Scores.Instance.DisableAds && this._first)
			{
				base.StartCoroutine(AdDisplayer.Instance.ShowVideoAds("online_card", 1f));
				this._first = false;
			}
			else
			{
				this._cards[this._currentActivePanel].GetComponent<OnlineCardManager>().ConnectToGame();
			}
		}
		else if (this._cards[number].GetComponent<BaseCardManager>())
		{
			if (this._cards[number].GetComponent<BaseCardManager>().Opened)
			{
				base.StartCoroutine(this.FlexPlane(number));
			}
			else
			{
				DialogueWindow yesNoWindow = Object.Instantiate<GameObject>(Resources.Load<GameObject>("Dialog Window"), UnityEngine.Object.FindObjectOfType<Canvas>().transform).GetComponent<DialogueWindow>();
				yesNoWindow.SetMode(DialogueMode.YES_NO, LanguageManager.GetWordOfCurrentLanguage("You Really Want Open Level", true, string.Empty), string.Empty, ValueType.GOLD, 20, true);
				yesNoWindow.YesAction += delegate()
				{
					// Gold is checked again on confirmation, so pressing yes without 20 gold does
					// nothing.
					if (Scores.Instance.Gold >= 20)
					{
						CardManager cardManager = this._cards[number].GetComponent<CardManager>();
						Scores.SetvalueByType(ValueType.GOLD, -20);
						Scores.Instance.BuyedLevels.Add(cardManager.LevelName);
						cardManager.Init();
					}
				};
				yesNoWindow.CloseAction += delegate()
				{
					Object.Destroy(yesNoWindow.gameObject);
				};
			}
		}
	}

	private IEnumerator FlexPlane(int number)
	{
		this.locked = true;
		float time = 0f;
		List<RectTransform> rectTransformsOld = new List<RectTransform>();
		RectTransform rectTransform = this._cards[number].GetComponent<RectTransform>();
		// With a card open, only that card shrinks; with none open and a separate small width,
		// every other card shrinks so the chosen one stands out.
		if (this._currentActivePanel != -1)
		{
			this._cards[this._currentActivePanel].GetComponent<Animator>().Play("Hide");
			rectTransformsOld.Add(this._cards[this._currentActivePanel].GetComponent<RectTransform>());
		}
		else if (this._startWidth != this._smallWidth)
		{
			int index = 0;
			foreach (GameObject card in this._cards)
			{
				if (index != number)
				{
					rectTransformsOld.Add(card.GetComponent<RectTransform>());
				}
				index++;
			}
		}
		this._currentActivePanel = number;
		float oldWidth = 0f;
		float newWidth = 0f;
		// The first expansion grows from the start width, later ones from the small width.
		int miniWidth = (!this._firstClick) ? this._smallWidth : this._startWidth;
		this._firstClick = false;
		while (time < 0.1f)
		{
			// Time advances at half speed up to 0.1, so the animation lasts about 0.2 seconds;
			// time / 0.1 is the 0 to 1 lerp factor.
			time += Time.deltaTime / 2f;
			if (rectTransformsOld.Count != 0)
			{
				foreach (RectTransform oldRectTransform in rectTransformsOld)
				{
					oldRectTransform.sizeDelta = new Vector2(Mathf.Lerp(this._endWidth, this._smallWidth, time / 0.1f), this.height);
					oldWidth = oldRectTransform.sizeDelta.x;
				}
			}
			// When the clicked card is the one shrinking, it is not grown, so the open card simply
			// collapses.
			if (rectTransformsOld.Count == 0 || (rectTransformsOld[0] != rectTransform && rectTransform != null))
			{
				rectTransform.sizeDelta = new Vector2(Mathf.Lerp(miniWidth, this._endWidth, time / 0.1f), this.height);
				newWidth = rectTransform.sizeDelta.x;
			}
			float lastPosition = 0f;
			foreach (GameObject card in this._cards)
			{
				RectTransform cardTransform = card.GetComponent<RectTransform>();
				cardTransform.anchoredPosition = new Vector2(lastPosition, 0f);
				lastPosition += cardTransform.sizeDelta.x + 15f;
			}
			// Subtracts the trailing gap so the content width matches the cards.
			this._contentSize.sizeDelta = new Vector2(lastPosition - 15f, this.height);
			yield return new WaitForSeconds(Time.deltaTime / 2f);
		}
		if (rectTransformsOld.Count != 0 && rectTransformsOld[0] == rectTransform)
		{
			this._currentActivePanel = -1;
		}
		else if (rectTransform != null)
		{
			this._cards[this._currentActivePanel].GetComponent<Animator>().Play("Show");
		}
		this.locked = false;
	}

	private void OnDisable()
	{
		// Re-arms the one-time ad for the next time this row is shown.
		this._first = true;
	}

	[SerializeField]
	private GameObject _flexCard;

	[SerializeField]
	private GameMode _gameMode;

	[SerializeField]
	private string[] _levels;

	[SerializeField]
	private List<CardInfo> _levelsInfo = new List<CardInfo>();

	private List<GameObject> _cards;

	private RectTransform _contentSize;

	private HorizontalLayoutGroup _layoutGroup;

	private ScrollRect _scrollRect;

	private int _currentActivePanel = -1;

	[SerializeField]
	private int _startWidth = 476;

	[SerializeField]
	private int _endWidth = 851;

	[SerializeField]
	private int _smallWidth = -1;

	[SerializeField]
	private int height = 803;

	private bool locked;

	private bool _firstClick = true;

	private bool _first = true;
}
