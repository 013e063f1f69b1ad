/*
 * Adds amount to one stat of each cap chosen by the base targeting and records every cap it
 * touched. FinishAbility later subtracts the same amount once per recorded entry. Each hit also
 * starts a coroutine: after no delay for the owner and after 1 s for other caps, it plays a burst
 * effect and attaches a lingering particle to the cap, except for the Defense stat. Each cap also
 * registers this ability in its capModifiers. When the owner dies, the ability is removed from
 * every recorded cap.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Deterministic;
using UnityEngine;

public class AbilityBuffStats : AbilityBase
{
    public Structs.Stats buffStat;
    public FX_TYPE fxCap;

    /// <summary>
    /// Created in Setup, after base.Setup. It may hold the same cap more than once if the trigger
    /// fires repeatedly; FinishAbility's one subtraction per entry matches that.
    /// </summary>
    private List<CapController> listCapsAffected;

    public AbilityBuffStats()
    {
    }

    protected override void DoAction(CapController cap)
    {
        base.DoAction(cap);
        FenvotiaUtils.Log("ADD STAT: " + buffStat.ToString());
        if (cap == capController)
        {
            StartCoroutine(WaitToBuff(0, cap));
        }
        else
        {
            StartCoroutine(WaitToBuff(1, cap));
        }

        

        // The stat changes at once; only the visuals wait for the coroutine.
        cap.capPhysics.AddStatAmount(buffStat, amount);
        
        listCapsAffected.Add(cap);
        cap.capModifiers.AddAbility(this);
    }

    public override void Setup(CapController cap, GameInfoManager.CharacterProgression progression)
    {
        base.Setup(cap, progression);
        listCapsAffected = new List<CapController>();
        capController.capEvents.OnDead += RemoveAbility;
    }

    public override void FinishAbility()
    {
        base.FinishAbility();

        // Stopping the coroutines first keeps a pending WaitToBuff from adding a particle after it
        // was removed below.
        StopAllCoroutines();

        foreach (CapController cap in listCapsAffected)
        {
            cap.capPhysics.AddStatAmount(buffStat, -amount);

            if(!buffStat.Equals(Structs.Stats.Defense))
                cap.capParticles.RemoveFXActive(fxCap);
        }
    }

    IEnumerator WaitToBuff(float time, CapController cap)
    {
        yield return new WaitForSeconds(time);

        GameManager.instance.fxManager.PlayOneShot(FX_TYPE.FX_ABILITY_BATTLECRY, cap.transform.position);

        if (!buffStat.Equals(Structs.Stats.Defense))
            cap.capParticles.AddFXActive(fxCap);
    }

    public override void ApplyEffect(CapController element)
    {
        base.ApplyEffect(element);
        // The stat changes without recording the cap, so FinishAbility does not subtract this
        // amount.
        element.capPhysics.AddStatAmount(buffStat, amount);
    }

    private void RemoveAbility()
    {
        // Iterates backwards, so the loop still works if RemoveAbility changes the list it walks.
        for (int i = listCapsAffected.Count - 1; i >= 0; i--)
        {
            listCapsAffected[i].capModifiers.RemoveAbility(this);
        }

        capController.capEvents.OnDead -= RemoveAbility;
    }
}
