/*
 * A zone spell that restores one action to every cap inside it at each turn end, before the base
 * countdown runs. The heal effect plays only on caps below their action total. ApplyEffect is
 * emptied, so entering the zone does nothing immediately.
 */
using UnityEngine;

public class SpellHeal : SpellPhysics
{

    protected override void EndTurn()
    {
        for (int i = 0; i < listCapsAffected.Count; i++)
        {
            if (listCapsAffected[i].characterActions.actions < listCapsAffected[i].characterActions.totalActions)
            {
                FXSettings fx = GameManager.instance.fxManager.PlayOneShot(FX_TYPE.FX_ABILITY_HEAL_SINGLE, listCapsAffected[i].transform.position);
                // The effect is scaled to the cap's diameter, twice its radius.
                fx.transform.localScale = Vector3.one * CapController.GetRadiusCap(listCapsAffected[i].characterStats.capSize) * 2;
                fx.transform.parent = listCapsAffected[i].transform;

            }
            // The action is added whether or not the cap was below its total.
            listCapsAffected[i].characterActions.AddAction();
        }
        base.EndTurn();
    }

    override public bool CheckPlayer(CapController cap)
    {
        bool result = base.CheckPlayer(cap);
        if (result && cap.characterActions.HasActions())
        { return true; }

        return false;
    }

    public override void ApplyEffect(GameObject element)
    {
    }
}
