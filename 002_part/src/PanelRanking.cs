/*
 * Shows global, local and friends rankings in three scroll views that are all active at once and
 * switched only by panel alpha. Show selects the global tab, updates the tab sprites and starts
 * LoadRanking. LoadRanking waits for the ranking manager to finish loading, fills the pre-built
 * RankItem lists, lays out the grids and springs the global view toward the player's own row. The
 * player's row index in each list is kept in fields so the tab handlers can scroll back to it.
 * Within this class the friends view is only shown or hidden; its list is never filled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelRanking : PanelTransitions
{
    public UISprite buttonGlobal;
    public UISprite buttonLocale;
    public UISprite buttonFriends;
    public UIScrollView scrollRankLocal;
    public UIGrid gridRankLocal;
    public UIScrollView scrollRankGlobal;
    public UIGrid gridRankGlobal;
    public UIScrollView scrollRankFriends;
    public UIGrid gridRankFriends;
    public GameObject rankGlobalSeparator;
    public GameObject rankLocalSeparator;
    public UILabel labRankReachGlobal,labRankReachLocale;
    public RankItem rankItemPrefab;
    public List<RankItem> listRankGlobal,listRankLocal,listRankFriends;

    
    private RankSelected rankSelected;
    private enum RankSelected
    {
        Global,
        Locale,
        Friends
    }

    /// <summary>
    /// Holds the player's row index in each list. If the player is absent from a loaded list, the
    /// field keeps its previous value (0 on first load).
    /// </summary>
    private int idRankMeGlobal,idRankMeLocale;
    
    #region Inicialization    
    IEnumerator LoadRanking()
    {
        // All views stay transparent while the lists are filled and laid out.
        scrollRankGlobal.panel.alpha = 0;
        scrollRankLocal.panel.alpha = 0;
        scrollRankFriends.panel.alpha = 0;
        yield return null;

        // Loading runs as its own coroutine; this one polls once per frame until IsRankingLoaded
        // becomes true.
        StartCoroutine(GameManager.instance.rankingManager.LoadRankingInfo());
        while (!GameManager.instance.rankingManager.IsRankingLoaded)
        {
            yield return null;
        }

        int id = 0;
        rankGlobalSeparator.SetActive(false);
        // RankItems beyond the loaded data are hidden. Loaded entries beyond the number of
        // RankItems are never shown.
        foreach (RankItem rank in listRankGlobal)
        {
            if (id < GameManager.instance.rankingManager.rankGlobal.Count)
            {
                var data = GameManager.instance.rankingManager.rankGlobal[id];
                rank.gameObject.SetActive(true);
                rank.Setup(data.position, data.idPlayer, data.idColor, data.idPattern, data.idDetail, data.playerName, data.cups, data.idFacebook,data.idFlag);
                if (data.idPlayer == GameManager.instance.playerManager.idplayers)
                {
                    idRankMeGlobal = id;
                    // Runs only for a player at index 10 or more. For example, index 12 at
                    // position 200 gives min(12 - 9, 5) = 3, then 200 - 11 - 3 = 186. The
                    // separator appears only when the result is above zero, and the number
                    // replaces "#" in the PlayersToReach text.
                    if (id >= 10)
                    {
                        int reachPlayer = id - 9;
                        if (reachPlayer >= 5)
                            reachPlayer = 5;
                        reachPlayer = data.position - 11 - reachPlayer;
                        rankGlobalSeparator.SetActive(reachPlayer>0);
                        labRankReachGlobal.text = SmartLocalization.LanguageManager.Instance.GetTextValue("PlayersToReach").Replace("#",reachPlayer.ToString());
                    }
                }
            }
            else
                rank.gameObject.SetActive(false);

            id++;
        }
        id = 0;
        rankLocalSeparator.SetActive(false);
        foreach (RankItem rank in listRankLocal)
        {
            if (id < GameManager.instance.rankingManager.rankLocale.Count)
            {
                var data = GameManager.instance.rankingManager.rankLocale[id];
                rank.gameObject.SetActive(true);
                rank.Setup(data.position, data.idPlayer, data.idColor, data.idPattern, data.idDetail, data.playerName, data.cups, data.idFacebook,data.idFlag);
                if (data.idPlayer == GameManager.instance.playerManager.idplayers)
                {
                    idRankMeLocale = id;
                    // Uses the same calculation as the global list, applied to local positions and
                    // the local separator and label.
                    if (id >= 10)
                    {
                        int reachPlayer = id - 9;
                        if (reachPlayer >= 5)
                            reachPlayer = 5;
                        reachPlayer = data.position - 11 - reachPlayer;
                        rankLocalSeparator.SetActive(reachPlayer > 0);
                        labRankReachLocale.text = SmartLocalization.LanguageManager.Instance.GetTextValue("PlayersToReach").Replace("#", reachPlayer.ToString());
                    }
                }
            }
            else
                rank.gameObject.SetActive(false);

            id++;
        }     

        // Rows were just activated, so each grid is repositioned and its scroll view reset on
        // separate end-of-frame steps. This means the row positions read below reflect the final
        // layout.
        yield return new WaitForEndOfFrame();
        gridRankGlobal.Reposition();
        yield return new WaitForEndOfFrame();
        scrollRankGlobal.ResetPosition();
        yield return null;

        yield return new WaitForEndOfFrame();
        gridRankLocal.Reposition();
        yield return new WaitForEndOfFrame();
        scrollRankLocal.ResetPosition();

        yield return new WaitForEndOfFrame();
        scrollRankGlobal.panel.alpha = 1;
        // Only the global view becomes visible, because Show always selects the global tab.
        scrollRankLocal.panel.alpha = 0;
        scrollRankFriends.panel.alpha = 0;

        // Scroll to the player's row when at least four rows from either end; near the bottom,
        // lock on the fourth-from-last row (the first, with fewer than four) so the list does not
        // scroll past its end. A player in the first four rows stays at the top.
        if (idRankMeGlobal >= 4 && idRankMeGlobal <= GameManager.instance.rankingManager.rankGlobal.Count - 4)
            SpringPanel.Begin(scrollRankGlobal.gameObject, new Vector3(0, -listRankGlobal[idRankMeGlobal].transform.localPosition.y + scrollRankGlobal.panel.baseClipRegion.y, 0), 8);
        else if (idRankMeGlobal >= GameManager.instance.rankingManager.rankGlobal.Count - 4)
            SpringPanel.Begin(scrollRankGlobal.gameObject, new Vector3(0, -listRankGlobal[System.Math.Max(0, GameManager.instance.rankingManager.rankGlobal.Count - 4)].transform.localPosition.y + scrollRankGlobal.panel.baseClipRegion.y, 0), 8);
    }
    

    /// <summary>
    /// Every show resets to the global tab and reloads both lists. It also records the screen
    /// change for analytics and points the back button at OnClose.
    /// </summary>
    public override void Show(float delay = 0)
    {
        base.Show(delay);
        rankSelected = RankSelected.Global;
        scrollRankGlobal.gameObject.SetActive(true);
        scrollRankLocal.gameObject.SetActive(true);
        scrollRankFriends.gameObject.SetActive(true);
        SetDesign();
        StartCoroutine(LoadRanking());

        PersistentDataObject.instance.SetString(STRING_PARAMS.screenNext, "partidas_ranking");
        AnalyticsManager.instance.ScreenChange();
        PersistentDataObject.instance.SetString(STRING_PARAMS.commonScreen, "partidas_ranking");

        AndroidBack.instance.currentAction = OnClose;
    }

    public void OnClose()
    {
        Hide();
    }
    #endregion

    #region Design
    /// <summary>
    /// Gives the selected tab the TabOn sprite and the other two TabOff. MakePixelPerfect then
    /// resizes each button to its new sprite.
    /// </summary>
    void SetDesign()
    {
        switch (rankSelected)
        {
            case RankSelected.Global:
                buttonGlobal.spriteName = "TabOn";
                buttonLocale.spriteName = "TabOff";
                buttonFriends.spriteName = "TabOff";
                break;
            case RankSelected.Locale:
                buttonGlobal.spriteName = "TabOff";
                buttonLocale.spriteName = "TabOn";
                buttonFriends.spriteName = "TabOff";
                break;
            case RankSelected.Friends:
                buttonGlobal.spriteName = "TabOff";
                buttonLocale.spriteName = "TabOff";
                buttonFriends.spriteName = "TabOn";
                break;
        }

        buttonGlobal.MakePixelPerfect();
        buttonLocale.MakePixelPerfect();
        buttonFriends.MakePixelPerfect();
    }
    #endregion

    #region Events   
    /// <summary>
    /// Does nothing when the tab is already selected. Otherwise it makes the global view visible
    /// and springs it toward the player's row, using the same bounds as LoadRanking.
    /// </summary>
    public void OnTabGlobal()
    {
        if (rankSelected != RankSelected.Global)
        {
            rankSelected = RankSelected.Global;
            SetDesign();
            scrollRankGlobal.panel.alpha = 1;
            scrollRankLocal.panel.alpha = 0;
            scrollRankFriends.panel.alpha = 0;           
            SpringPanel.Begin(scrollRankGlobal.gameObject, new Vector3(0, -listRankGlobal[idRankMeGlobal].transform.localPosition.y + scrollRankGlobal.panel.baseClipRegion.y, 0), 8);

            if (idRankMeGlobal >= 4 && idRankMeGlobal <= GameManager.instance.rankingManager.rankGlobal.Count - 4)
                SpringPanel.Begin(scrollRankGlobal.gameObject, new Vector3(0, -listRankGlobal[idRankMeGlobal].transform.localPosition.y + scrollRankGlobal.panel.baseClipRegion.y, 0), 8);
            else if (idRankMeGlobal >= GameManager.instance.rankingManager.rankGlobal.Count - 4)
                SpringPanel.Begin(scrollRankGlobal.gameObject, new Vector3(0, -listRankGlobal[System.Math.Max(0, GameManager.instance.rankingManager.rankGlobal.Count - 4)].transform.localPosition.y + scrollRankGlobal.panel.baseClipRegion.y, 0), 8);
        }
    }

    /// <summary>
    /// Same switch as the global tab, using the local list, its stored row index and its scroll
    /// view.
    /// </summary>
    public void OnTabLocale()
    {
        if (rankSelected != RankSelected.Locale)
        {
            rankSelected = RankSelected.Locale;
            SetDesign();
            scrollRankGlobal.panel.alpha = 0;
            scrollRankLocal.panel.alpha = 1;
            scrollRankFriends.panel.alpha = 0;

            if (idRankMeLocale >= 4 && idRankMeLocale <= GameManager.instance.rankingManager.rankLocale.Count - 4)
                SpringPanel.Begin(scrollRankLocal.gameObject, new Vector3(0, -listRankLocal[idRankMeLocale].transform.localPosition.y + scrollRankLocal.panel.baseClipRegion.y, 0), 8);
            else if (idRankMeLocale >= GameManager.instance.rankingManager.rankLocale.Count - 4)
                SpringPanel.Begin(scrollRankLocal.gameObject, new Vector3(0, -listRankLocal[System.Math.Max(0, GameManager.instance.rankingManager.rankLocale.Count - 4)].transform.localPosition.y + scrollRankLocal.panel.baseClipRegion.y, 0), 8);
        }
    }

    /// <summary>
    /// Only changes tab sprites and visibility; no scroll target is set for friends.
    /// </summary>
    public void OnTabFriends()
    {
        if (rankSelected != RankSelected.Friends)
        {
            rankSelected = RankSelected.Friends;
            SetDesign();   
            scrollRankGlobal.panel.alpha = 0;
            scrollRankLocal.panel.alpha = 0;
            scrollRankFriends.panel.alpha = 1;          
        }
    }
    #endregion

    #region Actions   
    #endregion
}
