/*
 * A zone spell that spends actions on every cap inside it at each turn end and plays a poison
 * effect there, then runs the base countdown. ApplyEffect is emptied, so entering the zone does
 * nothing until the turn ends.
 */
using UnityEngine;

public class SpellPoison : SpellPhysics
{

    protected override void EndTurn()
    {
        for (int i = 0; i < listCapsAffected.Count; i++)
        {
            FXSettings fx = GameManager.instance.fxManager.PlayOneShot(FX_TYPE.FX_ABILITY_POISON_SINGLE, listCapsAffected[i].transform.position);
            fx.transform.localScale = Vector3.one * CapController.GetRadiusCap(listCapsAffected[i].characterStats.capSize) * 2;
            fx.transform.parent = listCapsAffected[i].transform;
            listCapsAffected[i].characterActions.UseActions(true);
        }
        base.EndTurn();
    }

    public override bool CheckPlayer(CapController cap)
    {
        bool result = base.CheckPlayer(cap);
        // Because SpellPhysics.CheckPlayer returns true, this reduces to whether the cap still has
        // actions.
        if (result && cap.characterActions.HasActions())
        { return true; }

        return false;
    }

    public override void ApplyEffect(GameObject element)
    {
    }
}
