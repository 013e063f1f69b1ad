using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Altered states of a character (asleep, confused, sacred, immune...), each kept for a number of
/// turns. Every turn end counts one, as for spells, and a state is gone when its turns reach 0.
/// </summary>
public class CharacterAlteredStates : MonoBehaviour
{
	private Dictionary<Structs.AlteredStates, int> listStates = new Dictionary<Structs.AlteredStates, int>();

	void OnEnable()
	{
		EventsManager.OnEndTurn += EndTurn;
	}

	void OnDisable()
	{
		EventsManager.OnEndTurn -= EndTurn;
	}

	public void Setup(CapController capController)
	{
		listStates.Clear();
	}

	void EndTurn()
	{
		foreach (Structs.AlteredStates state in new List<Structs.AlteredStates>(listStates.Keys))
		{
			RemoveAlteredStates(state, 1);
		}
	}

	/// <summary>
	/// An immune character takes no harmful state. Adding a state it already has keeps the longer
	/// duration; no turns adds nothing.
	/// </summary>
	public void AddAlteredState(Structs.AlteredStates state, int turns)
	{
		bool harmful = state != Structs.AlteredStates.Inmune && state != Structs.AlteredStates.Sacred;
		if (turns <= 0 || (harmful && listStates.ContainsKey(Structs.AlteredStates.Inmune)))
		{
			return;
		}
		int current;
		listStates.TryGetValue(state, out current);
		listStates[state] = System.Math.Max(current, turns);
	}

	/// <summary>
	/// Takes turns off one state and drops it when none are left.
	/// </summary>
	public void RemoveAlteredStates(Structs.AlteredStates state, int turns)
	{
		if (listStates.ContainsKey(state))
		{
			listStates[state] -= turns;
			if (listStates[state] <= 0)
			{
				listStates.Remove(state);
			}
		}
	}

	public void RemoveAlteredStates()
	{
		listStates.Clear();
	}

	public bool CanShoot()
	{
		return !listStates.ContainsKey(Structs.AlteredStates.Asleep);
	}

	public bool IsConfused()
	{
		return listStates.ContainsKey(Structs.AlteredStates.Confused);
	}

	public bool IsSacred()
	{
		return listStates.ContainsKey(Structs.AlteredStates.Sacred);
	}
}
