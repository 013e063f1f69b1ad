/*
 * Serializable container of per-element state received over the network. Positions and rotation
 * arrive as strings.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DataGameFromNet {
	
	[System.Serializable]
	public class ElementData {
		public int idPlayer;
		public int idElement;
		public string posX;
		public string posY;
		public string rotation;
		public int actions;
	}

	public List<ElementData> listElementsFromNet;
}
