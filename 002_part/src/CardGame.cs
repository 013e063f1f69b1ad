using DG.Tweening;
using UnityEngine;

/// <summary>
/// A card of the hand in a match (Game) or the preview of the next one (GameNext). Pressing a
/// playable card selects it and readies the pitch (FloorCardsContainer); dragging it over the
/// pitch marks the targets, and releasing it there summons the character on the marked cap or
/// casts the spell. A release elsewhere keeps the card selected; a tap on it again drops it.
/// </summary>
public class CardGame : MonoBehaviour
{
    public int idCard;
    public CardPlayer cardPlayer;
    public GameInfoManager.CardStats cardStat;
    public Vector3 posInit;
    public bool isDragging;

    public UIWidget widget;
    public UISprite spriteCard;
    public UILabel labElixir;
    public UILabel labLevel;

    private Structs.CardUIType cardUIType;
    private bool wasSelected;

    void OnEnable()
    {
        EventsManager.OnUpdateElixir += UpdateElixir;
    }

    void OnDisable()
    {
        EventsManager.OnUpdateElixir -= UpdateElixir;
    }

    void UpdateElixir()
    {
        if (cardStat != null && GameManager.instance.gameDirector != null && GameManager.instance.gameDirector.isMyTurn)
        {
            ChangeElixir();
        }
    }

    UICardGameManager GetManager()
    {
        if (GameManager.instance.tutorialGameActive)
        {
            return GameManager.instance.tutorialGameDirector.panelGameTutorial.uiCardGameManager;
        }
        return GameManager.instance.gameDirector.panelGame.uiCardGameManager;
    }

    /// <summary>
    /// In a match the card needs the player's turn, the strategy phase and the elixir; the scripted
    /// tutorial match has none of these.
    /// </summary>
    bool CanPlay()
    {
        if (GameManager.instance.tutorialGameActive)
        {
            return true;
        }
        return GameManager.instance.gameDirector.isMyTurn && GameManager.instance.gameDirector.gameState == Structs.GameState.StrategyPhase && CanPay();
    }

    bool CanPay()
    {
        return GameManager.instance.gameDirector.gameScene.playerMe.currentElixir >= cardStat.costElixir;
    }

    public void Setup(int idCard, Structs.CardUIType cardUIType)
    {
        this.idCard = idCard;
        this.cardUIType = cardUIType;
        cardStat = GameManager.instance.gameInfoManager.listCards[idCard];
        cardPlayer = GameManager.instance.playerManager.cardsManager.GetCardPlayer(idCard);

        spriteCard.spriteName = "Card" + idCard;
        labElixir.text = cardStat.costElixir.ToString();
        labLevel.text = cardPlayer.level.ToString();
        widget.alpha = 1f;
    }

    /// <summary>
    /// Lit when the player can pay the card, grey otherwise.
    /// </summary>
    public void ChangeElixir()
    {
        widget.color = CanPay() ? Color.white : Color.gray;
    }

    /// <summary>
    /// Not the player's turn: the card is grey and cannot stay selected.
    /// </summary>
    public void DoBlackWhite()
    {
        widget.color = Color.gray;
        if (GetManager().cardSelected == this)
        {
            Deselect();
        }
    }

    public void OnPress(bool pressed)
    {
        UICardGameManager manager = GetManager();

        if (pressed)
        {
            // A card placed in a scene with only its id set gets its data on first use.
            if (cardStat == null)
            {
                Setup(idCard, Structs.CardUIType.Game);
            }
            if (cardUIType != Structs.CardUIType.Game || !CanPlay())
            {
                return;
            }

            wasSelected = manager.cardSelected == this;
            if (!wasSelected)
            {
                if (manager.cardSelected != null)
                {
                    manager.cardSelected.Deselect();
                }
                Select();
            }
            return;
        }

        if (manager.cardSelected != this)
        {
            return;
        }

        if (!isDragging)
        {
            // A tap on the card that was already up puts it back.
            if (wasSelected)
            {
                Deselect();
            }
            return;
        }

        isDragging = false;
        widget.alpha = 1f;
        FloorCardsContainer floor = manager.floorCardsContainer;
        if (floor.CanUseCard())
        {
            if (GameManager.instance.tutorialGameActive)
            {
                UseInTutorial();
            }
            else if (cardStat.cardType == Structs.CardType.Character)
            {
                floor.DoSummon();
            }
            else
            {
                floor.DoSpell();
            }

            // A spell that found nothing to act on leaves the card in hand.
            if (manager.cardSelected == this)
            {
                Deselect();
            }
            else
            {
                floor.Deactive();
            }
        }
        else
        {
            transform.DOLocalMove(posInit + Vector3.up * 40f, 0.2f);
        }
    }

    /// <summary>
    /// The scripted match has no network or hand to refill: the character goes straight onto the
    /// tutorial's cap and the card leaves the hand.
    /// </summary>
    void UseInTutorial()
    {
        Deselect();
        if (cardStat.cardType == Structs.CardType.Character)
        {
            GameManager.instance.tutorialGameDirector.capTutorial.SummonCharacter(cardStat.idType, cardPlayer.level);
            gameObject.SetActive(false);
        }
    }

    public void OnDrag(Vector2 delta)
    {
        if (GetManager().cardSelected != this)
        {
            return;
        }

        isDragging = true;
        // The card is held faded while the pitch shows what it would hit.
        widget.alpha = 0.5f;
        GetManager().floorCardsContainer.CheckOverCap();
    }

    void Select()
    {
        UICardGameManager manager = GetManager();
        manager.cardSelected = this;
        transform.DOLocalMove(posInit + Vector3.up * 40f, 0.2f);
        manager.floorCardsContainer.Setup(cardStat, cardPlayer.level);
        EventsManager.CastSelectCardGame(cardStat, true);
        AkSoundEngine.PostEvent("UI_Card_Move", gameObject);
    }

    public void Deselect()
    {
        UICardGameManager manager = GetManager();
        if (manager.cardSelected == this)
        {
            manager.cardSelected = null;
        }
        isDragging = false;
        widget.alpha = 1f;
        transform.DOLocalMove(posInit, 0.2f);
        manager.floorCardsContainer.Deactive();
        EventsManager.CastSelectCardGame(cardStat, false);
    }

    /// <summary>
    /// The turn ran out with this card selected.
    /// </summary>
    public void EndTurn()
    {
        Deselect();
    }

    /// <summary>
    /// The card just drawn flies from the next-card preview into this slot.
    /// </summary>
    public void DoNextCard()
    {
        isDragging = false;
        widget.alpha = 1f;
        transform.position = GetManager().nextCard.transform.position;
        transform.localScale = Vector3.one * 0.6f;
        transform.DOLocalMove(posInit, 0.3f);
        transform.DOScale(1f, 0.3f);
        ChangeElixir();
    }
}
