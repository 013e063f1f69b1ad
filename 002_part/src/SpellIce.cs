/*
 * A zone spell that lowers the drag of caps in it by stats.amount times the cap's base drag, so an
 * amount of 0.5 on a drag of 2 removes 1. DeactiveEffect adds back the same product, so applying
 * and removing cancel out.
 */
using UnityEngine;
using Photon.Deterministic;

public class SpellIce : SpellPhysics
{
    protected override void ActiveEffect(GameObject element)
    {
        base.ActiveEffect(element);
        CapController capController = element.GetComponent<CapController>();
        capController.capPhysics.body.drag -= FP.One * (FP)stats.amount * (FP)capController.characterStats.drag;
    }

    protected override void DeactiveEffect(GameObject element)
    {
        base.DeactiveEffect(element);
        CapController capController = element.GetComponent<CapController>();
        capController.capPhysics.body.drag += FP.One * (FP)stats.amount * (FP)capController.characterStats.drag;
    }
}
