using UnityEngine;

/// <summary>
/// Aim arrow drawn over the cap being dragged: placed on the cap, turned to the aim and stretched
/// with the force, shown only from the minimum shot range.
/// </summary>
public class ArrowCap : MonoBehaviour
{
	public GameObject arrow;

	public void DoUpdateArrow(Vector3 position, float force, Vector2 direction)
	{
		arrow.SetActive(force >= GameManager.instance.gameInfoManager.gameplayStat.minRangeShoot);
		transform.position = position;
		// Signed angle from up, positive to the left, as CapDirection.CalculateRotation.
		float angle = Vector2.Angle(direction, Vector2.up);
		if (direction.x > 0)
		{
			angle = -angle;
		}
		transform.eulerAngles = new Vector3(0, 0, angle);
		transform.localScale = new Vector3(1, force / GameManager.instance.gameInfoManager.gameplayStat.maxRangeShoot, 1);
	}

	public void DoReset()
	{
		arrow.SetActive(false);
		transform.localScale = Vector3.one;
	}
}
