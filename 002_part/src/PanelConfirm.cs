/*
 * Confirmation popup for a shop purchase. Setup shows the preview that matches the content type,
 * fills the localized title, name and rarity, prices the item, and colours the buy button from
 * whether the player's coins or gems cover the cost, then shows the panel. OnBuy runs the caller's
 * purchase callback and hides the panel only when the item was affordable; otherwise it shows a
 * not-enough-gems or not-enough-coins message.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class PanelConfirm : PanelTransitions
{
    public UILabel labTitle;
    public UILabel labName;
    public UILabel labRarity;
    public CardItem cardItem;
    public UISprite resourceItem;
    public UISprite alignmentItem;
    public UILabel labAmount;

    public UISprite buttonPrice;
    public UILabel labPrice;
    public UISprite iconCost;

    /// <summary>
    /// Decided once in Setup from the balance at that moment.
    /// </summary>
    private bool canBuy;
    /// <summary>
    /// The purchase itself is done by this caller-supplied callback; the panel only invokes it.
    /// </summary>
    private Action actionBuy;
    private Structs.ShopCostType costType;


    public void Setup(ShopBaseContent.ShopContent content, Structs.ShopCostType costType, int costAmount, Action actionBuy)
    {
        this.actionBuy = actionBuy;
        this.costType = costType;

        // Exactly one preview is active for the three known content types; any other type hides
        // all three.
        cardItem.gameObject.SetActive(content.contentType == Structs.ShopContentType.Card);
        resourceItem.gameObject.SetActive(content.contentType == Structs.ShopContentType.Coins);
        alignmentItem.gameObject.SetActive(content.contentType == Structs.ShopContentType.Alignment);

        if (content.contentType == Structs.ShopContentType.Card)
        {
            labTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("TiendaConfirmacionCartas");
            // content.idType indexes listCards; the name key uses that card's own idType, while
            // cardItem is set up with content.idType.
            GameInfoManager.CardStats card = GameManager.instance.gameInfoManager.listCards[content.idType];

            if (card.cardType == Structs.CardType.Character)
            {
                labName.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Character" + card.idType.ToString("D2") + "Name");
            }
            else if (card.cardType == Structs.CardType.Spell)
            {
                labName.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Spell" + card.idType.ToString("D2") + "Name");
            }

            labRarity.text = SmartLocalization.LanguageManager.Instance.GetTextValue("InventaryRarity" + card.cardRarity.ToString());
            cardItem.Setup(content.idType, Structs.CardUIType.Shop);
        }
        else if (content.contentType == Structs.ShopContentType.Coins)
        {
            labTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("TiendaConfirmacionMonedas");
            // Coin-pack names use a padded key while the sprite name does not, for example idType
            // 3 gives "TiendaMonedas03" and "Coins3".
            labName.text = SmartLocalization.LanguageManager.Instance.GetTextValue("TiendaMonedas" + content.idType.ToString("D2"));
            labRarity.text = string.Empty;
            resourceItem.spriteName = "Coins" + content.idType;
        }
        else if (content.contentType == Structs.ShopContentType.Alignment)
        {
            labTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("TiendaConfirmacionAlineacion");
            labName.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Alignment" + content.idType.ToString("D2") + "Name");
            labRarity.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Alignment" + content.idType.ToString("D2") + "Surname");
            alignmentItem.spriteName = "Align" + content.idType;
        }

        labAmount.text = content.amount.ToString();

        labPrice.text = costAmount.ToString();

        // A cost type other than Coins or Gems leaves canBuy and the button sprite as they were
        // from the previous Setup.
        if (costType == Structs.ShopCostType.Coins)
        {
            iconCost.spriteName = "Spr_Coin";

            // An equal balance counts as affordable, for example a cost of 100 with 100 coins.
            if (costAmount <= GameManager.instance.playerManager.pCoins)
            {
                buttonPrice.spriteName = "Spr_ButtonGreen";
                canBuy = true;
            }
            else
            {
                buttonPrice.spriteName = "Spr_ButtonGreySmall";
                canBuy = false;
            }

        }
        else if (costType == Structs.ShopCostType.Gems)
        {
            iconCost.spriteName = "Spr_Gem";

            if (costAmount <= GameManager.instance.playerManager.pGems)
            {
                buttonPrice.spriteName = "Spr_ButtonGreen";
                canBuy = true;
            }
            else
            {
                buttonPrice.spriteName = "Spr_ButtonGreySmall";
                canBuy = false;
            }
        }

        Show();
    }

    public void OnBuy()
    {
        // When the item is affordable but no callback was given, nothing happens and the panel
        // stays open.
        if (canBuy && actionBuy != null)
        {
            actionBuy();
            Hide();
        }
        else if (!canBuy)
        {
            if (costType == Structs.ShopCostType.Gems)
            {
                GameManager.instance.menuDirector.panelInfoText.ShowText(SmartLocalization.LanguageManager.Instance.GetTextValue("ShopNoGems"));
            }
            else
            {
                GameManager.instance.menuDirector.panelInfoText.ShowText(SmartLocalization.LanguageManager.Instance.GetTextValue("ShopNoCoins"));
            }
        }
    }

    public void OnClose()
    {
        Hide();
    }
}
