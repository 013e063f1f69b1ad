using Photon.Deterministic;
using UnityEngine;

/// <summary>
/// Bridges the engine's vectors into the deterministic physics.
/// </summary>
public static class FPVectorExtensions
{
	/// <summary>
	/// Each component goes through the fixed-point cast, so the same floats give the same raw
	/// values on every device.
	/// </summary>
	public static FPVector2 ToFPVector2(this Vector2 vector)
	{
		return new FPVector2((FP)vector.x, (FP)vector.y);
	}
}
