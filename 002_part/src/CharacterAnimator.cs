using UnityEngine;

/// <summary>
/// Animation state of a character model: which clip it plays, whether it runs or charges a shot,
/// and the speed factor of its clips. The art's animator is not driven here; the state is kept for
/// whoever shows it.
/// </summary>
public class CharacterAnimator : MonoBehaviour
{
	public string currentAnimation = "Idle";
	public bool isRunning;
	public bool isCharging;
	public float factorSpeed = 1f;

	public void Setup(int idCharacter)
	{
		Reset();
	}

	private void Play(string animation)
	{
		currentAnimation = animation;
	}

	public void DoComein() { Play("Comein"); }
	public void DoComeinUI() { Play("ComeinUI"); }
	// The character leaving its cap is gone once the clip has played.
	public void DoComeout() { Play("Comeout"); Destroy(gameObject, 1f); }
	public void DoHit() { Play("Hit"); }
	public void DoTapUI() { Play("TapUI"); }
	public void DoUpgradeUI() { Play("UpgradeUI"); }

	/// <summary>
	/// Variant 2 or 3 of the idle, played while the character stands still.
	/// </summary>
	public void DoOtherIdle(int idIdle)
	{
		if (!isRunning && !isCharging)
		{
			Play("Idle" + idIdle);
		}
	}

	public void DoForceIdle()
	{
		isRunning = false;
		isCharging = false;
		Play("Idle");
	}

	public void DoRun(bool run)
	{
		isRunning = run;
		Play(run ? "Run" : "Idle");
	}

	public void DoCharge(bool charge)
	{
		isCharging = charge;
		Play(charge ? "Charge" : "Idle");
	}

	public void DoUpdateFactorSpeed(float factor)
	{
		factorSpeed = factor;
	}

	public void Reset()
	{
		DoForceIdle();
		factorSpeed = 1f;
	}
}
