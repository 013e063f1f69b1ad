using UnityEngine;

/// <summary>
/// Start is empty, so this component has no behaviour of its own.
/// </summary>
public class PanelSocial : MonoBehaviour {

    // Use this for initialization
    private void Start() {

    }
}
