/*
 * Plays a burst on the chosen cap, removes its Asleep state with a count of 1000 and calls the
 * cap's DoPlayable.
 */
using Photon.Deterministic;
using UnityEngine;

public class AbilityCharge : AbilityBase
{
    public AbilityCharge()
    {
    }

    protected override void DoAction(CapController cap)
    {
        base.DoAction(cap);
        GameManager.instance.fxManager.PlayOneShot(FX_TYPE.FX_ABILITY_BATTLECRY, cap.transform.position);
        cap.elements.character.characterAlteredState.RemoveAlteredStates(Structs.AlteredStates.Asleep, 1000);
        cap.capParticles.DoPlayable();
    }
}
