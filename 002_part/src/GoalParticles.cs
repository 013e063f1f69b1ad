/*
 * Plays the goal particles and pops the goal label in with a bounce over 0.5 seconds. A second
 * tween shrinks it away over 2.2 to 2.6 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class GoalParticles : MonoBehaviour
{
	public ParticleSystem mainParticles;

	public UILabel labGoal;

	public void ShowGoal()
	{
		mainParticles.Play();

		labGoal.transform.localScale = Vector3.zero;
		labGoal.transform.DOScale(Vector3.one,0.5f).SetEase(Ease.OutBounce);
        // The delay starts this tween well after the 0.5-second pop has ended, so the label stays
        // at full size for about 1.7 seconds.
        labGoal.transform.DOScale(0,0.4f).SetDelay(2.2f)
                    .SetEase(Ease.InBack);
    }

    public void HideGoal()
    {
        // The pop-in and shrink-out of ShowGoal must not bring the label back.
        DOTween.Kill(labGoal.transform);
        labGoal.transform.localScale = Vector3.zero;
        mainParticles.Stop();
    }
}
