using UnityEngine;

/// <summary>
/// One effect in play: its type and how long its particles last once it stops emitting.
/// </summary>
public class FXSettings : MonoBehaviour
{
	public FX_TYPE type;
	public float duration = 2f;
}
