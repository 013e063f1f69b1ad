/*
 * A detail option in the crest list. Start shows the sprite CrestDetail plus its id and hides the
 * marker; a click forwards the id to the crest container.
 */
using UnityEngine;

public class CrestDetail : MonoBehaviour {
    public int idDetail;
    public UISprite detail;
    public GameObject selected;

    private void Start() {
        detail.spriteName = "CrestDetail" + idDetail;
        DoSelect(false);
    }

    private void OnClick() {
        GameManager.instance.menuDirector.panelMenu.panelScreens.panelDeck.containerCrest.ChangeDetail(idDetail);
    }

    public void DoSelect(bool selected) {
        this.selected.SetActive(selected);
    }
}
