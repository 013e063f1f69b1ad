/*
 * Selection is held in the bar's BottomButtons.buttonSelected, shared by all five buttons: Select
 * hands the selected sprite and the 1.2 icon scale over from the previous button to this one.
 * GetScreen maps the button's screen value to a panel. OnClick selects, centres the menu on that
 * panel, then records the screen name for analytics.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A button of the menu's bottom bar: pressing it slides the menu to its screen; it is drawn
/// selected whenever its screen is the centred one.
/// </summary>
public class ButtonBottom : MonoBehaviour
{
    public Structs.MainScreens screen;
    public UISprite background;
    public UISprite icon;

    /// <summary>
    /// The screen of this button among PanelScreens' panels.
    /// </summary>
    public GameObject GetScreen()
    {
        PanelScreens panelScreens = GameManager.instance.menuDirector.panelMenu.panelScreens;
        switch (screen)
        {
            case Structs.MainScreens.tienda:
                return panelScreens.panelShop.gameObject;
            case Structs.MainScreens.cartas:
                return panelScreens.panelDeck.gameObject;
            case Structs.MainScreens.chat:
                return panelScreens.panelSocial.gameObject;
            case Structs.MainScreens.eventos:
                return panelScreens.panelEvents.gameObject;
            // Any other value, the match screen among them, falls to the match panel.
            default:
                return panelScreens.panelMatch.gameObject;
        }
    }

    public void Select()
    {
        BottomButtons bottomButtons = GameManager.instance.menuDirector.panelMenu.bottomButtons;
        // Pressing the already selected button returns here, so its sprite and tweens are left as
        // they are.
        if (bottomButtons.buttonSelected == this)
        {
            return;
        }
        if (bottomButtons.buttonSelected != null)
        {
            bottomButtons.buttonSelected.background.spriteName = "Spr_ButtonBottom";
            bottomButtons.buttonSelected.icon.transform.DOScale(1f, 0.2f);
        }
        bottomButtons.buttonSelected = this;
        background.spriteName = "Spr_ButtonBottomSelected";
        icon.transform.DOScale(1.2f, 0.2f);
    }

    public void OnClick()
    {
        Select();
        GameManager.instance.menuDirector.panelMenu.panelScreens.centerChild.CenterOn(GetScreen().transform);
        // screenNext is written before AnalyticsManager.ScreenChange and commonScreen after it,
        // both with the enum member's own name, e.g. "tienda".
        PersistentDataObject.instance.SetString(STRING_PARAMS.screenNext, screen.ToString());
        AnalyticsManager.instance.ScreenChange();
        PersistentDataObject.instance.SetString(STRING_PARAMS.commonScreen, screen.ToString());
    }
}
