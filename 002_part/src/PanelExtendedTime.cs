/*
 * Panel that, when shown, also plays its particles and posts the extra-time sound event on its own
 * object.
 */
using DG.Tweening;
using UnityEngine;

public class PanelExtendedTime : PanelTransitions
{
    public ParticleSystem particles;

    public override void Show(float delay = 0)
    {
        base.Show(delay);
        particles.Play();
        AkSoundEngine.PostEvent("Game_Extratime", gameObject);
    }
}
