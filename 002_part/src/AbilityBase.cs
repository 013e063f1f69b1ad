/*
 * Runs a cap's ability: the owner's cap events and the global turn events are routed to handlers,
 * and each handler acts only if its trigger is in listTriggers. A handler passes a reference cap
 * to CheckTarget. CheckTarget uses the target mode to pick the caps affected, screened by side, by
 * character id and by the Sacred state, and calls DoAction on each one. Subclasses override
 * DoAction and optionally Setup, FinishAbility and the subscribe pair. Setup must run first: it
 * stores the owner cap, copies the progression values and only then subscribes. OnDestroy removes
 * the same handlers.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityBase : MonoBehaviour
{
    /// <summary>
    /// Setup appends to this list instead of replacing it, so the list must already exist on the
    /// prefab and may hold several triggers.
    /// </summary>
    public List<Structs.AbilityTrigger> listTriggers;
    public Structs.AbilityTarget target;
    public Structs.Affect affect;
    public Structs.AffectCharacter affectChar;
    public Structs.EffectType effectType;
    /// <summary>
    /// Setup copies amount and radius from the progression; several subclasses also test them for
    /// exact values such as 1 or 2 to choose a mode.
    /// </summary>
    public float amount;
    public float radius;

    /// <summary>
    /// The owner cap, null until Setup runs; every subscription and side check goes through it.
    /// </summary>
    protected CapController capController;

    public AbilityBase()
    {
    }

    /// <summary>
    /// Overrides must call base and add their extra handlers to the matching UnsubscribeEvents as
    /// well, or the static EventsManager events keep invoking this component after it is destroyed.
    /// </summary>
    protected virtual void SubscribeEvents()
    {
        capController.capEvents.OnSummon += OnSummon;
        capController.capEvents.OnHitPlayer += OnHitPlayer;
        capController.capEvents.OnHitPlayerDefense += OnHitPlayerDefense;
        capController.capEvents.OnHitBall += OnHitBall;
        capController.capEvents.OnHitBallDefense += OnHitBallDefense;
        capController.capEvents.OnBallHitPlayer += OnBallHitPlayer;
        capController.capEvents.OnReceiveHitPlayer += OnReceiveHit;
        capController.capEvents.OnChangeActions += OnChangeActions;
        capController.capEvents.OnMeGoal += OnMeGoal;
        capController.capEvents.OnTeamGoal += OnTeamGoal;
        capController.capEvents.OnTeamReceiveGoal += OnTeamReceiveGoal;
        capController.capEvents.OnTrajectory += OnTrajectory;
        capController.capEvents.OnDead += OnDead;
        capController.capEvents.OnHitOtherPlayer += OnHitOtherPlayer;
        capController.capEvents.OnShootCap += OnShootCap;
        capController.capEvents.OnPlayerCollision += OnPlayerCollision;
        EventsManager.OnBeginTurn += OnBeginTurn;
        EventsManager.OnEndTurn += OnEndTurn;
        EventsManager.OnAllCapsStopped += OnAllCapsStopped;
    }

    protected virtual void UnsubscribeEvents()
    {
        capController.capEvents.OnSummon -= OnSummon;
        capController.capEvents.OnHitPlayer -= OnHitPlayer;
        capController.capEvents.OnHitPlayerDefense -= OnHitPlayerDefense;
        capController.capEvents.OnHitBall -= OnHitBall;
        capController.capEvents.OnHitBallDefense -= OnHitBallDefense;
        capController.capEvents.OnBallHitPlayer -= OnBallHitPlayer;
        capController.capEvents.OnReceiveHitPlayer -= OnReceiveHit;
        capController.capEvents.OnChangeActions -= OnChangeActions;
        capController.capEvents.OnMeGoal -= OnMeGoal;
        capController.capEvents.OnTeamGoal -= OnTeamGoal;
        capController.capEvents.OnTeamReceiveGoal -= OnTeamReceiveGoal;
        capController.capEvents.OnTrajectory -= OnTrajectory;
        capController.capEvents.OnDead -= OnDead;
        capController.capEvents.OnHitOtherPlayer -= OnHitOtherPlayer;
        capController.capEvents.OnShootCap -= OnShootCap;
        capController.capEvents.OnPlayerCollision -= OnPlayerCollision;
        EventsManager.OnBeginTurn -= OnBeginTurn;
        EventsManager.OnEndTurn -= OnEndTurn;
        EventsManager.OnAllCapsStopped -= OnAllCapsStopped;
    }

    /// <summary>
    /// This is reached through the Destroy in AbilityController.ClearAbilities; it dereferences
    /// capController, so it relies on Setup having run.
    /// </summary>
    protected void OnDestroy()
    {
        UnsubscribeEvents();
    }

    /// <summary>
    /// Handlers whose event carries no cap pass the owner as the reference cap; those that receive
    /// a cap pass that cap instead. Each handler does nothing unless its own trigger is listed.
    /// </summary>
    protected void OnSummon()
    {
        if (listTriggers.Contains(Structs.AbilityTrigger.OnSummon))
        {
            CheckTarget(capController);
        }
    }

    protected void OnHitPlayer(CapController cap)
    {
        if (listTriggers.Contains(Structs.AbilityTrigger.OnHitPlayer))
        {
            CheckTarget(cap);
        }
    }

    protected void OnHitPlayerDefense(CapController cap)
    {
        if (listTriggers.Contains(Structs.AbilityTrigger.OnHitPlayerDefense))
        {
            CheckTarget(cap);
        }
    }

    protected void OnHitBall()
    {
        if (listTriggers.Contains(Structs.AbilityTrigger.OnHitBall))
        {
            CheckTarget(capController);
        }
    }

    protected void OnHitBallDefense()
    {
        if (listTriggers.Contains(Structs.AbilityTrigger.OnHitBallDefense))
        {
            CheckTarget(capController);
        }
    }

    protected void OnBallHitPlayer(CapController cap)
    {
        if (listTriggers.Contains(Structs.AbilityTrigger.OnBallHitPlayer))
        {
            CheckTarget(cap);
        }
    }

    protected void OnReceiveHit(CapController cap)
    {
        if (listTriggers.Contains(Structs.AbilityTrigger.OnReceiveHitPlayer))
        {
            CheckTarget(cap);
        }
    }

    protected void OnChangeActions()
    {
        if (listTriggers.Contains(Structs.AbilityTrigger.OnChangeActions))
        {
            CheckTarget(capController);
        }
    }

    protected void OnMeGoal()
    {
        if (listTriggers.Contains(Structs.AbilityTrigger.OnMeGoal))
        {
            CheckTarget(capController);
        }
    }

    protected void OnTeamGoal()
    {
        if (listTriggers.Contains(Structs.AbilityTrigger.OnTeamGoal))
        {
            CheckTarget(capController);
        }
    }

    protected void OnTeamReceiveGoal()
    {
        if (listTriggers.Contains(Structs.AbilityTrigger.OnTeamReceiveGoal))
        {
            CheckTarget(capController);
        }
    }

    protected void OnTrajectory(CapController cap)
    {
        if (listTriggers.Contains(Structs.AbilityTrigger.OnTrajectory))
        {
            CheckTarget(cap);
        }
    }

    /// <summary>
    /// The turn number, the remaining time and the extended flag are ignored; only the trigger
    /// check matters.
    /// </summary>
    protected void OnBeginTurn(int turn, int remainTime, bool isExtended)
    {
        if (listTriggers.Contains(Structs.AbilityTrigger.OnBeginTurn))
        {
            CheckTarget(capController);
        }
    }

    protected void OnEndTurn()
    {
        if (listTriggers.Contains(Structs.AbilityTrigger.OnEndTurn))
        {
            CheckTarget(capController);
        }
    }

    protected void OnDead()
    {
        if (listTriggers.Contains(Structs.AbilityTrigger.OnDead))
        {
            CheckTarget(capController);
        }
    }

    protected void OnHitOtherPlayer(CapController cap)
    {
        if (listTriggers.Contains(Structs.AbilityTrigger.OnHitOtherPlayer))
        {
            CheckTarget(cap);
        }
    }

    protected void OnAllCapsStopped()
    {
        // The log call runs on every event, whether or not the trigger is listed.
        FenvotiaUtils.Log("ONALLCAPSSTOPPED");
        if (listTriggers.Contains(Structs.AbilityTrigger.OnAllCapsStopped))
        {
            CheckTarget(capController);
        }
    }

    protected void OnShootCap(CapController cap)
    {
        if (listTriggers.Contains(Structs.AbilityTrigger.OnShootCap))
        {
            CheckTarget(cap);
        }
    }

    protected void OnPlayerCollision(CapController cap)
    {
        if (listTriggers.Contains(Structs.AbilityTrigger.OnPlayerCollision))
        {
            CheckTarget(cap);
        }
    }

    /// <summary>
    /// Compares owners by playerController. Enemy passes only caps of different players, Friends
    /// passes only caps of the same player, and any other value passes both. For example, an ally
    /// with affect Enemy fails the first clause because affect is Enemy, and fails the second
    /// because the owners are equal.
    /// </summary>
    protected bool CheckAffect(CapController cap1, CapController cap2)
    {
        return (affect != Structs.Affect.Enemy && cap1.playerController == cap2.playerController) || (affect != Structs.Affect.Friends && cap1.playerController != cap2.playerController);
    }

    /// <summary>
    /// A cap with idCharacter 0 passes unless affectChar is OnlyCharacter. A cap with a positive id
    /// passes unless affectChar is OnlyGeneral. A negative id fails both clauses.
    /// </summary>
    protected bool CheckAffectCharacter(CapController cap2)
    {
        return (affectChar != Structs.AffectCharacter.OnlyCharacter && cap2.elements.character.idCharacter == 0) || (affectChar != Structs.AffectCharacter.OnlyGeneral && cap2.elements.character.idCharacter > 0);
    }

    /// <summary>
    /// cap1 is the candidate. This repeats the side check and then rejects Harmful effects on a
    /// candidate whose altered state reports Sacred.
    /// </summary>
    protected bool CheckEffectType(CapController cap1, CapController cap2)
    {
        bool check = CheckAffect(cap1, cap2);
        if (check && effectType == Structs.EffectType.Harmful && cap1.elements.character.characterAlteredState.IsSacred())
        {
            check = false;
        }
        return check;
    }

    /// <summary>
    /// targetCap is the reference cap from the event. It is the candidate for Unique, the sphere
    /// centre for Area and the point distances are measured from for Nearest; Myself ignores it.
    /// </summary>
    protected void CheckTarget(CapController targetCap)
    {
        switch (target)
        {
            // Myself skips every side, character and Sacred check.
            case Structs.AbilityTarget.Myself:
                DoAction(capController);
                break;

            case Structs.AbilityTarget.Unique:
                if (CheckAffect(targetCap, capController) && CheckAffectCharacter(targetCap) && CheckEffectType(targetCap, capController))
                {
                    DoAction(targetCap);
                }
                break;

            case Structs.AbilityTarget.Area:
                // The sphere is centred on the reference cap. Only colliders tagged Player count,
                // and the reference cap itself is skipped, so it is never affected in Area mode.
                Collider[] hitColliders = Physics.OverlapSphere(targetCap.transform.position, radius);
                if(hitColliders.Length > 0)
                {
                    foreach (Collider col in hitColliders)
                    {
                        if (col.gameObject.CompareTag("Player"))
                        {
                            CapController cap = col.gameObject.GetComponent<CapController>();
                            if (cap != targetCap && CheckAffect(cap, capController) && CheckAffectCharacter(cap) && CheckEffectType(cap, capController))
                            {
                                DoAction(cap);
                            }
                        }
                    }
                }
                break;

            case Structs.AbilityTarget.Team:
                // Team runs over whole rosters: the owner's own caps unless affect is Enemy, and
                // the opponent's caps unless affect is Friends, so a value that is neither covers
                // both teams.
                if (affect != Structs.Affect.Enemy)
                {
                    foreach (CapController cap in capController.playerController.listCaps)
                    {
                            if (CheckAffectCharacter(cap) && CheckEffectType(cap, capController))
                            {
                                DoAction(cap);
                            }
                    }
                }

                if (affect != Structs.Affect.Friends)
                {
                    foreach (CapController cap in capController.playerController.playerControllerOpp.listCaps)
                    {
                            if (CheckAffectCharacter(cap) && CheckEffectType(cap, capController))
                            {
                                DoAction(cap);
                            }
                    }
                }
                break;

            // Nearest picks at most one cap: the closest candidate to the reference cap, excluding
            // the reference cap and cards with idCard 21.
            case Structs.AbilityTarget.Nearest:

                float distance = float.MaxValue;
                float dist = distance;
                CapController capNear = null;


                if (affect != Structs.Affect.Enemy)
                {
                    foreach (CapController cap in capController.playerController.listCaps)
                    {
                        if (cap != targetCap && CheckAffectCharacter(cap) && cap.cardPlayer.idCard != 21 && CheckEffectType(cap, capController))
                        {
                            dist = Vector3.Distance(targetCap.transform.position, cap.transform.position);
                            // The comparison is strict, so on equal distances the first cap found
                            // wins, and own-team caps are scanned before the opponent's.
                            if (dist < distance)
                            {
                                distance = dist;
                                capNear = cap;
                            }
                        }
                    }
                }

                if (affect != Structs.Affect.Friends)
                {
                    foreach (CapController cap in capController.playerController.playerControllerOpp.listCaps)
                    {
                        if (cap != targetCap && CheckAffectCharacter(cap) && cap.cardPlayer.idCard != 21 && CheckEffectType(cap, capController))
                        {
                            dist = Vector3.Distance(targetCap.transform.position, cap.transform.position);
                            if (dist < distance)
                            {
                                distance = dist;
                                capNear = cap;
                            }
                        }
                    }
                }

                // If no cap qualifies, or every distance is infinite, capNear stays null and
                // nothing happens.
                if(capNear != null)
                {
                    DoAction(capNear);
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Empty here, so an ability without an override only filters targets.
    /// </summary>
    protected virtual void DoAction(CapController cap)
    {
    }

    /// <summary>
    /// Called by AbilityController right after Instantiate. capController must be assigned before
    /// SubscribeEvents, which dereferences it, so the subscription comes last.
    /// </summary>
    public virtual void Setup(CapController cap, GameInfoManager.CharacterProgression progression)
    {
        this.capController = cap;
        this.listTriggers.Add(progression.triggerAbility);
        this.target = progression.targetAbility;
        this.affect = progression.affectAbility;
        this.affectChar = progression.affectCharacter;
        this.effectType = progression.effectType;
        this.amount = progression.amount;
        this.radius = progression.areaRadius;

        // Rotates the ability object 180 degrees on Z unless the local player ID is 1.
        if (GameManager.instance.networkDirector.myPlayerID == 1)
        {
            transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        else
        {
            transform.localEulerAngles = new Vector3(0, 0, 180);
        }

        SubscribeEvents();
    }

    /// <summary>
    /// Base has no cleanup; AbilityController calls this before destroying the object, so
    /// subclasses undo stat changes and stop effects here.
    /// </summary>
    public virtual void FinishAbility()
    {

    }

    /// <summary>
    /// The base only logs; overrides are called from outside with a cap to affect directly,
    /// bypassing trigger and target checks.
    /// </summary>
    public virtual void ApplyEffect(CapController element)
    {
        FenvotiaUtils.Log("APPLYEFFECT");
    }
}
