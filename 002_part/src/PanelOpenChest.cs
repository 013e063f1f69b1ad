/*
 * Runs the chest-opening screen as a tap-driven state machine held in chestOpenState. ShowChest
 * resets the panel, generates the reward list and spawns the chest object, and each tap goes to
 * OnNext, which moves the state on. ShowCard starts _ShowCard for the reward at currentIDReward;
 * that coroutine flies a card from the chest, fills the labels through SetRewardInfo, and counts
 * the amount up with CountAmountReward. ResetControls then advances the index, and once every
 * reward has been shown, ShowCardsResult lays them all out in tableResult. Every tween tagged
 * "TweenCards" is killed together when the player skips or leaves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

public class PanelOpenChest : PanelTransitions
{
	[Header("POSITIONS")]
	public Transform geoChest;
	public Transform geoCard;
	public Transform midPos;
	public Transform finishPos;
	public float posYInitChest;
	public float posYFinishChest;

	[Header("CARD INFO")]
	public ParticleSystem fxNewCard;
	public UILabel labNewCard;
	public UILabel labNameCard;
	public UILabel labRarityCard;
	public UILabel labLevelCard;
	public UIProgressBar progressCard;
	public UIWidget progressWidget;
	public UILabel labProgressCard;
    public UIWidget resourceWidget;
    public UISprite iconCoin;
    public UISprite iconGem;
    public UILabel labResourcesAmount;
	public CardChest cardChestPrefab;
	public UIWidget containerCardsLeft;
	public UILabel labCardsLeft;
	/// <summary>
	/// Kept so UpdateCardsLeft can kill a punch that is still running before it starts a new one.
	/// </summary>
	private DG.Tweening.Tweener tweenerContainerCardsLeft;

	[Header("OTHERS")]
	public UITable tableResult;
	public UILabel labObtained;

	/// <summary>
	/// The previous card, hidden when the next one appears or when a reveal is skipped.
	/// </summary>
	private CardChest cardChestLast;
	private CardChest cardChestCurrent;

	private Structs.ChestType chestType;
	private ChestController chest;

	/// <summary>
	/// Handle for the running _ShowCard, so a skip tap in OnNext can stop it partway through.
	/// </summary>
	private Coroutine showCardCoroutine;

	public Structs.ChestOpenState chestOpenState = Structs.ChestOpenState.Close;

	private List<RewardChest> listRewards;
	/// <summary>
	/// Index of the reward being shown. Only ResetControls increments it, so during ShowingCard it
	/// still points at the card on screen, which the skip path relies on.
	/// </summary>
	private int currentIDReward = 0;
	private RewardChest currentReward;

	/// <summary>
	/// Both tweeners are kept so each new punch can kill the previous one and reset the scale to
	/// one. Without this, rapid punches during counting would leave the widget at a drifted scale.
	/// </summary>
	private DG.Tweening.Tweener tweenerScaleCard;
    private DG.Tweening.Tweener tweenerScaleResource;

	/// <summary>
	/// Fades every info label and the progress and resource widgets to zero over 0.2s and stops the
	/// new-card effect. It is used before the next card replaces the current one and at the end of
	/// the chest.
	/// </summary>
	void HideCardInfo()
	{
		fxNewCard.Stop();

		TweenAlpha.Begin(this.labNewCard.gameObject, 0.2f, 0, 0);
		TweenAlpha.Begin(this.labNameCard.gameObject, 0.2f, 0, 0);
		TweenAlpha.Begin(this.labRarityCard.gameObject, 0.2f, 0, 0);
		TweenAlpha.Begin(this.labLevelCard.gameObject, 0.2f, 0, 0);
		TweenAlpha.Begin(this.progressWidget.gameObject, 0.2f, 0, 0);
		TweenAlpha.Begin(this.resourceWidget.gameObject, 0.2f, 0, 0);
	}

	/// <summary>
	/// Writes one counter value. For cards a cardsNeed of zero means no further level, shown as
	/// "value/MAX" with a full bar; otherwise, for example, value 3 and cardsNeed 4 give "3/4" and
	/// 0.75. For coins and gems only the number is written, and cardsNeed is ignored.
	/// </summary>
	void UpdateCardInfo(int value, int cardsNeed, RewardChest reward)
	{
		if(reward.rewardType == Structs.RewardType.Card)
		{
            if(cardsNeed != 0)
            {
                this.labProgressCard.text = value + "/" + cardsNeed;
                this.progressCard.value = value / (float)cardsNeed;
            }
            else
            {
                this.labProgressCard.text = value + "/MAX";
                this.progressCard.value = 1;
            }

			// The previous punch is killed and the scale reset first, so overlapping punches
			// always return to scale one.
			if(this.tweenerScaleCard != null)
			{
				this.tweenerScaleCard.Kill();
				this.progressCard.transform.localScale = Vector3.one;
			}

			this.tweenerScaleCard = this.progressCard.transform.DOPunchScale(Vector3.one * 0.1f, 0.05f, 5, 0.5f).SetId("TweenCards");
		}
        else
        {
            this.labResourcesAmount.text = value.ToString();

            if(this.tweenerScaleResource != null)
            {
                this.tweenerScaleResource.Kill();
                this.resourceWidget.transform.localScale = Vector3.one;
            }

            this.tweenerScaleResource = this.resourceWidget.transform.DOPunchScale(Vector3.one * 0.1f, 0.05f, 5, 0.5f).SetId("TweenCards");
        }
	}

	/// <summary>
	/// Counts from fromAmount up to fromAmount plus the reward in 20 steps spaced 0.05s apart,
	/// calling UpdateCardInfo whenever at least one whole unit has built up.
	/// </summary>
	IEnumerator CountAmountReward(int fromAmount, int cardsNeed, RewardChest reward)
	{
		float stepAmount = reward.amountReward / 20f;
		float currentAmount = 0;
		int amountRound = 0;
		int finalAmount = fromAmount + reward.amountReward;

		for (int i = 1; i <= 20; i++) 
		{
			currentAmount += stepAmount;

			// Any fraction is thrown away when the accumulator resets. With a reward of 30 the
			// step is 1.5, so each step adds only 1 and the loop ends 10 short; with a reward of 5
			// the step is 0.25, so every fourth step adds 1 and the loop ends exactly on 5.
			if(currentAmount >= 1)
			{
				amountRound = Mathf.FloorToInt(currentAmount);

				fromAmount += amountRound;

				UpdateCardInfo(fromAmount, cardsNeed, reward);

				currentAmount = 0;
			}

			yield return new WaitForSeconds(0.05f);
		}

		// Corrects any shortfall from the dropped fractions with one final update to the exact
		// total. A zero reward never updates and needs no correction.
		if(fromAmount != finalAmount)
			UpdateCardInfo(finalAmount, cardsNeed, reward);
	}

	/// <summary>
	/// Fills the labels for one reward and starts its counter. The player's totals already include
	/// the reward, so the counter starts at the total minus the reward and ends at the current
	/// total.
	/// </summary>
	void SetRewardInfo(RewardChest reward)
	{
		// Coins and gems share a layout: the progress bar is hidden, the matching icon is shown,
		// and zero is passed as cardsNeed because the resource branch of UpdateCardInfo does not
		// use it.
		if(reward.rewardType == Structs.RewardType.Coins)
		{
			this.labNewCard.gameObject.SetActive(false);

			labNameCard.text = SmartLocalization.LanguageManager.Instance.GetTextValue("OpenchestGold");


			labRarityCard.text = SmartLocalization.LanguageManager.Instance.GetTextValue("OpenchestResourceCard");
			labLevelCard.text = SmartLocalization.LanguageManager.Instance.GetTextValue("OpenchestYourGold");

			this.progressWidget.alpha = 0;

			this.labResourcesAmount.text = reward.amountReward.ToString();

			iconCoin.gameObject.SetActive(true);
			iconGem.gameObject.SetActive(false);

			StartCoroutine(CountAmountReward(GameManager.instance.playerManager.pCoins - reward.amountReward, 0, reward));
		}
		else if(reward.rewardType == Structs.RewardType.Gems)
		{
			this.labNewCard.gameObject.SetActive(false);

			labNameCard.text = SmartLocalization.LanguageManager.Instance.GetTextValue("OpenchestGems");

			labRarityCard.text = SmartLocalization.LanguageManager.Instance.GetTextValue("OpenchestResourceCard");
			labLevelCard.text = SmartLocalization.LanguageManager.Instance.GetTextValue("OpenchestYourGems");

			this.progressWidget.alpha = 0;

			this.labResourcesAmount.text = reward.amountReward.ToString();

            iconCoin.gameObject.SetActive(false);
			iconGem.gameObject.SetActive(true);

			StartCoroutine(CountAmountReward(GameManager.instance.playerManager.pGems - reward.amountReward, 0, reward));
		}
		else if(reward.rewardType == Structs.RewardType.Card)
		{
			GameInfoManager.CardStats cardStats = GameManager.instance.gameInfoManager.listCards[reward.idCard];
			CardPlayer cardPlayer = GameManager.instance.playerManager.cardsManager.GetCardPlayer(reward.idCard);

			// The card counts as new only if the owned count equals this reward at level 1,
			// meaning none were owned before.
			if(cardPlayer.amountCards == reward.amountReward && cardPlayer.level == 1)
			{
				this.labNewCard.gameObject.SetActive(true);
				this.fxNewCard.Play();
			}
			else
			{
				this.labNewCard.gameObject.SetActive(false);
				this.fxNewCard.Stop();
			}

			// The name key is built from idType padded to two digits, so an idType of 7 gives
			// "Character07Name" or "Spell07Name".
			if(cardStats.cardType == Structs.CardType.Character)
			{
				labNameCard.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Character" + cardStats.idType.ToString("D2") + "Name");
			}
			else
			{
				labNameCard.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Spell" + cardStats.idType.ToString("D2") + "Name");
			}


			labRarityCard.text = SmartLocalization.LanguageManager.Instance.GetTextValue("OpenchestRarity" + cardStats.cardRarity.ToString());
			labLevelCard.text = SmartLocalization.LanguageManager.Instance.GetTextValue("InventaryLevelLabel") + " " + cardPlayer.level;

			this.resourceWidget.alpha = 0;

			int cardsNeedWin = GameManager.instance.playerManager.cardsManager.GetCardsNeedToUpdate(cardPlayer.idCard, cardPlayer.level, cardStats.cardRarity);

			// The bar starts at the count before the reward, against the cards needed for the
			// current level, with zero meaning maxed. The counter below then runs it up to the
			// current count.
			if(cardsNeedWin != 0)
			{
				this.progressCard.value = (cardPlayer.amountCards - reward.amountReward) / (float)cardsNeedWin;
				this.labProgressCard.text = (cardPlayer.amountCards - reward.amountReward) + "/" + GameManager.instance.playerManager.cardsManager.GetCardsNeedToUpdate(cardPlayer.idCard, cardPlayer.level, cardStats.cardRarity);
			}
			else
			{
				this.progressCard.value = 1;
				this.labProgressCard.text = (cardPlayer.amountCards - reward.amountReward) + "/MAX";
			}

			StartCoroutine(CountAmountReward(cardPlayer.amountCards - reward.amountReward, GameManager.instance.playerManager.cardsManager.GetCardsNeedToUpdate(cardPlayer.idCard, cardPlayer.level, cardStats.cardRarity), reward));
		}
	}

	private List<CardChest> listCardChest;

	/// <summary>
	/// Reveal sequence for one reward. The card spawns at the chest's initCard point at zero scale
	/// and tilted. It grows and moves to midPos over 0.4s while turning to 180 on Y after 0.2s.
	/// After 0.7s it moves to finishPos and turns back to zero, so it flips face-up, while the
	/// labels fade in with staggered delays. After another 0.5s the rarity sound plays, the amount
	/// is shown, and control returns to OnNext.
	/// </summary>
	IEnumerator _ShowCard(RewardChest reward)
	{
        //Sonido:desplazamiento de cartas
        AkSoundEngine.PostEvent("Chest_Card_Move", this.gameObject);

		// Set first so that a tap during the animation goes to the skip branch of OnNext.
		this.chestOpenState = Structs.ChestOpenState.ShowingCard;

		currentReward = reward;

		cardChestLast = cardChestCurrent;

		if(cardChestLast != null)
		{
			cardChestLast.Hide();

            HideCardInfo();
		}

		cardChestCurrent = Instantiate(this.cardChestPrefab);
		cardChestCurrent.transform.SetParent(this.geoCard, false);

		cardChestCurrent.Setup(reward, true);

		cardChestCurrent.transform.position = chest.initCard.position;
		cardChestCurrent.transform.localScale = Vector3.zero;
		cardChestCurrent.transform.localEulerAngles = new Vector3(60, -95, 45);

		cardChestCurrent.transform.DOScale(1, 0.4f).SetEase(DG.Tweening.Ease.InSine).SetId("TweenCards");
		cardChestCurrent.transform.DOLocalMove(midPos.transform.localPosition, 0.4f, false).SetId("TweenCards");
		cardChestCurrent.transform.DOLocalRotate(new Vector3(0, 180, 0), 0.4f, RotateMode.Fast).SetDelay(0.2f).SetId("TweenCards");

		// Tracked so OnNext can destroy every revealed card when the panel closes.
		listCardChest.Add(cardChestCurrent);

		yield return new WaitForSeconds(0.7f);

		cardChestCurrent.transform.DOLocalMove(finishPos.transform.localPosition, 0.3f, false).SetDelay(0.2f).SetId("TweenCards");
		cardChestCurrent.transform.DOLocalRotate(Vector3.zero, 0.5f, RotateMode.Fast).SetId("TweenCards");

		SetRewardInfo(reward);

		TweenAlpha.Begin(this.labNewCard.gameObject, 0.5f, 1, 0);
		TweenAlpha.Begin(this.labNameCard.gameObject, 0.5f, 1, 0);
		TweenAlpha.Begin(this.labRarityCard.gameObject, 0.5f, 1, 0.2f);
		TweenAlpha.Begin(this.labLevelCard.gameObject, 0.5f, 1, 0.3f);
        if(reward.rewardType == Structs.RewardType.Card)
		    TweenAlpha.Begin(this.progressWidget.gameObject, 0.5f, 1, 0.4f);
        else
            TweenAlpha.Begin(this.resourceWidget.gameObject, 0.5f, 1, 0.4f);
        
        //Sonido: Giro de carta
        AkSoundEngine.PostEvent("Chest_Card_Turn", this.gameObject);

		yield return new WaitForSeconds(0.5f);

        //Sonido: Desvelamiento de la carta por rareza
        AkSoundEngine.PostEvent("Chest_Card_" + GameManager.instance.gameInfoManager.listCards[reward.idCard].cardRarity.ToString(), this.gameObject);
        
		this.cardChestCurrent.ShowAmount();

		// Reached only if no skip stopped the coroutine. The skip path calls ResetControls itself
		// through Invoke.
		ResetControls();
	}

	/// <summary>
	/// Called right after the coroutine starts, before the index advances, so it shows the rewards
	/// left after the current one. With five rewards, the first card gives "4".
	/// </summary>
	private void UpdateCardsLeft()
	{
		this.labCardsLeft.text = (this.listRewards.Count - this.currentIDReward - 1).ToString();

		if(this.tweenerContainerCardsLeft != null)			
			this.tweenerContainerCardsLeft.Kill();
			
		this.containerCardsLeft.gameObject.SetActive(true);
		this.containerCardsLeft.transform.localScale = Vector3.one;
		this.tweenerContainerCardsLeft = this.containerCardsLeft.transform.DOPunchScale(Vector3.one, 0.1f, 0, 1);
	}

	/// <summary>
	/// Called by name through Invoke in OnNext, so renaming it would silently break the skip path.
	/// </summary>
	void ResetControls()
	{
		this.currentIDReward ++;

		this.chestOpenState = Structs.ChestOpenState.FinishShowingCard;
	}

	/// <summary>
	/// Builds one small card per reward under tableResult, at scale 0.7 and hidden, and names each
	/// with a two-digit counter. It repositions the table after a short wait and then reveals the
	/// cards one by one, 0.2s apart. These cards are not in listCardChest; the next ShowChest
	/// destroys them by clearing tableResult's children.
	/// </summary>
	IEnumerator ShowCardsResult()
	{
		this.containerCardsLeft.gameObject.SetActive(false);

		int n = 0;

		List<CardChest> listCards = new List<CardChest>();

		foreach(RewardChest reward in listRewards)
		{
			CardChest cardChest = Instantiate(this.cardChestPrefab);
			cardChest.transform.SetParent(this.tableResult.transform, false);

			cardChest.Setup(reward, false);

			cardChest.name = "CardChest" + n.ToString("D2");

			cardChest.transform.localScale = Vector3.one * 0.7f;

			cardChest.widget.alpha = 0;

			listCards.Add(cardChest);

			n ++;
		}

		yield return new WaitForSeconds(0.3f);

		this.tableResult.Reposition();

		yield return new WaitForSeconds(0.1f);

		TweenAlpha.Begin(this.labObtained.gameObject, 0.2f, 1, 0);

		foreach(CardChest card in listCards)
		{
			card.widget.alpha = 1;

			card.transform.DOPunchScale(Vector3.one * 0.3f, 0.2f, 0, 1).SetId("TweenCards");

			card.ShowAmount();

			yield return new WaitForSeconds(0.2f);
		}
	}

	/// <summary>
	/// Entry point for a new chest: it resets state, position, alphas and leftovers from any
	/// previous chest, then generates the rewards and drops in the chest object.
	/// </summary>
	public void ShowChest(Structs.ChestType chestType, int arena)
	{
		this.chestType = chestType;

		this.chestOpenState = Structs.ChestOpenState.Close;

		if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.AbrirCofre_1)) {
			PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.TocaCofreAbierto_1);
			AnalyticsManager.instance.FtueLandmark();
		} else if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.AbrirCofre_2)) {
			PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.TocaCofreAbierto_2);
			AnalyticsManager.instance.FtueLandmark();
		}

        //Audio mediador del Desenvolvimiento del cofre
        AkSoundEngine.PostEvent("State_Unboxing", gameObject);
        
		// The chest is moved up to posYFinishChest when the rewards run out, so its Y is reset
		// here.
		this.geoChest.transform.localPosition = new Vector3(geoChest.transform.localPosition.x, posYInitChest, geoChest.transform.localPosition.z);

		listCardChest = new List<CardChest>();

		this.Show(0);

		this.fxNewCard.Stop();

		this.labNewCard.alpha = 0;

		// Removes the fade left by the last result screen before forcing the alpha to zero.
		Destroy(this.labObtained.GetComponent<TweenAlpha>());

		this.labObtained.alpha = 0;

		this.labNameCard.alpha = 0;
		this.labRarityCard.alpha = 0;
		this.labLevelCard.alpha = 0;
		this.progressWidget.alpha = 0;
        this.resourceWidget.alpha = 0;
		

		currentIDReward = 0;

		listRewards = GameManager.instance.chestsManager.GenerateChestReward(chestType, arena);

		// Any chest object and result cards from a previous opening are destroyed before the new
		// ones are created.
		if(this.chest != null)
			Destroy(this.chest.gameObject);

		foreach(Transform element in this.tableResult.transform)
			Destroy(element.gameObject);
		
		// The chest prefab is chosen by the integer value of the chest type. Setup passes this
		// panel to the chest, and DoNext starts its first step.
		this.chest = Instantiate(AssetBundleDirector.instance.LoadChestOpen((int)this.chestType));
		this.chest.transform.SetParent(this.geoChest.transform, false);
		this.chest.Setup(this);
		this.chest.DoNext();

        //Sonido: caida del cofre
        AkSoundEngine.PostEvent("Chest_Fall_" + ((int)this.chestType).ToString("D2"), gameObject);

		this.containerCardsLeft.gameObject.SetActive(false);

        PersistentDataObject.instance.SetString(STRING_PARAMS.tipoCofre, chestType.ToString());
        AnalyticsManager.instance.OpenChest();
	}

	/// <summary>
	/// Handles a tap according to the current state. Opening and Waiting are not handled here, so
	/// taps in those states do nothing.
	/// </summary>
	public void OnNext()
	{
		///ESTA OPEN
		if(this.chestOpenState == Structs.ChestOpenState.Close)
		{

			if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.TocaCofreAbierto_1)) {
				PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.PantallaCofre_1);
				AnalyticsManager.instance.FtueLandmark();
			} else if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.TocaCofreAbierto_2)) {
				PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.PantallaCofre_2);
				AnalyticsManager.instance.FtueLandmark();
			}

			chest.DoNext();
			this.chestOpenState = Structs.ChestOpenState.Opening;

            OpenChestSound();
		}
		///ESTA FINISHED
		else if(this.chestOpenState == Structs.ChestOpenState.FinishChest)
		{	

			this.chestOpenState = Structs.ChestOpenState.FinishResume;
            
            //Sonido: salida del cofre
            AkSoundEngine.PostEvent("State_Menu", gameObject);
            AkSoundEngine.PostEvent("UI_Chest_Out", gameObject);

			// Tagged tweens are killed before the cards are destroyed, so no tween is left
			// targeting a destroyed transform.
			DOTween.Kill("TweenCards");

			foreach(CardChest cardChest in this.listCardChest)
				Destroy(cardChest.gameObject);

            chest.DoGoOut();

			this.Hide(false, 0.5f);

			// In the free-chest tutorial phases, closing the results advances the tutorial step
			// and schedules its next phase after 0.6s.
			if(GameManager.instance.tutorialMenuActive)
			{
				if(GameManager.instance.tutorialMenuDirector.tutorialMenuPhase == Structs.TutorialMenuPhase.WaitOpenFreeChest
					|| GameManager.instance.tutorialMenuDirector.tutorialMenuPhase == Structs.TutorialMenuPhase.WaitOpenFreeChest2)
				{
					if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.RecuentoCartas_1)) {
						PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.CerrarRecuento_1);
						AnalyticsManager.instance.FtueLandmark();
					} else if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.RecuentoCartas_2)) {
						PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.CerrarRecuento_2);
						AnalyticsManager.instance.FtueLandmark();
					}

					StartCoroutine(GameManager.instance.tutorialMenuDirector.WaitForNextPhase(0.6f));
				}
			}

            EventsManager.CastChangePlayerStats();
		}
		else if(this.chestOpenState == Structs.ChestOpenState.FinishShowingCard)
		{
			// If rewards remain, the chest is asked for its next step and taps are ignored in
			// Waiting until the next card starts; otherwise the chest is finished and the results
			// are shown.
			if(this.currentIDReward < this.listRewards.Count)
			{				
				chest.DoNext();
				this.chestOpenState = Structs.ChestOpenState.Waiting;
			}
			else
			{
				this.chestOpenState = Structs.ChestOpenState.FinishChest;
				
				this.cardChestCurrent.Hide();

                HideCardInfo();

				// Moves the chest to its finish height, which the next ShowChest resets.
				this.geoChest.transform.DOLocalMoveY(posYFinishChest, 0.5f, false).SetId("TweenCards");

				if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.ApareceCarta_1_4)) {
					PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.RecuentoCartas_1);
					AnalyticsManager.instance.FtueLandmark();
				} else if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.ApareceCarta_2_5)) {
					PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.RecuentoCartas_2);
					AnalyticsManager.instance.FtueLandmark();
				}

				StartCoroutine(ShowCardsResult());
			}
		}
		else if(this.chestOpenState == Structs.ChestOpenState.ShowingCard)
		{
			// Skip: the reveal jumps to its final state at once.
			this.chestOpenState = Structs.ChestOpenState.Waiting;

			// Stopping the coroutine prevents its own ResetControls from running, so the Invoke
			// below is the only place the index advances.
			StopCoroutine (showCardCoroutine);

			DOTween.Kill("TweenCards");

			if(this.cardChestLast != null)
			{
				this.cardChestLast.Hide();
			}

			this.cardChestCurrent.transform.localPosition = this.finishPos.transform.localPosition;
			this.cardChestCurrent.transform.localEulerAngles = Vector3.zero;
			this.cardChestCurrent.transform.localScale = Vector3.one;

			// In-flight fades, some with delays, would otherwise keep writing alpha after it is
			// forced to one here.
			Destroy(this.labNewCard.GetComponent<TweenAlpha>());
			Destroy(this.labNameCard.GetComponent<TweenAlpha>());
			Destroy(this.labRarityCard.GetComponent<TweenAlpha>());
			Destroy(this.labLevelCard.GetComponent<TweenAlpha>());
			Destroy(this.progressWidget.GetComponent<TweenAlpha>());
            Destroy(this.resourceWidget.GetComponent<TweenAlpha>());

			this.labNewCard.alpha = 1;
			this.labNameCard.alpha = 1;
			this.labRarityCard.alpha = 1;
			this.labLevelCard.alpha = 1;
            if(currentReward.rewardType == Structs.RewardType.Card)
               this.progressWidget.alpha = 1;
            else
                this.resourceWidget.alpha = 1;
			

			// The index has not advanced yet, so this is the reward of the card on screen.
			SetRewardInfo(this.listRewards[currentIDReward]);
			
			//Sonido: Salto de revelación de carta
			AkSoundEngine.PostEvent("Chest_Card_Skip", gameObject);
			AkSoundEngine.PostEvent("Chest_Card_" + GameManager.instance.gameInfoManager.listCards[listRewards[currentIDReward].idCard].cardRarity.ToString(), gameObject);

			this.cardChestCurrent.ShowAmount();

			// The 0.4s delay keeps the state at Waiting briefly, so a quick second tap cannot move
			// straight on to the next card.
			this.Invoke("ResetControls", 0.4f);
		}
	}

	/// <summary>
	/// Advances the tutorial by one step on each card reveal, but only from the listed steps; any
	/// other step is left unchanged. It then starts the reveal for the current reward.
	/// </summary>
	public void ShowCard()
	{
		switch(PersistentDataObject.instance.GetFtueStep()) {
			case (FTUE_STEP_NAME.PantallaCofre_1):
				PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ApareceCarta_1_1);
				AnalyticsManager.instance.FtueLandmark();
				break;
			case (FTUE_STEP_NAME.ApareceCarta_1_1):
				PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ApareceCarta_1_2);
				AnalyticsManager.instance.FtueLandmark();
				break;
			case (FTUE_STEP_NAME.ApareceCarta_1_2):
				PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ApareceCarta_1_3);
				AnalyticsManager.instance.FtueLandmark();
				break;
			case (FTUE_STEP_NAME.ApareceCarta_1_3):
				PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ApareceCarta_1_4);
				AnalyticsManager.instance.FtueLandmark();
				break;
			case (FTUE_STEP_NAME.PantallaCofre_2):
				PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ApareceCarta_2_1);
				AnalyticsManager.instance.FtueLandmark();
				break;
			case (FTUE_STEP_NAME.ApareceCarta_2_1):
				PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ApareceCarta_2_2);
				AnalyticsManager.instance.FtueLandmark();
				break;
			case (FTUE_STEP_NAME.ApareceCarta_2_2):
				PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ApareceCarta_2_3);
				AnalyticsManager.instance.FtueLandmark();
				break;
			case (FTUE_STEP_NAME.ApareceCarta_2_3):
				PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ApareceCarta_2_4);
				AnalyticsManager.instance.FtueLandmark();
				break;
			case (FTUE_STEP_NAME.ApareceCarta_2_4):
				PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ApareceCarta_2_5);
				AnalyticsManager.instance.FtueLandmark();
				break;
		}
		// The handle is stored so that OnNext can stop the reveal when the player skips.
		this.showCardCoroutine = StartCoroutine(_ShowCard(listRewards[currentIDReward]));
		UpdateCardsLeft();
	}

    /// <summary>
    /// The sound event name uses the chest type's integer padded to two digits, so type 3 gives
    /// "Chest_Open_03".
    /// </summary>
    private void OpenChestSound()
    {
            AkSoundEngine.PostEvent("Chest_Open_" + ((int)chestType).ToString("D2"), gameObject); 
    }
}
