/*
 * A team-wide stat spell that adds vuvuzela effects on top of the SpellStats buff. Blue plays when
 * the spell reaches the rival's caps, and red plays when it reaches the local player's.
 */
using UnityEngine;

public class SpellVuvuzelas : SpellStats
{
    FXSettings particlesActived, particlesActivedBlue;

    protected override void ActivateFX()
    {
        base.ActivateFX();

        // Colors are reversed compared with SpellOvation; when both teams are affected, both
        // handles are kept for stopping.
        if (stats.affect != Structs.Affect.Friends)
        {
            particlesActivedBlue = GameManager.instance.fxManager.Play(FX_TYPE.FX_SPELL_VUVUZELA_BLUE);
        }

        if (stats.affect != Structs.Affect.Enemy)
        {
            particlesActived = GameManager.instance.fxManager.Play(FX_TYPE.FX_SPELL_VUVUZELA_RED);
        }
    }

    protected override void DeactivateFX()
    {
        base.DeactivateFX();

        // A handle is set only when its effect was played, so the null checks stop just the
        // effects that started.
        if (particlesActived != null)
        {
            GameManager.instance.fxManager.StopAtEnd(particlesActived);
        }
        if (particlesActivedBlue != null)
        {
            GameManager.instance.fxManager.StopAtEnd(particlesActivedBlue);
        }
    }
}
