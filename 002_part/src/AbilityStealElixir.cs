/*
 * Transfers the ability's amount of elixir, truncated to int, from the opposing player to the
 * cap's own player.
 */
using UnityEngine;

public class AbilityStealElixir : AbilityBase {

	protected override void DoAction(CapController cap) {
		base.DoAction(cap);
        cap.playerController.playerControllerOpp.ChangeElixir((int)(-amount));
        cap.playerController.ChangeElixir((int)amount);
    }
}
