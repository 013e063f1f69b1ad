/*
 * Shows a scrollable row of stadium items. Setup gives each item its index. Show refreshes every
 * item's design, springs the scroll view so the player's current stadium is centred, and registers
 * OnClose for the Android back button.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelArenaScroll : PanelTransitions
{
    public UICenterOnChild centerChild;
    public UIScrollView scrollView;

    public List<StadiumItem> listStadiums;
    public override void Show(float delay = 0)
    {
        base.Show(delay);

        for(int i = 0; i < listStadiums.Count; i++)
        {
            listStadiums[i].SetDesign();
        }

        // pStadium is used as an index into listStadiums, and its local position is negated so the
        // spring brings that item to the view's origin at strength 8.
        SpringPanel.Begin(scrollView.gameObject, -listStadiums[GameManager.instance.playerManager.pStadium].transform.localPosition, 8f);
        AndroidBack.instance.currentAction = OnClose;
    }
    public void Setup()
    {
        for(int i = 0; i < listStadiums.Count; i++)
        {
            listStadiums[i].Setup(i);
        }
    }

    public void OnClose()
    {
        Hide();
    }
}
