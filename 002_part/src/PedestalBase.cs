using UnityEngine;

/// <summary>
/// Base under the character, sized to the cap and marked with the side it plays for.
/// </summary>
public class PedestalBase : MonoBehaviour
{
	public GameObject markMine;
	public GameObject markOpp;

	public void Setup(Structs.CapSize capSize, bool itsMine)
	{
		transform.localScale = Vector3.one * CapController.GetRadiusCap(capSize);
		markMine.SetActive(itsMine);
		markOpp.SetActive(!itsMine);
	}
}
