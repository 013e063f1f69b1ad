using UnityEngine;
using DG.Tweening;
using System;

public class PanelTransitions : MonoBehaviour
{
    public UIPanel panel;

    public TypeTransitions type;
    public float FadeTime;

    public enum TypeTransitions
    {
        None,
        Fade,
        Punch
    }

    #region PublicMethods

    /// <summary>
    /// Ocultar personalizado
    /// </summary>
    public virtual void Hide()
    {
        Hide(false);
    }

    /// <summary>
    /// Oculta con un transition Type que definimos por editor
    /// </summary>
    /// <param name="obligue">Si queremos que la transicion sea instantanea</param>
    public virtual void Hide(bool obligue, float delay = 0.0f)
    {
        if (type == TypeTransitions.None)
        {
            gameObject.SetActive(false);
        }
        else if (type == TypeTransitions.Fade)
        {
            if (obligue)
            {
                // Alpha is set at once, so an instant hide shows nothing during its delay.
                panel.alpha = 0.0f;

                if (delay > 0)
                {
                    Invoke("DesactiveInTime", delay);
                }

                else
                {
                    DesactiveInTime();
                }
            }
            else
            {
                TweenAlpha.Begin(gameObject, FadeTime, 0.0f, delay);
                // Deactivation is timed to the end of the fade because TweenAlpha gives no
                // callback here.
                Invoke("DesactiveInTime", delay + FadeTime);
            }
        }
        else if (type == TypeTransitions.Punch)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Se muestra con una =animación que definimos por editor
    /// </summary>
    public virtual void Show(float delay = 0.0f)
    {
        // A fade-out still running must not switch the panel off once it is shown again.
        CancelInvoke("DesactiveInTime");
        gameObject.SetActive(true);

        if (type == TypeTransitions.None)
        {

        }
        else if (type == TypeTransitions.Fade)
        {

            // Starts from transparent so the fade-in is the same whether or not the panel was
            // already visible.
            panel.alpha = 0.0f;

            TweenAlpha.Begin(gameObject, FadeTime, 1.0f, delay);
        }
        else if (type == TypeTransitions.Punch)
        {
            // Vibrato 0 and elasticity 1 give one outward pulse of 10% over FadeTime.
            transform.DOPunchScale(Vector3.one * 0.1f, FadeTime, 0, 1.0f);
        }

    }


    public virtual void ShowWithHide(float timeToHide, float delay = 0.0f)
    {
        Show(delay);

        // timeToHide is counted from this call, not from the end of the delay. It calls the
        // parameterless Hide, so the hide is animated.
        Invoke("Hide", timeToHide);
    }

    #endregion

    #region PrivateMethods
    void DesactiveInTime()
    {
        gameObject.SetActive(false);
    }
    #endregion

}
