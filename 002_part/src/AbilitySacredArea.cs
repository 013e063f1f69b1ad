/*
 * Builds a zone around a cap that puts caps inside a synchronized circle trigger into the Sacred
 * altered state. Setup sizes the collider from radius and picks the instance that owns the visual:
 * itself at amount 1, or the AbilitySacredArea on the first listed ability at amount 2. One second
 * after DoAction the effect appears. At amount 2 this instance takes over the amount-1 effect,
 * rescales it and turns off that instance's collider. Enter and exit triggers keep
 * listCapsAffected in step with each cap's altered state and modifier list, and the owner's death
 * reverts every listed cap.
 */
using System.Collections.Generic;
using Photon.TrueSync;
using UnityEngine;

public class AbilitySacredArea : AbilityBase
{
	public List<CapController> listCapsAffected;

	[HideInInspector]
	public FXSettings sacredArea;

	public TSCircleCollider2D circleCollider;

	[HideInInspector]
	public AbilitySacredArea abilitySacred;

	public override void Setup(CapController cap, GameInfoManager.CharacterProgression progression)
	{
		base.Setup(cap, progression);
		listCapsAffected = new List<CapController>();
		// The collider radius is the fixed-point FP type, so the float radius is converted.
		circleCollider.radius = (Photon.Deterministic.FP)radius;
		if (amount == 1f)
		{
			abilitySacred = this;
		}
		else if (amount == 2f)
		{
			// Amount 2 links to the sacred area on the first listed ability and reuses its effect
			// later.
			abilitySacred = capController.elements.character.abilityController.listAbilities[0].GetComponent<AbilitySacredArea>();
		}
		capController.capEvents.OnDead += RemoveAbility;
	}

	protected override void DoAction(CapController cap)
	{
		base.DoAction(cap);
		StartCoroutine(WaitToSacredArea(1f));
	}

	private System.Collections.IEnumerator WaitToSacredArea(float time)
	{
		yield return new WaitForSeconds(time);
		GameManager.instance.fxManager.PlayOneShot(FX_TYPE.FX_ABILITY_BATTLECRY, capController.transform.position);
		if (amount == 1f)
		{
			sacredArea = GameManager.instance.fxManager.Play(FX_TYPE.FX_SPELL_POISON, capController.transform.position);
			sacredArea.transform.parent = capController.transform;
			// Scale is 0.154 per unit of radius; a radius of 5 gives 0.77 on each axis.
			sacredArea.transform.localScale = new Vector3(0.154f, 0.154f, 0.154f);
			sacredArea.transform.localScale *= radius;
		}
		else if (amount == 2f)
		{
			sacredArea = abilitySacred.sacredArea;
			// Disabling the amount-1 collider leaves this instance's trigger as the one acting for
			// the shared effect.
			abilitySacred.circleCollider.enabled = false;
			sacredArea.transform.localScale = new Vector3(0.154f, 0.154f, 0.154f);
			sacredArea.transform.localScale *= radius;
		}
		Transform[] children = sacredArea.gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform child in children)
		{
			// The child named Player shows only on the owning side's client and Rival only on the
			// other client, so each side sees its own variant.
			if (child.name == "Player")
			{
				child.gameObject.SetActive(capController.playerController.ItsMine);
			}
			else if (child.name == "Rival")
			{
				child.gameObject.SetActive(!capController.playerController.ItsMine);
			}
		}
	}

	protected void OnSyncedTriggerEnter(TSCollision2D collision)
	{
		if (collision.gameObject.CompareTag("Player"))
		{
			CapController cap = collision.gameObject.GetComponent<CapController>();
			// The Contains check counts each cap once, so a repeated enter does not apply the
			// state again.
			if (CheckAffect(capController, cap) && CheckAffectCharacter(cap) && !listCapsAffected.Contains(cap))
			{
				listCapsAffected.Add(cap);
				ApplyEffect(cap);
				cap.capModifiers.AddAbility(this);
			}
		}
	}

	protected void OnSyncedTriggerExit(TSCollision2D collision)
	{
		if (collision.gameObject.CompareTag("Player"))
		{
			CapController cap = collision.gameObject.GetComponent<CapController>();
			if (CheckAffect(capController, cap) && CheckAffectCharacter(cap) && listCapsAffected.Contains(cap))
			{
				listCapsAffected.Remove(cap);
				RemoveEffect(cap);
				cap.capModifiers.RemoveAbility(this);
			}
		}
	}

	public override void ApplyEffect(CapController cap)
	{
		// Clears every current altered state before adding Sacred, so Sacred replaces them rather
		// than stacking with them.
		cap.elements.character.characterAlteredState.RemoveAlteredStates();
		cap.elements.character.characterAlteredState.AddAlteredState(Structs.AlteredStates.Sacred, 100000);
	}

	public void RemoveEffect(CapController cap)
	{
		// Clears all altered states, not only Sacred.
		cap.elements.character.characterAlteredState.RemoveAlteredStates();
	}

	public override void FinishAbility()
	{
		base.FinishAbility();
		if (sacredArea != null)
		{
			GameManager.instance.fxManager.Stop(sacredArea);
		}
		// Stopping coroutines keeps a pending WaitToSacredArea from spawning the effect after the
		// ability ends.
		StopAllCoroutines();
	}

	private void RemoveAbility()
	{
		// Walks the list from the end, reverting each cap's state and its modifier entry.
		for (int i = listCapsAffected.Count - 1; i >= 0; i--)
		{
			RemoveEffect(listCapsAffected[i]);
			listCapsAffected[i].capModifiers.RemoveAbility(this);
		}
		// Unsubscribing makes this cleanup run only once per Setup.
		capController.capEvents.OnDead -= RemoveAbility;
	}
}
