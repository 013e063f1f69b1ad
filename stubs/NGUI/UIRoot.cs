// Stand-in for the NGUI library: UIRoot, the scaling root of a UI; the scene sets the values.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public bool fitWidth;
    public bool fitHeight = true;
    public float pixelSizeAdjustment = 1f;
}
