/*
 * On every OnUpdate event, counter-rotates by the parent's local angles, so a parent at z 30 gives
 * this object z -30.
 */
using UnityEngine;

public class FixLocalRotation : MonoBehaviour {
    private void OnEnable() {
        EventsManager.OnUpdate += DoUpdate;
    }

    private void OnDisable() {
        EventsManager.OnUpdate -= DoUpdate;
    }

    private void DoUpdate() {
        transform.localEulerAngles = -transform.parent.transform.localEulerAngles;
    }
}
