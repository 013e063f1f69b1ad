using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the match effects from one prefab per FX_TYPE and removes them again. A type without a
/// prefab plays an empty effect object, so callers always get one back.
/// </summary>
public class FXManager : MonoBehaviour
{
	public List<FXSettings> listPrefabs = new List<FXSettings>();

	private List<FXSettings> listActive = new List<FXSettings>();

	void Awake()
	{
		GameManager.instance.fxManager = this;
	}

	/// <summary>
	/// Clears what a previous match left playing.
	/// </summary>
	public void Setup()
	{
		StopAllCoroutines();
		foreach (FXSettings fx in listActive)
		{
			if (fx != null)
			{
				Destroy(fx.gameObject);
			}
		}
		listActive.Clear();
	}

	/// <summary>
	/// Plays until stopped.
	/// </summary>
	public FXSettings Play(FX_TYPE type, Vector3 position = default(Vector3))
	{
		FXSettings prefab = listPrefabs.Find(item => item.type == type);
		FXSettings fx;
		if (prefab != null)
		{
			fx = Instantiate(prefab, transform);
		}
		else
		{
			fx = new GameObject(type.ToString(), typeof(FXSettings)).GetComponent<FXSettings>();
			fx.transform.parent = transform;
			fx.type = type;
		}
		fx.transform.position = position;
		listActive.Add(fx);
		return fx;
	}

	/// <summary>
	/// Plays once and removes itself when its particles are done.
	/// </summary>
	public FXSettings PlayOneShot(FX_TYPE type, Vector3 position)
	{
		FXSettings fx = Play(type, position);
		StopAtEnd(fx);
		return fx;
	}

	public void Stop(FXSettings fx)
	{
		listActive.Remove(fx);
		if (fx != null)
		{
			Destroy(fx.gameObject);
		}
	}

	/// <summary>
	/// Lets the particles already out finish before removing the effect.
	/// </summary>
	public void StopAtEnd(FXSettings fx)
	{
		StopDelayed(fx, fx.duration);
	}

	public void StopDelayed(FXSettings fx, float delay)
	{
		StartCoroutine(WaitToStop(fx, delay));
	}

	IEnumerator WaitToStop(FXSettings fx, float delay)
	{
		yield return new WaitForSeconds(delay);
		Stop(fx);
	}
}
