using UnityEngine;

/// <summary>
/// The menu's bottom bar, one button per main screen.
/// </summary>
public class BottomButtons : MonoBehaviour
{
    public ButtonBottom buttonShop;
    public ButtonBottom buttonDeck;
    public ButtonBottom buttonMatch;
    public ButtonBottom buttonSocial;
    public ButtonBottom buttonEvents;

    [HideInInspector]
    public ButtonBottom buttonSelected;

    /// <summary>
    /// Brings the menu to the selected button's screen.
    /// </summary>
    public void Setup()
    {
        if (buttonSelected != null)
        {
            GameManager.instance.menuDirector.panelMenu.panelScreens.centerChild.CenterOn(buttonSelected.GetScreen().transform);
        }
    }
}
