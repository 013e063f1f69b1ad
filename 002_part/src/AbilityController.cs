/*
 * Holds the abilities of one cap. Setup must run first, because it creates the list and records
 * the owner. AddAbility instantiates the ability prefab chosen by the progression's idType under
 * the cap's elements, runs its Setup and only then adds it to the list. ClearAbilities finishes
 * and destroys every ability, then leaves an empty list.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityController : MonoBehaviour
{
    public List<AbilityBase> listAbilities;
    protected CapController capController;

    public AbilityController()
    {
    }

    public void Setup(CapController cap)
    {
        capController = cap;
        listAbilities = new List<AbilityBase>();
    }

    public void AddAbility(GameInfoManager.CharacterProgression progression)
    {
        AbilityBase abilityToSave = Instantiate(AbilityBank.instance.GetAbility(progression.idType), capController.elements.transform);
        // Setup runs before the Add, so during an ability's Setup the list holds only earlier
        // abilities; AbilityChili and AbilityDeathKiss depend on that.
        abilityToSave.Setup(capController, progression);

        listAbilities.Add(abilityToSave);
    }

    public void ClearAbilities()
    {
        if (listAbilities != null)
        {
            foreach (AbilityBase ability in listAbilities)
            {
                // FinishAbility runs before Destroy, so stat changes and effects are undone first;
                // the destroyed object's OnDestroy then removes its event handlers.
                ability.FinishAbility();
                Destroy(ability.gameObject);
            }
        }

        listAbilities = new List<AbilityBase>();
    }
}
