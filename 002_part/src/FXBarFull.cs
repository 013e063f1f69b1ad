/*
 * Draws a looping highlight streak across a bar by animating one sprite with a single DOTween
 * sequence. Play resets the sprite to zero width at posInit, then moves it to posEnd while its
 * width grows to size.x at the start and shrinks back to zero at the end. On completion the
 * sequence calls Play again, so the streak repeats until Stop kills the sequence and hides the
 * sprite.
 */
using DG.Tweening;
using UnityEngine;

public class FXBarFull : MonoBehaviour
{
    public UISprite sprite;

    public Color colorTint;

    public Vector2Int size;

    public float posInit;
    public float posEnd;

    public float timeMove;

    public float timeScale;

    public Ease easeMove;
    public Ease easeScaleIn;
    public Ease easeScaleOut;

    Sequence seq;

    bool isPlaying;

    public void Play()
    {
        // The isPlaying guard keeps repeated Play calls from stacking several sequences on the
        // same sprite.
        if (!isPlaying)
        {
            isPlaying = true;

            sprite.alpha = 1;
            sprite.color = colorTint;
            sprite.width = 0;
            sprite.height = size.y;
            sprite.transform.localPosition = new Vector3
            (
                posInit,
                sprite.transform.localPosition.y,
                0
            );

            seq = DOTween.Sequence();

            seq.Append
            (
                sprite.transform.DOLocalMoveX(posEnd, timeMove).
                    SetEase(easeMove)
            );
            seq.Insert
            (
                0,
                DOTween.To(()=> sprite.width, x=> sprite.width = x, size.x, timeScale).
                    SetEase(easeScaleIn)
            );

            // The shrink is placed so it ends exactly with the move: with timeMove 1 and timeScale
            // 0.3, width grows over 0 to 0.3 and shrinks over 0.7 to 1.0.
            seq.Insert
            (
                timeMove - timeScale,
                DOTween.To(()=> sprite.width, x=> sprite.width = x, 0, timeScale).
                    SetEase(easeScaleOut)
            );

            seq.OnComplete
            (
                ()=>
                {
                    // isPlaying must be cleared before calling Play, or the guard would block the
                    // restart and the loop would end.
                    isPlaying = false;
                    Play();
                }
            );
        }
    }
    public void Stop()
    {
        seq.Kill();
        // Hiding by alpha is enough, because Play sets alpha back to 1.
        sprite.alpha = 0f;
        isPlaying = false;
    }
}
