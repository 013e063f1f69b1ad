using UnityEngine;

/// <summary>
/// Actions left to the character on a cap: each shot spends one, and effects take or give them back.
/// A character whose actions run out is replaced by character 0 when the next turn begins
/// (CapController.ResetCap); a budget of 0 means the cap never runs out.
/// </summary>
public class CharacterActions : MonoBehaviour
{
	public int actions;
	public int totalActions;

	private CapController capController;

	public void Setup(int currentActions, CapController capController)
	{
		this.capController = capController;
		actions = currentActions;
		capController.capEvents.CastChangeActions();
	}

	public bool HasActions()
	{
		return actions > 0;
	}

	/// <summary>
	/// Spends one action. throwBall is set when an effect takes it (not the cap's own shot), and
	/// the character shows the hit.
	/// </summary>
	public void UseActions(bool throwBall)
	{
		if (actions > 0)
		{
			actions--;
			if (throwBall)
			{
				capController.elements.character.characterAnimator.DoHit();
			}
			capController.capEvents.CastChangeActions();
		}
	}

	public void UseAllActions(bool throwBall)
	{
		if (actions > 0)
		{
			actions = 1;
			UseActions(throwBall);
		}
	}

	/// <summary>
	/// Gives one action back, never above the budget.
	/// </summary>
	public void AddAction()
	{
		if (actions < totalActions)
		{
			actions++;
			capController.capEvents.CastChangeActions();
		}
	}

	public void IncreaseMaxActions()
	{
		totalActions++;
	}
}
