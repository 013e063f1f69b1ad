using UnityEngine;

/// <summary>
/// Aiming and defending for a cap of the scripted first match, where there is no match director:
/// a drag aims and shoots while the tutorial lets shots through (canShot), and a swipe queues a
/// defense on the tutorial side while it asks for one (canDefense). A just summoned character may
/// shoot at once.
/// </summary>
public class CapDirectionTutorial : CapDirection
{
	/// <summary>
	/// The tutorial camera stays fixed, so only the facing rotation is followed.
	/// </summary>
	protected override void OnEnable()
	{
		EventsManager.OnFixedUpdate += DoFixedUpdate;
	}

	protected override void OnDragGesture(DragGesture gesture)
	{
		if (capController.playerController.CanControl && gesture.StartSelection == gameObject)
		{
			DoManagerDirection(gesture.Phase, gesture.StartPosition, gesture.Position);
		}
	}

	public override void OnSwipe(SwipeGesture gesture)
	{
		if (GameManager.instance.tutorialGameDirector.canDefense && capController.playerController.ItsMine && gesture.StartSelection == gameObject)
		{
			Vector2 gestureMove = gesture.Move.normalized;
			capController.capParticles.DoArrowDefense(CalculateRotation(gestureMove));
			capController.playerController.listMoveDefenses[capController.idElement] = gestureMove;
			capController.capEvents.CastOnDefensePrepared();
		}
	}
}
