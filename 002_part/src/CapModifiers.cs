using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spells and abilities acting on a cap. A summon reloads the cap's stats from the new card, so
/// their effects are applied again afterwards.
/// </summary>
public class CapModifiers : MonoBehaviour
{
	public List<SpellBase> listSpells = new List<SpellBase>();
	public List<AbilityBase> listAbilities = new List<AbilityBase>();

	private CapController capController;

	public void Setup(CapController capController)
	{
		this.capController = capController;
		listSpells.Clear();
		listAbilities.Clear();
	}

	public void AddSpell(SpellBase spell)
	{
		listSpells.Add(spell);
	}

	public void RemoveSpell(SpellBase spell)
	{
		listSpells.Remove(spell);
	}

	public void AddAbility(AbilityBase ability)
	{
		listAbilities.Add(ability);
	}

	public void RemoveAbility(AbilityBase ability)
	{
		listAbilities.Remove(ability);
	}

	/// <summary>
	/// Finds a live spell of the given type on this cap.
	/// </summary>
	public bool HasSpellType(Structs.SpellType type, ref SpellBase spell)
	{
		foreach (SpellBase item in listSpells)
		{
			if (item != null && item.stats.type == type)
			{
				spell = item;
				return true;
			}
		}
		return false;
	}

	public void ApplySpells()
	{
		listSpells.RemoveAll(spell => spell == null);
		foreach (SpellBase spell in listSpells.ToArray())
		{
			spell.ApplyEffect(capController.gameObject);
		}
	}

	/// <summary>
	/// Abilities of a character that left were destroyed with it and are dropped here.
	/// </summary>
	public void ApplyAbilities()
	{
		listAbilities.RemoveAll(ability => ability == null);
		foreach (AbilityBase ability in listAbilities.ToArray())
		{
			ability.ApplyEffect(capController);
		}
	}
}
