/*
 * A zone spell that raises the drag of caps in it by stats.amount times the cap's base drag; an
 * amount of 1 on a drag of 2 adds 2. DeactiveEffect subtracts the same product, which is the exact
 * opposite of SpellIce.
 */
using UnityEngine;
using Photon.Deterministic;

public class SpellMud : SpellPhysics
{
    protected override void ActiveEffect(GameObject element)
    {
        base.ActiveEffect(element);
        CapController capController = element.GetComponent<CapController>();
        FenvotiaUtils.Log("FANGO-ON: " + stats.amount);
        capController.capPhysics.body.drag += FP.One * (FP)stats.amount * (FP)capController.characterStats.drag;
    }

    protected override void DeactiveEffect(GameObject element)
    {
        base.DeactiveEffect(element);
        CapController capController = element.GetComponent<CapController>();
        FenvotiaUtils.Log("FANGO-OFF: " + stats.amount);
        capController.capPhysics.body.drag -= FP.One * (FP)stats.amount * (FP)capController.characterStats.drag;
    }
}
