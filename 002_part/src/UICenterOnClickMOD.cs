/*
 * Handles the click message with an empty method, so clicks do nothing here.
 */
using UnityEngine;

public class UICenterOnClickMOD : MonoBehaviour
{
    private void OnClick() {
        //Nothing here!
    }
}
