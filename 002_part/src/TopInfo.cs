/*
 * The top bar showing player level with its progress, coins and gems. Each Update method writes
 * its label and plays a short scale punch on its container, and the stats-change event refreshes
 * all three while enabled. Tapping coins or gems opens the shop only after the menu tutorial has
 * finished.
 */
using UnityEngine;
using DG.Tweening;

public class TopInfo : MonoBehaviour
{
	public UILabel labLevel;
	public UIProgressBar progressLevel;
	public UILabel labCoins;
	public UILabel labGems;
	public UISprite coinIcon;
	public UISprite gemIcon;
	public UISprite expIcon;

	public GameObject containerLevel;
	public GameObject containerCoins;
	public GameObject containerGems;

	Tweener twScaleLevel;
	Tweener twScaleCoins;
	Tweener twScaleGems;

	void OnEnable()
	{
		EventsManager.OnChangePlayerStats += ChangeStats;
	}

	void OnDisable()
	{
		EventsManager.OnChangePlayerStats -= ChangeStats;
	}

	public void ChangeStats()
	{
		// Nothing is refreshed while the player manager is absent.
		if(GameManager.instance.playerManager)
		{
			UpdateExp();
			UpdateCoins();
			UpdateGems();
		}
	}

	/// <summary>
	/// Scale is reset to one, and a new punch starts only when none is playing, so rapid updates do
	/// not stack and grow the container.
	/// </summary>
	void TweenResource(GameObject res, ref Tweener tweener)
	{
		res.transform.localScale = Vector3.one;

		if(tweener == null || !tweener.IsPlaying())
		{
			// Punches the scale by 0.1 over 0.07 seconds with vibrato 0 and elasticity 1.
			tweener = res.transform.DOPunchScale(Vector3.one * 0.1f, 0.07f, 0, 1f);
		}
	}

	public void UpdateCoins()
	{
		labCoins.text = GameManager.instance.playerManager.pCoins.ToString();
		TweenResource(containerCoins.gameObject, ref twScaleCoins);
	}

	public void UpdateGems()
	{
		labGems.text = GameManager.instance.playerManager.pGems.ToString();
		TweenResource(containerGems.gameObject, ref twScaleGems);
	}

	public void UpdateExp()
	{
		labLevel.text = GameManager.instance.playerManager.pLevel.ToString();
	    // Below level 13 the bar is exp divided by the exp of the levels entry at index pLevel -
	    // 1, for example level 1 with 30 of 60 gives 0.5; from level 13 the bar is hidden and the
	    // level container is not punched.
	    if (GameManager.instance.playerManager.pLevel < 13)
		{
			progressLevel.value = (float)GameManager.instance.playerManager.exp /
				(float)GameManager.instance.gameInfoManager.economyStat.playerLevels[GameManager.instance.playerManager.pLevel-1].exp;

			TweenResource(containerLevel.gameObject, ref twScaleLevel);
		}
		else
		{
			progressLevel.gameObject.SetActive(false);
		}
	}

	public void OnClickGems(){
		// Both resource taps open the shop through the bottom shop button, and only once the
		// tutorial phase is FinishTutorial.
		if(GameManager.instance.tutorialMenuDirector.tutorialMenuPhase == Structs.TutorialMenuPhase.FinishTutorial){
			GameManager.instance.menuDirector.panelMenu.bottomButtons.buttonShop.OnClick();
		}
	}

	public void OnClickGold(){
		if(GameManager.instance.tutorialMenuDirector.tutorialMenuPhase == Structs.TutorialMenuPhase.FinishTutorial){
			GameManager.instance.menuDirector.panelMenu.bottomButtons.buttonShop.OnClick();
		}
	}
}
