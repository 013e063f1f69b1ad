/*
 * A one-off spell that gives each affected cap stats.amount extra actions, first raising the
 * maximum when increaseMaxActions is set.
 */
using UnityEngine;

public class SpellEnergyDrink : SpellBase
{
    public bool increaseMaxActions;

    protected override void InstantAction(CapController cap)
    {
        base.InstantAction(cap);

        FenvotiaUtils.Log("ENER " + cap.name);

        if (increaseMaxActions)
        {
            cap.characterActions.IncreaseMaxActions();
        }

        // The loop runs stats.amount times, so an amount of 3 adds three actions and 0 adds none.
        for (int i = 1; i <= stats.amount; i++)
        {
            cap.characterActions.AddAction();
        }
    }

    public override bool CheckPlayer(CapController cap)
    {
        bool result = base.CheckPlayer(cap);
        if (result && cap.characterActions.actions < cap.characterActions.totalActions)
        { return true; }

        return false;
    }

    /// <summary>
    /// After the base check passes, the spell starts only if every affected cap is below its action
    /// total. The first cap that fails stops the loop and makes Init return false.
    /// </summary>
    public override bool Init()
    {
        bool result = base.Init();
        if (result)
        {
            for (int i = 0; i < listCapsAffected.Count; i++)
            {
                result = CheckPlayer(listCapsAffected[i]);
                if (!result)
                    break;
            }
        }

        return result;
    }
}
