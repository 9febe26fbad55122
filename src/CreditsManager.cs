/*
 * Grants in-game money once a store purchase completes, after the base handling. The product id,
 * with any new_ prefix removed, selects a fixed money amount, and ids not listed grant nothing.
 */
using System;
using UnityEngine.Purchasing;

public class CreditsManager : BuyManager
{
	protected override void OnPurchaseComplete(Product product)
	{
		base.OnPurchaseComplete(product);
		switch (product.definition.id.Replace("new_", string.Empty))
		{
		case "credits_10000":
			Scores.SetvalueByType(ValueType.MONEY, 10000);
			break;
		case "credits_25000":
			Scores.SetvalueByType(ValueType.MONEY, 25000);
			break;
		case "credits_250000":
			Scores.SetvalueByType(ValueType.MONEY, 75000);
			break;
		case "credits_50000":
			Scores.SetvalueByType(ValueType.MONEY, 50000);
			break;
		case "credits_150000":
			Scores.SetvalueByType(ValueType.MONEY, 150000);
			break;
		case "credits_500000":
			Scores.SetvalueByType(ValueType.MONEY, 200000);
			break;
		}
	}
}
