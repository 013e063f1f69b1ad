/*
 * Runs the menu's first-time tutorial as a chain of guided taps. SetTapHand puts a looping
 * pointing-hand animation and one tap target over a chosen anchor. Each Tap handler does the same
 * work in order: it moves the persisted FTUE step forward only when the stored step is the one it
 * expects, and logs an analytics landmark. It then hides the tap targets and rebuilds the hand,
 * presses the real menu control for the player, and hands control back to the tutorial director,
 * either at once or after a short coroutine wait. Setup must run before SetTapHand, because Setup
 * builds the hand sequence that SetTapHand restarts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;
using DG.Tweening;

public class PanelMenuTutorial : PanelTransitions
{
    [Header("ELEMENTS")]
    public GameObject fullCollider;

    public DialogTutorial dialogTutorial;
    public UIWidget handContainer;
    public UISprite hand;
    public UISprite handClick;
    public UISprite handShadow;

    /// <summary>
    /// SetTapHand indexes this list and listTaps with the same id, so the entries must line up: id
    /// 0 puts the hand on the first anchor and enables the first tap target.
    /// </summary>
    public List<Transform> listPosTapFreeChest;
    public List<UIWidget> listTaps;


    /// <summary>
    /// Built paused by InitHand and started by SetTapHand. Each Tap handler kills it and builds a
    /// new one.
    /// </summary>
    private Sequence handSeq;



    /// <summary>
    /// Resets the hand to its rest pose: tilted -30 degrees, base sprite, and container, click and
    /// shadow all transparent. It then builds the loop: fade in over 0.3 s, rotate upright by 0.6
    /// s, then after a 0.5 s delay fade out and snap the tilt and shadow back.
    /// </summary>
    private void InitHand()
    {
        hand.transform.localEulerAngles = new Vector3(0, 0, -30);
        hand.spriteName = "handTutorial_base";
        handContainer.alpha = 0;
        handClick.alpha = 0;
        handShadow.alpha = 0;
        handSeq = DOTween.Sequence()
                            .Append(DOTween.ToAlpha(() => handContainer.color, x => handContainer.color = x, 1, 0.3f))
                            .Append(hand.transform.DOLocalRotate(new Vector3(0,0,0), 0.3f))
                            .Append(DOTween.ToAlpha(() => handContainer.color, x => handContainer.color = x, 0, 0.3f).SetDelay(0.5f).OnComplete(() => {
                                // Puts the unpressed sprite back once the hand has faded out,
                                // undoing the click swap made earlier in the loop.
                                hand.spriteName = "handTutorial_base";
                            }))
                            .Append(hand.transform.DOLocalRotate(new Vector3(0, 0, -10), 0))
                            .Append(DOTween.ToAlpha(() => handShadow.color, x => handShadow.color = x, 0, 0));


        // A throwaway float tween used only as a timer: inserted at 0.4 s for 0.1 s, its
        // OnComplete swaps in the click sprite at 0.5 s.
        float temp = 0;
        handSeq.Insert(0.4f, DOTween.To(() => temp, x => temp = x, 1, 0.1f).OnComplete(()=>
        {
            hand.spriteName = "handTutorial_click";
        }));
        // The click effect fades in at 0.6 s and fades out again from 1.2 s.
        handSeq.Insert(0.6f,DOTween.ToAlpha(() => handClick.color, x => handClick.color = x, 1,0.2f));
        handSeq.Insert(1.2f,DOTween.ToAlpha(() => handClick.color, x => handClick.color = x, 0,0.2f));

        // The shadow fades in while the hand rotates upright (0.3 to 0.6 s). The last appended
        // step drops it back to 0.
        handSeq.Insert(0.3f, DOTween.ToAlpha(() => handShadow.color, x => handShadow.color = x, 1, 0.3f));

        // Loops forever but stays paused, so nothing plays until SetTapHand calls Restart.
        handSeq.SetLoops(-1);
        handSeq.Pause();
    }

    private void DisableTaps()
    {
        for(int i = 0;i < listTaps.Count;i++)
        {
            listTaps[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides every tap target, builds a fresh hand sequence and hides the dialog without a
    /// transition. It shows the panel with its blocker only while GameManager reports the menu
    /// tutorial active; otherwise it hides the panel at once.
    /// </summary>
    public void Setup()
    {
        foreach(var tap in listTaps)
        {
            tap.gameObject.SetActive(false);
        }

        InitHand();
        dialogTutorial.ForceHide();

        if (GameManager.instance.tutorialMenuActive)
        {
            fullCollider.SetActive(true);
            Show();
        }
        else
        {
            Hide(true);
        }
    }

    #region CALLS TUTORIALDIRECTOR
    /// <summary>
    /// Changes the step only from the three home-button steps. For example, at BotonHome_2 it
    /// stores ApareceCofre_2, while any other step is left as it is. The id must be valid in both
    /// lists.
    /// </summary>
    public void SetTapHand(int id)
    {
        if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.BotomHome_1))
        {
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ApareceCofre_1);
            AnalyticsManager.instance.FtueLandmark();
        }
        else if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.CerrarRecuento_1))
        {
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.TocaInventario_1);
            AnalyticsManager.instance.FtueLandmark();
        }
        else if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.BotonHome_2))
        {
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ApareceCofre_2);
            AnalyticsManager.instance.FtueLandmark();
        }

        DisableTaps();
        fullCollider.SetActive(true);
        // Reparenting under the anchor and zeroing localPosition puts the hand exactly on that
        // anchor. Restart then plays the loop from its start.
        handContainer.transform.parent = listPosTapFreeChest[id];
        handContainer.transform.localPosition = Vector3.zero;
        handSeq.Restart();
        listTaps[id].gameObject.SetActive(true);

    }

    /// <summary>
    /// Moves a shown chest step to its locked-chest step, presses the first chest slot and starts
    /// the director's next phase after 0.2 s.
    /// </summary>
    public void TapFreeChest()
    {
        if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.ApareceCofre_1))
        {
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.TocaCofreBloqueado_1);
            AnalyticsManager.instance.FtueLandmark();
        }
        else if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.ApareceCofre_2))
        {
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.TocaCofreBloqueado_2);
            AnalyticsManager.instance.FtueLandmark();
        }

        DisableTaps();
        // Kill(false) stops the loop where it is, without jumping to its end. InitHand then makes
        // the hand invisible and builds a new paused loop for the next SetTapHand.
        handSeq.Kill(false);
        InitHand();
        GameManager.instance.menuDirector.panelMenu.panelScreens.panelMatch.listChestSlots[0].OnClick();
        // The wait runs as a coroutine on this component.
        StartCoroutine(GameManager.instance.tutorialMenuDirector.WaitForNextPhase(0.2f));
    }

    /// <summary>
    /// Moves a locked-chest step to its chest-info step, presses Unlock on the chest info panel and
    /// waits 0.1 s before the next phase.
    /// </summary>
    public void TapUnlockFreeChest()
    {
        if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.TocaCofreBloqueado_1))
        {
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.InfoCofre_1);
            AnalyticsManager.instance.FtueLandmark();
        }
        else if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.TocaCofreBloqueado_2))
        {
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.InfoCofre_2);
            AnalyticsManager.instance.FtueLandmark();
        }

        DisableTaps();
        handSeq.Kill(false);
        InitHand();
        GameManager.instance.menuDirector.panelMenu.panelInfoChest.OnButtonUnlock();
        StartCoroutine(GameManager.instance.tutorialMenuDirector.WaitForNextPhase(0.1f));
        
    }

    /// <summary>
    /// Presses chest slot 0 a second time, now to open it, and goes to the next phase without a
    /// wait.
    /// </summary>
    public void TapOpenFreeChest()
    {
        if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.InfoCofre_1))
        {
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.AbrirCofre_1);
            AnalyticsManager.instance.FtueLandmark();
        }
        else if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.InfoCofre_2))
        {
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.AbrirCofre_2);
            AnalyticsManager.instance.FtueLandmark();
        }

        DisableTaps();
        handSeq.Kill(false);
        InitHand();
        GameManager.instance.menuDirector.panelMenu.panelScreens.panelMatch.listChestSlots[0].OnClick();
        GameManager.instance.tutorialMenuDirector.NextPhase();
    }

    /// <summary>
    /// The only Tap handler that changes no FTUE step. It opens the deck from the bottom bar and
    /// waits 0.3 s.
    /// </summary>
    public void TapShowDeck()
    {
        DisableTaps();
        handSeq.Kill(false);
        InitHand();
        GameManager.instance.menuDirector.panelMenu.bottomButtons.buttonDeck.OnClick();
        StartCoroutine(GameManager.instance.tutorialMenuDirector.WaitForNextPhase(0.3f));
    }

    /// <summary>
    /// Only closes the dialog. The hand, tap targets and blocker are left as they are.
    /// </summary>
    public void TapCloseDialogShowDeck()
    {
        if(PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.BocadilloInfo_5))
        {
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.CerrarConversacion_5);
            AnalyticsManager.instance.FtueLandmark();
        }

        dialogTutorial.HideDialog();
        StartCoroutine(GameManager.instance.tutorialMenuDirector.WaitForNextPhase(0.3f));
    }

    /// <summary>
    /// The first upgrade uses deck card index 1; the TapCardPortero handlers use index 3. The step
    /// chain runs from CerrarConversacion_5 to TocaCartaPersonaje_1.
    /// </summary>
    public void TapCardMaradona()
    {
        if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.CerrarConversacion_5))
        {
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.TocaCartaPersonaje_1);
            AnalyticsManager.instance.FtueLandmark();
        }

        DisableTaps();
        handSeq.Kill(false);
        InitHand();
        GameManager.instance.menuDirector.panelMenu.panelScreens.panelDeck.containerDeck.listCardsDeck[1].OnClick();
        GameManager.instance.tutorialMenuDirector.NextPhase();
    }

    /// <summary>
    /// Opens the info view of the same card (index 1) and waits 0.3 s.
    /// </summary>
    public void TapUpgradeCardMaradona()
    {
        if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.TocaCartaPersonaje_1))
        {
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.TocaBotonInfo_1);
            AnalyticsManager.instance.FtueLandmark();
        }

        DisableTaps();
        handSeq.Kill(false);
        InitHand();
        GameManager.instance.menuDirector.panelMenu.panelScreens.panelDeck.containerDeck.listCardsDeck[1].OnButtonInfo();
        StartCoroutine(GameManager.instance.tutorialMenuDirector.WaitForNextPhase(0.3f));
    }

    /// <summary>
    /// Presses Upgrade in the card stats panel. Unlike the earlier steps, it drops the blocker
    /// before the next phase.
    /// </summary>
    public void TapUpgradeMaradona()
    {
        if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.TocaBotonInfo_1))
        {
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.TocaBotonMejorar_1);
            AnalyticsManager.instance.FtueLandmark();
        }

        DisableTaps();
        handSeq.Kill(false);
        InitHand();
        GameManager.instance.menuDirector.panelMenu.panelScreens.panelDeck.containerDeck.panelCardStats.OnUpgrade();
        fullCollider.SetActive(false);
        GameManager.instance.tutorialMenuDirector.NextPhase();
    }


    /// <summary>
    /// Starts the second upgrade round on deck card index 3, moving from TocaBotonMejorar_1 to
    /// TocaCartaPersonaje_2.
    /// </summary>
    public void TapCardPortero()
    {
        if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.TocaBotonMejorar_1))
        {
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.TocaCartaPersonaje_2);
            AnalyticsManager.instance.FtueLandmark();
        }

        DisableTaps();
        handSeq.Kill(false);
        InitHand();
        GameManager.instance.menuDirector.panelMenu.panelScreens.panelDeck.containerDeck.listCardsDeck[3].OnClick();
        GameManager.instance.tutorialMenuDirector.NextPhase();
    }

    /// <summary>
    /// Opens card 3's info view with a shorter 0.1 s wait than card 1's.
    /// </summary>
    public void TapUpgradeCardPortero()
    {
        if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.TocaCartaPersonaje_2))
        {
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.TocaBotonInfo_2);
            AnalyticsManager.instance.FtueLandmark();
        }

        DisableTaps();
        handSeq.Kill(false);
        InitHand();
        GameManager.instance.menuDirector.panelMenu.panelScreens.panelDeck.containerDeck.listCardsDeck[3].OnButtonInfo();
        StartCoroutine(GameManager.instance.tutorialMenuDirector.WaitForNextPhase(0.1f));
    }

    /// <summary>
    /// Upgrades card 3 and drops the blocker, in the same way as TapUpgradeMaradona.
    /// </summary>
    public void TapUpgradePortero()
    {
        if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.TocaBotonInfo_2))
        {
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.TocaBotonMejorar_2);
            AnalyticsManager.instance.FtueLandmark();
        }

        DisableTaps();
        handSeq.Kill(false);
        InitHand();
        GameManager.instance.menuDirector.panelMenu.panelScreens.panelDeck.containerDeck.panelCardStats.OnUpgrade();
        fullCollider.SetActive(false);
        GameManager.instance.tutorialMenuDirector.NextPhase();
    }

    /// <summary>
    /// Returns to the match screen through the bottom bar and waits 0.3 s.
    /// </summary>
    public void TapShowMain()
    {
        if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.TocaBotonMejorar_2))
        {
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.TocaMenu_1);
            AnalyticsManager.instance.FtueLandmark();
        }

        DisableTaps();
        handSeq.Kill(false);
        InitHand();
        GameManager.instance.menuDirector.panelMenu.bottomButtons.buttonMatch.OnClick();
        StartCoroutine(GameManager.instance.tutorialMenuDirector.WaitForNextPhase(0.3f));
    }

    /// <summary>
    /// The last guided tap: presses Play, calls NextPhase, and only then drops the blocker.
    /// </summary>
    public void TapPlayMatch()
    {
        if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.TocaMenu_1))
        {
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.TocaBotonJugar_1);
            AnalyticsManager.instance.FtueLandmark();
        }

        DisableTaps();
        handSeq.Kill(false);
        InitHand();
        GameManager.instance.menuDirector.panelMenu.panelScreens.panelMatch.OnButtonPlay();
        GameManager.instance.tutorialMenuDirector.NextPhase();
        fullCollider.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Only drops the blocker; the panel itself stays as it is.
    /// </summary>
    public void SetupFinish()
    {
        fullCollider.SetActive(false);
    }
}
