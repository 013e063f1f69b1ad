/*
 * A coin or gem pack entry whose SetDesign shows the price (the store's localized price for real
 * money, otherwise costAmount), the amount of the first content entry, a fixed title by content
 * type, and a coin or gem cost icon that is hidden for real-money prices.
 */
using UnityEngine;

public class ShopResourceItem : ShopBaseContent
{
    public UILabel labTitle;
    public UISprite iconCard;
    public UILabel labCost;
    public UISprite iconCost;
    public UILabel labAmount;

	protected override void SetDesign()
	{
        base.SetDesign();

        ShopContent content = listContent[0];

        if (costType == Structs.ShopCostType.Money)
        {
            labCost.text = UltimateMobileSettings.Instance.GetProductById(purchaseItemID.ToString()).LocalizedPrice;
        }
        else
        {
            labCost.text = costAmount.ToString();
        }

        labAmount.text = content.amount.ToString();
        iconCost.gameObject.SetActive(costType != Structs.ShopCostType.Money);

        // Content types other than Coins and Gems leave the title label unchanged.
        if (listContent[0].contentType == Structs.ShopContentType.Coins)
        {
			labTitle.text = "Pack Coins";
        }
        else if (listContent[0].contentType == Structs.ShopContentType.Gems)
        {
			labTitle.text = "Pack Gems";
        }

        if (costType == Structs.ShopCostType.Coins)
        {
            iconCost.spriteName = "Spr_Coin";
		}
		else if (costType == Structs.ShopCostType.Gems)
        {
            iconCost.spriteName = "Spr_Gem";
        }
        else
        {
            iconCost.gameObject.SetActive(false);
        }
    }
}
