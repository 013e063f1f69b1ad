/*
 * Shows a tutorial dialog made of a darkened backdrop whose collider takes input, a character
 * image that slides in, and a text box that scales up. ShowDialog plays the entry as one tween
 * sequence and keeps a tap callback that OnTapDialog runs. ChangeDialog swaps the text with a
 * punch, HideDialog reverses the animation with tweens, and ForceHide sets the hidden state at
 * once.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class DialogTutorial : MonoBehaviour {
    [Header("DIALOG")]
    public UIWidget containerFullDialog;
    public UIWidget containerDialog;
    public UISprite backgroundFull;
    public BoxCollider backgroundCollider;
    public UITexture charDialog;
    public UILabel labDialog;
    [Header("PARAMETERS BLACK")]
    public float durationBlackIn;
    public float durationBlackOut;
    public float alphaBlack;
    public float blackDelayOut;

    [Header("PARAMETERS CHAR")]
    public float posInitChar;
    public float posEndChar;
    public float durationCharMoveIn;
    public float durationCharMoveOut;
    public Ease easeCharMoveIn;
    public Ease easeCharMoveOut;
    public Vector3 punchFinishChar;
    public float charDelayOut;

    [Header("PARAMETERS DIALOG")]
    public float delayShowDialog;
    public float durationScaleDialogIn;
    public Ease easeScaleDialogIn;
    public float durationScaleDialogOut;
    public Ease easeScaleDialogOut;
    public Vector3 punchDialogChange;
    public Ease easePunchDialogChange;
    public float durationPunchDialogChange;

    private Sequence seqDialog;
    /// <summary>
    /// Set by ShowDialog and called by OnTapDialog, so a show must come first.
    /// </summary>
    private Action tapAction;

    public void ShowDialog(string textureName, string dialog, Action tapAction)
    {
        this.tapAction = tapAction;
        labDialog.text = dialog;
        // The box starts at zero scale for the scale-in below. The character starts wherever it
        // was left, which HideDialog and ForceHide set to posInitChar.
        containerDialog.transform.localScale = Vector3.zero;
        charDialog.mainTexture = AssetBundleDirector.instance.LoadOtherTexture(textureName);
        backgroundCollider.enabled = true;
        TweenAlpha.Begin(backgroundFull.gameObject, durationBlackIn, alphaBlack, 0);
        seqDialog = DOTween.Sequence();
        seqDialog.Append(charDialog.transform.DOLocalMoveX(posEndChar, durationCharMoveIn).SetEase(easeCharMoveIn));
        seqDialog.Insert(delayShowDialog, containerDialog.transform.DOScale(Vector3.one, durationScaleDialogIn).SetEase(easeScaleDialogIn));
        // The 0.2 second punch is placed to end when the slide ends; e.g. a 0.5 second slide gets
        // its punch from 0.3 to 0.5.
        seqDialog.Insert(durationCharMoveIn - 0.2f,charDialog.transform.DOPunchScale(punchFinishChar, 0.2f, 0, 1f));
        AkSoundEngine.PostEvent("UI_Card_Move", gameObject);
    }

    public void ChangeDialog(string dialog)
    {
        labDialog.text = dialog;
        containerDialog.transform.DOPunchScale(punchDialogChange, durationPunchDialogChange, 0, 1f).SetEase(easePunchDialogChange);
    }

    public void HideDialog()
    {
        backgroundCollider.enabled = false;
        // Killing the entry sequence stops its tweens from running alongside the exit tweens.
        seqDialog.Kill();
        containerDialog.transform.DOScale(Vector3.zero, durationScaleDialogOut).SetEase(easeScaleDialogOut);
        charDialog.transform.DOLocalMoveX(posInitChar, durationCharMoveOut).SetEase(easeCharMoveOut).SetDelay(charDelayOut);
        TweenAlpha.Begin(backgroundFull.gameObject, durationBlackOut, 0, blackDelayOut);
        AkSoundEngine.PostEvent("UI_Card_Move", gameObject);
    }

    public void ForceHide()
    {
        backgroundCollider.enabled = false;
        backgroundFull.alpha = 0;
        containerDialog.transform.localScale = Vector3.zero;
        charDialog.transform.localPosition = new Vector3(posInitChar, charDialog.transform.localPosition.y, charDialog.transform.localPosition.z);
    }

    public void OnTapDialog()
    {
        tapAction();
        AkSoundEngine.PostEvent("UI_Tap_Basic", gameObject);
    }
}
