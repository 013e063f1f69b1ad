/*
 * Applies the configured sorting layer and order once at Start, to the renderer of this object's
 * particle system and to that of each direct child, but not deeper descendants.
 */
using UnityEngine;

public class SortingLayerRender : MonoBehaviour {
	public int SortingOrder;
	public string SortingLayer = "Default";

	void Start () {
		GetComponent<ParticleSystem> ().GetComponent<Renderer> ().sortingLayerName = SortingLayer;
		GetComponent<ParticleSystem> ().GetComponent<Renderer> ().sortingOrder = SortingOrder;
		foreach(Transform t in transform) {
			t.GetComponent<ParticleSystem> ().GetComponent<Renderer> ().sortingLayerName = SortingLayer;
			t.GetComponent<ParticleSystem> ().GetComponent<Renderer> ().sortingOrder = SortingOrder;
		}
	}
}
