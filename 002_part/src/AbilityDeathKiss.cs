/*
 * With amount 1 and the Area target, shows an area effect around the owner one second after Setup.
 * In DoAction it makes the chosen cap use all its actions, with a single-target effect. The
 * amount-1 instance does this only while the owner has fewer than three abilities, and the
 * amount-2 instance always does.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilityDeathKiss : AbilityBase
{
    public FXSettings killArea;

    public AbilityDeathKiss()
    {
    }

    public override void Setup(CapController cap, GameInfoManager.CharacterProgression progression)
    {
        base.Setup(cap, progression);
        if (amount == 1)
        {
            if (target.Equals(Structs.AbilityTarget.Area))
            {
                StartCoroutine(WaitForKillArea(cap));
            }
        }
        else if (amount == 2 && cap.elements.character.abilityController.listAbilities.Count > 0)
        {
            // amount 2 copies its radius onto the first ability in the owner's list, when there is
            // one already.
            cap.elements.character.abilityController.listAbilities[0].radius = radius;
        }
    }

    private IEnumerator WaitForKillArea(CapController cap)
    {
        yield return new WaitForSeconds(1f);
        killArea = GameManager.instance.fxManager.PlayOneShot(FX_TYPE.FX_ABILITY_HEAL_AREA, cap.transform.position);
        // The base scale of 0.154 is multiplied by radius, so radius 5 gives a scale of 0.77 on
        // each axis.
        killArea.transform.localScale = new Vector3(0.154f, 0.154f, 0.154f);
        killArea.transform.localScale *= radius;
    }

    protected override void DoAction(CapController cap)
    {
        base.DoAction(cap);
        if ((amount == 1 && capController.elements.character.abilityController.listAbilities.Count < 3) || amount == 2)
        {
            FenvotiaUtils.Log("KILLAREA");
            FXSettings kill = GameManager.instance.fxManager.PlayOneShot(FX_TYPE.FX_ABILITY_HEAL_SINGLE, cap.transform.position);
            // Scaled to twice the cap radius given by the cap's size, and parented to the cap so
            // it moves with it.
            kill.transform.localScale = Vector3.one * CapController.GetRadiusCap(cap.characterStats.capSize) * 2;
            kill.transform.parent = cap.transform;
            cap.characterActions.UseAllActions(true);
        }
    }
}
