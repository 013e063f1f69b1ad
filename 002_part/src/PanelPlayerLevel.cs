/*
 * Shows a level-up panel for the player's character. Setup computes the character stats at the
 * previous level and at the current level, writes the old values into four labels, and adds a
 * yellow "+gain" suffix to each stat that rose. It queues one UpgradeStat per raised stat, then
 * shows the panel and starts the LevelUp coroutine. LevelUp plays a timed sequence: the level-bar
 * sweep and progress drain, the new level number, the stats box, one counting animation per queued
 * stat, and finally the OK button. Each Setup call destroys the particle objects of the previous
 * list before building a new one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PanelPlayerLevel : PanelTransitions
{
    public UILabel labLevel, labLevelUp;
    public GameObject containerStats;
    public UILabel labPower, labTackle, labShot, labResistence;
    public GameObject buttonOk;
    public ParticleSystem fxTopBarLevelBar, fxLevelUpParticle, fxTopBarLevelUp, particleStatUpgrade;
    public float posInitTopBarLevelBar,posEndTopBarLevelBar;
    /// <summary>
    /// prevStats holds the stats at level pLevel - 1. afterStats starts as the stats at pLevel,
    /// then goes through SetDiferenceStats with prevStats, and after that its values are shown as
    /// the "+" amounts.
    /// </summary>
    private GameInfoManager.CardCharacterStats prevStats,afterStats;
    /// <summary>
    /// Holds one entry per raised stat. AddStat fills it in Setup and LevelUp plays the entries in
    /// order. Each entry owns a particle system instantiated under this panel.
    /// </summary>
    private List<LevelUpCard.UpgradeStat> listUpgradeStat;

    #region Inicialization    
    public void Setup()
    {
        // The particles of an earlier level-up are not needed any more.
        if (listUpgradeStat != null)
            foreach (LevelUpCard.UpgradeStat stat in listUpgradeStat) Destroy(stat.particleStat.gameObject);
        listUpgradeStat = new List<LevelUpCard.UpgradeStat>();
        GameInfoManager.CardStats newLevel = GameManager.instance.gameInfoManager.listCards[0].Clone();
        prevStats = GameManager.instance.gameInfoManager.listCardCharacters[0].Clone();
        afterStats = GameManager.instance.gameInfoManager.listCardCharacters[0].Clone();
        // Stats at the level left (pLevel - 1) and at pLevel are both computed from fresh clones
        // of entry 0, so the two results never share state; newLevel is reused only as a scratch
        // output.
        GameManager.instance.playerManager.cardsManager.CalculateCharacterProgress(0, GameManager.instance.playerManager.pLevel - 1, null,ref prevStats,ref newLevel);
        GameManager.instance.playerManager.cardsManager.CalculateCharacterProgress(0, GameManager.instance.playerManager.pLevel, null, ref afterStats,ref newLevel);
        // From here on, a value above zero in afterStats triggers the "+" suffix and an animated
        // upgrade for that stat.
        afterStats.SetDiferenceStats(prevStats);
        labLevel.text = (GameManager.instance.playerManager.pLevel-1).ToString();

        // Stats are shown doubled and rounded. For example, a previous force of 3.4 with a rise of
        // 0.5 displays as "7 +1" (6.8 rounds to 7, and 0.5 doubled is 1). The [FFDA2DFF] tag
        // colours the suffix in the label markup.
        if (afterStats.force > 0)
        {
            labPower.text = (Mathf.RoundToInt(prevStats.force * 2)).ToString() + " [FFDA2DFF]+" + (Mathf.RoundToInt(afterStats.force * 2)).ToString();
            AddStat(labPower, Mathf.RoundToInt(prevStats.force * 2), Mathf.RoundToInt(afterStats.force * 2));
        }
        else
            labPower.text = Mathf.RoundToInt(prevStats.force * 2).ToString();

        if (afterStats.hitPlayer > 0)
        {
            labTackle.text = (Mathf.RoundToInt(prevStats.hitPlayer*2)).ToString() + " [FFDA2DFF]+" + Mathf.RoundToInt(afterStats.hitPlayer * 2).ToString();
            AddStat(labTackle, Mathf.RoundToInt(prevStats.hitPlayer * 2), Mathf.RoundToInt(afterStats.hitPlayer * 2));
        }
        else
            labTackle.text = Mathf.RoundToInt(prevStats.hitPlayer * 2).ToString();

        if (afterStats.shotBall > 0)
        {
            labShot.text = (Mathf.RoundToInt(prevStats.shotBall * 2)).ToString() + " [FFDA2DFF]+" + Mathf.RoundToInt(afterStats.shotBall*2).ToString();
            AddStat(labShot, Mathf.RoundToInt(prevStats.shotBall * 2), Mathf.RoundToInt(afterStats.shotBall * 2));
        }
        else
            labShot.text = Mathf.RoundToInt(prevStats.shotBall * 2).ToString();

        if (afterStats.resistencePlayer > 0)
        {
            labResistence.text = (Mathf.RoundToInt(prevStats.resistencePlayer * 2)).ToString() + " [FFDA2DFF]+" + Mathf.RoundToInt(afterStats.resistencePlayer * 2).ToString();
            AddStat(labResistence, Mathf.RoundToInt(prevStats.resistencePlayer * 2), Mathf.RoundToInt(afterStats.resistencePlayer * 2));
        }
        else
            labResistence.text = Mathf.RoundToInt(prevStats.resistencePlayer * 2).ToString();



        // These elements must be hidden before Show so the panel opens without them; the LevelUp
        // coroutine reveals them one by one.
        containerStats.SetActive(false);
        buttonOk.SetActive(false);
        labLevelUp.gameObject.SetActive(false);

        Show();
        // Started after every AddStat call, so the coroutine iterates the complete list.
        StartCoroutine(LevelUp());        
    }

    public void OnClose()
    {
        Hide();
    }

    /// <summary>
    /// endStat is stored as a total (initStat plus the rise), so the count in LevelUp runs from the
    /// old value to the new one. For example, 7 and 1 count from 7 to 8. The particle is parented
    /// to this panel and placed at the label's world position, but it is not played yet.
    /// </summary>
    public void AddStat(UILabel labStat,int initStat, int endStat)
    {
        LevelUpCard.UpgradeStat newStat = new LevelUpCard.UpgradeStat();
        newStat.labStat = labStat;
        newStat.initStat = initStat;
        newStat.endStat = initStat+ endStat;
        newStat.particleStat = Instantiate(particleStatUpgrade, transform, false);
        newStat.particleStat.transform.position = labStat.transform.position;
        listUpgradeStat.Add(newStat);
    }

    /// <summary>
    /// About 3.7 seconds pass (0.3 + 2.1 + 1 + 0.3) before the first stat counts. Each queued stat
    /// then takes 0.5 s, so with three raised stats the OK button appears after about 5.2 s.
    /// </summary>
    IEnumerator LevelUp()
    {
        yield return new WaitForSeconds(0.3f);

        fxTopBarLevelBar.Play();
        // The bar effect is reset to posInitTopBarLevelBar and slid to posEndTopBarLevelBar over
        // 2.1 s. That matches the progress tween and the wait below, so all three end together.
        fxTopBarLevelBar.transform.localPosition = new Vector3(posInitTopBarLevelBar, fxTopBarLevelBar.transform.localPosition.y, 0);
        fxTopBarLevelBar.transform.DOLocalMoveX(posEndTopBarLevelBar, 2.1f);
        fxTopBarLevelUp.Play();
        fxLevelUpParticle.Play();
        // Drains the top info progress slider from 1 to 0 over the same 2.1 s.
        DOTween.To((() => 1), x => GameManager.instance.menuDirector.topInfo.progressLevel.value = x, 0f, 2.1f);
        

        yield return new WaitForSeconds(2.1f);
        fxTopBarLevelBar.Stop();
        // The label switches here from pLevel - 1, written in Setup, to the current level.
        labLevel.text = GameManager.instance.playerManager.pLevel.ToString();
        labLevel.transform.DOPunchScale(Vector3.one * 0.5f, 0.4f, 0);
        labLevelUp.gameObject.SetActive(true);
        labLevelUp.transform.DOPunchScale(Vector3.one * 0.5f, 0.4f, 0);

        yield return new WaitForSeconds(1);
        containerStats.SetActive(true);
        containerStats.transform.DOPunchScale(Vector3.one * 0.1f, 0.2f, 0);

        yield return new WaitForSeconds(0.3f);
        foreach (LevelUpCard.UpgradeStat stat in listUpgradeStat)
        {
            stat.particleStat.Play();

            // Counts the label as integers from initStat to endStat over 0.5 s, replacing the "+N"
            // text written in Setup. The three punches of 0.5/3 s fill the same half second that
            // the wait below allows.
            DOTween.To((() => stat.initStat), x => stat.labStat.text = x.ToString(), stat.endStat, 0.5f);
            stat.labStat.transform.DOPunchScale(Vector3.one * 0.2f, 0.5f / 3f, 0).SetLoops(3);
            yield return new WaitForSeconds(0.5f);
        }
        buttonOk.SetActive(true);
        buttonOk.transform.DOPunchScale(Vector3.one * 0.1f, 0.2f, 0);
    }
    #endregion
    #region Design    
    #endregion
    #region Events   
    #endregion
    #region Actions   
    #endregion
}
