/*
 * Shows a floating text label that fades in, punches, rises 200 units over 2s and fades out from
 * 1.5s.
 */
using UnityEngine;
using DG.Tweening;

public class PanelInfoText : MonoBehaviour {

	public UILabel labText;
	Sequence seqText;

	void Start () {
		labText.alpha = 0;
	}

	public void ShowText(string text){
		ShowText (text, Vector3.zero);
	}

	public void ShowText(string text, Vector3 initPos){
		labText.text = text;

		// Killing the old sequence makes a new call restart the effect instead of overlapping it.
		seqText.Kill ();
		seqText = DOTween.Sequence ();
		labText.alpha = 0;
		labText.transform.localPosition = initPos; 
		labText.transform.localScale = Vector3.one;
		seqText.Append (DOTween.ToAlpha (() => labText.color, x => labText.color = x, 1, 0));
		seqText.Append (labText.transform.DOPunchScale (Vector3.one * 0.1f, 0.4f, 0, 1));
		// Insert uses absolute times, so the rise and fade run alongside the punch.
		seqText.Insert (0.2f, labText.transform.DOLocalMoveY (labText.transform.localPosition.y+200, 2.0f));
		seqText.Insert (1.5f, DOTween.ToAlpha (() => labText.color, x => labText.color = x, 0, 0.9f));

	}
}
