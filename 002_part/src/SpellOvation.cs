using UnityEngine;

public class SpellOvation : SpellStats
{
    FXSettings particlesActived;

    protected override void ActivateFX()
    {
        base.ActivateFX();

        // When the spell affects both teams, both effects play, but only the red handle is kept
        // for DeactivateFX.
        if (stats.affect != Structs.Affect.Enemy)
        {
            particlesActived = GameManager.instance.fxManager.Play(FX_TYPE.FX_SPELL_CONFETTI_BLUE);
        }

        if (stats.affect != Structs.Affect.Friends)
        {
            particlesActived = GameManager.instance.fxManager.Play(FX_TYPE.FX_SPELL_CONFETTI_RED);
        }
    }

    protected override void DeactivateFX()
    {
        base.DeactivateFX();

        if (particlesActived != null)
        {
            GameManager.instance.fxManager.StopAtEnd(particlesActived);
        }
    }
}
