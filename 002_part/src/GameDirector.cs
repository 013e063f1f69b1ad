/*
 * Runs one match. PrepareMatch stages the scene, camera and cards, then WaitInitPosition reports
 * ready through the network director, and BeginTurn events start each turn. During the strategy
 * phase DoUpdate counts down remainTime in milliseconds: the first timeout with level goals grants
 * one extended period, and any other timeout calls FinishGame. A shot or a timeout ends a turn,
 * and a goal event runs RoutineGoal, which waits for all pieces to stop before it resets positions
 * or finishes. FinishGame settles cups, coins, stats and chests on the player record and shows the
 * game-over panel. ExitGame then returns to the menu.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class GameDirector : Photon.MonoBehaviour
{
  [Header("UI")]
  public PanelGame panelGame;
  public PanelGameOverUI panelGameOverUI;
  public PanelGameover panelGameover;
  public PanelExtendedTime panelExtendedTime;
  [Header("GAME")]
  public GameScene gameScene;
  /// <summary>
  /// True when idTurn equals this client's player ID. During preparation idTurn is 3 until the
  /// first BeginTurn assigns it.
  /// </summary>
  public bool isMyTurn
  {
    get
    {
      return idTurn == GameManager.instance.networkDirector.myPlayerID;
    }
  }
  public Structs.GameState gameState;
  public int idTurn;
  public bool vsIA;
  public int numberCaps;
  /// <summary>
  /// Turns finished in the whole match. Zero marks the first BeginTurn, which plays the match start
  /// sound.
  /// </summary>
  public int numberGlobalTurn;
  /// <summary>
  /// Milliseconds left in the match. The countdown runs only in the strategy phase.
  /// </summary>
  public int remainTime;
  /// <summary>
  /// Turns since the last reset. BeginTurn sets it to zero after a goal, and RoutineGoal treats a
  /// goal scored while it is zero as invalid.
  /// </summary>
  public int numberCurrentTurn;
  public bool isExtendedTurns = false;
  public bool isGoal = false;
  /// <summary>
  /// Setting this also stores the value as both the win and the lose trophy mission parameters.
  /// </summary>
  public int cupsToWin
  {
    get { return _cupsToWin; }
    set
    {
      _cupsToWin = value;
      PersistentDataObject.instance.SetInt(INT_PARAMS.missionWinTrophy, value);
      PersistentDataObject.instance.SetInt(INT_PARAMS.missionLoseTrophy, value);
    }
  }
  private int _cupsToWin;

  /// <summary>
  /// Millisecond threshold for the final countdown. It starts at 10000 and drops by 1000 each time
  /// remainTime falls below it.
  /// </summary>
  private int lastCheckTime;
  /// <summary>
  /// Last whole second shown, so that MoveTimeSec fires once per change of second.
  /// </summary>
  private int lastTimeSec;
  /// <summary>
  /// Handle of the PrepareMatch coroutine, which CancelInitMatch uses to stop it.
  /// </summary>
  private Coroutine startMatchRoutine;

  private void Awake()
  {
    GameManager.instance.gameDirector = this;
    // Everything for the match starts hidden until PrepareMatch turns it on.
    gameScene.gameObject.SetActive(false);
    panelGame.Hide(true);
    panelGameover.Hide(true);
    panelExtendedTime.Hide(true);
    panelGameOverUI.gameObject.SetActive(false);
  }

  void OnEnable()
  {
    // Events are bound only while the component is enabled. DoUpdate is driven by
    // EventsManager.OnUpdate rather than by Unity's Update.
    EventsManager.OnDoGoal += DoGoal;
    EventsManager.OnBeginTurn += BeginTurn;
    EventsManager.OnUpdate += DoUpdate;
    EventsManager.OnCancelInitMatch += CancelInitMatch;
  }

  void OnDisable()
  {
    EventsManager.OnDoGoal -= DoGoal;
    EventsManager.OnBeginTurn -= BeginTurn;
    EventsManager.OnUpdate -= DoUpdate;
    EventsManager.OnCancelInitMatch -= CancelInitMatch;
  }

  private void DoUpdate()
  {
    if (gameState == Structs.GameState.StrategyPhase)
    {
      // Converts frame time to milliseconds. For example, 16.7 ms at 60 fps rounds to 17.
      remainTime -= Mathf.RoundToInt(Time.deltaTime * 1000);
      if (remainTime < 0)
      {
        remainTime = 0;
        // Only the first timeout with a tied score extends the match. A second timeout, or a
        // timeout with either side ahead, ends it.
        if (gameScene.playerMe.goals == gameScene.playerOpp.goals && isExtendedTurns == false)
        {
          isExtendedTurns = true;
          remainTime = GameManager.instance.gameInfoManager.gameplayStat.gameExtendedTime * 1000;
          lastTimeSec = GameManager.instance.gameInfoManager.gameplayStat.gameExtendedTime;
          panelExtendedTime.ShowWithHide(1);
          // Rearms the ten-second countdown for the extended period.
          lastCheckTime = 10000;
        }
        else
        {
          FinishGame();
        }
      }
      else if (remainTime < lastCheckTime)
      {
        int secRemain = Mathf.RoundToInt(lastCheckTime / 1000.0f);
        lastCheckTime -= 1000;
        panelGame.ShowFinishTime(secRemain);
      }
      // Rounding up keeps the display from reading 0 while time remains. For example, 4200 ms
      // shows 5 and 4000 ms shows 4.
      int timeSec = Mathf.CeilToInt(remainTime / 1000.0f);
      panelGame.UpdateTimeRemain(timeSec);
      if (timeSec < lastTimeSec)
      {
        panelGame.MoveTimeSec();
        lastTimeSec = timeSec;
      }
    }
  }

  IEnumerator WaitInitPosition(float wait)
  {
    yield return new WaitForSeconds(wait);
    // Waits for the scene to finish repositioning before signalling ready. The waiting label then
    // stays up until the opponent is ready too.
    yield return StartCoroutine(gameScene.WaitForReposition());
    panelGame.labWaitingOpp.gameObject.SetActive(true);
    FenvotiaUtils.Log("READY FROM WAIT INIT");
    GameManager.instance.networkDirector.DoPlayerReady();
  }

  private void BeginTurn(int idTurn, int remainTime, bool isExtended)
  {
    // PrepareMatch and RoutineGoal stop physics, so the first BeginTurn after either of them
    // restarts it.
    if (GameManager.instance.punSoccerDeterministic.enablePhysics == false)
    {
      GameManager.instance.punSoccerDeterministic.StartPhysics();
    }
    FenvotiaUtils.Log("BEGIN TURN " + idTurn + " TIME " + remainTime + " Extended " + isExtended);
    this.idTurn = idTurn;
    this.remainTime = remainTime;
    // The extended-time banner shows only when the incoming flag turns on and this client has not
    // already entered extended time in DoUpdate.
    if (isExtendedTurns == false && isExtended)
    {
      panelExtendedTime.ShowWithHide(1);
    }
    this.isExtendedTurns = isExtended;
    gameState = Structs.GameState.StrategyPhase;
    // After a goal the turn counter starts again from zero.
    if (isGoal)
    {
      numberCurrentTurn = 0;
      isGoal = false;
    }
    gameScene.capSeletedToShoot = null;
    gameScene.ball.Reset();

    // Elixir for the turn: on this player's own turn it goes out through the event, and on an AI
    // turn it is given straight to the opponent. A human opponent's turn gets nothing here.
    if (isMyTurn)
    {
      FenvotiaUtils.Log("MY-TURN " + System.DateTime.Now);
      if (isExtendedTurns == false)
      {
        EventsManager.CastChangeElixir(GameManager.instance.gameInfoManager.gameplayStat.normalTurnElixir);
      }
      else
      {
        EventsManager.CastChangeElixir(GameManager.instance.gameInfoManager.gameplayStat.extendedTurnElixir);
      }
    }
    else if (vsIA)
    {
      FenvotiaUtils.Log("IA-TURN " + System.DateTime.Now);
      if (isExtendedTurns == false)
      {
        gameScene.playerOpp.ChangeElixir(GameManager.instance.gameInfoManager.gameplayStat.normalTurnElixir);
      }
      else
      {
        gameScene.playerOpp.ChangeElixir(GameManager.instance.gameInfoManager.gameplayStat.extendedTurnElixir);
      }
      gameScene.iaController.BeginTurn();
    }
    if (numberGlobalTurn == 0)
    {
      AkSoundEngine.PostEvent("Game_BeginMatch", gameObject);
    }
    // In extended time a goal decides the match, so a turn that starts with unequal goals ends it.
    if (isExtendedTurns && gameScene.playerMe.goals != gameScene.playerOpp.goals)
    {
      FinishGame();
    }
  }

  public IEnumerator PrepareMatch()
  {
    // Physics stays off until the first BeginTurn.
    GameManager.instance.punSoccerDeterministic.StopPhysics();
    gameScene.gameObject.SetActive(true);
    gameScene.Setup();
    gameScene.ball.Setup();
    panelGameover.Hide(true);
    // gameTime is shown as whole seconds; remainTime itself arrives with BeginTurn.
    int currentTimeSec = Mathf.FloorToInt(GameManager.instance.gameInfoManager.gameplayStat.gameTime);
    panelGame.UpdateTimeRemain(currentTimeSec);
    lastTimeSec = currentTimeSec;
    GameManager.instance.gameDirector.panelGame.panelInfoMatch.Show();
    GameManager.instance.gameDirector.panelGame.panelInfoMatch.Setup();
    GameManager.instance.gameDirector.panelGame.panelInfoMatch.ShowAndHidePlayersName();
    gameState = Structs.GameState.ConnectingPlayers;
    GameManager.instance.fxManager.Setup();
    numberCaps = gameScene.playerMe.listCaps.Count;
    idTurn = 3;
    numberGlobalTurn = 0;
    numberCurrentTurn = 0;
    lastCheckTime = 10000;
    isExtendedTurns = false;
    gameScene.playerMe.InitialRepositionCaps();
    gameScene.playerOpp.InitialRepositionCaps();
    panelGame.Setup();
    // The camera starts zoomed out and eases in over 2.6 s, matching the wait below. The sizes
    // depend on the screen ratio.
    if (GameManager.instance.isNormalRatio)
    {
      gameScene.mainCamera.orthographicSize = 38;
      gameScene.mainCamera.DOOrthoSize(35, 2.6f);
    }
    else
    {
      gameScene.mainCamera.orthographicSize = 39;
      gameScene.mainCamera.DOOrthoSize(37, 2.6f);
    }

    AkSoundEngine.PostEvent("State_Game", this.gameObject);
    AkSoundEngine.PostEvent("Game_StartScene", this.gameObject);

    yield return new WaitForSeconds(2.6f);
    panelGame.ShowInfoUIPlayer();
    GameManager.instance.gameDirector.panelGame.panelInfoMatch.Hide();
    // Zooms to play size in 0.5 s and shows the cards. After 1.5 s it places them and starts the
    // ready routine.
    if (GameManager.instance.isNormalRatio)
    {
      gameScene.mainCamera.DOOrthoSize(30, 0.5f);
    }
    else
    {
      gameScene.mainCamera.DOOrthoSize(35, 0.5f);
    }
    panelGame.uiCardGameManager.ShowContainerCards();
    yield return new WaitForSeconds(1.5f);
    panelGame.uiCardGameManager.SetPosInitCard();
    // Not yielded, so PrepareMatch ends while WaitInitPosition is still running.
    StartCoroutine(WaitInitPosition(0.1f));
  }

  /// <summary>
  /// Acts while startMatchRoutine is set: during preparation, and after it too, as PrepareMatch
  /// does not clear it, so an opponent who leaves while the caps are placed after a goal also ends
  /// the match.
  /// </summary>
  private void CancelInitMatch()
  {
    if (startMatchRoutine != null)
    {
      StopCoroutine(startMatchRoutine);
      startMatchRoutine = null;
      FinishGame();
      GameManager.instance.menuDirector.panelInfoText.ShowText(SmartLocalization.LanguageManager.Instance.GetTextValue("NetworkOppDisconnected"));
    }
  }

  public void StartMatch()
  {
    // The handle is kept so CancelInitMatch can stop the preparation.
    startMatchRoutine = StartCoroutine(PrepareMatch());
  }

  public void ResetGame()
  {
    panelGameOverUI.gameObject.SetActive(false);
    gameScene.Reset();
  }

  //TURNOS

  public void FinishTurn()
  {
    FenvotiaUtils.Log("FINISH TURN");
    // FinishingTurn stops the DoUpdate countdown. The end-turn event goes out before the counters
    // rise.
    gameState = Structs.GameState.FinishingTurn;
    EventsManager.CastEndTurn();
    numberGlobalTurn++;
    numberCurrentTurn++;
  }

  public void EndTimeTurn()
  {
    AkSoundEngine.PostEvent("Game_EndTurnTime", this.gameObject);
    // Time ran out without a shot. On this player's turn, DoBeginShot is sent with zero values and
    // the opponent's defenses and the shot are resolved locally. Against the AI, this player's
    // defenses fire instead. Otherwise this client leaves it to the opponent.
    if (GameManager.instance.gameDirector.isMyTurn)
    {
      GameManager.instance.networkDirector.DoBeginShot(0, Vector2.zero);
      GameManager.instance.gameDirector.gameScene.playerOpp.DoShotDefenses();
      GameManager.instance.gameDirector.DoShot();
    }
    else if (GameManager.instance.gameDirector.vsIA)
    {
      GameManager.instance.gameDirector.gameScene.playerMe.DoShotDefenses();
      GameManager.instance.gameDirector.DoShot();
    }
  }

  public void DoShot()
  {
    panelGame.FinishTurnAdvise(false);
    gameScene.DoShot();
    gameState = Structs.GameState.ShotingPhase;
    StartCoroutine(gameScene.CheckEndShot());
  }

  IEnumerator RoutineGoal(bool isMeGoal)
  {
    bool finishGame = false;
    // A goal scored while numberCurrentTurn is 0 does not count: only the invalid-goal effect
    // plays.
    if (numberCurrentTurn > 0)
    {
      if (isMyTurn || vsIA)
      {
        // Only the turn owner's client, or any client against the AI, reports the goal. The flag
        // is true when the scoring side has player ID 1, for example isMeGoal true with myPlayerID
        // 1, or isMeGoal false with oppPlayerID 1.
        GameManager.instance.networkDirector.DoPlayerGoal((isMeGoal == true && GameManager.instance.networkDirector.myPlayerID == 1) || (isMeGoal == false && GameManager.instance.networkDirector.oppPlayerID == 1));
      }
      panelGame.ShowGoal(isMeGoal);

      if (isMeGoal)
      {
        if (gameScene.capSeletedToShoot != null)
        {
          gameScene.capSeletedToShoot.capEvents.CastMeGoal();
        }
        // Goal rewards and mission counts apply only from three wins on. The chest counter needs
        // goalschestavailable above zero and stops at 10.
        if (GameManager.instance.playerManager.pStats_matchs_wins >= 3)
        {
          if (GameManager.instance.playerManager.goalschestavailable > 0 && GameManager.instance.playerManager.goalschestcurrent < 10)
          {
            GameManager.instance.playerManager.goalschestcurrent++;
          }
          GameManager.instance.playerManager.pStats_goal_favor++;
          int goalfavor = PersistentDataObject.instance.GetInt(INT_PARAMS.missionGoalsInFavor);
          PersistentDataObject.instance.SetInt(INT_PARAMS.missionGoalsInFavor, goalfavor + 1);
          // A turn that timed out has no selected cap to credit.
          if (GameManager.instance.gameDirector.isMyTurn && gameScene.capSeletedToShoot != null)
          {
            GameManager.instance.playerManager.AddGoalToCharacter(gameScene.capSeletedToShoot.elements.character.idCharacter);
          }
          GameManager.instance.playerManager.SaveUser(
            PlayerManager.UserFields.goalschestcurrent,
            PlayerManager.UserFields.stats_goal_favor
          );
        }
        AkSoundEngine.PostEvent("Game_Goal", this.gameObject);
        // DoGoal on the scoring player reports whether this goal ends the match.
        finishGame = gameScene.playerMe.DoGoal();
      }
      else
      {
        GameManager.instance.playerManager.pStats_goal_against++;
        int goalagainst = PersistentDataObject.instance.GetInt(INT_PARAMS.missionGoalsAgainst);
        PersistentDataObject.instance.SetInt(INT_PARAMS.missionGoalsAgainst, goalagainst + 1);
        GameManager.instance.playerManager.SaveUser(PlayerManager.UserFields.stats_goal_against);
        AkSoundEngine.PostEvent("Game_Goal", this.gameObject);
        finishGame = gameScene.playerOpp.DoGoal();
      }
      // In extended time any valid goal ends the match.
      finishGame = finishGame || isExtendedTurns;
    }
    else
    {
      panelGame.particlesGoalInvalid.ShowGoal();
    }
    isGoal = true;

    // Polls once per frame until both teams' caps and the ball are still, so the reset never cuts
    // a moving play short.
    while (gameScene.playerMe.CheckAllCapsStoped() == false ||
       gameScene.playerOpp.CheckAllCapsStoped() == false ||
       gameScene.ball.isStoped == false)
    {
      yield return null;
    }

    gameScene.ball.Reset();
    // ConnectingPlayers stops DoUpdate from counting time while positions reset.
    gameState = Structs.GameState.ConnectingPlayers;
    if (finishGame)
    {
      FinishGame();
    }
    else
    {
      yield return new WaitForSeconds(.1f);
      // Physics stops before the restart; the next BeginTurn starts it again.
      GameManager.instance.punSoccerDeterministic.StopPhysics();
      gameScene.Restart();
      // FinishTurn raises numberCurrentTurn, so a valid goal leaves it above one. After an invalid
      // goal, isGoal resets the count to zero at the next BeginTurn.
      FinishTurn();
      if (numberCurrentTurn > 1)
      {
        // The scoring team and the other, as indexes of listPlayers.
        int teamMe = gameScene.listPlayers.IndexOf(gameScene.playerMe), teamOpp = 1 - teamMe;
        if (isMeGoal == false)
        {
          teamMe = teamOpp;
          teamOpp = 1 - teamMe;
        }
        foreach (CapController capC in gameScene.listPlayers[teamMe].listCaps)
        {
          capC.capEvents.CastTeamGoal();
        }
        foreach (CapController capC in gameScene.listPlayers[teamOpp].listCaps)
        {
          capC.capEvents.CastTeamReceiveGoal();
        }
      }
      else
      {
        AkSoundEngine.PostEvent("Game_GoalFail", this.gameObject);
      }
      // After 1 s the pieces are repositioned and ready is reported again, so the next BeginTurn
      // resumes play.
      StartCoroutine(WaitInitPosition(1f));
    }
  }

  public void DoGoal(bool isP1)
  {
    StartCoroutine(RoutineGoal(isP1));
  }

  public void FinishGame()
  {
    FenvotiaUtils.Log("FINISH GAME");
    // Stores the remaining milliseconds as the mission duration.
    PersistentDataObject.instance.SetInt(INT_PARAMS.missionDuration, remainTime);
    gameState = Structs.GameState.FinishGame;
    GameManager.instance.punSoccerDeterministic.StopPhysics();

    // Stays 0 unless a chest is added on a win. AddChest can return -1, which skips
    // GetNextChestType and is still passed to the game-over panel.
    int chestType = 0;
    if (gameScene.playerMe.goals > gameScene.playerOpp.goals)
    {
      // Cups are added only from three wins on, then clamped to maxCups, and max_cups follows any
      // new high. For example, pCups 980 with cupsToWin 30 and maxCups 1000 gives 1000.
      if (GameManager.instance.playerManager.pStats_matchs_wins >= 3)
      {
        GameManager.instance.playerManager.pCups += cupsToWin;
        if (GameManager.instance.playerManager.pCups > GameManager.instance.gameInfoManager.gameplayStat.maxCups)
        {
          GameManager.instance.playerManager.pCups = GameManager.instance.gameInfoManager.gameplayStat.maxCups;
        }
        if (GameManager.instance.playerManager.pCups > GameManager.instance.playerManager.max_cups)
        {
          GameManager.instance.playerManager.max_cups = GameManager.instance.playerManager.pCups;
        }
      }
      // Coins are paid on every win, in the amount set for the current stadium.
      GameManager.instance.playerManager.pCoins += GameManager.instance.gameInfoManager.listStadiums[GameManager.instance.playerManager.pStadium].coins_win;
      GameManager.instance.menuDirector.panelMenu.panelScreens.panelMatch.showCoins = GameManager.instance.gameInfoManager.listStadiums[GameManager.instance.playerManager.pStadium].coins_win;
      GameManager.instance.playerManager.pStats_matchs_wins++;
      if (gameScene.playerMe.goals == 3)
      {
        GameManager.instance.playerManager.pStats_matchs_wins_3_goals++;
      }
      GameManager.instance.playerManager.SaveUser(
        PlayerManager.UserFields.coins,
        PlayerManager.UserFields.cups,
        PlayerManager.UserFields.max_cups,
        PlayerManager.UserFields.stats_matchs_wins,
        PlayerManager.UserFields.stats_matchs_wins_3_goals
      );
      GameManager.instance.menuDirector.panelMenu.panelScreens.panelMatch.ChangeStats();
      // During the menu tutorial's WaitNextChest phase, a win advances the tutorial and grants a
      // Free chest. Otherwise the chest type comes from next_chest_type. In both branches the
      // first-time flow moves on only from its expected step.
      if (GameManager.instance.tutorialMenuActive && GameManager.instance.tutorialMenuDirector.tutorialMenuPhase == Structs.TutorialMenuPhase.WaitNextChest)
      {
        if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.EmpiezaPartido_1))
        {
          PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.PantallaVictoria_2);
          AnalyticsManager.instance.FtueLandmark();
        }
        GameManager.instance.tutorialMenuDirector.NextPhase();
        chestType = GameManager.instance.playerManager.AddChest(Structs.ChestType.Free);
      }
      else
      {
        if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.EmpiezaPartido_2))
        {
          PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.PantallaVictoria_3);
          AnalyticsManager.instance.FtueLandmark();
        }
        chestType = GameManager.instance.playerManager.AddChest((Structs.ChestType)GameManager.instance.playerManager.next_chest_type);
        if (chestType > -1)
        {
          GameManager.instance.playerManager.GetNextChestType();
        }
      }
      AnalyticsManager.instance.MissionCompleted();
    }
    else if (gameScene.playerMe.goals < gameScene.playerOpp.goals)
    {
      // A loss changes no cups here; it only counts the loss.
      GameManager.instance.playerManager.pStats_matchs_loses++;
      GameManager.instance.playerManager.SaveUser(
        PlayerManager.UserFields.stats_matchs_loses
      );
      AnalyticsManager.instance.MissionFailed();
    }
    else
    {
      GameManager.instance.playerManager.pStats_matchs_ties++;
      // On a tie the stake taken before the match (from three wins) is given back: cupsToWin minus
      // the stadium win reward. Under three wins nothing was staked and the cups stay.
      if (GameManager.instance.playerManager.pStats_matchs_wins >= 3)
        GameManager.instance.playerManager.pCups += (cupsToWin - GameManager.instance.gameInfoManager.listStadiums[GameManager.instance.playerManager.pStadium].trophies_win);
      GameManager.instance.playerManager.SaveUser(
        PlayerManager.UserFields.stats_matchs_ties,
        PlayerManager.UserFields.cups
      );
      AnalyticsManager.instance.MissionCompleted();
    }

    // Runs after every result, since the cups may have changed.
    if (GameManager.instance.playerManager.CheckUpgradeStadium())
      EventsManager.CastChangeStadium();

    Structs.ResultMatch resultMatch;
    if (gameScene.playerMe.goals > gameScene.playerOpp.goals)
    {
      resultMatch = Structs.ResultMatch.WinMe;
    }
    else if (gameScene.playerMe.goals < gameScene.playerOpp.goals)
    {
      resultMatch = Structs.ResultMatch.WinOpp;
    }
    else
    {
      resultMatch = Structs.ResultMatch.Tie;
    }
    panelGameover.Setup(resultMatch, chestType);
  }

  public void ExitGame()
  {
    // The work runs in the fade callback, so the return to the menu happens behind the fade.
    GameManager.instance.menuDirector.panelFade.DoFade(0.1f, () =>
     {
       AkSoundEngine.PostEvent("State_Menu", this.gameObject);
       // The end-of-match event goes out before the scene is reset and hidden.
       EventsManager.CastEndMatch();
       ResetGame();
       panelGame.Hide();
       gameScene.gameObject.SetActive(false);
       GameManager.instance.menuDirector.panelMenu.panelScreens.panelMatch.CheckSlotToShowChest();
       GameManager.instance.menuDirector.panelMenu.Show();
     }
    );
  }

}
