/*
 * Forces random opponent caps to spend their actions with a ball throw. Amount 1 does this for one
 * cap, and only while the owner has fewer than three abilities. Amount 2 does it for up to two
 * caps. Any other amount plays only the battlecry effect.
 */
using UnityEngine;

public class AbilityKillShot : AbilityBase
{
	protected override void DoAction(CapController cap)
	{
		base.DoAction(cap);
		GameManager.instance.fxManager.PlayOneShot(FX_TYPE.FX_ABILITY_BATTLECRY, capController.transform.position);
		// With amount 1 and three or more abilities, control reaches the else branch, and because
		// amount is not 2 it returns there.
		if (amount == 1f && capController.elements.character.abilityController.listAbilities.Count < 3)
		{
			int r;
			int tries = 0;
			// Rolls an index from 0 to 4 until the opponent cap at that index has actions, and
			// gives up after 100 rolls.
			do
			{
				tries++;
				r = Random.Range(0, 5);
			}
			while (!capController.playerController.playerControllerOpp.listCaps[r].characterActions.HasActions() && tries < 100);
			// The last try may still have hit a cap without actions.
			if (capController.playerController.playerControllerOpp.listCaps[r].characterActions.HasActions())
			{
				capController.playerController.playerControllerOpp.listCaps[r].characterActions.UseActions(throwBall: true);
			}
		}
		else
		{
			if (!(amount == 2f))
			{
				return;
			}
			int r;
			int tries = 0;
			do
			{
				tries++;
				r = Random.Range(0, 5);
			}
			while (!capController.playerController.playerControllerOpp.listCaps[r].characterActions.HasActions() && tries < 100);
			// If the first pick found no cap with actions, amount 2 stops here and no cap is
			// forced.
			if (!capController.playerController.playerControllerOpp.listCaps[r].characterActions.HasActions())
			{
				return;
			}
			int r2;
			int tries2 = 0;
			do
			{
				tries2++;
				r2 = Random.Range(0, 5);
			}
			while (!capController.playerController.playerControllerOpp.listCaps[r2].characterActions.HasActions() && tries2 < 100);
			// The first cap acts before the second pick's HasActions check is made.
			capController.playerController.playerControllerOpp.listCaps[r].characterActions.UseActions(throwBall: true);
			if (capController.playerController.playerControllerOpp.listCaps[r2].characterActions.HasActions())
			{
				capController.playerController.playerControllerOpp.listCaps[r2].characterActions.UseActions(throwBall: true);
			}
		}
	}
}
