/// <summary>
/// A side of the scripted first match. There are no turns, timer or elixir: a side may shoot while
/// the tutorial lets shots through (canShot), and the player's queued defense is fired by the
/// tutorial itself.
/// </summary>
public class PlayerControllerTutorial : PlayerController
{
	/// <summary>
	/// Replaces the match's subscriptions (turns, elixir, turn timer), which the tutorial has none of.
	/// </summary>
	void OnEnable()
	{
	}

	void OnDisable()
	{
	}

	public override bool ItsTurn
	{
		get
		{
			return GameManager.instance.tutorialGameDirector.canShot;
		}
	}

	public override bool CanControl
	{
		get
		{
			return ItsMine && ItsTurn;
		}
	}
}
