/*
 * Auto-scrolling credits. While the panel is enabled, each OnUpdate tick moves the scroll view by
 * speed until its local y reaches limitMove; Setup shows the panel and resets the scroll to its
 * start.
 */
using DG.Tweening;
using UnityEngine;

public class PanelCredits : PanelTransitions
{
    public UIScrollView scroll;
    public float speed;
    public float limitMove;

    private void OnEnable()
    {
        EventsManager.OnUpdate += DoUpdate;
    }

    private void OnDisable()
    {
        EventsManager.OnUpdate -= DoUpdate;
    }

    private void DoUpdate()
    {
        if (scroll.transform.localPosition.y < limitMove)
        {
            // Moves a fixed amount per tick, not scaled by frame time.
            scroll.MoveRelative(new Vector3(0, speed, 0));
        }
    }

    public void Setup()
    {        
        Show(0.0f);
        scroll.ResetPosition();
    }

    public void OnClose()
    {
        Hide();
    }
}
