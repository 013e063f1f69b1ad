// Stand-in for the NGUI library: NGUITools, the screen size and widget collider helpers.
using UnityEngine;

public static class NGUITools
{
    public static Vector2 screenSize => new Vector2(Screen.width, Screen.height);

    // Fits the object's box collider to its widget's size.
    public static void UpdateWidgetCollider(GameObject go)
    {
        BoxCollider box = go.GetComponent<BoxCollider>();
        UIWidget w = go.GetComponent<UIWidget>();
        if (box != null && w != null) box.size = new Vector3(w.width, w.height, box.size.z);
    }
}
