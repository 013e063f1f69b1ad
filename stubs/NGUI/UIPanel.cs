// Stand-in for the NGUI library: UIPanel, the clipping area of a group of widgets.
using UnityEngine;

public class UIPanel : UIRect
{
    float mAlpha = 1f;
    public Vector4 baseClipRegion;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = value; }
    }
}
