/*
 * Turns geoRot about its Y axis as the pointer drags horizontally across this object.
 */
using UnityEngine;

public class UIGeoModel : MonoBehaviour {

	public Transform geoRot;

	void OnDrag(Vector2 delta)//rotar model
    {
		geoRot.transform.localEulerAngles += new Vector3(0, -delta.x * GameManager.instance.menuDirector.rootMenu.pixelSizeAdjustment * 0.5f, 0);
	}
}
