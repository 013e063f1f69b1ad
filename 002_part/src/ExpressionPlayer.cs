/*
 * Shows a chat expression icon for one player: it pops in, shakes, then shrinks away. A new call
 * cuts short one that is still playing.
 */
using DG.Tweening;
using UnityEngine;

public class ExpressionPlayer : MonoBehaviour {
    public UISprite background;
    public UISprite icon;
    public int playerNumber;
    private Tweener tweener;
    private Sequence seq;

    public void ShowExpression(int idCommand) {
        if (seq != null && seq.IsPlaying()) {
            seq.Kill();
        }

        // Player 1 and command 3, for example, give Spr_P1Dialog03.
        icon.spriteName = "Spr_P" + playerNumber + "Dialog" + idCommand.ToString("D2");
        icon.MakePixelPerfect();
        transform.localScale = Vector3.zero;
        // The shake rotates the icon, so a killed one is undone there.
        icon.transform.localEulerAngles = Vector3.zero;
        seq = DOTween.Sequence();
        // The timeline is a 0.2 s scale-in, a 2 s shake and a 0.3 s scale-out, 2.5 s in all.
        seq.Append(transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack)).Append(icon.transform.DOShakeRotation(2f, new Vector3(0, 0, 70), 5, 10f, false)).Append(transform.DOScale(Vector3.zero, 0.3f));
        seq.Play();
        AkSoundEngine.PostEvent("UI_Chat", gameObject);
    }
}
