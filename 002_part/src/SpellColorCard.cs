/*
 * A one-off spell applied to each affected cap after the delay. With useAllActions set, it spends
 * all of the cap's actions, plays a hit sound and summons character 0 at the owner's level;
 * otherwise it uses actions. A cap qualifies only when it passes the base check and still has
 * actions.
 */
using UnityEngine;

public class SpellColorCard : SpellBase
{
    public bool useAllActions;

    protected override void InstantAction(CapController cap)
    {
        base.InstantAction(cap);
        if (useAllActions)
        {
            cap.characterActions.UseAllActions(true);
            AkSoundEngine.PostEvent("Game_HitPlayer", gameObject);
            cap.SummonCharacter(0, cap.playerController.level);
        }
        else
        {
            cap.characterActions.UseActions(true);
        }
    }

    override public bool CheckPlayer(CapController cap)
    {
        bool result = base.CheckPlayer(cap);
        if (result && cap.characterActions.HasActions())
            { return true; }

        return false;
    }
}
