/*
 * Draws a crest from a tinted color sprite plus pattern and detail sprites picked by id. Crests
 * flagged as the player's reload from the selected deck whenever a crest change is broadcast.
 */
using DG.Tweening;
using UnityEngine;

public class Crest : MonoBehaviour {
    public bool isPlayerCrest;
    public UISprite backCrest;
    public UISprite colorCrest;
    public UISprite patternCrest;
    public UISprite detailCrest;
    public UISprite frontBlack;

    private void OnEnable() {
        if (isPlayerCrest) {
            EventsManager.OnChangeCrest += UpdatePlayerCrest;
        }
    }

    private void OnDisable() {
        if (isPlayerCrest) {
            EventsManager.OnChangeCrest -= UpdatePlayerCrest;
        }
    }

    private void UpdatePlayerCrest() {
        Setup(GameManager.instance.playerManager.listCardsSlots[GameManager.instance.playerManager.deckselected]);
    }

    public void Setup(PlayerManager.DeckSlots deck) {
        ChangeColor(deck.idColor);
        ChangePattern(deck.idPattern);
        ChangeDetail(deck.idDetail);
    }

    public void SetupRandom() {
        // The upper bounds are exclusive, so color is 0–8, pattern 0–9 and detail 0–11.
        ChangeColor(Random.Range(0, 9));
        ChangePattern(Random.Range(0, 10));
        ChangeDetail(Random.Range(0, 12));
    }

    public void Setup(int idColor, int idPattern, int idDetail) {
        ChangeColor(idColor);
        ChangePattern(idPattern);
        ChangeDetail(idDetail);
    }

    public void ChangeColor(int idColor) {
        // The id indexes Structs.listColors, so it must be within that list.
        colorCrest.color = Structs.listColors[idColor];
    }

    public void ChangePattern(int idPattern) {
        // The id is appended without padding, so 4 gives CrestPattern4.
        patternCrest.spriteName = "CrestPattern" + idPattern;
    }

    public void ChangeDetail(int idDetail) {
        detailCrest.spriteName = "CrestDetail" + idDetail;
    }
}
