/*
 * A shop entry that shows one card or alignment from its first content entry. SetDesign computes
 * the price (the card price for its rarity times the amount, or a flat alignment price), fills
 * labels and sprites, and switches between the price view and the used or coming-soon view.
 * OnBuyItem extends the base purchase: when the grant finished in that call it marks the slot as
 * used on the player, adds the matching user field to be saved, and redraws. While enabled it
 * refreshes names on language change and the progress bar when a card count changes.
 */
using UnityEngine;

public class ShopItemContent : ShopBaseContent
{
	public UILabel labName;
	public UILabel labSurname;
	public UISprite itemSprite;
	public UISprite backCard;
	public UILabel labAmount;
	public ProgressCard progressCard;
	public UILabel labCost;
	public UISprite iconCost;
	public UILabel labGetIt;
	public UILabel labCommingSoon;

	/// <summary>
	/// Assigned in SetDesign; ChangeCardPlayer reads it, so Setup must run before a card change
	/// event reaches this entry.
	/// </summary>
	private ShopContent content;

	void OnEnable()
	{
		EventsManager.OnChangeLanguage += ChangeLanguage;
		EventsManager.OnChangeCardPlayer += ChangeCardPlayer;
	}

	void OnDisable()
	{
		EventsManager.OnChangeLanguage -= ChangeLanguage;
		EventsManager.OnChangeCardPlayer -= ChangeCardPlayer;
	}

	void ChangeLanguage()
	{
	    ShopContent content = listContent[0];
        if (content.contentType == Structs.ShopContentType.Card)
        {
            GameInfoManager.CardStats cardStat = GameManager.instance.gameInfoManager.listCards[content.idType];
            // The key is the type word plus the two-digit type id, for example a Character card
            // with idType 5 reads "Character05Name".
            labName.text = SmartLocalization.LanguageManager.Instance.GetTextValue((cardStat.cardType == Structs.CardType.Character ? "Character" : "Spell") + cardStat.idType.ToString("D2") + "Name");
            labSurname.text = SmartLocalization.LanguageManager.Instance.GetTextValue("InventaryRarity" + cardStat.cardRarity);
        }
        else if(content.contentType == Structs.ShopContentType.Alignment)
    		{
    				labName.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Alignment"+content.idType.ToString("D2")+"Name");
    				labSurname.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Alignment"+content.idType.ToString("D2")+"Surname");
    		}
	}

	void ChangeCardPlayer(CardPlayer cardPlayer)
	{
		// Only Daily card offers refresh, and only for the card whose id matches this entry's
		// content.
		if(offerType == Structs.ShopOffers.Daily && content.contentType == Structs.ShopContentType.Card && cardPlayer.idCard == content.idType)
		{
			progressCard.Setup(cardPlayer, Structs.CardUIType.Shop);
			progressCard.ActiveProgress(!used && content.contentType == Structs.ShopContentType.Card);
		}
	}

	protected override void SetDesign()
	{
		base.SetDesign();
		
		content = listContent[0];

		if(content.contentType == Structs.ShopContentType.Card)
		{
			CardPlayer cardPlayer = GameManager.instance.playerManager.cardsManager.GetCardPlayer(content.idType);
			GameInfoManager.CardStats cardStat = GameManager.instance.gameInfoManager.listCards[cardPlayer.idCard];

			// A rarity other than Common, Rare or Epic leaves costAmount unchanged. Example:
			// priceRare 20 and amount 3 give a cost of 60.
			if(cardStat.cardRarity == Structs.CardRarity.Common)
			{
				costAmount = GameManager.instance.gameInfoManager.economyStat.priceCommon * content.amount;
			}
			else if(cardStat.cardRarity == Structs.CardRarity.Rare)
			{
				costAmount = GameManager.instance.gameInfoManager.economyStat.priceRare * content.amount;
			}
			else if(cardStat.cardRarity == Structs.CardRarity.Epic)
			{
				costAmount = GameManager.instance.gameInfoManager.economyStat.priceEpic * content.amount;
			}

			if(cardStat.cardType == Structs.CardType.Character)
			{
				labName.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Character" + cardStat.idType.ToString("D2") + "Name");
			}
			else if(cardStat.cardType == Structs.CardType.Spell)
			{
				labName.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Spell" + cardStat.idType.ToString("D2") + "Name");
			}
			labSurname.text = SmartLocalization.LanguageManager.Instance.GetTextValue("InventaryRarity"+cardStat.cardRarity);
			labAmount.text = "x"+content.amount.ToString();
			itemSprite.spriteName = "Card" + content.idType;
            backCard.spriteName = "Spr_Card" + cardStat.cardRarity;

			progressCard.Setup(cardPlayer, Structs.CardUIType.Shop);
		}
		else if(content.contentType == Structs.ShopContentType.Alignment)
		{
			costAmount = GameManager.instance.gameInfoManager.economyStat.priceAlignment;
		    // Alignment id 0 is always treated as used, which hides its name, amount and sprite
		    // and, below, shows the coming-soon label instead of a price.
		    used = used || content.idType == 0;
        		    labName.gameObject.SetActive(content.idType > 0);
        		    labSurname.gameObject.SetActive(content.idType > 0);
        		    labAmount.gameObject.SetActive(content.idType > 0);
        		    itemSprite.gameObject.SetActive(content.idType > 0);
			labName.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Alignment"+content.idType.ToString("D2")+"Name");
			labSurname.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Alignment"+content.idType.ToString("D2")+"Surname");
			labAmount.text = string.Empty;
			itemSprite.spriteName = "Align" + content.idType;
			progressCard.ActiveProgress(false);
		}

		labCost.text = costAmount.ToString();
		// A used entry shows the get-it label for real items and the coming-soon label for id 0;
		// the price label and icon are shown only while unused.
		labGetIt.gameObject.SetActive(used && content.idType > 0);
		labCommingSoon.gameObject.SetActive(used && content.idType == 0);
		// The card progress bar is shown only for unused card entries.
		progressCard.ActiveProgress(!used && content.contentType == Structs.ShopContentType.Card);
		labCost.gameObject.SetActive(!used);
		iconCost.gameObject.SetActive(!used);

		if(costType == Structs.ShopCostType.Coins)
		{
			iconCost.gameObject.SetActive(!used);
			iconCost.spriteName = "Spr_Coin";
		}
		else if(costType == Structs.ShopCostType.Gems)
		{
			iconCost.gameObject.SetActive(!used);
			iconCost.spriteName = "Spr_Gem";
		}
		else if(costType == Structs.ShopCostType.Money)
		{
			iconCost.gameObject.SetActive(false);
		}

	}

	protected override void OnBuyItem ()
	{
		base.OnBuyItem ();

		// False when funds were short or the real-money path was taken, so the slot is not marked
		// in those cases.
		if (buyCompleted) {
			// Sets the player field named by the slot through reflection, for example idOrder 2
			// sets shop_card2_used to 1.
			GameManager.instance.playerManager.GetType ().GetField ("shop_card" + idOrder + "_used").SetValue (GameManager.instance.playerManager, 1);
			// Relies on the UserFields enum placing each slot's used field three members after the
			// previous one, so slot 2 maps to shop_card0_used plus 6.
			fields.Add (PlayerManager.UserFields.shop_card0_used + idOrder * 3);
			used = true;
			// Redraws the entry in its used state.
			Setup();
		}
	}
}
