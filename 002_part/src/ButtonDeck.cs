/*
 * One deck slot on the team screen. Setup binds a deck index and shows its 1-based number and
 * crest. Select highlights this button, stores the choice on the player and shows the deck.
 */
using UnityEngine;

/// <summary>
/// One of the deck buttons of the team screen: shows the deck's crest and, when pressed, makes
/// that deck the player's selected deck.
/// </summary>
public class ButtonDeck : MonoBehaviour
{
    public Crest crest;
    public UISprite background;
    public UILabel labNumber;

    private int idDeck;

    public void Setup(int idDeck)
    {
        this.idDeck = idDeck;
        labNumber.text = (idDeck + 1).ToString();
        background.spriteName = "Spr_ButtonGrey";
        UpdateCrest();
    }

    public void UpdateCrest()
    {
        crest.Setup(GameManager.instance.playerManager.listCardsSlots[idDeck]);
    }

    public void Select()
    {
        PanelDeck panelDeck = GameManager.instance.menuDirector.panelMenu.panelScreens.panelDeck;
        // Only one button stays yellow: the previously selected one is greyed before this one
        // takes its place.
        if (panelDeck.buttonDeckSelected != null && panelDeck.buttonDeckSelected != this)
        {
            panelDeck.buttonDeckSelected.background.spriteName = "Spr_ButtonGrey";
        }
        panelDeck.buttonDeckSelected = this;
        background.spriteName = "Spr_ButtonYellow";

        PlayerManager playerManager = GameManager.instance.playerManager;
        // Saving and the crest-change event happen only when the deck actually changes; SelectDeck
        // runs either way.
        if (playerManager.deckselected != idDeck)
        {
            playerManager.deckselected = idDeck;
            playerManager.SaveUser(PlayerManager.UserFields.deckselected);
            EventsManager.CastChangeCrest();
        }
        panelDeck.SelectDeck(idDeck);
    }

    public void OnClick()
    {
        Select();
        AkSoundEngine.PostEvent("UI_Tap_Edit", gameObject);
    }
}
