using UnityEngine;

/// <summary>
/// A cap of the scripted first match. Its shot is applied here at once, with no network and no
/// match director, and only while the tutorial lets shots through (canShot).
/// </summary>
public class CapControllerTutorial : CapController
{
	public override void ShotWithDrag(Vector2 shotDirection)
	{
		if (GameManager.instance.tutorialGameDirector.canShot)
		{
			DoShot(shotDirection);
		}
	}

	/// <summary>
	/// The match's shot without the match: force is the drag vector times the cap's force and its
	/// size factor. Defenses are fired by the tutorial, not here.
	/// </summary>
	protected override void DoShot(Vector2 shotDirection)
	{
		if (shotDirection == Vector2.zero)
		{
			return;
		}
		capEvents.CastOnShot();
		capEvents.CastOnShootCap(this);

		capDirection.BeginShot();

		shotDirection *= capPhysics.Force;
		if (capPhysics.CapSize == Structs.CapSize.Small)
		{
			shotDirection *= GameManager.instance.gameInfoManager.gameplayStat.factorForceSmall;
		}
		else if (capPhysics.CapSize == Structs.CapSize.Medium)
		{
			shotDirection *= GameManager.instance.gameInfoManager.gameplayStat.factorForceMedium;
		}
		else if (capPhysics.CapSize == Structs.CapSize.Big)
		{
			shotDirection *= GameManager.instance.gameInfoManager.gameplayStat.factorForceBig;
		}
		capPhysics.AddForce(shotDirection.ToFPVector2());

		capParticles.DoShot();
		characterActions.UseActions(false);

		AkSoundEngine.PostEvent("Character" + elements.character.idCharacter.ToString("D2") + "_Shoot", gameObject);

		playerController.StopPedestalParticles();
	}
}
