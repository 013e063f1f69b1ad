using System.Collections;
using UnityEngine;

/// <summary>
/// The computer as opponent for new players. On its turn it takes a while to think, then picks one
/// of its caps that can shoot and shoots it through CapController.ShotWithDrag, the path a
/// player's drag takes: at the ball from behind, so the ball goes toward the goal it attacks, or
/// straight at the ball when no cap stands behind it.
/// </summary>
public class IAController : MonoBehaviour
{
	public float minThinkTime = 1.5f;
	public float maxThinkTime = 3f;

	private PlayerController player;
	private Coroutine turnRoutine;

	public void Setup()
	{
		GameManager.instance.iaController = this;
		player = GameManager.instance.gameDirector.gameScene.playerOpp;
	}

	public void BeginTurn()
	{
		FinishIA();
		turnRoutine = StartCoroutine(PlayTurn());
	}

	public void FinishIA()
	{
		if (turnRoutine != null)
		{
			StopCoroutine(turnRoutine);
			turnRoutine = null;
		}
	}

	IEnumerator PlayTurn()
	{
		yield return new WaitForSeconds(Random.Range(minThinkTime, maxThinkTime));
		turnRoutine = null;
		if (GameManager.instance.gameDirector.gameState != Structs.GameState.StrategyPhase || !player.ItsTurn)
		{
			yield break;
		}

		Vector2 ball = GameManager.instance.gameDirector.gameScene.ball.transform.position;
		Vector2 goal = Vector2.zero;
		foreach (Goal item in FindObjectsOfType<Goal>())
		{
			if (item.isGoalP1 == (player.IDPlayer == 1))
			{
				goal = item.transform.position;
			}
		}
		Vector2 ballToGoal = (goal - ball).normalized;
		CapController shooter = null;
		Vector2 aim = Vector2.zero;
		float best = float.MinValue;
		foreach (CapController cap in player.listCaps)
		{
			if (!cap.elements.character.characterAlteredState.CanShoot())
			{
				continue;
			}
			// Best placed: behind the ball as seen from the goal, then closest to it.
			Vector2 capToBall = ball - (Vector2)cap.transform.position;
			float score = Vector2.Dot(capToBall.normalized, ballToGoal) - capToBall.magnitude / 100f;
			if (score > best)
			{
				best = score;
				shooter = cap;
				// From behind, it aims where it touches the ball on the side away from the goal
				// (the ball's radius taken as 1); otherwise at the ball itself.
				aim = score > 0 ? capToBall - ballToGoal * (CapController.GetRadiusCap(cap.capPhysics.CapSize) + 1f) : capToBall;
			}
		}
		if (shooter == null)
		{
			yield break;
		}

		// Always at full force, so the same pitch gives the same shot.
		GameInfoManager.GameplayStat gameplay = GameManager.instance.gameInfoManager.gameplayStat;
		Vector2 shotDirection = FenvotiaUtils.RoundVector(aim.normalized * gameplay.maxRangeShoot);
		shooter.capDirection.UpdateLastRotation(shotDirection, CapDirection.RotationSpeed.Fast);
		shooter.ShotWithDrag(shotDirection);
	}
}
