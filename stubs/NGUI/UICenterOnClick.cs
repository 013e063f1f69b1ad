// Stand-in for the NGUI library: UICenterOnClick, which on a click centres the scroll view on its
// object through the UICenterOnChild above it.
using UnityEngine;

public class UICenterOnClick : MonoBehaviour
{
    void OnClick()
    {
        for (Transform t = transform.parent; t != null; t = t.parent)
            if (t.GetComponent<UICenterOnChild>() != null)
            {
                t.GetComponent<UICenterOnChild>().CenterOn(transform);
                return;
            }
    }
}
