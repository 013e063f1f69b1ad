// Stand-in for the NGUI library: UIProgressBar, a bar holding its fill value, kept within 0..1.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    float fill;

    public float value
    {
        get { return fill; }
        set { fill = Mathf.Clamp01(value); }
    }
}
