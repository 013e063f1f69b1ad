/*
 * Links the swipeable centre-on-child menu to the bottom buttons. Whenever a child is centred, the
 * bottom button whose container name matches is selected. Leaving the deck container also
 * unselects any card selected in the deck panel. Setup initialises only the shop, deck and match
 * panels.
 */
using UnityEngine;

public class PanelScreens : MonoBehaviour
{
    public UICenterOnChild centerChild;
    public PanelShop panelShop;
    public PanelDeck panelDeck;
    public PanelMatch panelMatch;
    public PanelSocial panelSocial;
    public PanelEvents panelEvents;
    private GameObject centeredPanel;

    #region Inicialization    
    void OnEnable()
    {
        // The handler is attached only while enabled, so centring events are ignored when this
        // object is disabled.
        centerChild.onCenter += OnCenter;
    }

    private void OnDisable()
    {
        centerChild.onCenter -= OnCenter;
    }

    public void Setup()
    {
        panelShop.Setup();
        panelDeck.Setup();
        panelMatch.Setup();
    }
   
    void OnCenter(GameObject panel)
    {
        centeredPanel = panel;
        // Matching uses the centred GameObject's exact name, so renaming a container in the scene
        // stops its button from being selected.
        if (centeredPanel.name.Equals("ContainerShop"))
        {
            GameManager.instance.menuDirector.panelMenu.bottomButtons.buttonShop.Select();
        }
        else if (centeredPanel.name.Equals("ContainerDeck"))
        {
            GameManager.instance.menuDirector.panelMenu.bottomButtons.buttonDeck.Select();
        }
        else if (centeredPanel.name.Equals("ContainerMatch"))
        {
            GameManager.instance.menuDirector.panelMenu.bottomButtons.buttonMatch.Select();
        }
        else if (centeredPanel.name.Equals("ContainerSocial"))
        {
            GameManager.instance.menuDirector.panelMenu.bottomButtons.buttonSocial.Select();
        }
        else if (centeredPanel.name.Equals("ContainerEvents"))
        {
            GameManager.instance.menuDirector.panelMenu.bottomButtons.buttonEvents.Select();
        }
        // Runs for any centred child other than the deck, including names that match no button.
        if (!centeredPanel.name.Equals("ContainerDeck") && panelDeck.containerDeck.cardItemSelected != null)
        {
            panelDeck.containerDeck.cardItemSelected.UnSelectCard();
        }
    }    
    #endregion
}
