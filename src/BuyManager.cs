/*
 * Fills in-app purchase buttons with store-localized prices and product ids, and reports completed
 * purchases to two analytics calls. It also offers a free-reward dialog that grants a configured
 * award after a rewarded ad. Configured ids have "new_" removed before use. OnEnable reads the
 * store controller's product list, so products must be loaded before the panel is enabled. Start
 * wires the listeners, and the purchase handlers are virtual so subclasses can extend them.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

/// <summary>
/// One purchasable pack: its button, its price label and its product id as configured.
/// </summary>
[Serializable]
public class GoldElement {
	public IAPButton IapButton;
	public Text CostText;
	public string ProductId;
}

public class BuyManager : MonoBehaviour {
	[SerializeField] public GoldElement[] _goldElements;
	/// <summary>
	/// Placement opened when the reward dialog's Yes is chosen.
	/// </summary>
	[SerializeField] protected string _placementName;
	/// <summary>
	/// Currency and amount added to Scores after a successful rewarded ad.
	/// </summary>
	[SerializeField] protected ValueType _awardType;
	[SerializeField] protected int _awardValue;
	[SerializeField] protected Button _freeButton;

	/// <summary>
	/// Runs on every enable, so prices refresh each time the panel is shown; on first activation it
	/// runs before Start.
	/// </summary>
	void OnEnable() {
		IStoreController controller = IAPButton.IAPButtonStoreManager.Instance.StoreController;
		foreach (var goldElement in _goldElements) {
			if (goldElement.IapButton == null) continue;
			// "new_gold_100" becomes "gold_100"; Replace removes every occurrence of the prefix.
			var productId = goldElement.ProductId.Replace("new_", string.Empty);
			// The button is given the same label, so both write the price to one Text.
			goldElement.IapButton.priceText = goldElement.CostText;
			var product = controller.products.WithID(productId);
			goldElement.CostText.text = product.metadata.localizedPriceString;
		}
	}

	public virtual void Start() {
		// Uses Unity's object-to-bool check, so an unassigned or destroyed button is skipped.
		if (_freeButton) {
			_freeButton.onClick.AddListener(ByReward);
		}
		foreach (var goldElement in _goldElements) {
			if (goldElement.IapButton == null) continue;
			var productId = goldElement.ProductId.Replace("new_", string.Empty);
			goldElement.IapButton.productId = productId;
			goldElement.IapButton.onPurchaseComplete.AddListener(OnPurchaseComplete);
			goldElement.IapButton.onPurchaseFailed.AddListener(OnPurchaseFailure);
		}
	}

	protected virtual void OnPurchaseComplete(Product product) {
		// Revenue is sent as the localized price string, with its symbol, and the quantity is
		// always 1.
		var eventValues = new Dictionary<String, String>() {
			{ "af_currency", product.metadata.isoCurrencyCode },
			{ "af_revenue", product.metadata.localizedPriceString },
			{ "af_quantity", "1" }
		};
		GameControllers.TrackRichEvent("af_purchase", eventValues);

		var eventParams = new Dictionary<string, object>();
		eventParams["fb_content_id"] = product.definition.id;
		eventParams["fb_currency"] = product.metadata.localizedPrice;
		FB.LogAppEvent(
			"fb_mobile_purchase",
			null,
			eventParams
		);
	}

	protected virtual void OnPurchaseFailure(Product product, PurchaseFailureReason purchaseFailureReason) {
		Debug.Log("Purchase Error: " + purchaseFailureReason);
	}

	/// <summary>
	/// The dialog offers two routes: No plays a rewarded ad that calls AddAward, and Yes opens the
	/// placement; closing destroys the window.
	/// </summary>
	public void ByReward() {
		var rewardWindow = Instantiate(Resources.Load<GameObject>("Dialog Window"), transform).GetComponent<DialogueWindow>();
		rewardWindow.SetMode(DialogueMode.REWARD, LanguageManager.GetWordOfCurrentLanguage("Choice Reward Text"), string.Empty, ValueType.MONEY, 0, false);
		rewardWindow.NoAction += () => AdDisplayer.Instance.ShowRewardedAd("get-money", AddAward);
		rewardWindow.YesAction += () => TapJoyManager.Instance.ConnectToPlacement(_placementName);
		rewardWindow.CloseAction += () => Destroy(rewardWindow.gameObject);
	}

	/// <summary>
	/// Only a successful ad adds the award; the dialog still open is then closed through the static
	/// helper.
	/// </summary>
	void AddAward(bool success) {
		if (!success) return;
		Scores.SetvalueByType(_awardType, _awardValue);
		BaseDialogueWindow.DestroyCurrentDialogue();
	}

	/// <summary>
	/// Maps a currency code to its symbol; several codes share one symbol, and any unlisted code,
	/// including null, returns an empty string.
	/// </summary>
	public static string GetCurrencySymbol(string currencyCode) {
		switch (currencyCode) {
			case "UAH":
				return "₴";
			case "USD":
				return "$";
			case "EUR":
				return "€";
			case "GBP":
			case "EGP":
			case "SYP":
			case "SDG":
				return "£";
			case "JPY":
				return "¥";
			case "CNY":
				return "¥";
			case "RUB":
				return "₽";
			case "THB":
				return "฿";
			case "KRW":
				return "₩";
			case "VND":
				return "₫";
			case "LAK":
				return "₭";
			case "CRC":
				return "₡";
			case "TRY":
				return "₺";
			case "NGN":
				return "₦";
			case "HUF":
			case "AWG":
				return "ƒ";
			case "PHP":
				return "₱";
			case "INR":
				return "₹";
			case "GHS":
				return "₵";
			case "BDT":
				return "৳";
			case "KZT":
				return "₸";
			case "MNT":
				return "₮";
			default:
				return string.Empty;
		}
	}
}
