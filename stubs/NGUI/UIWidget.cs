// Stand-in for the NGUI library: UIWidget, a drawn rectangle holding its colour and size.
using UnityEngine;

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;

    public override float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    // Without art there is no native size to take: the size stays as set.
    public void MakePixelPerfect() { }
}
