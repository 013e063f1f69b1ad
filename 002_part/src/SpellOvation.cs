/*
 * A team-wide stat spell that adds confetti on top of the SpellStats buff. Blue plays when the
 * spell reaches the local player's caps, and red plays when it reaches the rival's.
 */
using UnityEngine;

public class SpellOvation : SpellStats
{
    FXSettings particlesActived, particlesActivedBlue;

    protected override void ActivateFX()
    {
        base.ActivateFX();

        // When the spell affects both teams, both effects play, and both handles are kept for
        // DeactivateFX.
        if (stats.affect != Structs.Affect.Enemy)
        {
            particlesActivedBlue = GameManager.instance.fxManager.Play(FX_TYPE.FX_SPELL_CONFETTI_BLUE);
        }

        if (stats.affect != Structs.Affect.Friends)
        {
            particlesActived = GameManager.instance.fxManager.Play(FX_TYPE.FX_SPELL_CONFETTI_RED);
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
