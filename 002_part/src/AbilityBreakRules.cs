/// <summary>
/// Clears the isInGoal flag: amount 1 clears it on the chosen cap only, and any other amount clears
/// it on every cap of the owner's player.
/// </summary>
public class AbilityBreakRules : AbilityBase
{
    public AbilityBreakRules()
    {
    }

    protected override void DoAction(CapController cap)
    {
        base.DoAction(cap);
        FenvotiaUtils.Log("BREAKRULES: " + cap.gameObject.name);
        if (amount == 1f)
        {
            cap.capPhysics.isInGoal = false;
        }
        else
        {
            foreach (CapController ctrl in capController.playerController.listCaps)
            {
                ctrl.capPhysics.isInGoal = false;
            }
        }
    }
}
