using UnityEngine;

/// <summary>
/// A tab of the team screen (deck, crest or line-up): selecting it shows its container and
/// hides the other tabs'.
/// </summary>
public class ButtonSelectOptionTeam : MonoBehaviour
{
    public Structs.ButtonSelectDeck option;
    public UISprite background;

    GameObject GetContainer()
    {
        PanelDeck panelDeck = GameManager.instance.menuDirector.panelMenu.panelScreens.panelDeck;
        switch (option)
        {
            case Structs.ButtonSelectDeck.cartas_escudo:
                return panelDeck.containerCrest.gameObject;
            case Structs.ButtonSelectDeck.cartas_equipacion:
                return panelDeck.containerAlingment.gameObject;
            default:
                return panelDeck.containerDeck.gameObject;
        }
    }

    public void Select()
    {
        PanelDeck panelDeck = GameManager.instance.menuDirector.panelMenu.panelScreens.panelDeck;
        if (panelDeck.buttonSelectSelected != null && panelDeck.buttonSelectSelected != this)
        {
            panelDeck.buttonSelectSelected.Deselect();
        }
        panelDeck.buttonSelectSelected = this;
        background.spriteName = "Spr_ButtonYellow";
        GetContainer().SetActive(true);
    }

    public void Deselect()
    {
        background.spriteName = "Spr_ButtonGrey";
        GetContainer().SetActive(false);
    }

    /// <summary>
    /// The tab pressed: the screen change is recorded under the tab's name.
    /// </summary>
    public void OnClick()
    {
        Select();
        PersistentDataObject.instance.SetString(STRING_PARAMS.screenNext, option.ToString());
        AnalyticsManager.instance.ScreenChange();
        PersistentDataObject.instance.SetString(STRING_PARAMS.commonScreen, option.ToString());
    }
}
