using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Effects around a cap: one aura at a time for what the cap can do this turn, the bursts of a
/// shot, defense or summon, the defense arrow, and the lasting effects of buffs on it.
/// </summary>
public class CapParticles : MonoBehaviour
{
	[Header("Auras")]
	public GameObject auraPlayable;
	public GameObject auraDefensable;
	public GameObject auraTurnEnemy;
	public GameObject auraSelectable;
	public GameObject auraSumonable;
	[Header("Bursts")]
	public GameObject fxShot;
	public GameObject fxDefense;
	public GameObject fxSummon;
	public GameObject fxAttackMax;
	public GameObject arrowDefense;
	public GameObject pedestalParticles;

	private List<FXSettings> listFXActive = new List<FXSettings>();

	public void Setup(CapController capController)
	{
		StopAuras();
		Stop();
	}

	private void ShowAura(GameObject aura)
	{
		auraPlayable.SetActive(aura == auraPlayable);
		auraDefensable.SetActive(aura == auraDefensable);
		auraTurnEnemy.SetActive(aura == auraTurnEnemy);
		auraSelectable.SetActive(aura == auraSelectable);
		auraSumonable.SetActive(aura == auraSumonable);
	}

	public void DoPlayable() { ShowAura(auraPlayable); }
	public void DoDefensable() { ShowAura(auraDefensable); }
	public void DoTurnEnemy() { ShowAura(auraTurnEnemy); }
	public void DoSelectable() { ShowAura(auraSelectable); }
	public void DoSumonable() { ShowAura(auraSumonable); }
	public void StopAuras() { ShowAura(null); }

	public void DoShot() { fxShot.SetActive(true); }
	public void DoDefense() { fxDefense.SetActive(true); }
	public void DoSummon() { fxSummon.SetActive(true); }
	public void DoAttackMax(bool active) { fxAttackMax.SetActive(active); }

	/// <summary>
	/// Shows the defense arrow turned to the swipe's angle.
	/// </summary>
	public void DoArrowDefense(float rotation)
	{
		arrowDefense.SetActive(true);
		arrowDefense.transform.eulerAngles = new Vector3(0, 0, rotation);
	}

	/// <summary>
	/// Ends the bursts and the defense arrow once the shot has settled.
	/// </summary>
	public void Stop()
	{
		fxShot.SetActive(false);
		fxDefense.SetActive(false);
		fxSummon.SetActive(false);
		fxAttackMax.SetActive(false);
		arrowDefense.SetActive(false);
	}

	public void ChangePedestalParticlesScale(Structs.CapSize capSize)
	{
		pedestalParticles.transform.localScale = Vector3.one * CapController.GetRadiusCap(capSize);
	}

	/// <summary>
	/// A lasting effect follows the cap until removed; each add needs its own remove.
	/// </summary>
	public void AddFXActive(FX_TYPE type)
	{
		if (type != FX_TYPE.NONE)
		{
			FXSettings fx = GameManager.instance.fxManager.Play(type, transform.position);
			fx.transform.parent = transform;
			listFXActive.Add(fx);
		}
	}

	public void RemoveFXActive(FX_TYPE type)
	{
		FXSettings fx = listFXActive.Find(item => item.type == type);
		if (fx != null)
		{
			listFXActive.Remove(fx);
			GameManager.instance.fxManager.Stop(fx);
		}
	}
}
