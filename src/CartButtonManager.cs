/*
 * Keeps a static cart of pending purchases and drives a cart badge through the scene instance set
 * in Awake, which the static calls need. Adding ignores duplicates and keeps at most one DETAIL or
 * WHEELS entry; removing and clearing refresh the badge. GetSum totals costs per currency.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BuyElement {
	public BuyType BuyType;
	public string Name;
	public int Cost;
	public ValueType CostType;
}

public class CartButtonManager : MonoBehaviour {
	public static CartButtonManager Instance;
	[SerializeField] GameObject _cartObject;
	[SerializeField] Image _cartNumberImage;
	[SerializeField] Text _cartNumber;
	public static List<BuyElement> Elements = new List<BuyElement>();

	void Awake() {
		Instance = this;
	}

	/// <summary>
	/// An entry with the same type and name is ignored. For DETAIL or WHEELS, the first existing
	/// entry of that type is removed first without a refresh, so a new choice replaces the old one.
	/// </summary>
	public static void AddBuyElement(string elementName, BuyType elementType, ValueType costType, int cost) {
		foreach (var buyElement in Elements) {
			if (buyElement.BuyType == elementType && buyElement.Name == elementName) return;
		}
		if (elementType == BuyType.DETAIL || elementType == BuyType.WHEELS) {
			RemoveElement(elementType, string.Empty, false);
		}
		var element = new BuyElement { Name = elementName, BuyType = elementType, CostType = costType, Cost = cost };
		Elements.Add(element);
		Instance.CheckNumber();
	}

	/// <summary>
	/// An empty name matches any entry of the type; only the first match goes, and the break ends
	/// the loop right after the list changes.
	/// </summary>
	public static void RemoveElement(BuyType elementType, string elementName = "", bool needCheck = true) {
		foreach (var buyElement in Elements) {
			if (buyElement.BuyType == elementType) {
				if (elementName == string.Empty || buyElement.Name.Equals(elementName)) {
					Elements.Remove(buyElement);
					break;
				}
			}
		}
		if (needCheck) Instance.CheckNumber();
	}

	public static void ClearAll() {
		Elements.Clear();
		Instance.CheckNumber();
	}

	/// <summary>
	/// The object is activated only when items exist; hiding is left to the "Hide" animation.
	/// </summary>
	void CheckNumber() {
		if (Elements.Count != 0) {
			_cartObject.SetActive(true);
		}
		_cartObject.GetComponent<Animator>().Play(Elements.Count != 0 ? "Show" : "Hide");
		_cartNumber.text = Elements.Count.ToString();
	}

	/// <summary>
	/// Two gold items at 50 and 100 give GetSum(GOLD) = 150.
	/// </summary>
	public static int GetSum(ValueType valueType) {
		return Elements.Where(element => element.CostType == valueType).Sum(element => element.Cost);
	}
}
