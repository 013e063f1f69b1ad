/*
 * Makes the chosen cap lose one action per trigger for a limited number of triggers, while a fire
 * effect is attached to the owner. An amount-1 instance owns the effect and one use. An amount-2
 * instance takes over from the first ability in the owner's list: it zeroes that ability's uses,
 * takes two uses itself and stops the first ability's fire effect when its uses run out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilityChili : AbilityBase
{
    /// <summary>
    /// The number of remaining triggers that may consume an action.
    /// </summary>
    private int movementsLeft;
    [HideInInspector]
    public FXSettings fireChili;
    /// <summary>
    /// The instance whose fireChili is stopped: itself for amount 1, or the earlier instance for
    /// amount 2.
    /// </summary>
    private AbilityChili abilityChili;
    private Coroutine fireRoutine;

    public AbilityChili()
    {
    }

    public override void Setup(CapController cap, GameInfoManager.CharacterProgression progression)
    {
        base.Setup(cap, progression);

        if (amount == 1)
        {
            movementsLeft = 1;
            abilityChili = this;
            StartCoroutine(WaitToFire(2));
        }
        else if (amount == 2)
        {
            // AbilityController.AddAbility calls Setup before adding this ability to the list, so
            // index 0 is an earlier ability. That ability must carry an AbilityChili component, or
            // GetComponent returns null and the next line throws.
            abilityChili = cap.elements.character.abilityController.listAbilities[0].GetComponent<AbilityChili>();
            abilityChili.movementsLeft = 0;
            movementsLeft = 2;
        }
    }

    protected override void DoAction(CapController cap)
    {
        base.DoAction(cap);
        // A trigger is ignored once the uses run out or when the cap has no action left. With two
        // uses and targets that each have actions, the second trigger drops the count to 0 and
        // stops the fire.
        if (movementsLeft > 0 && cap.characterActions.HasActions())
        {
            movementsLeft -= 1;
            GameManager.instance.fxManager.PlayOneShot(FX_TYPE.FX_HIT_FIRE, cap.transform.position);
            cap.characterActions.UseActions(true);
            if (movementsLeft <= 0)
            {
                FinishChili();
            }
        }
    }

    private IEnumerator WaitToFire(float time)
    {
        yield return new WaitForSeconds(time);

        GameManager.instance.fxManager.PlayOneShot(FX_TYPE.FX_ABILITY_BATTLECRY, capController.transform.position);

        // Creates the fire effect only once, 2 s after Setup, and parents it to the owner so it
        // follows the cap.
        if(fireChili == null)
        {
            fireChili = GameManager.instance.fxManager.Play(FX_TYPE.FX_ABILITY_FIREBALL, capController.transform.position);
            fireChili.transform.parent = capController.transform;
        }
    }

    private void FinishChili()
    {
        // Reads the effect from the owning instance, since an amount-2 instance never creates one
        // itself.
        fireChili = abilityChili.fireChili;

        if (fireChili != null)
        {
            FenvotiaUtils.Log("FINISH-CHILI");
            GameManager.instance.fxManager.Stop(fireChili);
        }
        else
        {
            FenvotiaUtils.Log("NOT-FINISH-CHILI");
        }

        StopAllCoroutines();
    }

    public override void FinishAbility()
    {
        base.FinishAbility();
        FinishChili();
    }
}
