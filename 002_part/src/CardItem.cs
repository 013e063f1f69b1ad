using DG.Tweening;
using SmartLocalization;
using UnityEngine;

/// <summary>
/// A card in the menus: deck slots and collection of the deck editor, the shop, the profile, the
/// stadium rows and the stats panel. In the deck editor a click selects it and shows its buttons
/// (info, and use for a collection card), or, while a collection card waits to be swapped in,
/// a click on a deck slot puts that card there.
/// </summary>
public class CardItem : MonoBehaviour
{
    public int idCard;
    public CardPlayer cardPlayer;
    public GameInfoManager.CardStats cardStat;

    public UISprite spriteCard;
    public UISprite backCard;
    public UILabel labElixir;
    public UILabel labLevel;
    public ProgressCard progressCard;
    public GameObject containerButtons;
    public GameObject buttonUse;

    private int slot = -1;
    private Structs.CardUIType cardUIType;

    void OnEnable()
    {
        EventsManager.OnChangeCardPlayer += ChangeCardPlayer;
    }

    void OnDisable()
    {
        EventsManager.OnChangeCardPlayer -= ChangeCardPlayer;
    }

    /// <summary>
    /// New copies or a new level of this card redraw it.
    /// </summary>
    void ChangeCardPlayer(CardPlayer card)
    {
        if (cardStat != null && card.idCard == idCard)
        {
            Setup(idCard, slot, cardUIType);
            containerButtons.SetActive(GetContainerDeck().cardItemSelected == this);
        }
    }

    ContainerDeck GetContainerDeck()
    {
        return GameManager.instance.menuDirector.panelMenu.panelScreens.panelDeck.containerDeck;
    }

    public void Setup(int idCard, Structs.CardUIType cardUIType)
    {
        Setup(idCard, -1, cardUIType);
    }

    /// <summary>
    /// slot is the card's place in the deck (Deck cards); -1 elsewhere.
    /// </summary>
    public void Setup(int idCard, int slot, Structs.CardUIType cardUIType)
    {
        this.idCard = idCard;
        this.slot = slot;
        this.cardUIType = cardUIType;
        cardStat = GameManager.instance.gameInfoManager.listCards[idCard];
        cardPlayer = GameManager.instance.playerManager.cardsManager.GetCardPlayer(idCard);

        spriteCard.spriteName = "Card" + idCard;
        backCard.spriteName = "Spr_Card" + cardStat.cardRarity;
        labElixir.text = cardStat.costElixir.ToString();
        labLevel.text = LanguageManager.Instance.GetTextValue("InventaryLevelLabel") + " " + cardPlayer.level;
        labLevel.gameObject.SetActive(cardPlayer.owner);

        // Cards the player has not found yet are greyed in the collection.
        spriteCard.color = (cardPlayer.owner || cardUIType != Structs.CardUIType.Collection) ? Color.white : Color.gray;

        progressCard.Setup(cardPlayer, cardUIType);
        containerButtons.SetActive(false);
    }

    public void OnClick()
    {
        if (cardUIType != Structs.CardUIType.Deck && cardUIType != Structs.CardUIType.Collection && cardUIType != Structs.CardUIType.CollectionChange)
        {
            return;
        }

        ContainerDeck containerDeck = GetContainerDeck();

        if (containerDeck.isModeChange)
        {
            // Swap mode: a deck slot takes the waiting card; the waiting card itself cancels.
            if (cardUIType == Structs.CardUIType.Deck)
            {
                GameManager.instance.playerManager.UpdateCardDeck(GameManager.instance.playerManager.deckselected, slot, containerDeck.cardItemChange.idCard);
                containerDeck.ChangeDeck(GameManager.instance.playerManager.deckselected);
                AkSoundEngine.PostEvent("UI_Tap_Edit", gameObject);
            }
            containerDeck.ActiveCollection();
            return;
        }

        if (containerDeck.cardItemSelected == this)
        {
            UnSelectCard();
            return;
        }

        if (containerDeck.cardItemSelected != null)
        {
            containerDeck.cardItemSelected.UnSelectCard();
        }

        containerDeck.cardItemSelected = this;
        containerButtons.SetActive(true);
        buttonUse.SetActive(cardUIType == Structs.CardUIType.Collection && cardPlayer.owner);
        transform.DOPunchScale(Vector3.one * 0.1f, 0.2f, 0);
        AkSoundEngine.PostEvent("UI_Tap_Edit", gameObject);
    }

    public void OnButtonInfo()
    {
        UnSelectCard();
        GetContainerDeck().ShowInfoCard(idCard);
    }

    /// <summary>
    /// The use button of a collection card: the card waits to be swapped into a deck slot.
    /// </summary>
    public void OnButtonUse()
    {
        UnSelectCard();
        GetContainerDeck().ActiveChangeCard(idCard);
    }

    public void UnSelectCard()
    {
        containerButtons.SetActive(false);
        ContainerDeck containerDeck = GetContainerDeck();
        if (containerDeck.cardItemSelected == this)
        {
            containerDeck.cardItemSelected = null;
        }
    }
}
