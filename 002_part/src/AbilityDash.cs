/*
 * Moves the owner cap to another physics layer and shows a dash effect until the cap slows down or
 * hits the ball, then restores the layer recorded at Setup. With amount 1, layer 9 becomes 17 and
 * layer 18 becomes 16, and any other layer is left unchanged. With amount 2, the cap always goes
 * to layer 19.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilityDash : AbilityBase
{
    public GameObject dashEffect;

    /// <summary>
    /// The value 9 is overwritten in Setup with the cap's actual layer, which is the layer
    /// RestablishDash restores.
    /// </summary>
    private int capLayer = 9;

    public AbilityDash()
    {
    }

    protected override void SubscribeEvents()
    {
        base.SubscribeEvents();
        capController.capEvents.OnHitBall += RestablishDash;
    }

    protected override void UnsubscribeEvents()
    {
        base.UnsubscribeEvents();
        capController.capEvents.OnHitBall -= RestablishDash;
    }

    protected override void DoAction(CapController cap)
    {
        base.DoAction(cap);
        // The layer always changes on the owner, even when the base targeting chose another cap.
        dashEffect.SetActive(true);

        if (amount == 1)
        {
            if (capController.gameObject.layer == 9)
            {
                capController.gameObject.layer = 17;
            }
            else if (capController.gameObject.layer == 18)
            {
                capController.gameObject.layer = 16;
            }
        }
        else if (amount == 2)
        {
            capController.gameObject.layer = 19;
        }

        StartCoroutine(WaitToStopCap());
    }

    public override void Setup(CapController cap, GameInfoManager.CharacterProgression progression)
    {
        base.Setup(cap, progression);
        capLayer = cap.gameObject.layer;
    }

    /// <summary>
    /// Polls once per frame after an initial 0.1 s wait, and restores the layer once lastMagnitude
    /// is 3 or less.
    /// </summary>
    private IEnumerator WaitToStopCap()
    {
        yield return new WaitForSeconds(0.1f);
        while (capController.capPhysics.lastMagnitude > 3)
        {
            yield return new WaitForEndOfFrame();
        }

        RestablishDash();
    }

    private void RestablishDash()
    {        
        capController.gameObject.layer = capLayer;
        dashEffect.SetActive(false);
    }
}
