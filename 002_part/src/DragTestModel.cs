/*
 * Forwards each drag delta on this object to the test panel.
 */
using UnityEngine;

public class DragTestModel : MonoBehaviour {
    public PanelTestModels panelTest;
    private void OnDrag(Vector2 delta) {
        panelTest.OnDrag(delta);
    }
}
