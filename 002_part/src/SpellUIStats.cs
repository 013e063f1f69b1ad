/*
 * A MonoBehaviour whose Start and Update bodies are empty, so attaching it adds no behaviour.
 */
using UnityEngine;
using DG.Tweening;

public class SpellUIStats : MonoBehaviour
{
	void Start () {
		
	}

	void Update () {
		
	}
}
