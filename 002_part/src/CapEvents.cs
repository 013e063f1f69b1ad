/*
 * Gives one cap a set of events that its other components raise through the Cast methods and that
 * listeners join with += and leave with -=. CapPhysics, for example, raises the hit events from
 * its collision handler and passes in the other cap. CastHitOtherPlayer is raised on the events of
 * the cap that made the first hit. Nothing here keeps state beyond the events' handler lists.
 */
using System;
using UnityEngine;

/// <summary>
/// Events of one cap. Its abilities, the tutorial and the cap's own parts subscribe here; the Cast
/// methods raise an event only when it has subscribers.
/// </summary>
public class CapEvents : MonoBehaviour
{
	/// <summary>
	/// Moments with no other party, such as a summon, a shot or a goal, carry no argument.
	/// </summary>
	public event Action OnSummon;
	public event Action OnDead;
	public event Action OnShot;
	public event Action OnDefense;
	public event Action OnDefensePrepared;
	public event Action OnHitBall;
	public event Action OnHitBallDefense;
	public event Action OnChangeActions;
	public event Action OnMeGoal;
	public event Action OnTeamGoal;
	public event Action OnTeamReceiveGoal;
	public event Action OnFinishTrajectory;
	public event Action<CapController> OnTrajectory;
	public event Action<CapController> OnShootCap;
	/// <summary>
	/// The hit and collision events carry the other cap involved, which CapPhysics takes from the
	/// collision.
	/// </summary>
	public event Action<CapController> OnHitPlayer;
	public event Action<CapController> OnHitPlayerDefense;
	public event Action<CapController> OnReceiveHitPlayer;
	public event Action<CapController> OnHitOtherPlayer;
	public event Action<CapController> OnBallHitPlayer;
	public event Action<CapController> OnPlayerCollision;

	/// <summary>
	/// Each Cast method checks for null first, since invoking an event with no subscribers would
	/// throw a NullReferenceException.
	/// </summary>
	public void CastSummon() { if (OnSummon != null) OnSummon(); }
	public void CastDead() { if (OnDead != null) OnDead(); }
	public void CastOnShot() { if (OnShot != null) OnShot(); }
	public void CastOnDefense() { if (OnDefense != null) OnDefense(); }
	public void CastOnDefensePrepared() { if (OnDefensePrepared != null) OnDefensePrepared(); }
	public void CastHitBall() { if (OnHitBall != null) OnHitBall(); }
	public void CastHitBallDefense() { if (OnHitBallDefense != null) OnHitBallDefense(); }
	public void CastChangeActions() { if (OnChangeActions != null) OnChangeActions(); }
	public void CastMeGoal() { if (OnMeGoal != null) OnMeGoal(); }
	public void CastTeamGoal() { if (OnTeamGoal != null) OnTeamGoal(); }
	public void CastTeamReceiveGoal() { if (OnTeamReceiveGoal != null) OnTeamReceiveGoal(); }
	public void CastFinishTrajectory() { if (OnFinishTrajectory != null) OnFinishTrajectory(); }
	public void CastTrajectory(CapController cap) { if (OnTrajectory != null) OnTrajectory(cap); }
	public void CastOnShootCap(CapController cap) { if (OnShootCap != null) OnShootCap(cap); }
	public void CastHitPlayer(CapController cap) { if (OnHitPlayer != null) OnHitPlayer(cap); }
	public void CastHitPlayerDefense(CapController cap) { if (OnHitPlayerDefense != null) OnHitPlayerDefense(cap); }
	public void CastReceiveHitPlayer(CapController cap) { if (OnReceiveHitPlayer != null) OnReceiveHitPlayer(cap); }
	public void CastHitOtherPlayer(CapController cap) { if (OnHitOtherPlayer != null) OnHitOtherPlayer(cap); }
	public void CastBallHitPlayer(CapController cap) { if (OnBallHitPlayer != null) OnBallHitPlayer(cap); }
	public void CastPlayerCollision(CapController cap) { if (OnPlayerCollision != null) OnPlayerCollision(cap); }

	/// <summary>
	/// True when a trajectory-drawing ability already listens to this cap. Every ability subscribes
	/// OnTrajectory through AbilityBase, so only the drawing ones count.
	/// </summary>
	public bool HasTrajectorySubscribers()
	{
		if (OnTrajectory != null)
		{
			// GetInvocationList splits the multicast delegate into single handlers. Target is the
			// object that owns a handler's method, and it is null for a static method, which
			// therefore never counts.
			foreach (Delegate handler in OnTrajectory.GetInvocationList())
			{
				if (handler.Target is AbilityDrawTrajectory)
				{
					// One drawing handler is enough to answer true.
					return true;
				}
			}
		}
		// Reached when there are no subscribers at all, or when every handler belongs to another
		// type.
		return false;
	}
}
