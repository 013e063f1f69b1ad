/*
 * Runs one side of a match: its caps and their start slots, elixir, goals and turn clock. While
 * enabled it listens to the global turn-start, elixir and fixed-update events. BeginTurn refills
 * or zeroes the clock and resets the caps. DoFixedUpdate counts the clock down during the strategy
 * phase of this side's turn and switches the game to FinishingTurn at zero. Setup must run before
 * the caps are used, because it reads this side's choices from the Photon room properties and
 * places the five slots. Most other methods pass one command to every cap, or to one cap picked by
 * index into listCaps.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Photon.Deterministic;
using UnityEngine;


public class PlayerController : MonoBehaviour
{
    public int IDPlayer;
    public string playerName;
    public int level;

    public UIPlayer uiPlayer;

    public List<Transform> listPositions = new List<Transform>();
    public List<CapController> listCaps = new List<CapController>();

    public List<SpellBase> listSpells = new List<SpellBase>();

    public Vector3 posInitCap;
    public Vector3 posInitMidCap;

    public Dictionary<int, Vector2> listMoveDefenses;

    /// <summary>
    /// Backing value for currentElixir. Only the property setter writes it, so every change goes
    /// through the clamp and the event.
    /// </summary>
    float _currentElixir;
    public float currentElixir
    {
        set
        {
            _currentElixir = value;
            // The value is clamped to 0–10 before the event fires, so 8 plus 5 stores 10 and 2
            // minus 3 stores 0. The update event fires on every assignment, even when the clamp
            // leaves the value unchanged.
            _currentElixir = Mathf.Clamp(_currentElixir, 0, 10);
            EventsManager.CastUpdateElixir();
        }
        get
        {
            return _currentElixir;
        }
    }

    public PlayerController playerControllerOpp;

    public int goals;

    /// <summary>
    /// Seconds left in this side's turn. BeginTurn sets it, and DoFixedUpdate and
    /// OnApplicationFocus lower it.
    /// </summary>
    public float currentTurnTime;
    DateTime timeFromFocus;

    void Start()
    {
    }

    void OnEnable()
    {
        EventsManager.OnBeginTurn += BeginTurn;
        // Subscribes unless the match is against the AI and this is player 2. OnDisable repeats
        // the same test so that the unsubscribe matches the subscribe.
        if(!GameManager.instance.gameDirector.vsIA || (GameManager.instance.gameDirector.vsIA && IDPlayer != 2))
        {
            EventsManager.OnChangeElixir += ChangeElixir;
        }
        EventsManager.OnFixedUpdate += DoFixedUpdate;
    }

    void OnDisable()
    {
        EventsManager.OnBeginTurn -= BeginTurn;
        if (!GameManager.instance.gameDirector.vsIA || (GameManager.instance.gameDirector.vsIA && IDPlayer != 2))
        {
            EventsManager.OnChangeElixir -= ChangeElixir;
        }
        EventsManager.OnFixedUpdate -= DoFixedUpdate;
    }

    void OnApplicationFocus(bool focus)
    {
        if (!GameManager.instance.tutorialGameActive && GameManager.instance.gameDirector.gameState == Structs.GameState.StrategyPhase && ItsTurn)
        {
            // Time spent out of focus is charged to the turn. Losing focus stores the clock time,
            // and regaining it subtracts the elapsed seconds, so 12 s away takes 20 down to 8. A
            // result below zero is clamped by the next DoFixedUpdate.
            if (!focus)
            {
                timeFromFocus = DateTime.Now;
            }
            else
            {
                TimeSpan diff = DateTime.Now - timeFromFocus;
                currentTurnTime -= (float) diff.TotalSeconds;
            }
        }
    }

    public virtual bool CanControl
    {
        get
        {
            // True only when this side belongs to the local player and the turn id is also the
            // local player's.
            return ItsMine && GameManager.instance.networkDirector.myPlayerID == GameManager.instance.gameDirector.idTurn;
        }
    }

    public bool ItsMine
    {
        get
        {
            return IDPlayer == GameManager.instance.networkDirector.myPlayerID;
        }
    }

    public virtual bool ItsTurn
    {
        get
        {
            return IDPlayer == GameManager.instance.gameDirector.idTurn;
        }
    }

    void DoFixedUpdate()
    {
        // Once this method sets FinishingTurn, this test fails on later ticks and the countdown
        // stops.
        if (GameManager.instance.gameDirector.gameState == Structs.GameState.StrategyPhase && ItsTurn)
        {
            currentTurnTime -= Time.fixedDeltaTime;
            // An overshoot below zero is clamped to exactly 0, which the equality test at the end
            // of the method relies on. Because the state changes at the end of this same call, the
            // timeout UI and the card's EndTurn run on one tick.
            if (currentTurnTime < 0)
            {
                currentTurnTime = 0;
                if (GameManager.instance.gameDirector.isMyTurn)
                {
                    GameManager.instance.gameDirector.panelGame.ShowLabTimeout();
                    GameManager.instance.gameDirector.panelGame.blackNoTurn.gameObject.SetActive(true);
                    GameManager.instance.gameDirector.panelGame.labWaitingOpp.gameObject.SetActive(true);

                    if (GameManager.instance.gameDirector.panelGame.uiCardGameManager.cardSelected != null)
                    {
                        GameManager.instance.gameDirector.panelGame.uiCardGameManager.cardSelected.EndTurn();
                    }
                }
            }

            if (GameManager.instance.gameDirector.isMyTurn)
            {
                // The finish-turn warning shows during the last 5 seconds of the local player's
                // turn and is hidden before that.
                if(currentTurnTime <= 5)
                {
                    GameManager.instance.gameDirector.panelGame.FinishTurnAdvise(true);
                }
                else
                {
                    GameManager.instance.gameDirector.panelGame.FinishTurnAdvise(false);
                }
            }

            // Fraction of the full turn left, based on the normal or extended length in use. For
            // example, 15 s left of a 30 s turn gives 0.5.
            float normalize = 0;
            if (!GameManager.instance.gameDirector.isExtendedTurns)
            {
                normalize = currentTurnTime / GameManager.instance.gameInfoManager.gameplayStat.normalTurnTime;
            }
            else
            {
                normalize = currentTurnTime / GameManager.instance.gameInfoManager.gameplayStat.extendedTurnTime;
            }

            uiPlayer.UpdateTimeSprite(normalize);

            if (currentTurnTime == 0)
            {
                GameManager.instance.gameDirector.gameState = Structs.GameState.FinishingTurn;
            }
        }
    }

    public void ChangeElixir(int amount)
    {
        // Goes through the property, so the amount is clamped to 0–10 and the update event fires.
        currentElixir += amount;
    }

    /// <summary>
    /// Counts a goal and reports whether the total now equals the configured target. With a target
    /// of 3, the third call returns true, and a fourth call would return false.
    /// </summary>
    public bool DoGoal()
    {
        goals++;
        uiPlayer.IncScore();

        if(goals == GameManager.instance.gameInfoManager.gameplayStat.goals)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Handles the turn-start event. The side whose id matches turn gets a full clock (normal or
    /// extended, following the director's flag) and white widgets. The other side gets a zeroed
    /// clock and grey widgets.
    /// </summary>
    void BeginTurn(int turn, int remainTime, bool isExtended)
    {
        GameManager.instance.gameDirector.panelGame.FinishTurnAdvise(false);

        if (turn == IDPlayer)
        {
            if (!GameManager.instance.gameDirector.isExtendedTurns)
            {
                currentTurnTime = GameManager.instance.gameInfoManager.gameplayStat.normalTurnTime;
            }
            else
            {
                currentTurnTime = GameManager.instance.gameInfoManager.gameplayStat.extendedTurnTime;
            }
            uiPlayer.UpdateTimeSprite(0);
            uiPlayer.transform.DOPunchScale(Vector3.one * 0.2f, 0.3f, 0, 1);
            uiPlayer.SetWidgetColors(Color.white);
        }
        else
        {
            currentTurnTime = 0;
            uiPlayer.UpdateTimeSprite(1);
            uiPlayer.SetWidgetColors(FenvotiaUtils.HexToColor("#5C5C5CFF"));
        }

        // A new dictionary is created at every turn start. DoShotDefenses reads it, so it needs
        // this method to have run at least once.
        listMoveDefenses = new Dictionary<int, Vector2>();
        ResetCaps();
    }

    /// <summary>
    /// Stores the player data and configures the widget. It then places the five slots from the
    /// alignment chosen in the room, sets up the caps, clears spells and goals, and seeds elixir
    /// for the local side.
    /// </summary>
    public void Setup(UIPlayer uiPlayer, string nickName, int level, Texture2D imageFB, PlayerController playerControllerOpp)
    {
        playerName = nickName;
        this.level = level;
        this.uiPlayer = uiPlayer;
        this.playerControllerOpp = playerControllerOpp;
        // Property keys are built from the player id; for example, player 1 reads "p1idc". Each
        // value must parse as an int, or int.Parse throws.
        uiPlayer.Setup(nickName, 0, int.Parse(PhotonNetwork.room.CustomProperties["p" + IDPlayer + "idc"].ToString()), int.Parse(PhotonNetwork.room.CustomProperties["p" + IDPlayer + "idp"].ToString()), int.Parse(PhotonNetwork.room.CustomProperties["p" + IDPlayer + "idd"].ToString()), int.Parse(PhotonNetwork.room.CustomProperties["p" + IDPlayer + "flag"].ToString()), imageFB);

        GameInfoManager.AlignmentStat alignmentStat = GameManager.instance.gameInfoManager.listAlignments[int.Parse(PhotonNetwork.room.CustomProperties["p" + IDPlayer + "ida"].ToString())];
        // Player 1 uses the alignment coordinates as given. The other side negates x and y,
        // mirroring the layout through the field origin, so (1.5, -2) becomes (-1.5, 2).
        if (IDPlayer == 1)
        {
            listPositions[0].localPosition = new Vector3(alignmentStat.cap1x, alignmentStat.cap1y, 0);
            listPositions[1].localPosition = new Vector3(alignmentStat.cap2x, alignmentStat.cap2y, 0);
            listPositions[2].localPosition = new Vector3(alignmentStat.cap3x, alignmentStat.cap3y, 0);
            listPositions[3].localPosition = new Vector3(alignmentStat.cap4x, alignmentStat.cap4y, 0);
            listPositions[4].localPosition = new Vector3(alignmentStat.cap5x, alignmentStat.cap5y, 0);
        }
        else
        {
            listPositions[0].localPosition = new Vector3(-alignmentStat.cap1x, -alignmentStat.cap1y, 0);
            listPositions[1].localPosition = new Vector3(-alignmentStat.cap2x, -alignmentStat.cap2y, 0);
            listPositions[2].localPosition = new Vector3(-alignmentStat.cap3x, -alignmentStat.cap3y, 0);
            listPositions[3].localPosition = new Vector3(-alignmentStat.cap4x, -alignmentStat.cap4y, 0);
            listPositions[4].localPosition = new Vector3(-alignmentStat.cap5x, -alignmentStat.cap5y, 0);
        }

        // listCaps must hold at least as many entries as listPositions, since both lists are
        // indexed with the same i.
        for (int i = 0; i < listPositions.Count; i++)
        {
            if(!GameManager.instance.networkDirector.isWaitingStateInfo)
            {
                listCaps[i].Setup(i, 0, this);
            }
        }

        listSpells = new List<SpellBase>();

        // Only the local side gets the initial elixir. The assignment goes through the setter, so
        // it is clamped and raises the update event.
        if (ItsMine)
        {
            currentElixir = GameManager.instance.gameInfoManager.gameplayStat.initialElixir;
        }
        goals = 0;
    }

    /// <summary>
    /// Sends each cap along a path through posInitMidCap to its slot, starting each one 0.3 s after
    /// the previous cap. With five caps, the starts are at 0, 0.3, 0.6, 0.9 and 1.2 s.
    /// </summary>
    public void InitialRepositionCaps()
    {
        float delay = 0;
        for (int i = 0; i < listPositions.Count; i++)
        {
            listCaps[i].capPhysics.capReposition.Reposition(listCaps[i], new List<Vector3>() { posInitMidCap, listPositions[i].position }, 0, 1f, delay, true, true);
            listCaps[i].elements.character.characterAnimator.DoForceIdle();
            listCaps[i].elements.character.characterAnimator.DoRun(true);
            delay += 0.3f;
        }
    }

    public void SummonCharacter(int idCap, int idCharacter, int level)
    {
        listCaps[idCap].SummonCharacter(idCharacter, level);
    }

    public void Restart()
    {
        for (int i = 0; i < listPositions.Count; i++)
        {
            listCaps[i].Restart(listPositions[i].position);
        }
    }

    public void Reset()
    {
        foreach (CapController capController in listCaps)
        {
            capController.ResetClose();
        }
    }

    public void StopPedestalParticles()
    {
        foreach (CapController capController in listCaps)
        {
            capController.capParticles.StopAuras();
        }
    }

    public void UpdateAim(int idElement, int gesturePhase, Vector2 startPos, Vector2 pos)
    {
        // idElement indexes listCaps, and the int phase is cast back to ContinuousGesturePhase.
        listCaps[idElement].capDirection.DoManagerDirection((ContinuousGesturePhase)gesturePhase, startPos, pos);
    }

    public void CancelDragDirection(int idElement)
    {
        listCaps[idElement].capDirection.CancelDragDirection();
    }

    public void DoShot()
    {
        foreach (CapController capController in listCaps)
        {
            capController.capParticles.StopAuras();
            capController.capDirection.ResetHelpers();
        }
    }

    /// <summary>
    /// Only caps with a stored defense direction and a state that allows shooting receive a force.
    /// </summary>
    public void DoShotDefenses()
    {
        foreach (int idCap in listMoveDefenses.Keys)
        {
            if (listCaps[idCap].elements.character.characterAlteredState.CanShoot())
            {
                // The stored direction is scaled by the maximum range and by the cap's Defense and
                // Force, then divided by 100. For example, (0.5, 0) with range 10, Defense 2 and
                // Force 50 gives (5, 0).
                Vector2 movement = listMoveDefenses[idCap] * (float)GameManager.instance.gameInfoManager.gameplayStat.maxRangeShoot * listCaps[idCap].capPhysics.Defense * listCaps[idCap].capPhysics.Force / 100;
                // Rounding happens before the conversion, so the fixed-point force comes from the
                // rounded vector.
                movement = FenvotiaUtils.RoundVector(movement);
                FPVector2 tsMove = (movement.ToFPVector2()) * FP.One;

                listCaps[idCap].capEvents.CastOnDefense();
                listCaps[idCap].capPhysics.AddForce(tsMove);

                listCaps[idCap].capDirection.UpdateLastRotation(movement, CapDirection.RotationSpeed.Fast);
                listCaps[idCap].capDirection.BeginDefense();
                listCaps[idCap].capParticles.DoDefense();
            }
        }
    }

    /// <summary>
    /// True only when every cap reports stopped, and an empty list gives true.
    /// CheckAllCapsRepositioned applies the same rule to repositioning.
    /// </summary>
    public bool CheckAllCapsStoped()
    {
        bool allWarrioresStoped = true;
        foreach (CapController capController in listCaps)
        {
            if (!capController.capPhysics.isStoped)
            {
                allWarrioresStoped = false;
            }
        }

        return allWarrioresStoped;
    }

    public bool CheckAllCapsRepositioned()
    {
        bool repositioned = true;
        foreach (CapController capController in listCaps)
        {
            if (!capController.capPhysics.capReposition.isRepositioned)
            {
                repositioned = false;
            }
        }

        return repositioned;
    }

    public void ResetCaps()
    {
       foreach (CapController capController in listCaps)
        {
            capController.ResetCap();
        }
    }
}
