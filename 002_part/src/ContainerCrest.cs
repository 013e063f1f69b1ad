/*
 * Edits the crest of the selected deck. Colors come from clicks on CrestColor items, and patterns
 * and details come from two centering scroll lists. Each change updates the preview crest and
 * moves the selection marker. Edits stay local until OnApply writes color, pattern and detail to
 * the deck and broadcasts the crest change. Setup keeps changes off for 0.3 seconds, then centers
 * both lists on the deck's stored values.
 */
using System.Collections.Generic;
using DG.Tweening;
using SmartLocalization;
using UnityEngine;

public class ContainerCrest : MonoBehaviour {
    public Crest crest;
    public List<CrestColor> listCrestColor;
    public List<CrestPattern> listCrestPattern;
    public List<CrestDetail> listCrestDetail;
    public UICenterOnChild centerPattern;
    public UICenterOnChild centerDetail;
    private int idDeck;
    private int idColor;
    private int idPattern;
    private int idDetail;
    /// <summary>
    /// Center callbacks are ignored while this is false, which covers the first 0.3 seconds after
    /// Setup.
    /// </summary>
    private bool canChange;

    private void CenterOnPattern(GameObject pattern) {
        if (!canChange) {
            return;
        }

        int id = pattern.GetComponent<CrestPattern>().idPattern;
        // A matching id means the list only settled again, so nothing changes and no sound plays.
        if (idPattern == id) {
            return;
        }

        ChangePattern(id);
        AkSoundEngine.PostEvent("UI_Tap_Edit", gameObject);
    }

    private void CenterOnDetail(GameObject detail) {
        if (!canChange) {
            return;
        }

        int id = detail.GetComponent<CrestDetail>().idDetail;
        if (idDetail == id) {
            return;
        }

        ChangeDetail(detail.GetComponent<CrestDetail>().idDetail);
        AkSoundEngine.PostEvent("UI_Tap_Edit", gameObject);
    }

    private void RefreshChangeDeckAfter() {
        canChange = true;
        // Centers both lists on the deck's saved pattern and detail and reloads all three values,
        // which drops any edit not yet applied.
        ChangeDeck(GameManager.instance.playerManager.deckselected);
    }

    private void UpdateCrest() {
        ChangeColor(GameManager.instance.playerManager.listCardsSlots[idDeck].idColor);
        ChangePattern(GameManager.instance.playerManager.listCardsSlots[idDeck].idPattern);
        ChangeDetail(GameManager.instance.playerManager.listCardsSlots[idDeck].idDetail);
    }

    public void Setup() {
        canChange = false;
        centerPattern.onCenter += CenterOnPattern;
        centerDetail.onCenter += CenterOnDetail;
        foreach (var a in listCrestColor) {
            a.Setup();
        }

        idDeck = GameManager.instance.playerManager.deckselected;
        UpdateCrest();
        Invoke("RefreshChangeDeckAfter", 0.3f);
    }

    public void ChangeDeck(int idDeck) {
        this.idDeck = idDeck;
        centerPattern.CenterOn(listCrestPattern[GameManager.instance.playerManager.listCardsSlots[idDeck].idPattern].transform);
        centerDetail.CenterOn(listCrestDetail[GameManager.instance.playerManager.listCardsSlots[idDeck].idDetail].transform);
        UpdateCrest();
    }

    public void ChangeColor(int idColor) {
        // The order matters: the old index's marker is cleared before the field is overwritten,
        // then the marker is set on the new one. ChangePattern and ChangeDetail follow the same
        // steps.
        listCrestColor[this.idColor].DoSelect(false);
        this.idColor = idColor;
        crest.ChangeColor(idColor);
        listCrestColor[this.idColor].DoSelect(true);
    }

    public void ChangePattern(int idPattern) {
        listCrestPattern[this.idPattern].DoSelect(false);
        this.idPattern = idPattern;
        crest.ChangePattern(idPattern);
        listCrestPattern[this.idPattern].DoSelect(true);
    }

    public void ChangeDetail(int idDetail) {
        listCrestDetail[this.idDetail].DoSelect(false);
        this.idDetail = idDetail;
        crest.ChangeDetail(idDetail);
        listCrestDetail[this.idDetail].DoSelect(true);
    }

    public void OnApply() {
        GameManager.instance.playerManager.UpdateCrestDeck(GameManager.instance.playerManager.deckselected, idColor, idPattern, idDetail);
        GameManager.instance.menuDirector.panelMenu.panelScreens.panelDeck.buttonDeckSelected.UpdateCrest();
        // Crests flagged as the player's reload from the deck on this event.
        EventsManager.CastChangeCrest();
    }
}
