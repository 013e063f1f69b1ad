// Stand-in for the NGUI library: UITexture, a widget showing a texture.
using UnityEngine;

public class UITexture : UIWidget
{
    public Texture mainTexture;

    // Nothing is drawn, so there is nothing to rebuild.
    public void MarkAsChanged() { }
}
