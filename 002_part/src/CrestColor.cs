/*
 * A color swatch. Setup tints it from Structs.listColors and hides its marker; a click sends its
 * id to the crest container, which moves the marker.
 */
using UnityEngine;

public class CrestColor : MonoBehaviour {
    public int idColor;
    public UISprite spriteColor;
    public GameObject selected;

    public void Setup() {
        spriteColor.color = Structs.listColors[idColor];
        DoSelect(false);
    }

    private void OnClick() {
        GameManager.instance.menuDirector.panelMenu.panelScreens.panelDeck.containerCrest.ChangeColor(idColor);
    }

    public void DoSelect(bool selected) {
        this.selected.SetActive(selected);
    }
}
