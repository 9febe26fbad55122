/*
 * Garage tuning panel for car details, where several details can be active at once. The active set
 * is held in two places: as one semicolon-joined string in ActiveSkin and as a list in the current
 * car's score. Toggling a detail updates both, the garage preview and the shopping cart.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DetailManager : TuningManager
{
	protected override void OnEnable()
	{
		this.folder = "Details/";
		this.Skins = CarsAndLevelsStruct.Instance.DefaultCar.Details;
		this.AvaivableSkins = Scores.Instance.GetCurrentCarScore(string.Empty).Details;
		this.ActiveSkin = DetailManager.DetailsToString(Scores.Instance.GetCurrentCarScore(string.Empty).ActiveDetails);
		base.OnEnable();
	}

	/// <summary>
	/// Joins with a semicolon between items and none after the last, so [a, b] gives a;b and an
	/// empty list gives an empty string.
	/// </summary>
	private static string DetailsToString(List<string> details)
	{
		string text = string.Empty;
		for (int i = 0; i < details.Count; i++)
		{
			text = text + details[i] + ((i >= details.Count - 1) ? string.Empty : ";");
		}
		return text;
	}

	/// <summary>
	/// Reverses DetailsToString; an empty string splits into a one-element list holding an empty
	/// string.
	/// </summary>
	private static List<string> DetailsToList(string details)
	{
		return details.Split(new char[]
		{
			';'
		}).ToList<string>();
	}

	protected override void SetValues(Transform card, SkinStruct skin)
	{
		// Scrolls the card panel vertically by 232 units for each position of the skin in the
		// available list.
		base.StartCoroutine(global::GarageManager.MovePositionByY(this.SkinsCardsPanel, this.SkinsCardsPanel.GetComponent<RectTransform>().anchoredPosition.y, 232 * this.AvaivableSkins.IndexOf(skin.Name)));
	}

	public override void ChangeSkin(SkinStruct skin)
	{
		SelfScore currentCarScore = Scores.Instance.GetCurrentCarScore(string.Empty);
		if (currentCarScore.TargetName == "Hambry")
		{
			return;
		}
		List<string> activeDetails = DetailManager.DetailsToList(this.ActiveSkin);
		if (activeDetails.Contains(skin.Name))
		{
			this.GarageManager.ApplyDetail(skin.Name, false);
			activeDetails.Remove(skin.Name);
			this.SkinButtons[skin.Name].transform.Find("Selected Image").gameObject.SetActive(false);
			this.ActiveSkin = DetailManager.DetailsToString(activeDetails);
			currentCarScore.ActiveDetails.Remove(skin.Name);
			Scores.Instance.SetCurrentCarScore(currentCarScore);
			CartButtonManager.RemoveElement(BuyType.DETAIL, skin.Name, true);
		}
		else
		{
			activeDetails.Add(skin.Name);
			// Owned details are saved as active at once; unowned ones are only previewed and
			// placed in the cart.
			if (currentCarScore.Details.Contains(skin.Name))
			{
				currentCarScore.ActiveDetails.Add(skin.Name);
				Scores.Instance.SetCurrentCarScore(currentCarScore);
				CartButtonManager.RemoveElement(BuyType.DETAIL, skin.Name, true);
			}
			else
			{
				CartButtonManager.AddBuyElement(skin.Name, BuyType.DETAIL, skin.CostType, skin.Cost);
			}
			this.SkinButtons[skin.Name].transform.Find("Selected Image").gameObject.SetActive(true);
			this.ActiveSkin = DetailManager.DetailsToString(activeDetails);
			this.GarageManager.ApplyDetail(skin.Name, true);
		}
	}

	public override void ChangeSkin(int direction)
	{
		// Steps by list position and stops at either end; the button's click handler then does the
		// toggling.
		int index = this.AvaivableSkins.IndexOf(this.ActiveSkin);
		if (index + direction < 0)
		{
			return;
		}
		if (index + direction >= this.AvaivableSkins.Count)
		{
			return;
		}
		index += direction;
		this.ActiveSkin = this.AvaivableSkins[index];
		this.SkinButtons[this.ActiveSkin].onClick.Invoke();
	}
}
