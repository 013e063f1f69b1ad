/*
 * Lets the player pick an alignment for the selected deck from a centering scroll list, and
 * previews it by tweening five cap markers and setting localized name labels. Setup records the
 * deck's alignment and sets up the list items. 0.3 seconds later InitAlign enables changes, hooks
 * the center callback and centers on the deck's entry. After that, each newly centered entry is
 * saved to the deck at once and the preview is updated. Buying an alignment reveals its entry and
 * runs InitAlign again.
 */
using System.Collections.Generic;
using DG.Tweening;
using SmartLocalization;
using UnityEngine;

public class ContainerAlignment : MonoBehaviour {
    public List<AlignmentScroll> listAlignmentScroll;
    public UICenterOnChild centerAlign;
    public List<Transform> listCapPos;
    public UIGrid grid;
    public UIScrollView scroll;
    public float factorPos;
    public float timeReposition;
    public UILabel labName;
    public UILabel labSurname;
    private int idDeck;
    private int idAlignment;
    /// <summary>
    /// False until InitAlign runs, so centering during setup writes nothing to the deck.
    /// </summary>
    private bool canChange;

    private void OnEnable() {
        EventsManager.OnBuyAlignment += BuyAlignment;
    }

    private void OnDisable() {
        EventsManager.OnBuyAlignment -= BuyAlignment;
    }

    private void CenterOnAlign(GameObject align) {
        if (!canChange) {
            return;
        }

        int id = align.GetComponent<AlignmentScroll>().idAlignment;
        // Re-centering on the current entry returns here, so no save, sound or tween repeats.
        if (id == idAlignment) {
            return;
        }

        idAlignment = id;
        GameManager.instance.playerManager.UpdateAlignmentDeck(GameManager.instance.playerManager.deckselected, idAlignment);
        AkSoundEngine.PostEvent("UI_Tap_Edit", gameObject);
        RepositionCaps();
    }

    private void RepositionCaps() {
        // Each cap's target is the alignment's cap coordinates times factorPos, reached over
        // timeReposition seconds; e.g. cap1x 2, cap1y -1 and factorPos 100 give (200, -100, 0).
        listCapPos[0].DOLocalMove(new Vector3(GameManager.instance.gameInfoManager.listAlignments[idAlignment].cap1x * factorPos, GameManager.instance.gameInfoManager.listAlignments[idAlignment].cap1y * factorPos, 0f), timeReposition);
        listCapPos[1].DOLocalMove(new Vector3(GameManager.instance.gameInfoManager.listAlignments[idAlignment].cap2x * factorPos, GameManager.instance.gameInfoManager.listAlignments[idAlignment].cap2y * factorPos, 0f), timeReposition);
        listCapPos[2].DOLocalMove(new Vector3(GameManager.instance.gameInfoManager.listAlignments[idAlignment].cap3x * factorPos, GameManager.instance.gameInfoManager.listAlignments[idAlignment].cap3y * factorPos, 0f), timeReposition);
        listCapPos[3].DOLocalMove(new Vector3(GameManager.instance.gameInfoManager.listAlignments[idAlignment].cap4x * factorPos, GameManager.instance.gameInfoManager.listAlignments[idAlignment].cap4y * factorPos, 0f), timeReposition);
        listCapPos[4].DOLocalMove(new Vector3(GameManager.instance.gameInfoManager.listAlignments[idAlignment].cap5x * factorPos, GameManager.instance.gameInfoManager.listAlignments[idAlignment].cap5y * factorPos, 0f), timeReposition);
        // Keys use a two-digit id, so alignment 3 reads Alignment03Name and Alignment03Surname.
        labName.text = LanguageManager.Instance.GetTextValue("Alignment" + idAlignment.ToString("D2") + "Name");
        labSurname.text = LanguageManager.Instance.GetTextValue("Alignment" + idAlignment.ToString("D2") + "Surname");
    }

    private void InitAlign()
    {
        canChange = true;
        centerAlign.onCenter += CenterOnAlign;
        grid.Reposition();
        scroll.ResetPosition();
        ChangeDeck(GameManager.instance.playerManager.deckselected);
        RepositionCaps();
    }

    private void BuyAlignment(int id) {
        // Removed first because InitAlign adds it again, which keeps a single subscription after a
        // purchase.
        centerAlign.onCenter -= CenterOnAlign;
        listAlignmentScroll[id].gameObject.SetActive(true);
        InitAlign();
    }

    public void Setup() {
        idDeck = GameManager.instance.playerManager.deckselected;
        // The deck's stored id indexes listAlignments, and that entry's own idAlignment becomes
        // the current one.
        idAlignment = GameManager.instance.gameInfoManager.listAlignments[GameManager.instance.playerManager.listCardsSlots[GameManager.instance.playerManager.deckselected].idAlignment].idAlignment;
        foreach (var a in listAlignmentScroll) {
            a.Setup();
        }

        PersistentDataObject.instance.SetString(STRING_PARAMS.missionAlign, GameManager.instance.gameInfoManager.listAlignments[idAlignment].alignmentName);
        // canChange stays false until this delayed call runs.
        Invoke("InitAlign", 0.3f);
    }

    public void ChangeDeck(int idDeck) {
        this.idDeck = idDeck;
        centerAlign.CenterOn(listAlignmentScroll[GameManager.instance.playerManager.listCardsSlots[idDeck].idAlignment].transform);
    }
}
