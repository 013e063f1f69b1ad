using System.Collections.Generic;
using DG.Tweening;
using Photon.Deterministic;
using Photon.TrueSync;
using UnityEngine;

/// <summary>
/// The stadium: its art, the side doors the caps come in through, and the pitch for the physics
/// (walls and the two goals). The pitch is built at fixed world places centred on the origin, not
/// under this object, since each player turns the art to see their own goal at the bottom and the
/// physics must be the same for both. Player 1 attacks up, into the goal with isGoalP1.
/// </summary>
public class BackgroundController : MonoBehaviour
{
	public Transform doorLeft;
	public Transform doorRight;

	[Header("Pitch")]
	public float halfWidth = 16f;
	public float halfLength = 26f;
	public float goalWidth = 12f;
	public float goalDepth = 4f;
	public float wallThickness = 4f;

	private List<GameObject> listPitch = new List<GameObject>();

	void Start()
	{
		float w = halfWidth, l = halfLength, t = wallThickness, g = goalWidth / 2, d = goalDepth;
		float sideLength = 2 * (l + d + t);
		float endLength = w - g;
		for (int side = -1; side <= 1; side += 2)
		{
			AddBox("Wall", new Vector2(side * (w + t / 2), 0), new Vector2(t, sideLength));
			// The ends beside each goal mouth (their inner faces are the net's sides), then the
			// back of the net.
			AddBox("Wall", new Vector2(side * (g + endLength / 2), l + d / 2), new Vector2(endLength, d));
			AddBox("Wall", new Vector2(side * (g + endLength / 2), -(l + d / 2)), new Vector2(endLength, d));
			AddBox("Wall", new Vector2(0, side * (l + d + t / 2)), new Vector2(2 * g + 2 * t, t));
			AddGoal(side > 0);
		}
	}

	void OnDestroy()
	{
		foreach (GameObject item in listPitch)
		{
			Destroy(item);
		}
	}

	private TSBoxCollider2D AddBox(string name, Vector2 position, Vector2 size, params System.Type[] components)
	{
		List<System.Type> types = new List<System.Type>(components);
		types.Insert(0, typeof(TSBoxCollider2D));
		GameObject box = new GameObject(name, types.ToArray());
		box.transform.parent = transform.parent;
		box.transform.position = position;
		TSBoxCollider2D collider = box.GetComponent<TSBoxCollider2D>();
		collider.size = size.ToFPVector2();
		listPitch.Add(box);
		return collider;
	}

	/// <summary>
	/// The goal is a trigger filling the net. Its respawn area lies on the pitch in front of it:
	/// strips beside the mouth and one further out, where caps left in the net are put back.
	/// </summary>
	private void AddGoal(bool isGoalP1)
	{
		float sign = isGoalP1 ? 1 : -1;
		TSBoxCollider2D trigger = AddBox(isGoalP1 ? "GoalP1" : "GoalP2", new Vector2(0, sign * (halfLength + goalDepth / 2)), new Vector2(goalWidth, goalDepth), typeof(Goal));
		trigger.isTrigger = true;

		GameObject respawn = new GameObject("GoalRespawn", typeof(GoalRespawn));
		respawn.transform.parent = trigger.transform;
		respawn.transform.position = new Vector3(0, sign * (halfLength - goalDepth - 2));
		GoalRespawn goalRespawn = respawn.GetComponent<GoalRespawn>();
		goalRespawn.isReversed = isGoalP1;
		goalRespawn.thinkness = 4;
		goalRespawn.totalWidth = goalWidth + 2 * goalRespawn.thinkness;
		goalRespawn.totalHeight = 2 * goalDepth;

		Goal goal = trigger.GetComponent<Goal>();
		goal.isGoalP1 = isGoalP1;
		goal.areaRespawn = goalRespawn;
		goal.factorDrag = FP.One;
		// A cap is in the goal once its centre is less than its radius from the goal line.
		goal.areaSmall = new Vector2(goalWidth, goalDepth + 2 * CapController.GetRadiusCap(Structs.CapSize.Small));
		goal.areaMedium = new Vector2(goalWidth, goalDepth + 2 * CapController.GetRadiusCap(Structs.CapSize.Medium));
		goal.areaBig = new Vector2(goalWidth, goalDepth + 2 * CapController.GetRadiusCap(Structs.CapSize.Big));
	}

	public void OpenDoors()
	{
		OpenDoorLeft();
		OpenDoorRight();
	}

	public void CloseDoors()
	{
		CloseDoorLeft();
		CloseDoorRight();
	}

	public void OpenDoorLeft(float time = 0.5f)
	{
		doorLeft.DORotate(new Vector3(0, 0, 90), time);
	}

	public void OpenDoorRight(float time = 0.5f)
	{
		doorRight.DORotate(new Vector3(0, 0, -90), time);
	}

	public void CloseDoorLeft(float time = 0.5f)
	{
		doorLeft.DORotate(Vector3.zero, time);
	}

	public void CloseDoorRight(float time = 0.5f)
	{
		doorRight.DORotate(Vector3.zero, time);
	}
}
