/*
 * A pattern option in the crest list. Start shows the sprite CrestPattern plus its id and hides
 * the marker; a click forwards the id to the crest container.
 */
using UnityEngine;

public class CrestPattern : MonoBehaviour {
    public int idPattern;
    public UISprite pattern;
    public GameObject selected;

    private void Start() {
        pattern.spriteName = "CrestPattern" + idPattern;
        DoSelect(false);
    }

    private void OnClick() {
        GameManager.instance.menuDirector.panelMenu.panelScreens.panelDeck.containerCrest.ChangePattern(idPattern);
    }

    public void DoSelect(bool selected) {
        this.selected.SetActive(selected);
    }
}
