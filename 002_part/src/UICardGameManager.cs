/*
 * Runs the player's card hand during a match. Setup builds a shuffled deck from the selected card
 * slots and sends part of it over the network. It then deals one card into each hand slot and
 * shows the following card as the preview. From then on listDeck works as a queue: the head feeds
 * the hand, and played or swapped cards go back to the tail. While the component is enabled,
 * elixir changes and turn ends arrive through EventsManager events, and the card container slides
 * in and out by tweening its local position.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class UICardGameManager : MonoBehaviour
{
    [Header("CARDS")]
    public List<Texture2D> listBackCards;
    public UITexture backCards;
    public CardGame nextCard;
    public List<CardGame> listCards;
    public List<Transform> listCardsPos;
    public CardGame cardSelected;
    public UILabel labCurrentElixir;
    public List<UISprite> listElixirPart;
    public UISprite iconElixir;
    public UIWidget containerCards;
    public FloorCardsContainer floorCardsContainer;
    [SerializeField]
    public List<CardDeck> listDeck;

    void Start()
    {
        
    }

    void OnEnable()
    {
        // These subscriptions are paired with the removals in OnDisable, so the static events
        // never call into this component while it is disabled.
        EventsManager.OnUpdateElixir += UpdateProgressElixir;
        EventsManager.OnEndTurn += EndTurn;
    }

    void OnDisable()
    {
        EventsManager.OnUpdateElixir -= UpdateProgressElixir;
        EventsManager.OnEndTurn -= EndTurn;
    }

    void EndTurn() {
        if (cardSelected != null) {
            cardSelected.Deselect();
        }
        floorCardsContainer.Deactive();
    }

    /// <summary>
    /// Parts are counted from 1, so part i-1 is lit when i is at most the current elixir; with
    /// elixir 3, parts 0 to 2 are shown and the rest are hidden.
    /// </summary>
    void UpdateProgressElixir() {
        for (int i = 1; i <= listElixirPart.Count; i++)
        {
            if (i <= GameManager.instance.gameDirector.gameScene.playerMe.currentElixir) {
                // Only parts that were hidden before this call get the punch tween, so a refill
                // does not replay the effect on parts already lit.
                bool pulse = !listElixirPart[i-1].gameObject.activeSelf;
                listElixirPart[i-1].gameObject.SetActive(true);
                if (pulse) {
                    listElixirPart[i-1].transform.DOPunchScale(new Vector3(0.4f,0,0), 0.2f, 0, 1);
                }
            } else {
                listElixirPart[i-1].gameObject.SetActive(false);    
            }
        }
        labCurrentElixir.text = GameManager.instance.gameDirector.gameScene.playerMe.currentElixir.ToString();
    }

    public void Setup() {
        backCards.mainTexture = listBackCards[GameManager.instance.playerManager.pStadium];
        backCards.MakePixelPerfect();
        floorCardsContainer.Deactive();
        listDeck = new List<CardDeck>();
        // Reads all eight slots of the selected deck; an ID of zero or less marks an empty slot
        // and is skipped.
        for (int i = 0; i < 8; i++)
        {
            int idCard = GameManager.instance.playerManager.listCardsSlots[ GameManager.instance.playerManager.deckselected ].listCards[i];
            if (idCard > 0) {         
                CardPlayer card = GameManager.instance.playerManager.cardsManager.GetCardPlayer(idCard);   
                listDeck.Add(new CardDeck(idCard, card.level));
            }
        }
        FenvotiaUtils.Shuffle(listDeck);
        CardsManager cardsManager = GameManager.instance.playerManager.cardsManager;
        // One win sends the first six shuffled cards to the network, and two or more wins send all
        // eight; with no wins nothing is sent here. These reads need the deck to hold at least
        // that many cards.
        if (GameManager.instance.playerManager.pStats_matchs_wins == 1) {
            GameManager.instance.networkDirector.SetupDeckCard(GameManager.instance.networkDirector.myPlayerID, new CardPlayer[]{
                cardsManager.GetCardPlayer(listDeck[0].ID), 
                cardsManager.GetCardPlayer(listDeck[1].ID), 
                cardsManager.GetCardPlayer(listDeck[2].ID), 
                cardsManager.GetCardPlayer(listDeck[3].ID), 
                cardsManager.GetCardPlayer(listDeck[4].ID), 
                cardsManager.GetCardPlayer(listDeck[5].ID)});
        } else if (GameManager.instance.playerManager.pStats_matchs_wins >= 2) {
            GameManager.instance.networkDirector.SetupDeckCard(GameManager.instance.networkDirector.myPlayerID, new CardPlayer[]{
                cardsManager.GetCardPlayer(listDeck[0].ID), 
                cardsManager.GetCardPlayer(listDeck[1].ID), 
                cardsManager.GetCardPlayer(listDeck[2].ID), 
                cardsManager.GetCardPlayer(listDeck[3].ID), 
                cardsManager.GetCardPlayer(listDeck[4].ID), 
                cardsManager.GetCardPlayer(listDeck[5].ID),
                cardsManager.GetCardPlayer(listDeck[6].ID), 
                cardsManager.GetCardPlayer(listDeck[7].ID)});
        }

        if (GameManager.instance.gameDirector.vsIA) {
            //IA
            GameManager.instance.gameDirector.gameScene.iaController.Setup();
        }
        // Must run before the deal loop below, because that loop removes the listDeck entries the
        // analytics read by index.
        MissionStartedAnalytics();
        // Each hand slot takes the head of the queue and drops it. With eight cards and four
        // slots, four stay in listDeck and the first of them becomes the preview.
        foreach (CardGame cardGame in listCards)
        {
            cardGame.Setup(listDeck[0].ID, Structs.CardUIType.Game);
            listDeck.RemoveAt(0);
        }
        nextCard.Setup(listDeck[0].ID, Structs.CardUIType.GameNext);
        UpdateProgressElixir();
        HideContainerCards();
    }

    /// <summary>
    /// Swaps the card in slot orderCard for the queue head and returns the old card. With discard
    /// false the old card joins the tail; with discard true it stays out of the queue, and the
    /// caller can hand it back through ReleaseCard.
    /// </summary>
    public CardDeck ForceChangeCard(int orderCard, bool discard) {
        int currentID = listCards[orderCard].idCard;
        CardDeck card = new CardDeck(currentID, listCards[orderCard].cardPlayer.level);
        listCards[orderCard].Setup(listDeck[0].ID, Structs.CardUIType.Game);
        listDeck.RemoveAt(0);
        if (discard) {
        } else {
            listDeck.Add(card);
        }
        nextCard.Setup(listDeck[0].ID, Structs.CardUIType.GameNext);
        return card;
    }

    public void ReleaseCard(CardDeck card) {
        listDeck.Add(card);
    }

    /// <summary>
    /// The played card is appended before the head is taken, so it cycles back after every card
    /// ahead of it. With four cards queued, it returns to the hand four plays later.
    /// </summary>
    public void UserCardSelected() {
        EventsManager.CastSelectCardGame(cardSelected.cardStat, false);
        listDeck.Add(new CardDeck(cardSelected.idCard, cardSelected.cardPlayer.level));
        cardSelected.Setup(listDeck[0].ID, Structs.CardUIType.Game);
        cardSelected.DoNextCard();
        listDeck.RemoveAt(0);
        nextCard.Setup(listDeck[0].ID, Structs.CardUIType.GameNext);
        cardSelected = null;
        AkSoundEngine.PostEvent("UI_Card_Move", gameObject);
    }

    /// <summary>
    /// Parks the container below the screen, further down when the screen is not at the normal
    /// ratio, ready for ShowContainerCards to slide it up.
    /// </summary>
    public void HideContainerCards() {
        if (GameManager.instance.isNormalRatio) {
            containerCards.transform.localPosition = new Vector3(0,-1200,0);
        } else {
            containerCards.transform.localPosition = new Vector3(0,-1400,0);
        }
    }

    public void ShowContainerCards() {
        if (GameManager.instance.isNormalRatio) {
            containerCards.transform.DOLocalMoveY(-750, 0.5f);
        } else {
            containerCards.transform.DOLocalMoveY(-750, 0.5f);
        }
        
        // Cards start moving once the container's 0.5 s slide ends and follow 0.2 s apart, at 0.5,
        // 0.7, 0.9 s and so on, each with its own move sound.
        float delay = 0.5f;
        for (int i = 0; i < listCards.Count; i++)
        {
            listCards[i].transform.DOLocalMove(listCardsPos[i].localPosition, 0.2f).SetDelay(delay).OnStart(()=>{
                AkSoundEngine.PostEvent("UI_Card_Move", gameObject);
            });
            delay+=0.2f;
        }
    }

    public void SetPosInitCard() {
        nextCard.posInit = nextCard.transform.localPosition;
        for (int i = 0; i < listCards.Count; i++)
        {
            listCards[i].posInit = listCards[i].transform.localPosition;
        }
    }

    private void MissionStartedAnalytics() {
        PersistentDataObject.instance.SetString(STRING_PARAMS.missionID, System.Guid.NewGuid().ToString());
        PersistentDataObject.instance.SetInt(INT_PARAMS.missionGoalsInFavor, 0);
        PersistentDataObject.instance.SetInt(INT_PARAMS.missionGoalsAgainst, 0);
        string stringDeckCards = string.Empty;
        string stringDeckCardsEnemy = string.Empty;
        float sumElixir = 0;
        float sumElixirEnemy = 0;

        int cardsDeck = 8;
        // Fewer than two wins counts six cards and tags the mission as tutorial; exactly two wins
        // is still tutorial but counts eight cards.
        if (GameManager.instance.playerManager.stats_matchs_wins < 2) {
            cardsDeck = 6;
            PersistentDataObject.instance.SetBool(BOOL_PARAMS.isTutorial, true);
            PersistentDataObject.instance.SetString(STRING_PARAMS.missionCategory, "tutorial");
        } else if (GameManager.instance.playerManager.stats_matchs_wins == 2) {
            PersistentDataObject.instance.SetBool(BOOL_PARAMS.isTutorial, true);
            PersistentDataObject.instance.SetString(STRING_PARAMS.missionCategory, "tutorial");
        } else {
            PersistentDataObject.instance.SetBool(BOOL_PARAMS.isTutorial, false);
            PersistentDataObject.instance.SetString(STRING_PARAMS.missionCategory, "ranked");
        }
        for (int i = 0; i < cardsDeck; i++)
        {
            KeyValuePair<int, int> card = GameManager.instance.networkDirector.GetCardDeck(GameManager.instance.networkDirector.myPlayerID, i);
            // Each card adds its name, a colon and its level, with no separator between cards.
            stringDeckCards += GameManager.instance.gameInfoManager.listCards[ card.Key ].cardName + ":" + GameManager.instance.gameDirector.panelGame.uiCardGameManager.listDeck[i].level;
            sumElixir += GameManager.instance.gameInfoManager.listCards[ card.Key ].costElixir;
        }
        // Both players write their decks as the match begins, so the opponent's may not be in the
        // room yet, and the computer has none: only the opponent's cards already there are counted.
        for (int i = 0; i < cardsDeck && PhotonNetwork.room.CustomProperties.ContainsKey("p" + GameManager.instance.networkDirector.oppPlayerID + "c" + i + "L"); i++)
        {
            KeyValuePair<int, int> card = GameManager.instance.networkDirector.GetCardDeck(GameManager.instance.networkDirector.oppPlayerID, i);
            stringDeckCardsEnemy += GameManager.instance.gameInfoManager.listCards[ card.Key ].cardName + ":" + card.Value;
            sumElixirEnemy += GameManager.instance.gameInfoManager.listCards[ card.Key ].costElixir;
        }
        // Averages divide by the full deck size; for example, six cards costing 21 in total give
        // 3.5.
        float avgElixir = (sumElixir / cardsDeck);
        float avgElixirEnemy = (sumElixirEnemy / cardsDeck);
        PersistentDataObject.instance.SetFloat(FLOAT_PARAMS.missionDeckAverage, avgElixir);
        PersistentDataObject.instance.SetString(STRING_PARAMS.missionDeck, stringDeckCards);
        PersistentDataObject.instance.SetFloat(FLOAT_PARAMS.missionDeckAverageEnemy, avgElixirEnemy);
        PersistentDataObject.instance.SetString(STRING_PARAMS.missionDeckEnemy, stringDeckCardsEnemy);
        AnalyticsManager.instance.MissionStarted();    
    }
}
