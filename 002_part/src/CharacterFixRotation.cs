using UnityEngine;

/// <summary>
/// Turns the character model to face where the cap aims or goes. CapDirection gives the facing
/// already net of the cap's own rotation, so the model keeps its facing however the cap turns.
/// </summary>
public class CharacterFixRotation : MonoBehaviour
{
	public void Setup()
	{
		UpdateExternalRotation(0);
	}

	public void UpdateExternalRotation(float rotation)
	{
		transform.localEulerAngles = new Vector3(0, 0, rotation);
	}
}
