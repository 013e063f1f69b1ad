// Stand-in for the NGUI library: TweenPosition, a looping move set up in the scene's art; the
// scripts only switch it on and off (Behaviour.enabled).
using UnityEngine;

public class TweenPosition : MonoBehaviour
{
}
