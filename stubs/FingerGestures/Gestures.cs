// Stand-in for the FingerGestures input library: the gesture events the game's objects receive
// as messages (OnTap, OnDragGesture, OnSwipe). The player fills them and sends them.
using UnityEngine;

public enum ContinuousGesturePhase
{
	None,
	Started,
	Updated,
	Ended
}

public abstract class Gesture
{
	/// <summary>The object under the finger when the gesture began.</summary>
	public GameObject StartSelection;
	public Vector2 StartPosition;
	public Vector2 Position;
}

public class TapGesture : Gesture
{
}

public class DragGesture : Gesture
{
	public ContinuousGesturePhase Phase;
}

public class SwipeGesture : Gesture
{
	/// <summary>Total movement from start to end, in screen units.</summary>
	public Vector2 Move;
}
