using System.Collections.Generic;
using Photon.Deterministic;
using Photon.TrueSync;
using UnityEngine;

/// <summary>
/// The ball's deterministic body (tag "Ball", with its TSRigidBody2D, TSCircleCollider2D and
/// CapReposition on the same object): its mass and drag from the gameplay settings, its
/// return to the centre after a goal, and which cap touched it last.
/// </summary>
public class BallController : MonoBehaviour
{
	public Transform geoBall;
	// Taken from the ball's own object, not set from outside.
	public TSRigidBody2D body { get; private set; }
	public CapReposition capReposition { get; private set; }

	// The cap that touched the ball last in this turn.
	private CapController lastCap;

	public FPVector2 Position { get { return body.position; } }
	public FP Rotation { get { return body.rotation; } }

	public float lastMagnitude
	{
		get
		{
			double x = body.velocity.x.AsDouble(), y = body.velocity.y.AsDouble();
			return (float)System.Math.Sqrt(x * x + y * y);
		}
	}

	public bool isStoped { get { return body.velocity == new FPVector2(0, 0); } }

	/// <summary>
	/// The body takes the ball's settings at once, since the tutorial plays without Setup.
	/// </summary>
	void Awake()
	{
		body = GetComponent<TSRigidBody2D>();
		capReposition = GetComponent<CapReposition>();
		body.mass = (FP)GameManager.instance.gameInfoManager.gameplayStat.ballMass;
		body.angularDrag = (FP)GameManager.instance.gameInfoManager.gameplayStat.ballAngularDrag;
		Reset();
	}

	/// <summary>
	/// The ball starts the match at rest on the centre spot.
	/// </summary>
	public void Setup()
	{
		body.velocity = new FPVector2(0, 0);
		body.MovePosition(new FPVector2(0, 0));
		Reset();
	}

	/// <summary>
	/// Back to the normal drag (a goal raises it) and no cap touched it yet.
	/// </summary>
	public void Reset()
	{
		body.drag = (FP)GameManager.instance.gameInfoManager.gameplayStat.ballDrag;
		lastCap = null;
	}

	/// <summary>
	/// After a goal the ball rolls back to the centre spot.
	/// </summary>
	public void Restart()
	{
		Reset();
		capReposition.Reposition(new List<Vector3>() { Vector3.zero }, 0f, 1f, 0f, true, true);
	}

	/// <summary>
	/// A ball sent by one cap into another tells the first cap whom it hit.
	/// </summary>
	void OnSyncedCollisionEnter(TSCollision2D collision)
	{
		if (collision.gameObject.CompareTag("Player"))
		{
			CapController cap = collision.gameObject.GetComponent<CapController>();
			if (lastCap != null && lastCap != cap)
			{
				lastCap.capEvents.CastBallHitPlayer(cap);
			}
			lastCap = cap;
		}
	}
}
