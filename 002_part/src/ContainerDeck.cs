/*
 * Runs the deck editing screen. It builds one collection card per game card, hides the cards
 * already in the selected deck, and shows the deck's cards, its average elixir cost and the owned
 * count. The collection can be resorted by arena, elixir or quality through generated object names
 * that the table lays out. A swap mode shows one chosen card and hides the deck panel's other
 * buttons until ActiveCollection restores them. Setup must run first, because it sets panelDeck
 * and fills the collection list that later calls walk.
 */
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;

public class ContainerDeck : MonoBehaviour {
    public List<CardItem> listCardsDeck;
    public UILabel labCostAverageElixir;
    public UILabel labCardFounded;
    public GameObject collectionCardsContainer;
    public GameObject changeCardContainer;
    public CardItem cardItemChange;
    public CardItem cardItemSelected;
    /// <summary>
    /// True while the swap view is shown; OnReset reads it to decide whether to leave the swap or
    /// only unselect a card.
    /// </summary>
    public bool isModeChange;
    public CardItem cardItemPrefab;
    public UITable tableCards;
    public Structs.SortCards sortSelected;
    public UILabel labSort;
    public PanelCardStats panelCardStats;
    /// <summary>
    /// Filled only by CreateCards, so it is null until Setup has run.
    /// </summary>
    private List<CardItem> listCardsCollection;
    private PanelDeck panelDeck;
    private void OnEnable() {
        EventsManager.OnChangeLanguage += ChangeLanguage;
        EventsManager.OnGetNewCard += CheckCardsInDeck;
    }

    private void OnDisable() {
        EventsManager.OnChangeLanguage -= ChangeLanguage;
        EventsManager.OnGetNewCard -= CheckCardsInDeck;
    }

    private void ChangeLanguage() {
        UpdateAverageCost();
        CheckCardsInDeck();
        LocateSortCard();
    }

    public void UpdateAverageCost() {
        float average = GameManager.instance.playerManager.GetAverageCardDeck();
        // Shown with one decimal, so 3.46 reads 3.5, and also stored under a persistent float key.
        labCostAverageElixir.text = LanguageManager.Instance.GetTextValue("InventaryAverageCost") + " " + average.ToString("F1");
        PersistentDataObject.instance.SetFloat(FLOAT_PARAMS.missionDeckAverage, average);
    }

    private void CreateCards() {
        listCardsCollection = new List<CardItem>();
        foreach (var a in GameManager.instance.gameInfoManager.listCards) {
            // Entries with an id of zero or below get no card.
            if (a.idCard <= 0) {
                continue;
            }

            CardItem card = Instantiate(cardItemPrefab, tableCards.transform, false);
            card.Setup(a.idCard, Structs.CardUIType.Collection);
            // The name puts the sort key first, then the three-digit id, so the names order by key
            // and then by id; e.g. arena 3 and card 12 give Card03_012.
            if (sortSelected == Structs.SortCards.Arena) {
                card.name = "Card" + a.idStadiums.ToString("D2") + "_" + a.idCard.ToString("D3");
            } else if (sortSelected == Structs.SortCards.Elixir) {
                card.name = "Card" + a.costElixir.ToString("D2") + "_" + a.idCard.ToString("D3");
            } else if (sortSelected == Structs.SortCards.Quality) {
                card.name = "Card" + (int) a.cardRarity + "_" + a.idCard.ToString("D3");
            }

            // Cards already in the selected deck start hidden.
            card.gameObject.SetActive(!GameManager.instance.playerManager.CardHasInDeck(a.idCard, GameManager.instance.playerManager.deckselected));
            listCardsCollection.Add(card);
        }

        tableCards.Reposition();
    }

    public void Setup() {
        panelDeck = GameManager.instance.menuDirector.panelMenu.panelScreens.panelDeck;
        sortSelected = Structs.SortCards.Arena;
        CreateCards();
        ActiveCollection();
        panelCardStats.Hide(true);
    }

    public void ChangeDeck(int id) {
        for (int i = 0; i < listCardsDeck.Count; i++) {
            // Slot i takes the deck's i-th card, so the deck's list needs at least as many entries
            // as listCardsDeck.
            listCardsDeck[i].Setup(GameManager.instance.playerManager.listCardsSlots[id].listCards[i], i, Structs.CardUIType.Deck);
        }

        CheckCardsInDeck();
    }

    public void ActiveChangeCard(int idCard) {
        collectionCardsContainer.SetActive(false);
        changeCardContainer.SetActive(true);
        cardItemChange.Setup(idCard, Structs.CardUIType.CollectionChange);
        panelDeck.scrollDeck.ResetPosition();
        // Disabling the collider and hiding the deck, crest and alignment buttons and three deck
        // buttons leaves only the swap to act on; ActiveCollection turns each of them back on.
        panelDeck.colliderScroll.enabled = false;
        isModeChange = true;
        panelDeck.buttonSelectDeck.gameObject.SetActive(false);
        panelDeck.buttonSelectCrest.gameObject.SetActive(false);
        panelDeck.buttonSelectAlignment.gameObject.SetActive(false);
        panelDeck.listButtonsDeck[0].gameObject.SetActive(false);
        panelDeck.listButtonsDeck[1].gameObject.SetActive(false);
        panelDeck.listButtonsDeck[2].gameObject.SetActive(false);
    }

    public void ActiveCollection() {
        collectionCardsContainer.SetActive(true);
        changeCardContainer.SetActive(false);
        panelDeck.colliderScroll.enabled = true;
        isModeChange = false;
        panelDeck.buttonSelectDeck.gameObject.SetActive(true);
        panelDeck.buttonSelectCrest.gameObject.SetActive(true);
        panelDeck.buttonSelectAlignment.gameObject.SetActive(true);
        panelDeck.listButtonsDeck[0].gameObject.SetActive(true);
        panelDeck.listButtonsDeck[1].gameObject.SetActive(true);
        panelDeck.listButtonsDeck[2].gameObject.SetActive(true);
        // Integer division: 41 cards give 41 / 4 = 10 rows of 268, so the height is 1500 + 2680 =
        // 4180.
        panelDeck.colliderScroll.height = 1500 + (GameManager.instance.gameInfoManager.listCards.Count / 4) * 268;
        NGUITools.UpdateWidgetCollider(panelDeck.colliderScroll.gameObject);
    }

    public void DeactiveCollection() {
        collectionCardsContainer.SetActive(false);
    }

    public void CheckCardsInDeck() {
        int cardsHave = 0;
        foreach (var a in listCardsCollection) {
            a.gameObject.SetActive(!GameManager.instance.playerManager.CardHasInDeck(a.idCard, GameManager.instance.playerManager.deckselected));
            // Owned cards are counted whether shown or hidden, so cards in the deck still add to
            // the found total.
            if (a.cardPlayer.owner) {
                cardsHave++;
            }
        }

        tableCards.Reposition();
        // The average is refreshed here as well, because this runs after deck changes and after
        // new cards arrive.
        UpdateAverageCost();
        labCardFounded.text = LanguageManager.Instance.GetTextValue("InventaryFound") + " " + cardsHave + " / " + (GameManager.instance.gameInfoManager.listCards.Count - 1);
    }

    public void ShowInfoCard(int idCard) {
        panelCardStats.Show();
        panelCardStats.Setup(idCard);
    }

    public void OnReset()
    {
        // In swap mode a reset leaves the swap; otherwise it only clears the selected card.
        if (isModeChange)
        {
            ActiveCollection();
        }
        else
        {
            if (cardItemSelected != null)
            {
                cardItemSelected.UnSelectCard();
            }
        }
    }

    private void LocateSortCard() {
        if (sortSelected == Structs.SortCards.Arena) {
            labSort.text = LanguageManager.Instance.GetTextValue("InventaryByArena");
        } else if (sortSelected == Structs.SortCards.Elixir) {
            labSort.text = LanguageManager.Instance.GetTextValue("InventaryByElixir");
        } else if (sortSelected == Structs.SortCards.Quality) {
            labSort.text = LanguageManager.Instance.GetTextValue("InventaryByQuality");
        }
    }

    public void ChangeSortCards() {
        foreach (var a in listCardsCollection) {
            a.UnSelectCard();
        }

        // Cycles Arena, then Elixir, then Quality and back to Arena, showing the new mode's label.
        if (sortSelected == Structs.SortCards.Arena) {
            labSort.text = LanguageManager.Instance.GetTextValue("InventaryByElixir");
            sortSelected = Structs.SortCards.Elixir;
        } else if (sortSelected == Structs.SortCards.Elixir) {
            labSort.text = LanguageManager.Instance.GetTextValue("InventaryByQuality");
            sortSelected = Structs.SortCards.Quality;
        } else if (sortSelected == Structs.SortCards.Quality) {
            labSort.text = LanguageManager.Instance.GetTextValue("InventaryByArena");
            sortSelected = Structs.SortCards.Arena;
        }

        // Names are rebuilt from each card's own stats with the same pattern as CreateCards, so
        // the Reposition below follows the new key.
        foreach (var a in listCardsCollection) {
            if (sortSelected == Structs.SortCards.Arena) {
                a.name = "Card" + a.cardStat.idStadiums.ToString("D2") + "_" + a.cardStat.idCard.ToString("D3");
            } else if (sortSelected == Structs.SortCards.Elixir) {
                a.name = "Card" + a.cardStat.costElixir.ToString("D2") + "_" + a.cardStat.idCard.ToString("D3");
            } else if (sortSelected == Structs.SortCards.Quality) {
                a.name = "Card" + (int) a.cardStat.cardRarity + "_" + a.cardStat.idCard.ToString("D3");
            }
        }

        tableCards.Reposition();
    }
}
