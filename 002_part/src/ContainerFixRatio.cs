/*
 * When the game is not at its normal ratio, Awake overrides the chosen anchor offsets of this
 * widget and rebuilds its anchors. It then resets any scroll view on the same object 0.1 seconds
 * later.
 */
using UnityEngine;

public class ContainerFixRatio : MonoBehaviour {
    private UIRect container;

    public bool changeLeft;
    public int newLeft;
    public bool changeRight;
    public int newRight;
    public bool changeTop;
    public int newTop;
    public bool changeBottom;
    public int newBottom;

    private void Awake() {
        if (!GameManager.instance.isNormalRatio) {
            container = GetComponent<UIRect>();
            // Each flag controls one edge; edges without a flag keep their authored offsets.
            if (changeLeft) {
                container.leftAnchor.absolute = newLeft;
            }

            if (changeRight) {
                container.rightAnchor.absolute = newRight;
            }

            if (changeTop) {
                container.topAnchor.absolute = newTop;
            }

            if (changeBottom) {
                container.bottomAnchor.absolute = newBottom;
            }

            container.ResetAnchors();
            Invoke("RespositionScroll", 0.1f);
        }
    }

    private void RespositionScroll() {
        UIScrollView panel = GetComponent<UIScrollView>();
        if (panel != null) {
            panel.ResetPosition();
        }
    }
}
