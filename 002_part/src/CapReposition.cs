using System.Collections;
using System.Collections.Generic;
using Photon.Deterministic;
using Photon.TrueSync;
using UnityEngine;

/// <summary>
/// Moves a cap or the ball along a path of world points outside the physics step (restarts, caps
/// taken out of a goal, tutorial set-ups). The body ends exactly on the last point, so both players
/// get the same position.
/// </summary>
public class CapReposition : MonoBehaviour
{
	[HideInInspector]
	public bool isRepositioned = true;

	private TSRigidBody2D body;
	private Coroutine routine;
	private bool savedKinematic;

	void Awake()
	{
		body = GetComponent<TSRigidBody2D>();
	}

	public void Reposition(List<Vector3> path, float rotation, float time, float delay, bool lookAtPath, bool kinematic)
	{
		Reposition(null, path, rotation, time, delay, lookAtPath, kinematic);
	}

	/// <summary>
	/// The time is shared equally by the legs of the path; rotation is the body's rotation at the
	/// end. With a cap, its character runs along and, with lookAtPath, faces each leg. A kinematic
	/// body neither pushes nor is pushed while it moves.
	/// </summary>
	public void Reposition(CapController cap, List<Vector3> path, float rotation, float time, float delay, bool lookAtPath, bool kinematic)
	{
		if (routine != null)
		{
			StopCoroutine(routine);
			body.isKinematic = savedKinematic;
		}
		isRepositioned = false;
		routine = StartCoroutine(DoReposition(cap, path, rotation, time, delay, lookAtPath, kinematic));
	}

	IEnumerator DoReposition(CapController cap, List<Vector3> path, float rotation, float time, float delay, bool lookAtPath, bool kinematic)
	{
		if (delay > 0)
		{
			yield return new WaitForSeconds(delay);
		}
		body.velocity = new FPVector2(0, 0);
		body.angularVelocity = 0;
		savedKinematic = body.isKinematic;
		body.isKinematic = kinematic || savedKinematic;
		if (cap != null)
		{
			cap.elements.character.characterAnimator.DoRun(true);
		}

		float legTime = time / path.Count;
		foreach (Vector3 point in path)
		{
			Vector2 from = new Vector2((float)body.position.x.AsDouble(), (float)body.position.y.AsDouble());
			Vector2 to = point;
			if (cap != null && lookAtPath)
			{
				cap.capDirection.UpdateLastRotation(to - from, CapDirection.RotationSpeed.Fast);
			}
			for (float t = 0; t < legTime; t += Time.deltaTime)
			{
				body.MovePosition(Vector2.Lerp(from, to, t / legTime).ToFPVector2());
				yield return null;
			}
			body.MovePosition(to.ToFPVector2());
		}
		body.rotation = (FP)rotation;
		body.MovePosition(((Vector2)path[path.Count - 1]).ToFPVector2());
		body.isKinematic = savedKinematic;

		if (cap != null)
		{
			cap.elements.character.characterAnimator.DoRun(false);
		}
		isRepositioned = true;
		routine = null;
	}
}
