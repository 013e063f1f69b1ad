/*
 * Plays a tap sound on click by posting the sound event "UI_Tap_" followed by the enum name, for
 * example Close posts "UI_Tap_Close".
 */
using UnityEngine;

public class SoundButtonTap : MonoBehaviour
{
    public SoundTapType soundTapType;

    public enum SoundTapType
    {
        Basic,
        Empty,
        Edit,
        Apply,
        Close
    }

    void OnClick()
    {
        AkSoundEngine.PostEvent("UI_Tap_" + soundTapType.ToString(), gameObject);
    }
}
