// Stand-in for the NGUI library: UIRect, the base of widgets and panels, with its alpha and the
// four edge anchors (offsets held as set; the stand-in computes no layout).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    // Serializable, so a copied widget gets its own anchors.
    [System.Serializable]
    public class AnchorPoint
    {
        public int absolute;
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint();
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint();

    public abstract float alpha { get; set; }

    // There is no screen layout to recompute: the new offsets simply stay held.
    public void ResetAnchors() { }
}
