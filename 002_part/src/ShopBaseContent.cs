/*
 * A shop entry component that, on a click, checks and spends the price, then grants each content
 * item (coins, gems, card, chest or alignment), sets analytics parameters and saves the player
 * fields that changed. OnClick sends Daily and Coins offers through a confirm panel that calls
 * ClickBuy back; other offers call ClickBuy directly. ClickBuy creates the fields list, runs the
 * overridable OnBuyItem and saves whatever fields were added. A real-money purchase is handed to
 * the purchase director, and CompleteBuyShop, with its own fields list, grants the contents.
 * Subclasses draw the entry in SetDesign, which Setup runs after the Welcome visibility check.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopBaseContent : MonoBehaviour
{
	/// <summary>
	/// Slot index that ShopItemContent uses to pick the player field shop_card{idOrder}_used and
	/// its matching user field.
	/// </summary>
	public int idOrder;
	/// <summary>
	/// While true, OnClick and ClickBuy do nothing, so a used entry cannot be bought again.
	/// </summary>
	public bool used;
	public Structs.ShopOffers offerType;
	public Structs.ShopCostType costType;
	public int costAmount;
	public PurchaseDirector.PurchaseItems purchaseItemID;
	/// <summary>
	/// Passed unchanged to the resource animation panel with every coin or gem grant.
	/// </summary>
	public int idShowResourceAmount;
	/// <summary>
	/// ProcedToBuy grants every entry, but the Welcome branch reads indices 0 and 1, so a Welcome
	/// offer needs at least two entries; OnClick and the subclasses read index 0, so the list must
	/// not be empty.
	/// </summary>
	public List<ShopContent> listContent;

	[System.Serializable]
	public class ShopContent
	{
		public Structs.ShopContentType contentType;
		public int idType;
		public int amount;
	}

	/// <summary>
	/// Player fields to persist after a purchase; OnBuyItem and ProcedToBuy add to it without
	/// creating it, so it must be set first. Duplicates can occur, for example paying with coins
	/// and receiving coins both add the coins field.
	/// </summary>
	protected List<PlayerManager.UserFields> fields;
	/// <summary>
	/// Cleared at the start of OnBuyItem and set only at the end of ProcedToBuy, so after
	/// base.OnBuyItem it tells a subclass whether the contents were granted during that call; the
	/// failed-funds and real-money paths leave it false.
	/// </summary>
	protected bool buyCompleted;

	public void ClickBuy() {
		if (!used) {
			// A fresh list per click keeps fields from an earlier purchase from being saved again.
			fields = new List<PlayerManager.UserFields>();
			OnBuyItem();

			// Nothing is saved when funds were short or the purchase went to the real-money path,
			// since no field was added.
			if (fields.Count > 0) {
				GameManager.instance.playerManager.SaveUser(fields.ToArray());
			}
		}
	}

	void OnClick()
    {
        if (!used)
        {
            if (offerType == Structs.ShopOffers.Daily || offerType == Structs.ShopOffers.Coins)
            {
                // Only the first content entry, the cost and ClickBuy as the confirm callback
                // reach the panel; the purchase runs only if the panel invokes that callback.
                GameManager.instance.menuDirector.panelMenu.panelScreens.panelShop.panelConfirm.Setup(listContent[0], costType, costAmount, ClickBuy);
            }
            else
            {
                ClickBuy();
            }
        }
    }

    protected virtual void OnBuyItem ()
    {
		buyCompleted = false;
        // Product name and cost are stored before any branch so later analytics calls can read
        // them.
        PersistentDataObject.instance.SetString(STRING_PARAMS.productName, purchaseItemID.ToString());
        PersistentDataObject.instance.SetInt(INT_PARAMS.productCost, costAmount);

        // Chests offers skip the price check and charge here and grant at once.
        if (offerType == Structs.ShopOffers.Chests)
        {
            ProcedToBuy ();
        }
        else
     	{
			// The price is checked against the coins member but coin grants go to pCoins. Example:
			// with 100 coins, a cost of 150 only shows the "ShopNoCoins" text, while a cost of 100
			// leaves 0 coins and continues to the grant.
			if(costType == Structs.ShopCostType.Coins && costAmount > GameManager.instance.playerManager.coins)
			{
				GameManager.instance.menuDirector.panelInfoText.ShowText(SmartLocalization.LanguageManager.Instance.GetTextValue("ShopNoCoins"));
			}
			else if(costType == Structs.ShopCostType.Coins && costAmount <= GameManager.instance.playerManager.coins)
			{
				// The spent currency field is recorded and the top bar refreshed before granting,
				// so both the charge and the grant are saved together by the caller.
				GameManager.instance.playerManager.coins -= costAmount;
				fields.Add(PlayerManager.UserFields.coins);
				GameManager.instance.menuDirector.topInfo.UpdateCoins();
				ProcedToBuy ();
			}
			else if(costType == Structs.ShopCostType.Gems && costAmount > GameManager.instance.playerManager.gems)
			{
				GameManager.instance.menuDirector.panelInfoText.ShowText(SmartLocalization.LanguageManager.Instance.GetTextValue("ShopNoGems"));
			}
			else if(costType == Structs.ShopCostType.Gems && costAmount <= GameManager.instance.playerManager.gems)
			{
				GameManager.instance.playerManager.gems -= costAmount;
				fields.Add(PlayerManager.UserFields.gems);
				GameManager.instance.menuDirector.topInfo.UpdateGems();
				ProcedToBuy ();
			}
			else if(costType == Structs.ShopCostType.Money)
			{
				// Real-money path: a wait panel is shown and nothing is granted or charged here;
				// CompleteBuyShop performs the grant when it is called.
				GameManager.instance.menuDirector.panelMenu.panelScreens.panelShop.panelWait.Show(0f);
				GameManager.instance.purchaseDirector.PurchaseItem(purchaseItemID, this);
			}
		}
	}

	/// <summary>
	/// Grants the contents without charging anything, and builds its own fields list because it is
	/// reached outside ClickBuy.
	/// </summary>
	public void CompleteBuyShop()
	{
		fields = new List<PlayerManager.UserFields>();
		ProcedToBuy ();
		
		if (fields.Count > 0) {
			GameManager.instance.playerManager.SaveUser(fields.ToArray());
		}
	}

	protected void ProcedToBuy ()
    {
		// Welcome offers are marked taken first, so the Setup call hides this entry (offer_welcome
		// is no longer 0) and the table is repositioned to close the gap.
		if(offerType == Structs.ShopOffers.Welcome)
		{
			GameManager.instance.playerManager.offer_welcome = 1;
			fields.Add(PlayerManager.UserFields.offer_welcome);
			Setup();
		    PersistentDataObject.instance.SetString(STRING_PARAMS.productName, purchaseItemID.ToString());
            int pgold;
			int pgem;
			// Splits the two entries into gold and gems for analytics: if entry 0 is Coins it is
			// the gold amount and entry 1 the gems, otherwise the reverse.
			if(listContent[0].contentType.Equals(Structs.ShopContentType.Coins)){
				pgold = listContent[0].amount;
				pgem = listContent[1].amount;
			}else{
				pgold = listContent[1].amount;
				pgem = listContent[0].amount;
			}
			AnalyticsManager.instance.BuyWelcomePack(pgem,pgold);
			GameManager.instance.menuDirector.panelMenu.panelScreens.panelShop.tableShop.Reposition();
		}

		// Each content entry is granted in list order; the per-item analytics calls run only when
		// the offer holds a single entry.
		foreach(ShopContent c in listContent)
		{
			if(c.contentType == Structs.ShopContentType.Coins)
			{
				GameManager.instance.playerManager.pCoins += c.amount;
				fields.Add(PlayerManager.UserFields.coins);
                PersistentDataObject.instance.SetInt(INT_PARAMS.productAmount, c.amount);
                if (listContent.Count == 1)
                {
                    PersistentDataObject.instance.SetString(STRING_PARAMS.guiInteractor,purchaseItemID.ToString()+"_"+c.amount);
                    AnalyticsManager.instance.UseGUI();
                    AnalyticsManager.instance.BuyGold();
                }

                // Starts the resource animation at this entry's world position.
                GameManager.instance.menuDirector.panelShowResources.ShowResources(idShowResourceAmount, Structs.ResourcesAnimated.Coins, c.amount, transform.position);
				AkSoundEngine.PostEvent("UI_Coin_Buy", gameObject);
            }
			else if(c.contentType == Structs.ShopContentType.Gems)
			{
				GameManager.instance.playerManager.pGems += c.amount;
				fields.Add(PlayerManager.UserFields.gems);
                PersistentDataObject.instance.SetInt(INT_PARAMS.productAmount, c.amount);
                if (listContent.Count == 1)
                {
                    PersistentDataObject.instance.SetString(STRING_PARAMS.guiInteractor, purchaseItemID.ToString() + "_" + c.amount);
                    AnalyticsManager.instance.UseGUI();
                    AnalyticsManager.instance.BuyGems();
                }

                GameManager.instance.menuDirector.panelShowResources.ShowResources(idShowResourceAmount, Structs.ResourcesAnimated.Gems, c.amount, transform.position);
				AkSoundEngine.PostEvent("UI_Gems_Buy", gameObject);
            }
			else if(c.contentType == Structs.ShopContentType.Card)
			{
				// The card count is raised, persisted through UpdateCardAmount, and broadcast so
				// listeners such as ShopItemContent can refresh their progress bars.
				CardPlayer card = GameManager.instance.playerManager.cardsManager.GetCardPlayer(c.idType);
				card.amountCards += c.amount;
				GameManager.instance.playerManager.UpdateCardAmount(card);
                PersistentDataObject.instance.SetString(STRING_PARAMS.itemName, GameManager.instance.gameInfoManager.listCards[card.idCard].cardName);
                PersistentDataObject.instance.SetString(STRING_PARAMS.itemRarity, GameManager.instance.gameInfoManager.listCards[card.idCard].cardRarity.ToString());
                EventsManager.CastChangeCardPlayer(card);
                PersistentDataObject.instance.SetInt(INT_PARAMS.productAmount, c.amount);
                if (listContent.Count == 1)
                {
                    PersistentDataObject.instance.SetString(STRING_PARAMS.guiInteractor, "dailyPack_CARD_" + purchaseItemID.ToString()+"_"+ c.amount);
                    AnalyticsManager.instance.UseGUI();
                    AnalyticsManager.instance.BuyCard(costType);
                }
            }
			else if(c.contentType == Structs.ShopContentType.Chest)
			{
				// A chest is not added to an inventory here; the chest info panel is set up with
				// the chest type cast from idType and this entry's costAmount.
				GameManager.instance.menuDirector.panelMenu.panelInfoChest.SetupFromShop((Structs.ChestType)c.idType, costAmount);
                if (listContent.Count == 1)
                {
                    PersistentDataObject.instance.SetString(STRING_PARAMS.guiInteractor, "chest_" + purchaseItemID.ToString());
                    PersistentDataObject.instance.SetString(STRING_PARAMS.productName, purchaseItemID.ToString());
                    AnalyticsManager.instance.UseGUI();
                    AnalyticsManager.instance.BuyChest();
                }
            }
			else if(c.contentType == Structs.ShopContentType.Alignment)
            {
                // The alignment is bought on the player and an event is raised; its name comes
                // from the alignment list at the same idType index.
                GameManager.instance.playerManager.BuyAlignment(c.idType);
                EventsManager.CastBuyAlignment(c.idType); 
                PersistentDataObject.instance.SetString(STRING_PARAMS.itemName, GameManager.instance.gameInfoManager.listAlignments[c.idType].alignmentName);
                if (listContent.Count == 1)
                {
                    PersistentDataObject.instance.SetString(STRING_PARAMS.guiInteractor, "dailyPack_ALIGNMENT_" + GameManager.instance.gameInfoManager.listAlignments[c.idType].alignmentName + "_1");
                    AnalyticsManager.instance.UseGUI();
                    AnalyticsManager.instance.BuyAlignment();
                }
            }
		}
		// Reached only when the grant loop finishes, which is what subclasses test after
		// base.OnBuyItem.
		buyCompleted = true;
	}
		
	/// <summary>
	/// Welcome entries stay active only while offer_welcome is 0; every offer type then redraws
	/// through SetDesign.
	/// </summary>
	public void Setup()
	{
		switch(offerType)
		{
		case Structs.ShopOffers.Welcome:
			gameObject.SetActive(GameManager.instance.playerManager.offer_welcome == 0);
			break;
		}
		SetDesign();
	}

	/// <summary>
	/// Empty in the base; subclasses override it and call it first.
	/// </summary>
	protected virtual void SetDesign()
	{
	}
}
