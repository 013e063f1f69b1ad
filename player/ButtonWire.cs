using UnityEngine;

/// <summary>
/// A button wired in the editor (NGUI's button with its click callback): a click calls a method of
/// the scripts on the target object, handing it the button when the method takes an object.
/// </summary>
public class ButtonWire : MonoBehaviour
{
    public GameObject target;
    public string method;

    void OnClick()
    {
        target.SendMessage(method, gameObject);
    }
}
