/*
 * Draws an aiming preview for a cap's shot. While a drag is in progress, a sphere cast along the
 * drag direction places a particle line from the cap toward the hit, plus a sphere marker the size
 * of the cap at the contact position. Setup hides every visual, then sizes the hit spheres one
 * frame later from the cap's physics size. At amount 2 the same preview is also attached to each
 * teammate cap that has no trajectory listener yet, and UnsubscribeEvents detaches those handlers.
 * A finish event, a zero drag force or a missed cast hides all the visuals.
 */
using UnityEngine;

public class AbilityDrawTrajectory : AbilityBase
{
	public ParticleSystem linePath1;

	public ParticleSystem linePath2;

	public ParticleSystem linePathContact;

	public ParticleSystem sphereHit1;

	public ParticleSystem sphereHit2;

	protected override void UnsubscribeEvents()
	{
		base.UnsubscribeEvents();
		capController.capEvents.OnFinishTrajectory -= OnFinishTrajectory;
		// Teammate handlers are only attached at amount 2; removing a handler from a teammate that
		// Setup skipped leaves that delegate unchanged.
		if (amount == 2f)
		{
			foreach (CapController listCap in capController.playerController.listCaps)
			{
				if (!(listCap == capController))
				{
					listCap.capEvents.OnTrajectory -= DoAction;
					listCap.capEvents.OnFinishTrajectory -= OnFinishTrajectory;
				}
			}
		}
	}

	public override void Setup(CapController cap, GameInfoManager.CharacterProgression progression)
	{
		base.Setup(cap, progression);
		cap.capEvents.OnFinishTrajectory += OnFinishTrajectory;
		// The radius is only read after the end of the frame, so until then DoAction casts with
		// whatever value radius already held.
		StartCoroutine(WaitToSetup(cap));
		// Starts with every line and sphere hidden.
		OnFinishTrajectory();
		if (amount != 2f)
		{
			return;
		}
		foreach (CapController listCap in capController.playerController.listCaps)
		{
			if (listCap != capController)
			{
				// A teammate that already has a trajectory listener is skipped, so this ability
				// never adds a second listener to it.
				if (!listCap.capEvents.HasTrajectorySubscribers())
				{
					FenvotiaUtils.Log("Subscribe: " + listCap.gameObject.name);
					listCap.capEvents.OnTrajectory += DoAction;
					listCap.capEvents.OnFinishTrajectory += OnFinishTrajectory;
				}
				else
				{
					FenvotiaUtils.Log("Not Subscribe: " + listCap.gameObject.name);
				}
			}
		}
	}

	private System.Collections.IEnumerator WaitToSetup(CapController cap)
	{
		yield return new WaitForEndOfFrame();
		radius = CapController.GetRadiusCap(cap.capPhysics.CapSize);
		FenvotiaUtils.Log("Radius: " + radius);
		ParticleSystem.MainModule main = sphereHit1.main;
		// Start size is a diameter, hence twice the radius; a radius of 0.5 gives spheres of size
		// 1.
		main.startSize = radius * 2f;
		main = sphereHit2.main;
		main.startSize = radius * 2f;
	}

	protected override void DoAction(CapController cap)
	{
		base.DoAction(cap);
		if (cap.capDirection.DragForce == 0f)
		{
			OnFinishTrajectory();
			return;
		}
		RaycastHit hitInfo;
		// Casts a sphere of the cap's radius up to 100 units along the drag direction against the
		// layer mask constant.
		if (Physics.SphereCast(cap.transform.position, radius, (Vector3)cap.capDirection.DragDirection, out hitInfo, 100f, 4199424))
		{
			linePath1.gameObject.SetActive(value: true);
			linePath1.transform.position = cap.transform.position;
			sphereHit1.gameObject.SetActive(value: true);
			// The marker goes at the sphere's centre at the moment of contact, not at
			// hitInfo.point, so it shows where the cap's body would be when it touches.
			Vector3 hitPoint = cap.transform.position + (Vector3)cap.capDirection.DragDirection.normalized * hitInfo.distance;
			sphereHit1.transform.position = hitPoint;
			linePath1.transform.LookAt(hitPoint);
			// Particles whose age is greater than distance/5 get size 0, which cuts the line
			// short; a hit 10 units away keeps particles up to 2 seconds old at size 0.75.
			float maxAge = Vector3.Distance(cap.transform.position, hitPoint) / 5f;
			ParticleSystem.Particle[] particles = new ParticleSystem.Particle[linePath1.main.maxParticles];
			linePath1.GetParticles(particles);
			for (int i = 0; i < particles.Length; i++)
			{
				if (particles[i].startLifetime - particles[i].remainingLifetime > maxAge)
				{
					particles[i].startSize = 0f;
				}
				else
				{
					particles[i].startSize = 0.75f;
				}
			}
			linePath1.SetParticles(particles, particles.Length);
			// A hit only uses the first line and sphere, and the other visuals are hidden on every
			// call.
			linePath2.gameObject.SetActive(value: false);
			sphereHit2.gameObject.SetActive(value: false);
			linePathContact.gameObject.SetActive(value: false);
		}
		else
		{
			OnFinishTrajectory();
		}
	}

	private void OnFinishTrajectory()
	{
		linePath1.gameObject.SetActive(value: false);
		linePath2.gameObject.SetActive(value: false);
		linePathContact.gameObject.SetActive(value: false);
		sphereHit1.gameObject.SetActive(value: false);
		sphereHit2.gameObject.SetActive(value: false);
	}

	public override void FinishAbility()
	{
		base.FinishAbility();
	}
}
