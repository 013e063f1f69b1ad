/*
 * A team-wide stat spell that adds stats.amount to buffStat on each affected cap when it starts
 * and subtracts the same amount when it finishes. The affected caps come from whole teams chosen
 * by affect, not from the caps passed to Setup.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpellStats : SpellBase
{
    public Structs.Stats buffStat;
    public FX_TYPE fxCap;

    public override bool CheckPlayer(CapController cap)
    {
        // Equivalent to the base check: true exactly when base.CheckPlayer is true.
        bool result = base.CheckPlayer(cap);
        if (result)
            return true;

        return false;
    }

    protected virtual void ActivateFX()
    { }

    protected virtual void DeactivateFX()
    { }

    public override bool Init()
    {
        // The effects start before base.Init, so they are already playing even if the spell then
        // fails to start and finishes.
        ActivateFX();

        bool result = base.Init();
        EventsManager.OnSummon += OnSummon;

        // The list is rebuilt after base.Init, so the base count check saw Setup's list, while
        // Setup's later loops see these teams.
        listCapsAffected = new List<CapController>();

        FenvotiaUtils.Log("SPELL: " + gameObject.name);
        FenvotiaUtils.Log("AFFECT: " + stats.affect);

        if(stats.affect != Structs.Affect.Enemy)
        {
            foreach (CapController elements in GameManager.instance.gameDirector.gameScene.playerMe.listCaps)
            {
                listCapsAffected.Add(elements);
            }
        }

        if (stats.affect != Structs.Affect.Friends)
        {
            foreach (CapController elements in GameManager.instance.gameDirector.gameScene.playerOpp.listCaps)
            {
                listCapsAffected.Add(elements);
            }
        }

        foreach (CapController cap in listCapsAffected)
        {
            // An amount of 2 raises the stat by 2 here, and FinishSpell lowers it by 2, returning
            // the cap to its earlier value.
            cap.capPhysics.AddStatAmount(buffStat, stats.amount);
            GameManager.instance.fxManager.PlayOneShot(FX_TYPE.FX_ABILITY_BATTLECRY, cap.transform.position);
            cap.capParticles.AddFXActive(fxCap);
            cap.capModifiers.AddSpell(this);
        }

        return result;
    }

    protected override void FinishSpell()
    {
        // Base cleanup runs first. The buff reversal below still reaches every cap, because the
        // object is only destroyed 2 s later.
        base.FinishSpell();
        DeactivateFX();
        EventsManager.OnSummon -= OnSummon;
        foreach (CapController cap in listCapsAffected)
        {
            cap.capPhysics.AddStatAmount(buffStat, -stats.amount);
            cap.capParticles.RemoveFXActive(fxCap);
            cap.capModifiers.RemoveSpell(this);
        }
    }

    public override void ApplyEffect(GameObject element)
    {
        base.ApplyEffect(element);

        // The stat is added whether or not the base filter accepted the cap.
        element.GetComponent<CapController>().capPhysics.AddStatAmount(buffStat, stats.amount);
    }


    void OnSummon(CapController cap)
    {

    }
}
