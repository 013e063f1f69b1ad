/*
 * Base for card spells. Setup loads the card's stats adjusted for its level, flips Friends and
 * Enemy for a spell cast by the opponent, calls Init, then plays area or per-cap effects and
 * sound. Init hooks match end and decides whether the spell starts; a spell that cannot start
 * finishes at once. Each turn end lowers the remaining turns, and zone and timed spells finish at
 * zero. Instant spells finish instead from the per-cap coroutine. FinishSpell stops the effects,
 * removes the collider body, raises the remove event and destroys the object 2 s later.
 */
using DG.Tweening;
using Photon.Deterministic;
using Photon.TrueSync;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class SpellBase : MonoBehaviour
{
    public FX_TYPE fxAreaType;
    public FX_TYPE fxUniqueType;
    public TSCircleCollider2D tsCollider2D;
    public List<GameObject> listBorderPlayer;

    [HideInInspector]
    public GameInfoManager.CardSpellStats stats;

    [HideInInspector]
    public CardPlayer cardPlayer;

    protected FXSettings fxAreaParticle;
    protected List<FXSettings> listFXUniqueParticle;

    /// <summary>
    /// Turns left; Setup copies it from stats.turns.
    /// </summary>
    protected int durationTurns;

    /// <summary>
    /// Caps the spell acts on. It is seeded from Setup's list; zone subclasses add and remove
    /// entries, and SpellStats rebuilds it.
    /// </summary>
    protected List<CapController> listCapsAffected;

    void OnEnable()
    {
        EventsManager.OnEndTurn += EndTurn;
    }

    void OnDisable()
    {
        EventsManager.OnEndTurn -= EndTurn;
    }

    protected virtual void EndTurn()
    {
        // With turns at 2, the second turn end reaches 0 and finishes the spell. Instant spells
        // skip this path.
        durationTurns--;
        FenvotiaUtils.Log("SPELL " + name + " TURNS " + durationTurns);
        if (stats.type != Structs.SpellType.InstantAction && durationTurns == 0)
        {
            FinishSpell();
        }
    }

    protected virtual void FinishSpell()
    {
        if (stats.type == Structs.SpellType.ForTurnsZone && fxAreaParticle != null)
        {
            GameManager.instance.fxManager.StopAtEnd(fxAreaParticle);
        }
        // Full-court spells skip the collider step; other spells disable it and take its body out
        // of the 2D physics world.
        if(stats.target != Structs.SpellAmountTarget.FullCourt)
        {
            tsCollider2D.enabled = false;
            Physics2DWorldManager.instance.RemoveBody(tsCollider2D.Body);
        }

        // Destruction waits 2 seconds, while the remove event and the match-end unsubscribe happen
        // right away.
        Destroy(this.gameObject, 2f);
        EventsManager.CastRemoveSpell(this);
        EventsManager.OnEndMatch -= FinishSpell;
    }

    protected virtual void ActiveEffect(GameObject element)
    {
        FenvotiaUtils.Log("PONEMOS " + name);
    }

    protected virtual void DeactiveEffect(GameObject element)
    {
        FenvotiaUtils.Log("QUITAMOS " + name);
    }

    protected virtual void InstantAction(CapController cap)
    { }

    /// <summary>
    /// Waits timeDelay (0.5 s from Setup), applies the action to one cap, and then waits 3 more
    /// seconds before checking whether the spell should end.
    /// </summary>
    protected virtual IEnumerator InstantActionDelay(float timeDelay, CapController cap)
    {
        yield return new WaitForSeconds(timeDelay);
        InstantAction(cap);

        yield return new WaitForSeconds(3f);

        // One coroutine runs per cap; the spell ends once, with the last cap's.
        if (cap == listCapsAffected[listCapsAffected.Count - 1])
            FinishSpell();
    }

    public virtual void ApplyEffect(GameObject element)
    {
        FenvotiaUtils.Log("APPLYEFFECT");

        // Caps belonging to the local player pass unless the spell affects only enemies, and rival
        // caps pass unless it affects only friends. As a result, Both lets every cap through.
        if ((element.GetComponent<CapController>().playerController.ItsMine && stats.affect != Structs.Affect.Enemy) ||
            (!element.GetComponent<CapController>().playerController.ItsMine && stats.affect != Structs.Affect.Friends))
        {
            ActiveEffect(element);
        }
    }

    public void RemoveEffect(GameObject element)
    {
        if ((element.GetComponent<CapController>().playerController.ItsMine && stats.affect != Structs.Affect.Enemy) ||
            (!element.GetComponent<CapController>().playerController.ItsMine && stats.affect != Structs.Affect.Friends))
        {
            DeactiveEffect(element);
        }
    }

    public virtual bool Setup(int idCard, Vector2 position, bool itsMine, List<CapController> listCaps, int level)
    {
        GameInfoManager.CardStats cardStats = GameManager.instance.gameInfoManager.listCards[idCard].Clone();
        GameInfoManager.CardSpellStats cardSpellStats = GameManager.instance.gameInfoManager.listCardSpells[GameManager.instance.gameInfoManager.listCards[idCard].idType].Clone();

        // Level progress is applied through the ref parameters, so stats reflects the card's level
        // before anything below reads it.
        GameManager.instance.playerManager.cardsManager.CalculateSpellProgress(cardStats.idType, level, ref cardStats, ref cardSpellStats);

        stats = cardSpellStats;

        cardPlayer = new CardPlayer(idCard);

        durationTurns = stats.turns;

        FenvotiaUtils.Log(position.ToString());

        this.transform.position = position;

        listCapsAffected = new List<CapController>(listCaps);

        if (tsCollider2D != null)
        {
            FenvotiaUtils.Log("SpellRadius: " + stats.radiusEffect);
            // The collider is 10% larger than the effect radius, so a radius of 2 gives 2.2.
            tsCollider2D.radius = (FP)(stats.radiusEffect * 1.1f);
        }

        // Affect is relative to the local player. An opponent's spell aimed at its own caps
        // therefore becomes Enemy here, and one aimed at the local caps becomes Friends.
        if (!itsMine && stats.affect == Structs.Affect.Friends)
        {
            stats.affect = Structs.Affect.Enemy;
        }
        else if (!itsMine && stats.affect == Structs.Affect.Enemy)
        {
            stats.affect = Structs.Affect.Friends;
        }

        // Init runs before the effect and instant-action loops, so those loops read the list
        // exactly as Init leaves it.
        bool started = Init();

        if (stats.type == Structs.SpellType.ForTurnsZone)
        {

            if (fxAreaType != FX_TYPE.NONE)
                {
                fxAreaParticle = GameManager.instance.fxManager.Play(fxAreaType, this.transform.position);
                fxAreaParticle.transform.localScale = new Vector3(0.154f, 0.154f, 0.154f);
                // The base scale of 0.154 is multiplied by the radius, so a radius of 2 gives
                // 0.308.
                fxAreaParticle.transform.localScale = fxAreaParticle.transform.localScale * stats.radiusEffect;
                FenvotiaUtils.Log("FX: " + fxAreaParticle.name);
                Transform[] childs = fxAreaParticle.gameObject.GetComponentsInChildren<Transform>();
                foreach (Transform t in childs)
                {
                    FenvotiaUtils.Log("CH: " + t.name);
                    // The child named "Player" emits only for the local player's spell, and the
                    // child named "Rival" emits only for the opponent's.
                    if (t.name == "Player")
                    {
                        ParticleSystem.EmissionModule em = t.GetComponent<ParticleSystem>().emission;
                        em.enabled = itsMine;                        
                    }
                    else if (t.name == "Rival")
                    {
                        ParticleSystem.EmissionModule em = t.GetComponent<ParticleSystem>().emission;
                        em.enabled = !itsMine;
                    }
                }
            }
        }
        else
        {
            if (fxUniqueType != FX_TYPE.NONE)
            {
                listFXUniqueParticle = new List<FXSettings>();
                FXSettings fx = new FXSettings();
                bool first = true;
                foreach (CapController element in listCapsAffected)
                {
                    // The first cap always gets an effect; the remaining caps get one only for
                    // Area spells, so a single-target spell plays just one.
                    if (first || stats.target == Structs.SpellAmountTarget.Area)
                    {
                        first = false;
                        fx = GameManager.instance.fxManager.Play(fxUniqueType, element.transform.position);
                        listFXUniqueParticle.Add(fx);
                    }
                }
            }
        }

        if (stats.type == Structs.SpellType.InstantAction)
        {
            foreach (CapController element in listCapsAffected)
            {
                // Each cap gets its own coroutine; the last cap's calls FinishSpell after its
                // action.
                StartCoroutine(InstantActionDelay(0.5f, element));
            }
        }

        if (started)
        {
            // The sound event name uses a two-digit card id, so card 7 posts "Spell07".
            AkSoundEngine.PostEvent("Spell" + stats.idCard.ToString("D2"), gameObject);
        }

        return started;
    }

    /// <summary>
    /// Starts when a non-zone spell has at least one cap, or when the spell is a zone or full-court
    /// spell. Otherwise it finishes at once. The match-end hook is added first because FinishSpell
    /// removes it.
    /// </summary>
    public virtual bool Init()
    {
        bool result = false;

        EventsManager.OnEndMatch += FinishSpell;

        if(stats.type != Structs.SpellType.ForTurnsZone && listCapsAffected.Count > 0)
        {
            result = true;
        }
        else if(stats.type == Structs.SpellType.ForTurnsZone || stats.target == Structs.SpellAmountTarget.FullCourt)
        {
            result = true;
        }

        if (!result)
        {
            FinishSpell();
        }

        return result;
    }

    public virtual bool CheckPlayer(CapController cap)
    {
        // False only when a harmful effect would hit a cap whose altered state is sacred.
        return !(stats.effectType == Structs.EffectType.Harmful && cap.elements.character.characterAlteredState.IsSacred());
    }
}
