/*
 * Team setup screen. Setup initializes the deck, crest and alignment containers, selects the deck
 * tab, gives each deck button its index, and selects the player's current deck. SelectDeck
 * switches all three containers to the same deck index so they stay in step.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelDeck : MonoBehaviour
{
    public List<ButtonDeck> listButtonsDeck;
    [HideInInspector]
    public ButtonDeck buttonDeckSelected;

    public ContainerDeck containerDeck;
    public ContainerCrest containerCrest;
    public ContainerAlignment containerAlingment;

    public UIWidget colliderScroll;
    public UIScrollView scrollDeck;

    public ButtonSelectOptionTeam buttonSelectDeck;
    public ButtonSelectOptionTeam buttonSelectCrest;
    public ButtonSelectOptionTeam buttonSelectAlignment;
    [HideInInspector]
    public ButtonSelectOptionTeam buttonSelectSelected;

    #region MAIN METHODS

    public void Setup()
    {
        containerDeck.Setup();
        containerCrest.Setup();
        containerAlingment.Setup();

        buttonSelectDeck.Select();
        buttonSelectCrest.Deselect();
        buttonSelectAlignment.Deselect();

        for (int i = 0; i < listButtonsDeck.Count; i++)
        {
            listButtonsDeck[i].Setup(i);
        }

        // deckselected is used directly as an index into listButtonsDeck, so it must be below the
        // list's count.
        listButtonsDeck[GameManager.instance.playerManager.deckselected].Select();
    }

    public void SelectDeck(int id)
    {
        containerDeck.ChangeDeck(id);
        containerCrest.ChangeDeck(id);
        containerAlingment.ChangeDeck(id);
    }


    #endregion
}
