using System.Collections.Generic;
using Photon.Deterministic;
using Photon.TrueSync;
using UnityEngine;

/// <summary>
/// The cap's deterministic body: mass, drag, size and stats from its character card, forces from
/// shots and defenses, the hits it deals, and whether it ended inside a goal. It sits on the cap's
/// object (tag "Player") with the TSRigidBody2D, the TSCircleCollider2D and the CapReposition.
/// </summary>
public class CapPhysics : MonoBehaviour
{
	// Taken from the cap's own object, not set from outside.
	public TSRigidBody2D body { get; private set; }
	public CapReposition capReposition { get; private set; }

	[HideInInspector]
	public bool isInGoal;
	[HideInInspector]
	public GoalRespawn goalRespawn;
	/// <summary>
	/// Set by the first touch of the ball in a turn; later touches raise no ball events.
	/// </summary>
	[HideInInspector]
	public bool isHitBall;

	private CapController capController;
	private TSCircleCollider2D circleCollider;
	// Indexed by Structs.Stats; loaded from the card and changed by buffs.
	private float[] stats = new float[7];
	// The cap that shot or defended into this one this turn.
	private CapController lastHitBy;

	public FPVector2 Position { get { return body.position; } }
	public FP Rotation { get { return body.rotation; } }
	public float Force { get { return stats[(int)Structs.Stats.Power]; } }
	public float Defense { get { return stats[(int)Structs.Stats.Defense]; } }
	public Structs.CapSize CapSize { get { return capController.characterStats.capSize; } }

	public float lastMagnitude
	{
		get
		{
			double x = body.velocity.x.AsDouble(), y = body.velocity.y.AsDouble();
			return (float)System.Math.Sqrt(x * x + y * y);
		}
	}

	public bool isStoped { get { return body.velocity == new FPVector2(0, 0); } }

	void Awake()
	{
		capController = GetComponent<CapController>();
		body = GetComponent<TSRigidBody2D>();
		circleCollider = GetComponent<TSCircleCollider2D>();
		capReposition = GetComponent<CapReposition>();
	}

	public void Setup()
	{
		LoadCardStat();
		isInGoal = false;
		goalRespawn = null;
		ResetCap();
	}

	/// <summary>
	/// Takes the body and the stats from the current character card; buffs are applied again
	/// afterwards by CapModifiers.
	/// </summary>
	public void LoadCardStat()
	{
		GameInfoManager.CardCharacterStats card = capController.characterStats;
		body.mass = (FP)card.mass;
		body.drag = (FP)card.drag;
		body.angularDrag = (FP)card.angularDrag;
		circleCollider.radius = (FP)CapController.GetRadiusCap(card.capSize);
		stats[(int)Structs.Stats.Power] = card.force;
		stats[(int)Structs.Stats.Shoot] = card.shotBall;
		stats[(int)Structs.Stats.Tackle] = card.hitPlayer;
		stats[(int)Structs.Stats.Resistence] = card.resistencePlayer;
		stats[(int)Structs.Stats.ShootDefense] = card.shotBallDefense;
		stats[(int)Structs.Stats.TackleDefense] = card.hitPlayerDefense;
		stats[(int)Structs.Stats.Defense] = card.defense;
	}

	public void AddStatAmount(Structs.Stats stat, float amount)
	{
		stats[(int)stat] += amount;
	}

	/// <summary>
	/// An impulse: the velocity changes at once by force / mass.
	/// </summary>
	public void AddForce(FPVector2 force)
	{
		body.AddForce(force);
	}

	/// <summary>
	/// Clears what a turn leaves behind.
	/// </summary>
	public void ResetCap()
	{
		isHitBall = false;
		lastHitBy = null;
	}

	/// <summary>
	/// Sends the cap back to a place (after a goal) and clears its goal state.
	/// </summary>
	public void Restart(Vector2 position, float rotation)
	{
		isInGoal = false;
		goalRespawn = null;
		ResetCap();
		capReposition.Reposition(capController, new List<Vector3>() { position }, rotation, 1f, 0f, true, true);
	}

	/// <summary>
	/// Leaves the body at rest when the match closes.
	/// </summary>
	public void ResetClose()
	{
		body.velocity = new FPVector2(0, 0);
		body.angularVelocity = 0;
		isInGoal = false;
		goalRespawn = null;
		ResetCap();
	}

	/// <summary>
	/// Raises the cap's hit events. The moving cap's stat against the other cap's resistance
	/// changes the speed the other cap got from the hit, in percent (stat 20, resistance 5: +15%).
	/// </summary>
	void OnSyncedCollisionEnter(TSCollision2D collision)
	{
		bool shooting = capController.capDirection.elementSelectedToShot;
		bool defending = capController.capDirection.elementSelectedToDefense;
		if (collision.gameObject.CompareTag("Ball"))
		{
			if (!isHitBall && (shooting || defending))
			{
				isHitBall = true;
				TSRigidBody2D ball = collision.collider.Body;
				if (shooting)
				{
					PersistentDataObject.instance.SetBool(BOOL_PARAMS.tocaPelota, true);
					Boost(ball, stats[(int)Structs.Stats.Shoot]);
					capController.capEvents.CastHitBall();
				}
				else
				{
					Boost(ball, stats[(int)Structs.Stats.ShootDefense]);
					capController.capEvents.CastHitBallDefense();
				}
			}
		}
		else if (collision.gameObject.CompareTag("Player"))
		{
			CapController other = collision.gameObject.GetComponent<CapController>();
			capController.capEvents.CastPlayerCollision(other);
			if (shooting || defending)
			{
				float hit = shooting ? stats[(int)Structs.Stats.Tackle] : stats[(int)Structs.Stats.TackleDefense];
				Boost(other.capPhysics.body, hit - other.capPhysics.stats[(int)Structs.Stats.Resistence]);
				other.capPhysics.lastHitBy = capController;
				if (shooting)
				{
					capController.capEvents.CastHitPlayer(other);
				}
				else
				{
					capController.capEvents.CastHitPlayerDefense(other);
				}
			}
			else if (lastHitBy != null && lastHitBy != other)
			{
				// A cap pushed by a hit carries it on to another cap.
				lastHitBy.capEvents.CastHitOtherPlayer(other);
			}
			if (other.capDirection.elementSelectedToShot || other.capDirection.elementSelectedToDefense)
			{
				capController.capEvents.CastReceiveHitPlayer(other);
			}
		}
	}

	static void Boost(TSRigidBody2D target, float percent)
	{
		FP factor = FP.One + (FP)(percent / 100f);
		target.velocity = target.velocity * (factor < 0 ? 0 : factor);
	}
}
