/*
 * Handles one goal's trigger in the deterministic physics. When the ball enters outside the
 * tutorial, it sets a persistent bool, sets the ball's drag to five times the gameplay ballDrag,
 * and raises the goal event with a flag tied to the local player's id. Pieces that enter the
 * trigger are tracked. On each fixed update of the shooting phase, every tracked piece is tested
 * against a box sized for its cap size, which sets isInGoal and goalRespawn, and a spin-dependent
 * braking force is applied. GameScene later moves pieces flagged as in a goal to that respawn
 * area.
 */
using Photon.Deterministic;
using Photon.TrueSync;
using System.Collections.Generic;
using UnityEngine;

public class Goal : MonoBehaviour
{
    /// <summary>
    /// Combined with the local player's IDPlayer to decide the flag passed to CastDoGoal.
    /// </summary>
    public bool isGoalP1;
    public GoalRespawn areaRespawn;

    public FP factorDrag;

    /// <summary>
    /// Pieces inside the trigger; a piece is added once on enter and removed on exit.
    /// </summary>
    List<CapController> listCapsAffected = new List<CapController>();

    #region Physics Callback
    private void OnSyncedTriggerEnter(TSCollision2D collision)
    {
        if (collision.gameObject.CompareTag("Ball"))
        {
            // The tutorial counts only goals scored while its shot is running.
            if (GameManager.instance.tutorialGameActive)
            {
                if (GameManager.instance.tutorialGameDirector.isShoting)
                {
                    EventsManager.CastDoGoalTutorial();
                }
                return;
            }
            PersistentDataObject.instance.SetBool(BOOL_PARAMS.hizoGol, true);
            GameManager.instance.gameDirector.gameScene.ball.body.drag = (FP)(GameManager.instance.gameInfoManager.gameplayStat.ballDrag * 5f);
            // The flag is true for goal P1 with local player 1, or for goal P2 with local player
            // 2; player 2 with the ball in goal P1 gives false.
            EventsManager.CastDoGoal((isGoalP1) && (GameManager.instance.gameDirector.gameScene.playerMe.IDPlayer == 1) || ((!isGoalP1) && (GameManager.instance.gameDirector.gameScene.playerMe.IDPlayer == 2)));
        }
        else if (collision.gameObject.CompareTag("Player"))
        {
            CapController cap = collision.gameObject.GetComponent<CapController>();
            if (!listCapsAffected.Contains(cap))
            {
                listCapsAffected.Add(cap);
            }
        }
    }    
    private void OnSyncedTriggerExit(TSCollision2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            CapController cap = collision.gameObject.GetComponent<CapController>();
            if (listCapsAffected.Contains(cap))
            {
                // After leaving the trigger, the piece is no longer in goal but keeps this goal's
                // respawn area.
                cap.capPhysics.isInGoal = false;
                cap.capPhysics.goalRespawn = areaRespawn;
                listCapsAffected.Remove(cap);
            }
        }
    }
    #endregion

    #region Events
    private void OnEnable()
    {
        EventsManager.OnFixedUpdate += DoFixedUpdate;
    }
    private void OnDisable()
    {
        EventsManager.OnFixedUpdate -= DoFixedUpdate;
    }

    void DoFixedUpdate()
    {
        if (GameManager.instance.gameDirector == null) return; // the tutorial has no match phases
        if (GameManager.instance.gameDirector.gameState == Structs.GameState.ShotingPhase)
        {
            foreach (CapController cap in listCapsAffected)
            {
                // The box depends on the piece's size; for any other size, area keeps the values
                // from the previous piece, since it is a field.
                switch (cap.capPhysics.CapSize)
                {
                    case Structs.CapSize.Small:
                        {
                            area.x = areaSmall.x;
                            area.y = areaSmall.y;
                        }
                        break;
                    case Structs.CapSize.Medium:
                        {
                            area.x = areaMedium.x;
                            area.y = areaMedium.y;
                        }
                        break;
                    case Structs.CapSize.Big:
                        {
                            area.x = areaBig.x;
                            area.y = areaBig.y;
                        }
                        break;
                    default:
                        break;
                }
                // Local-position test against a box centred on the goal: a goal at (0, 10) with a
                // 4 by 2 box accepts x from -2 to 2 and y from 9 to 11.
                if ((cap.transform.localPosition.x >= transform.localPosition.x - area.x / 2) && (cap.transform.localPosition.x <= transform.localPosition.x + area.x / 2) &&
                    (cap.transform.localPosition.y <= transform.localPosition.y + area.y / 2) && (cap.transform.localPosition.y >= transform.localPosition.y - area.y / 2))
                {
                    cap.capPhysics.isInGoal = true;
                    cap.capPhysics.goalRespawn = areaRespawn;
                }
                else
                {
                    cap.capPhysics.isInGoal = false;
                    cap.capPhysics.goalRespawn = null;
                }

                // Braking force grows with speed, spin (either way), mass and factorDrag; a piece
                // that is not spinning gets no braking.
                cap.capPhysics.AddForce(-cap.capPhysics.body.velocity * (cap.capPhysics.body.angularVelocity < 0 ? -cap.capPhysics.body.angularVelocity : cap.capPhysics.body.angularVelocity) * cap.capPhysics.body.mass * factorDrag);
            }
        }
    }
    #endregion

    public Vector2 areaSmall;
    public Vector2 areaMedium;
    public Vector2 areaBig;
    /// <summary>
    /// Working box for the piece being tested in DoFixedUpdate.
    /// </summary>
    Vector2 area;
    /// <summary>
    /// Draws the three boxes in the editor, centred at x 0 and at the goal's world y.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(new Vector3(-areaSmall.x / 2, transform.position.y + areaSmall.y / 2), new Vector3(areaSmall.x / 2, transform.position.y + areaSmall.y / 2));
        Gizmos.DrawLine(new Vector3(-areaSmall.x / 2, transform.position.y + areaSmall.y / 2), new Vector3(-areaSmall.x / 2, transform.position.y - areaSmall.y / 2));
        Gizmos.DrawLine(new Vector3(-areaSmall.x / 2, transform.position.y - areaSmall.y / 2), new Vector3(areaSmall.x / 2, transform.position.y - areaSmall.y / 2));
        Gizmos.DrawLine(new Vector3(areaSmall.x / 2, transform.position.y + areaSmall.y / 2), new Vector3(areaSmall.x / 2, transform.position.y - areaSmall.y / 2));

        Gizmos.DrawLine(new Vector3(-areaMedium.x / 2, transform.position.y + areaMedium.y / 2), new Vector3(areaMedium.x / 2, transform.position.y + areaMedium.y / 2));
        Gizmos.DrawLine(new Vector3(-areaMedium.x / 2, transform.position.y + areaMedium.y / 2), new Vector3(-areaMedium.x / 2, transform.position.y - areaMedium.y / 2));
        Gizmos.DrawLine(new Vector3(-areaMedium.x / 2, transform.position.y - areaMedium.y / 2), new Vector3(areaMedium.x / 2, transform.position.y - areaMedium.y / 2));
        Gizmos.DrawLine(new Vector3(areaMedium.x / 2, transform.position.y + areaMedium.y / 2), new Vector3(areaMedium.x / 2, transform.position.y - areaMedium.y / 2));

        Gizmos.DrawLine(new Vector3(-areaBig.x / 2, transform.position.y + areaBig.y / 2), new Vector3(areaBig.x / 2, transform.position.y + areaBig.y / 2));
        Gizmos.DrawLine(new Vector3(-areaBig.x / 2, transform.position.y + areaBig.y / 2), new Vector3(-areaBig.x / 2, transform.position.y - areaBig.y / 2));
        Gizmos.DrawLine(new Vector3(-areaBig.x / 2, transform.position.y - areaBig.y / 2), new Vector3(areaBig.x / 2, transform.position.y - areaBig.y / 2));
        Gizmos.DrawLine(new Vector3(areaBig.x / 2, transform.position.y + areaBig.y / 2), new Vector3(areaBig.x / 2, transform.position.y - areaBig.y / 2));
    }
}
