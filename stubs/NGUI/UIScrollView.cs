// Stand-in for the NGUI library: UIScrollView, a dragged view over the panel on its object.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public UICenterOnChild centerOnChild;
    UIPanel mPanel;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null) mPanel = GetComponent<UIPanel>();
            if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>();
            return mPanel;
        }
    }

    // The stand-in lays out no content, so there are no bounds to return to: the view stays put.
    public void ResetPosition() { }

    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition = transform.localPosition + relative;
    }
}
