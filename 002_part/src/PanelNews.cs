/*
 * Records the news screen as the next screen, fires the analytics screen change, then stores it as
 * the common screen, and routes the Android back action to closing the panel.
 */
using UnityEngine;
using DG.Tweening;
using SmartLocalization;

public class PanelNews : PanelTransitions
{
    public void Setup()
    {
        PersistentDataObject.instance.SetString(STRING_PARAMS.screenNext, "partidas_news");
        AnalyticsManager.instance.ScreenChange();
        PersistentDataObject.instance.SetString(STRING_PARAMS.commonScreen, "partidas_news");

        AndroidBack.instance.currentAction = OnClose;
    }

    public void OnClose()
    {
        Hide();
    }

}
