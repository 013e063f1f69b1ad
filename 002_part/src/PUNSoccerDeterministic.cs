using Photon.Deterministic;
using Photon.TrueSync;
using UnityEngine;

/// <summary>
/// Runs the deterministic physics of the match: while enabled, every FixedUpdate steps the world by
/// one fixed step and then casts EventsManager.OnFixedUpdate, so game logic sees each step once.
/// </summary>
public class PUNSoccerDeterministic : MonoBehaviour
{
	public Physics2DWorldManager physycsManager;

	[HideInInspector]
	public bool enablePhysics;

	FP stepTime;

	void Awake()
	{
		GameManager.instance.punSoccerDeterministic = this;
	}

	/// <summary>
	/// The step is taken once from the fixed timestep, so both players advance by the same raw
	/// value.
	/// </summary>
	public void Setup()
	{
		physycsManager = Physics2DWorldManager.instance;
		stepTime = (FP)Time.fixedDeltaTime;
		enablePhysics = false;
	}

	public void StartPhysics()
	{
		enablePhysics = true;
	}

	public void StopPhysics()
	{
		enablePhysics = false;
	}

	void FixedUpdate()
	{
		if (enablePhysics)
		{
			physycsManager.Step(stepTime);
			EventsManager.CastFixedUpdate();
		}
	}

	/// <summary>
	/// One byte from the raw position and rotation of every body. Each body is mixed on its own and
	/// the results are added, so the order the bodies were registered in does not matter.
	/// </summary>
	public byte GetChecksum()
	{
		ulong sum = 0;
		foreach (TSRigidBody2D body in physycsManager.Bodies)
		{
			ulong h = Mix((ulong)body.position.x.RawValue);
			h = Mix(h ^ (ulong)body.position.y.RawValue);
			h = Mix(h ^ (ulong)body.rotation.RawValue);
			sum += h;
		}
		byte checksum = 0;
		for (int i = 0; i < 8; i++)
		{
			checksum ^= (byte)(sum >> (i * 8));
		}
		return checksum;
	}

	static ulong Mix(ulong x)
	{
		x += 0x9E3779B97F4A7C15UL;
		x = (x ^ (x >> 30)) * 0xBF58476D1CE4E5B9UL;
		x = (x ^ (x >> 27)) * 0x94D049BB133111EBUL;
		return x ^ (x >> 31);
	}
}
