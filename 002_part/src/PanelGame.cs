/*
 * Drives the in-match HUD. Setup resets the labels, advisories, goal particles, expression buttons
 * and card panels, and parks both player cards off screen. Other code then calls the Show* and
 * Update* methods to animate countdowns, goals, timeouts, the clock and expressions. While
 * enabled, the panel listens for turn events: it tints the card back and each card by whose turn
 * it is, and shows the waiting-for-opponent label between turns. ShowInfoUIPlayer relies on the
 * screen-edge positions that Setup computes, so Setup must run first.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PanelGame : PanelTransitions {
	[Header("TOP ELEMENTS")]
	public UIPlayer uiPlayer1;
	public UIPlayer uiPlayer2;
	public UILabel labFinishTime;
	public UISprite clockTime;
	public ExpressionPlayer expressionPlayer1;
	public ExpressionPlayer expressionPlayer2;
	public UILabel labTimeout;
	[Header("CARDS")]
	public GameObject gridsCards;
	public GameObject panelCommands;
	public GameObject elixirBar;
	public List<ButtonExpression> listButtonExpressions;
	public UICardGameManager uiCardGameManager;
	public PanelInfoMatch panelInfoMatch;
	[Header("ADVISES")]
	public UILabel labTimeRemain;
	public UIPanel finishTurnAdvise;
	public UISprite checksum;
	public UILabel labWaitingOpp;
	public GoalParticles particlesGoalMe;
	public GoalParticles particlesGoalOpp;
	public GoalParticles particlesGoalInvalid;
	public GameObject blackNoTurn;

	private float posInitUIP1;
	private float posInitUIP2;

	/// <summary>
	/// Starts true, so the first FinishTurnAdvise(false), made by Setup, actually hides the advise
	/// object.
	/// </summary>
	private Boolean isActiveAdvise = true;

	void Start() {
		UpdateChecksum(true);
	}

	/// <summary>
	/// These subscriptions are paired with the removals in OnDisable, so a disabled panel stops
	/// reacting to turn events.
	/// </summary>
	void OnEnable(){
		EventsManager.OnBeginTurn += BeginTurn;
		EventsManager.OnEndTurn += EndTurn;
	}

	void OnDisable(){
		EventsManager.OnBeginTurn -= BeginTurn;
		EventsManager.OnEndTurn -= EndTurn;
	}

	void BeginTurn(int turn, int remaining, bool isExtended){
		labWaitingOpp.gameObject.SetActive(false);

		// On the local player's turn the cards refresh their elixir state on a white back;
		// otherwise they switch to black-and-white on a grey back.
		if(GameManager.instance.gameDirector.isMyTurn){
			uiCardGameManager.backCards.color = Color.white;
			for(int i = 0; i < uiCardGameManager.listCards.Count; i++){
				uiCardGameManager.listCards[i].ChangeElixir();
			}
		} else {
			uiCardGameManager.backCards.color = Color.grey;
			for(int i = 0; i < uiCardGameManager.listCards.Count; i++){
				uiCardGameManager.listCards[i].DoBlackWhite();
			}
		}
	}
		
	void EndTurn(){
		// Shown between turns; BeginTurn and Setup hide it again.
		labWaitingOpp.gameObject.SetActive(true);
	}

	public void Setup(){
		uiCardGameManager.Setup();

		FinishTurnAdvise(false);

		labFinishTime.alpha = 0f;

		labWaitingOpp.gameObject.SetActive(false);
		labTimeout.gameObject.SetActive(false);

		// Half the screen width in pixels, scaled by the root's pixelSizeAdjustment into UI units,
		// gives the left and right screen edges. For example, a 1920-pixel-wide screen with
		// adjustment 1 yields -960 and 960, and ShowInfoUIPlayer tweens the player cards to these.
		posInitUIP1 = -(NGUITools.screenSize.x / 2) * GameManager.instance.menuDirector.rootMenu.pixelSizeAdjustment;
		posInitUIP2 = (NGUITools.screenSize.x / 2 ) * GameManager.instance.menuDirector.rootMenu.pixelSizeAdjustment;

		// Both player cards start 1300 units off centre, out of view, until ShowInfoUIPlayer
		// slides them in.
		uiPlayer1.transform.localPosition = new Vector3(-1300f, uiPlayer1.transform.localPosition.y, 0f);
		uiPlayer2.transform.localPosition = new Vector3(1300f, uiPlayer1.transform.localPosition.y, 0f);

		blackNoTurn.gameObject.SetActive(false);

		gridsCards.SetActive(true);
		panelCommands.SetActive(false);
		elixirBar.SetActive(true);

		// Expressions start at zero scale, so they stay invisible until
		// ExpressionPlayer.ShowExpression presents them.
		expressionPlayer1.transform.localScale = Vector3.zero;
		expressionPlayer2.transform.localScale = Vector3.zero;

		foreach(ButtonExpression button in listButtonExpressions){
			button.Setup();
		}

		particlesGoalMe.HideGoal();
		particlesGoalOpp.HideGoal();
		particlesGoalInvalid.HideGoal();
	}

	public void ShowLabTimeout(){
		labTimeout.gameObject.SetActive(true);
		labTimeout.alpha = 1f;
		// Punches the scale by 0.3 for 0.5 s, then TweenAlpha fades the label back to 0 over 0.5 s
		// after a 2 s delay.
		labTimeout.transform.DOPunchScale(Vector3.one * 0.3f, 0.5f, 0);
		TweenAlpha.Begin(labTimeout.gameObject, 0.5f, 0f, 2f);
	}

	public void UpdateChecksum(Boolean ok){
		if(ok){
			checksum.color = Color.green;
		}
		else{
			checksum.color = Color.red;
		}
	}
	public void UpdateTimeRemain(int timeRemain){
		labTimeRemain.text = timeRemain.ToString();
	}

	public void FinishTurnAdvise(Boolean active){
		// Equivalent to active != isActiveAdvise: the object is toggled only when the requested
		// state differs, so repeated calls with the same value do nothing.
		if ((isActiveAdvise && !active) || (!isActiveAdvise && active)) 
		{
			isActiveAdvise = active;
			finishTurnAdvise.gameObject.SetActive(active);
		}
	}

	public void ShowFinishTime(int val){
		labFinishTime.text = val.ToString();
		labFinishTime.alpha = 1f;
		// The number pops and fades within about 0.6 s. The sound event name ends in the value, so
		// 3 posts Game_CuentaAtras_3.
		labFinishTime.transform.DOPunchScale(Vector3.one * 1f, 0.3f, 5, 0.5f);
		TweenAlpha.Begin(labFinishTime.gameObject, 0.2f, 0f, 0.4f);
		AkSoundEngine.PostEvent("Game_CuentaAtras_"+val, this.gameObject);
	}

	public void ShowGoal(bool isMeGoal){
		if(isMeGoal){
			particlesGoalMe.ShowGoal();
		}
		else{
			particlesGoalOpp.ShowGoal();
		}
	}

	public void ShowPanelCommand(){
		// Each call flips all three. As long as they start opposite, as Setup leaves them, the
		// command panel and the cards-plus-elixir view swap places.
		panelCommands.SetActive(!panelCommands.activeSelf);
		gridsCards.SetActive(!gridsCards.activeSelf);
		elixirBar.SetActive(!elixirBar.activeSelf);
	}
	public void MoveTimeSec(){
		// Adds -45 degrees on top of the current rotation, so eight calls turn the clock hand once
		// round.
		clockTime.transform.DOLocalRotate(new Vector3(0f, 0f, -45f), 0.2f, RotateMode.LocalAxisAdd).SetEase(Ease.OutBack);
	}

	public void ShowInfoUIPlayer(){
		uiPlayer1.transform.DOLocalMoveX(posInitUIP1, 0.5f);
		uiPlayer2.transform.DOLocalMoveX(posInitUIP2, 0.5f);
	}

	public void ForceWin() {
		// Goal-chest progress is credited only when chests are available, progress is below 10 and
		// the player has at least 3 wins. It rises by 3 and is clamped (9 becomes 12, then 10),
		// and only that field is saved.
		GameManager.instance.gameDirector.gameScene.playerMe.goals = 3;
		if (GameManager.instance.playerManager.goalschestavailable > 0 && GameManager.instance.playerManager.goalschestcurrent < 10 && GameManager.instance.playerManager.pStats_matchs_wins >= 3)
		{
			GameManager.instance.playerManager.goalschestcurrent += 3;
			if(GameManager.instance.playerManager.goalschestcurrent > 10){
				GameManager.instance.playerManager.goalschestcurrent = 10;
			}
			GameManager.instance.playerManager.SaveUser(new PlayerManager.UserFields[]{PlayerManager.UserFields.goalschestcurrent});
		}

		FenvotiaUtils.Log("FINISH POR PANELGAME FORCEWIN");
		GameManager.instance.gameDirector.FinishGame();
	}

	public void ShowExpression(Boolean itsMe, int idCommand){
		if(itsMe){
			// For the local player the command panel is toggled back before the expression is
			// shown; the opponent's expression only plays.
			this.ShowPanelCommand();
			this.expressionPlayer1.ShowExpression(idCommand);
		}else{
			this.expressionPlayer2.ShowExpression(idCommand);
		}
	}

}
