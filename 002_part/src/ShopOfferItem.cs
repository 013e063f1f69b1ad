/*
 * A shop offer entry whose SetDesign writes the price label: the store's localized price for
 * real-money offers, otherwise costAmount as a number.
 */
using UnityEngine;

public class ShopOfferItem : ShopBaseContent
{
	public UILabel labCost;

	protected override void SetDesign()
	{
		base.SetDesign();

        if (costType == Structs.ShopCostType.Money)
        {
			labCost.text = UltimateMobileSettings.Instance.GetProductById(purchaseItemID.ToString()).LocalizedPrice;
		}else{
			labCost.text = costAmount.ToString();
		}
	}
}
