// Stand-in for the NGUI library: TweenAlpha, a component fading the alpha of the widget or panel
// on its object over game time, after an optional delay.
using UnityEngine;

public class TweenAlpha : MonoBehaviour
{
    float from, to, duration, delay, mTime;
    UIRect mRect;

    float value
    {
        get { return mRect != null ? mRect.alpha : 1f; }
        set { if (mRect != null) mRect.alpha = value; }
    }

    // Fades from the current alpha to alpha; a zero duration applies it at once.
    public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay = 0f)
    {
        TweenAlpha tw = go.GetComponent<TweenAlpha>();
        if (tw == null) tw = go.AddComponent<TweenAlpha>();
        tw.mRect = go.GetComponent<UIRect>();
        tw.from = tw.value;
        tw.to = alpha;
        tw.duration = duration;
        tw.delay = delay;
        tw.mTime = 0f;
        tw.enabled = duration > 0f;
        if (duration <= 0f) tw.value = alpha;
        return tw;
    }

    void Update()
    {
        mTime += Time.deltaTime;
        if (mTime < delay) return;
        float k = Mathf.Clamp01((mTime - delay) / duration);
        value = from + (to - from) * k;
        if (k >= 1f) enabled = false;
    }
}
