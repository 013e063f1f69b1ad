/*
 * Plays the card level-up animation as a coroutine. Show activates the object and runs _Show. The
 * progress counter and bar drain over timeBarDown while particles sweep across. The upgraded card
 * is then revealed and punched, and each stat queued with AddStat counts up in turn. At the end
 * the upgrade button is restored, the card stats panel is refreshed, the card change is broadcast
 * and, if asked, the player level panel is set up. AddStat calls belong before Show. Hide clears
 * the queued stats and destroys their particle instances.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class LevelUpCard : MonoBehaviour
{
    public ProgressCard progress;

    public BoxCollider boxCollider;

    public float timeBarDown;

    public ParticleSystem particleCards;
    public ParticleSystem particleCardsMove;
    public float posInitFXCard;
    public float posEndFXCard;

    public ParticleSystem particleCardLevelUp;

    public UISprite cardWhite;

    public UISprite cardUpLevel;

    [System.Serializable]
	public class UpgradeStat
    {
		public UILabel labStat;
		public int initStat;
		public int endStat;
		public ParticleSystem particleStat;
    }
    public ParticleSystem particleStatUpgrade;
    public float timeUpgradeStat;
    /// <summary>
    /// Filled by AddStat and emptied by Hide. Without Hide between runs, the stats from earlier
    /// runs would play again.
    /// </summary>
    public List<UpgradeStat> listUpgradeStat = new List<UpgradeStat>();

    IEnumerator _Show(bool playerLevelUp)
    {
        // The collider stays enabled for the whole animation. It is turned off only at the end and
        // in Hide.
        boxCollider.enabled = true;
        GameManager.instance.menuDirector.panelMenu.panelScreens.panelDeck.containerDeck.panelCardStats.buttonUpgrade.gameObject.SetActive(false);
        cardWhite.alpha = 0;

        particleCards.Play();
        particleCardsMove.Play();
        particleCardsMove.transform.localPosition = new Vector2(posInitFXCard, particleCards.transform.localPosition.y);

        // cardWhite fades from transparent to opaque while the bar drains, then is hidden at once
        // when the upgraded card appears.
        TweenAlpha.Begin(cardWhite.gameObject, timeBarDown, 1f, 0);
        progress.fxBarFull.Stop();

        // Counts the card amount down by the cards spent. For example, 12 cards with 10 needed
        // shows 12 down to 2.
        DOTween.To
        (
            ()=> progress.amountCards,
            x=> progress.UpdateTextExternaly(x),
            progress.amountCards - progress.needCards,
            timeBarDown
        );
        // Drives the bar fill from 1 to 0 through UpdateBarExternaly over the same timeBarDown.
        DOTween.To
        (
            ()=> 1f,
            x=> progress.UpdateBarExternaly(x),
            0f,
            timeBarDown
        );

        particleCardsMove.transform.DOLocalMoveX(posEndFXCard, timeBarDown);

        // The extra 0.1 seconds lets the drain tweens finish before the particles stop and the
        // card swaps.
        yield return new WaitForSeconds(timeBarDown + 0.1f);

        particleCards.Stop();
        particleCardsMove.Stop();

        cardWhite.alpha = 0;      
        cardUpLevel.alpha = 1;

        // The character can be null, so its upgrade animation runs only when one is shown.
        if(GameManager.instance.menuDirector.panelMenu.panelScreens.panelDeck.containerDeck.panelCardStats.character != null)
        {
            GameManager.instance.menuDirector.panelMenu.panelScreens.panelDeck.containerDeck.panelCardStats.character.characterAnimator.DoUpgradeUI();
        }
        GameManager.instance.menuDirector.panelMenu.panelScreens.panelDeck.containerDeck.panelCardStats.cardItem.transform.DOPunchScale(Vector3.one * 0.4f, 0.3f);

        particleCardLevelUp.Play();

        yield return new WaitForSeconds(0.5f);

        // Stats animate one after another, and each waits timeUpgradeStat. Three stats at 0.6
        // seconds each take 1.8 seconds.
        foreach (UpgradeStat stat in listUpgradeStat)
        {
			stat.particleStat.Play();
			DOTween.To
			(
				()=> stat.initStat,
				x => stat.labStat.text = x.ToString(),
				stat.endStat,
				timeUpgradeStat
			);
			// Three punches of timeUpgradeStat/3 each fill the same time as the count-up.
			stat.labStat.transform.DOPunchScale(Vector3.one * 0.2f,timeUpgradeStat/3f).SetLoops(3);

            yield return new WaitForSeconds(timeUpgradeStat);
		}         

        particleCardLevelUp.Stop();

        boxCollider.enabled = false;
        GameManager.instance.menuDirector.panelMenu.panelScreens.panelDeck.containerDeck.panelCardStats.buttonUpgrade.gameObject.SetActive(true);
        GameManager.instance.menuDirector.panelMenu.panelScreens.panelDeck.containerDeck.panelCardStats.Setup();
		
		EventsManager.CastChangeCardPlayer(GameManager.instance.menuDirector.panelMenu.panelScreens.panelDeck.containerDeck.panelCardStats.cardPlayer);

        if (playerLevelUp)
        {
            GameManager.instance.menuDirector.panelMenu.panelPlayerLevel.Setup();
        }
    }

	public void Show(bool playerLevelUp)
	{
        gameObject.SetActive(true);
		StartCoroutine(_Show(playerLevelUp));
	}

    public void AddStat(UILabel labStat,int initStat,int endStat)
    {
		UpgradeStat u = new UpgradeStat();

		u.labStat = labStat;
        u.initStat = initStat;
        // The third argument is an increment: AddStat(label, 50, 5) counts from 50 to 55.
        u.endStat = initStat + endStat;

        // Each stat gets its own particle instance, parented here and then placed at the label's
        // world position. Hide destroys these instances.
        u.particleStat = Instantiate(particleStatUpgrade,transform,false);
		u.particleStat.transform.position = labStat.transform.position;

		listUpgradeStat.Add(u);
    }
    public void Hide()
    {
		boxCollider.enabled = false;
		cardWhite.alpha = 0;
        cardUpLevel.alpha = 0;
        particleCards.Stop();
        particleCardsMove.Stop();
        particleCardLevelUp.Stop();

        if (listUpgradeStat != null)
        {
            foreach (UpgradeStat u in listUpgradeStat)
            {
                Destroy(u.particleStat.gameObject);
            }
        }
        listUpgradeStat = new List<UpgradeStat>();
    }
}
