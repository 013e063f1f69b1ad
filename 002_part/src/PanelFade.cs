/*
 * Fades a UI panel to opaque over the given time, runs a callback at full opacity, then fades back
 * out over the same time. ForceFinishFade instead jumps straight to opaque and fades out.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class PanelFade : MonoBehaviour
{
    public UIPanel panel;
    // Start is called before the first frame update
    void Start()
    {

    }

    public void DoFade(float time, Action actionOnFade)
    {
        panel.alpha = 0.0f;
        // The callback runs while the panel is fully opaque, so changes made inside it happen
        // behind the cover.
        DOTween.To(() => panel.alpha, x => panel.alpha = x, 1.0f, time).OnComplete(
                () =>
                {
                    actionOnFade();
                    DOTween.To(() => panel.alpha, x => panel.alpha = x, 0, time);
                }
            );
    }

    public void ForceFinishFade(float time)
    {
        panel.alpha = 1.0f;
        DOTween.To(() => panel.alpha, x => panel.alpha = x, 0, time);
    }
}
