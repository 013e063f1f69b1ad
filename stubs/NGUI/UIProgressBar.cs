// Stand-in for the NGUI library: UIProgressBar, a bar holding its fill value 0..1.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public float value;
}
