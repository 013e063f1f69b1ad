using UnityEngine;

public class SpellVuvuzelas : SpellStats
{
    FXSettings particlesActived;

    protected override void ActivateFX()
    {
        base.ActivateFX();

        // Colors are reversed compared with SpellOvation, and when both teams are affected, only
        // the last played handle is kept for stopping.
        if (stats.affect != Structs.Affect.Friends)
        {
            particlesActived = GameManager.instance.fxManager.Play(FX_TYPE.FX_SPELL_VUVUZELA_BLUE);
        }

        if (stats.affect != Structs.Affect.Enemy)
        {
            particlesActived = GameManager.instance.fxManager.Play(FX_TYPE.FX_SPELL_VUVUZELA_RED);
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
