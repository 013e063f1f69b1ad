using System.Collections.Generic;
using Photon.TrueSync;
using UnityEngine;

/// <summary>
/// The spell prefabs, by spell id (a spell card's idType). Each prefab is an object carrying one
/// Spell* component and a trigger collider, kept under an inactive holder so it never runs;
/// FloorCardsContainer instantiates a copy per cast and asks the prefab whether a cap is a valid
/// target. Ids: 0 yellow card, 1 red card (SpellColorCard using all actions), 2 ovation,
/// 3 ice, 4 energy drink, 5 heal, 6 mud, 7 poison, 8 vuvuzelas.
/// </summary>
public class SpellsBank : MonoBehaviour
{
    private static SpellsBank bank;

    /// <summary>
    /// Built on first use and kept across scenes.
    /// </summary>
    public static SpellsBank instance
    {
        get
        {
            if (bank == null)
            {
                GameObject go = new GameObject("SpellsBank");
                DontDestroyOnLoad(go);
                bank = go.AddComponent<SpellsBank>();
                bank.CreatePrefabs();
            }
            return bank;
        }
    }

    public List<SpellBase> listSpells;

    private Transform holder;

    public SpellBase GetSpell(int id)
    {
        return listSpells[id];
    }

    T Create<T>(FX_TYPE fxArea = FX_TYPE.NONE) where T : SpellBase
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.transform.SetParent(holder, false);
        T spell = go.AddComponent<T>();
        spell.fxAreaType = fxArea;
        spell.tsCollider2D = go.AddComponent<TSCircleCollider2D>();
        spell.tsCollider2D.isTrigger = true;
        // The spell's own stats from the game data, as a serialized field would hold them, so the
        // prefab can answer CheckPlayer.
        spell.stats = GameManager.instance.gameInfoManager.listCardSpells[listSpells.Count];
        listSpells.Add(spell);
        return spell;
    }

    void CreatePrefabs()
    {
        holder = new GameObject("Prefabs").transform;
        holder.SetParent(transform, false);
        holder.gameObject.SetActive(false);
        listSpells = new List<SpellBase>();

        Create<SpellColorCard>();
        Create<SpellColorCard>().useAllActions = true;
        Create<SpellOvation>().buffStat = Structs.Stats.Power;
        Create<SpellIce>();
        Create<SpellEnergyDrink>();
        Create<SpellHeal>(FX_TYPE.FX_ABILITY_HEAL_AREA);
        Create<SpellMud>();
        Create<SpellPoison>(FX_TYPE.FX_SPELL_POISON);
        Create<SpellVuvuzelas>().buffStat = Structs.Stats.Power;
    }
}
