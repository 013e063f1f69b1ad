using System.Collections.Generic;
using Photon.TrueSync;
using UnityEngine;

/// <summary>
/// The ability prefabs, by the ability id that a character's progression names (idType of an
/// Ability entry). Each prefab is an object carrying one Ability* component, kept under an
/// inactive holder so it never runs; AbilityController instantiates a copy per cap.
/// Ids: 0-6 AbilityBuffStats for each Structs.Stats in order (Power, Shoot, Tackle, Resistence,
/// ShootDefense, TackleDefense, Defense), then 7 BreakRules, 8 Charge, 9 Chili, 10 Confuse,
/// 11 Dash, 12 DeathKiss, 13 DecreaseCost, 14 DiscardCard, 15 DoSleep, 16 DrawTrajectory,
/// 17 Inmune, 18 KillShot, 19 SacredArea, 20 StealElixir.
/// </summary>
public class AbilityBank : MonoBehaviour
{
    private static AbilityBank bank;

    /// <summary>
    /// Built on first use and kept across scenes.
    /// </summary>
    public static AbilityBank instance
    {
        get
        {
            if (bank == null)
            {
                GameObject go = new GameObject("AbilityBank");
                DontDestroyOnLoad(go);
                bank = go.AddComponent<AbilityBank>();
                bank.CreatePrefabs();
            }
            return bank;
        }
    }

    public List<AbilityBase> listAbilities;

    private Transform holder;

    public AbilityBase GetAbility(int idType)
    {
        return listAbilities[idType];
    }

    T Create<T>() where T : AbilityBase
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.transform.SetParent(holder, false);
        T ability = go.AddComponent<T>();
        ability.listTriggers = new List<Structs.AbilityTrigger>();
        listAbilities.Add(ability);
        return ability;
    }

    static GameObject Child(Component parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    void CreatePrefabs()
    {
        holder = new GameObject("Prefabs").transform;
        holder.SetParent(transform, false);
        holder.gameObject.SetActive(false);
        listAbilities = new List<AbilityBase>();

        for (int i = 0; i <= (int)Structs.Stats.Defense; i++)
            Create<AbilityBuffStats>().buffStat = (Structs.Stats)i;
        Create<AbilityBreakRules>();
        Create<AbilityCharge>();
        Create<AbilityChili>();
        Create<AbilityConfuse>();

        AbilityDash dash = Create<AbilityDash>();
        dash.dashEffect = Child(dash, "DashEffect");
        dash.dashEffect.SetActive(false);

        Create<AbilityDeathKiss>();
        Create<AbilityDecreaseCost>();

        AbilityDiscardCard discard = Create<AbilityDiscardCard>();
        discard.materialCard = new Material();
        discard.listCards = new List<Texture2D>();
        foreach (GameInfoManager.CardStats card in GameManager.instance.gameInfoManager.listCards)
            discard.listCards.Add(new Texture2D(1, 1));

        Create<AbilityDoSleep>();

        AbilityDrawTrajectory trajectory = Create<AbilityDrawTrajectory>();
        trajectory.linePath1 = Child(trajectory, "LinePath1").AddComponent<ParticleSystem>();
        trajectory.linePath2 = Child(trajectory, "LinePath2").AddComponent<ParticleSystem>();
        trajectory.linePathContact = Child(trajectory, "LinePathContact").AddComponent<ParticleSystem>();
        trajectory.sphereHit1 = Child(trajectory, "SphereHit1").AddComponent<ParticleSystem>();
        trajectory.sphereHit2 = Child(trajectory, "SphereHit2").AddComponent<ParticleSystem>();

        Create<AbilityInmune>();
        Create<AbilityKillShot>();

        AbilitySacredArea sacred = Create<AbilitySacredArea>();
        sacred.circleCollider = sacred.gameObject.AddComponent<TSCircleCollider2D>();
        sacred.circleCollider.isTrigger = true;

        Create<AbilityStealElixir>();
    }
}
