using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sound clips set in the scene. listChargeSounds holds each character's charge sound, indexed by
/// character id.
/// </summary>
public class AudioBank : MonoBehaviour
{
	public static AudioBank instance;

	public List<AudioClip> listChargeSounds;

	void Awake()
	{
		instance = this;
	}
}
