/*
 * Base for zone spells. The synced trigger callbacks track which caps are inside the collider and
 * register them with each cap's modifiers. Subclasses supply what happens on entry (ActiveEffect)
 * or at turn end.
 */
using Photon.Deterministic;
using Photon.TrueSync;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpellPhysics : SpellBase
{
    /// <summary>
    /// A Player-tagged cap entering the zone is filtered by side (mine, the rival's or both) and by
    /// kind (general is idCard 0, character otherwise). Any existing spell of the same type on that
    /// cap is removed before this one applies.
    /// </summary>
    protected void OnSyncedTriggerEnter(TSCollision2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            CapController capController = collision.gameObject.GetComponent<CapController>();
            // && binds tighter than ||, so each side test pairs an affect value with cap
            // ownership, and Both accepts any cap.
            if (stats.affect.Equals(Structs.Affect.Friends) && capController.playerController.ItsMine ||
               stats.affect.Equals(Structs.Affect.Enemy) && !capController.playerController.ItsMine ||
               stats.affect.Equals(Structs.Affect.Both))
            {
                if ((capController.cardPlayer.idCard == 0 && stats.affectCharacter.Equals(Structs.AffectCharacter.OnlyGeneral)) ||
                    (capController.cardPlayer.idCard != 0 && stats.affectCharacter.Equals(Structs.AffectCharacter.OnlyCharacter)) ||
                    stats.affectCharacter.Equals(Structs.AffectCharacter.All))
                {
                    SpellBase spellNoStackable = null;
                    if (capController.capModifiers.HasSpellType(stats.type, ref spellNoStackable))
                    {
                        // Undoes the earlier spell's effect on this cap before the new one
                        // applies, so two spells of one type never act on a cap together.
                        spellNoStackable.RemoveEffect(capController.gameObject);
                    }

                    listCapsAffected.Add(capController);
                    ApplyEffect(capController.gameObject);
                    capController.capModifiers.AddSpell(this);
                }
            }
        }
    }

    /// <summary>
    /// Uses the same side and kind filters as entry, so only a cap that could have been accepted is
    /// dropped from the list and from its modifiers.
    /// </summary>
    protected void OnSyncedTriggerExit(TSCollision2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            CapController capController = collision.gameObject.GetComponent<CapController>();
            if (stats.affect.Equals(Structs.Affect.Friends) && capController.playerController.ItsMine ||
               stats.affect.Equals(Structs.Affect.Enemy) && !capController.playerController.ItsMine ||
               stats.affect.Equals(Structs.Affect.Both))
            {
                if ((capController.cardPlayer.idCard == 0 && stats.affectCharacter.Equals(Structs.AffectCharacter.OnlyGeneral)) ||
                    (capController.cardPlayer.idCard != 0 && stats.affectCharacter.Equals(Structs.AffectCharacter.OnlyCharacter)) ||
                    stats.affectCharacter.Equals(Structs.AffectCharacter.All))
                {
                    if (listCapsAffected.Contains(capController))
                    {
                        listCapsAffected.Remove(capController);
                    }
                    capController.capModifiers.RemoveSpell(this);
                }
            }
        }
    }

    /// <summary>
    /// Returns true for every cap, which replaces the base sacred check for zone spells. Subclasses
    /// that call base.CheckPlayer therefore start from true.
    /// </summary>
    public override bool CheckPlayer(CapController cap)
    {
        return true;
    }
}
