// Stand-in for the NGUI library: UICamera, the UI's event camera, and the touch being handled
// (the player sets its position when it sends a press or drag).
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
    }

    public static MouseOrTouch currentTouch = new MouseOrTouch();
}
