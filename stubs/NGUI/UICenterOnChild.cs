// Stand-in for the NGUI library: UICenterOnChild, which centres a scroll view on a child and
// tells the listeners which (the stand-in moves nothing).
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;

    public void CenterOn(Transform target)
    {
        if (onCenter != null) onCenter(target.gameObject);
    }
}
