/*
 * Turns touch drags on one token into an aim direction and force, and turns the character toward
 * that aim. OnDragGesture forwards drag phases to DoManagerDirection and mirrors them over the
 * network. ManageDirection derives the force from the drag length and the direction from the
 * reversed drag, draws the aim arrow, and zooms the camera for drags that start near a screen
 * edge. On Ended, DoShot passes the vector to CapController.ShotWithDrag, or resets if it is below
 * the minimum range. Each fixed update eases currentRot toward lastRot. While the token is idle,
 * lastRot follows the ball. Swipes on the opponent's turn set a defense direction instead.
 */
using UnityEngine;
using DG.Tweening;
using System;
using SmartLocalization;

public class CapDirection : MonoBehaviour
{
    public enum RotationSpeed
    {
        Slow,
        Normal,
        Fast
    }

    public CapController capController;

    /// <summary>
    /// True while the drag is at or above minRangeShoot. It lets DoManagerDirection start and stop
    /// the charge only once per crossing.
    /// </summary>
    protected bool isDragging;
    protected Vector2 _dragDirection;
    /// <summary>
    /// The drag length clamped to 0..maxRangeShoot, possibly boosted by CheckSidesZoom. Recomputed
    /// on every drag update.
    /// </summary>
    protected float _dragForce;
    protected float _dragForceLast;

    /// <summary>
    /// lastRot is the target facing, and currentRot eases toward it in DoFixedUpdate.
    /// </summary>
    public Vector2 lastRot;
    public Vector2 currentRot;

    /// <summary>
    /// The lerp rate per second, copied from rotationSlow, rotationNormal or rotationFast by
    /// UpdateLastRotation.
    /// </summary>
    protected float factorRotation;

    public bool elementSelectedToShot;
    public bool elementSelectedToDefense;

    public float rotationSlow = 1;
    public float rotationNormal = 3;
    public float rotationFast = 6;

    public ParticleSystem arrowAttack;

    protected bool isShowArrow;

    [Header("Confusion")]
    public float deltaConfusion = 2f;

    uint chargeChannel;

    /// <summary>
    /// The pixel width of the left and right screen bands that trigger the edge zoom.
    /// </summary>
    int widthMargin;

    /// <summary>
    /// Set on Started, so the later phases of a drag that began on this token keep being handled
    /// until Ended.
    /// </summary>
    bool selectedCap;

    Camera gameCamera;

    /// <summary>
    /// How far the finger has moved outward, as a fraction of widthMargin.
    /// </summary>
    float deltaMovement;

    public Vector2 DragDirection
    {
        get
        {
            return _dragDirection;
        }
    }
    public float DragForce
    {
        get
        {
            return _dragForce;
        }
    }

    protected virtual void OnEnable()
    {
        this.gameCamera = GameManager.instance.gameDirector.gameScene.mainCamera;
        SubscribeToEvents();
        if (GameManager.instance.isIpad)
        {
            // Example: on a 1900 px wide screen that is not an iPad, the band is 1900 / 3.8 = 500
            // px.
            widthMargin = Screen.width / 6;
        }
        else
        {
            widthMargin = (int)(Screen.width / 3.8f);
        }
    }

    private void OnDisable()
    {
        UnSubscribeToEvents();
    }

    /// <summary>
    /// The ball-follow step runs only after more than one match, during StrategyPhase or
    /// ShotingPhase, for a token that did not shoot and shows no arrow. The first facing snaps
    /// because currentRot is zero. After that it lerps: with factor 6 and a 0.02 s step, each
    /// update covers 12% of the remaining gap.
    /// </summary>
    protected void DoFixedUpdate()
    {
        if(GameManager.instance.playerManager.pStats_total_matches > 1)
        {
            if (GameManager.instance.gameDirector.gameState == Structs.GameState.StrategyPhase || GameManager.instance.gameDirector.gameState == Structs.GameState.ShotingPhase)
            {
                if (capController != GameManager.instance.gameDirector.gameScene.capSeletedToShoot && !isShowArrow)
                {
                    lastRot = GameManager.instance.gameDirector.gameScene.ball.transform.position - transform.position;
                }
            }
        }

        if (lastRot != currentRot)
        {
            if (currentRot == Vector2.zero)
            {
                currentRot = lastRot;
            }
            else
            {
                currentRot = Vector2.Lerp(currentRot, lastRot, Time.fixedDeltaTime * factorRotation);
            }
            LookDirection(currentRot);
        }
    }

    private float CalculateSafeDistance(Vector2 initTouch, Vector2 touch)
    {
        float result = Vector2.Distance(touch, initTouch);
        // Example: a distance of 12 with maxRangeShoot 10 gives 10.
        float safeDistance = Mathf.Clamp(result, 0, GameManager.instance.gameInfoManager.gameplayStat.maxRangeShoot);
        return safeDistance;
    }

    /// <summary>
    /// The direction is start minus current, so pulling back aims forward. Example: start (100,
    /// 100) and touch (70, 60) give (30, 40), normalized to (0.6, 0.8). The arrow is drawn before
    /// the negation for player 2, so the arrow keeps the screen direction while lastRot and the
    /// shot use the flipped one. The arrow used is the tutorial one until the player has at least
    /// one win.
    /// </summary>
    private void ManageDirection(Vector2 initTouch, Vector2 touch)
    {
        isShowArrow = true;
        _dragForce = CalculateSafeDistance(initTouch, touch);
        CheckSidesZoom(initTouch, touch);

        Vector2 inverse = initTouch - touch;

        _dragDirection = inverse;
        _dragDirection.Normalize();
        CheckConfusion();

        if (GameManager.instance.playerManager.pStats_matchs_wins >= 1)
            GameManager.instance.gameDirector.gameScene.arrowCap.DoUpdateArrow(transform.position, _dragForce, _dragDirection);
        else
            GameManager.instance.tutorialGameDirector.arrowCap.DoUpdateArrow(transform.position, _dragForce, _dragDirection);

        if (GameManager.instance.networkDirector.myPlayerID == 2 && capController.playerController.ItsMine)
        {
            _dragDirection *= -1;
        }

        UpdateLastRotation(_dragDirection, RotationSpeed.Fast);

        if (_dragForce >= GameManager.instance.gameInfoManager.gameplayStat.minRangeShoot)
        {
            capController.capEvents.CastTrajectory(capController);
        }
    }


    /// <summary>
    /// Runs only outside the tutorial, on my turn for this player's token. Because ManageDirection
    /// recomputes _dragForce just before each call, the boost never compounds. Example: a 500 px
    /// band, start x 200 and touch x 100 give delta 0.2, so a force of 3 becomes 3 × 2.45 = 7.35,
    /// capped at maxRangeShoot. The zoom applies even below the minimum range. Mathf.Lerp clamps t
    /// to 0..1, so inward drags keep the base view and travel beyond the band stops at the far
    /// value.
    /// </summary>
    protected virtual void CheckSidesZoom(Vector2 initTouch, Vector2 touch)
    {

        if (!GameManager.instance.tutorialGameActive && capController.playerController.ItsTurn && GameManager.instance.gameDirector.isMyTurn)
        {
            if (initTouch.x <= widthMargin)
            {
                deltaMovement = (initTouch.x - touch.x) / widthMargin;

                if (deltaMovement > 0 && _dragForce >= GameManager.instance.gameInfoManager.gameplayStat.minRangeShoot)
                {
                    this._dragForce *= 2.25f + deltaMovement;
                    if (this._dragForce >= GameManager.instance.gameInfoManager.gameplayStat.maxRangeShoot)
                    {
                        this._dragForce = GameManager.instance.gameInfoManager.gameplayStat.maxRangeShoot;
                    }
                }

                if (GameManager.instance.isNormalRatio)
                {
                    gameCamera.orthographicSize = Mathf.Lerp(30, 40, deltaMovement);
                    if (capController.playerController.IDPlayer == 1)
                    {
                        // For player 1 the camera slides up to 4.5 units toward the side the
                        // finger moves, and the other player slides the opposite way.
                        gameCamera.transform.position = new Vector3(Mathf.Lerp(0, -4.5f, deltaMovement), gameCamera.transform.position.y, gameCamera.transform.position.z);
                    }
                    else
                    {
                        gameCamera.transform.position = new Vector3(Mathf.Lerp(0, 4.5f, deltaMovement), gameCamera.transform.position.y, gameCamera.transform.position.z);
                    }
                }
                else
                {
                    gameCamera.orthographicSize = Mathf.Lerp(35, 45, deltaMovement);
                    if (capController.playerController.IDPlayer == 1)
                    {
                        gameCamera.transform.position = new Vector3(Mathf.Lerp(0, -4.5f, deltaMovement), gameCamera.transform.position.y, gameCamera.transform.position.z);
                    }
                    else
                    {
                        gameCamera.transform.position = new Vector3(Mathf.Lerp(0, 4.5f, deltaMovement), gameCamera.transform.position.y, gameCamera.transform.position.z);
                    }
                }

            }
            else if (initTouch.x >= Screen.width - widthMargin)
            {
                deltaMovement = (touch.x - initTouch.x) / widthMargin;

                if (deltaMovement > 0 && _dragForce >= GameManager.instance.gameInfoManager.gameplayStat.minRangeShoot)
                {
                    this._dragForce *= 2.25f + deltaMovement;
                    if (this._dragForce >= GameManager.instance.gameInfoManager.gameplayStat.maxRangeShoot)
                    {
                        this._dragForce = GameManager.instance.gameInfoManager.gameplayStat.maxRangeShoot;
                    }
                }

                if (GameManager.instance.isNormalRatio)
                {
                    gameCamera.orthographicSize = Mathf.Lerp(30, 40, deltaMovement);
                    if (capController.playerController.IDPlayer == 1)
                    {
                        gameCamera.transform.position = new Vector3(Mathf.Lerp(0, 4.5f, deltaMovement), gameCamera.transform.position.y, gameCamera.transform.position.z);
                    }
                    else
                    {
                        gameCamera.transform.position = new Vector3(Mathf.Lerp(0, -4.5f, deltaMovement), gameCamera.transform.position.y, gameCamera.transform.position.z);
                    }
                }
                else
                {
                    gameCamera.orthographicSize = Mathf.Lerp(35, 45, deltaMovement);
                    if (capController.playerController.IDPlayer == 1)
                    {
                        gameCamera.transform.position = new Vector3(Mathf.Lerp(0, 4.5f, deltaMovement), gameCamera.transform.position.y, gameCamera.transform.position.z);
                    }
                    else
                    {
                        gameCamera.transform.position = new Vector3(Mathf.Lerp(0, -4.5f, deltaMovement), gameCamera.transform.position.y, gameCamera.transform.position.z);
                    }
                }

            }
        }

    }

    /// <summary>
    /// t = (sin + 1) / 2 sweeps from 0 to 1, moving the aim between two points offset by 0.5 on
    /// each axis. Values of 1 or more fold back, so 1.3 becomes 0.7. The result is not
    /// renormalized. Example: (0.6, 0.8) sweeps between (0.1, 0.7) and (0.9, 0.3). A direction
    /// lying on an axis matches neither quadrant, so it becomes zero.
    /// </summary>
    private void CheckConfusion()
    {
        if (capController.elements.character.characterAlteredState.IsConfused())
        {
            float t = (Mathf.Sin(Time.time * deltaConfusion) + 1) / 2;
            Vector2 sideLeft = Vector2.zero;
            Vector2 sideRight = Vector2.zero;
            if ((_dragDirection.x > 0 && _dragDirection.y > 0) || (_dragDirection.x < 0 && _dragDirection.y < 0))
            {
                sideLeft = new Vector2(_dragDirection.x - 0.5f, _dragDirection.y + 0.5f);
                sideRight = new Vector2(_dragDirection.x + 0.5f, _dragDirection.y - 0.5f);
            }
            else if ((_dragDirection.x < 0 && _dragDirection.y > 0) || (_dragDirection.x > 0 && _dragDirection.y < 0))
            {
                sideLeft = new Vector2(_dragDirection.x - 0.5f, _dragDirection.y - 0.5f);
                sideRight = new Vector2(_dragDirection.x + 0.5f, _dragDirection.y + 0.5f);
            }

            if (sideLeft.x >= 1)
            {
                sideLeft.x = 1 - (sideLeft.x - 1);
            }
            else if (sideLeft.x <= -1)
            {
                sideLeft.x = -1 + (sideLeft.x + 1);
            }
            if (sideLeft.y >= 1)
            {
                sideLeft.y = 1 - (sideLeft.y - 1);
            }
            else if (sideLeft.y <= -1)
            {
                sideLeft.y = -1 + (sideLeft.y + 1);
            }
            if (sideRight.x >= 1)
            {
                sideRight.x = 1 - (sideRight.x - 1);
            }
            else if (sideRight.x <= -1)
            {
                sideRight.x = -1 + (sideRight.x + 1);
            }
            if (sideRight.y >= 1)
            {
                sideRight.y = 1 - (sideRight.y - 1);
            }
            else if (sideRight.y <= -1)
            {
                sideRight.y = -1 + (sideRight.y + 1);
            }
            FenvotiaUtils.Log("Left: " + sideLeft);
            FenvotiaUtils.Log("Right: " + sideRight);
            _dragDirection = Vector2.Lerp(sideLeft, sideRight, t);
        }
    }


    /// <summary>
    /// The arrow shows only at or above minRangeShoot. litParticles is the range fraction times the
    /// particle count, rounded up. With min 2, max 10, distance 6 and 20 particles, that gives 10
    /// lit. Particles older than litParticles / 4 seconds get a 90° y rotation and the rest none.
    /// The max-attack effect turns on at 7 or more lit.
    /// </summary>
    private void UpdateArrow(float distance, Vector2 direction)
    {
        this._dragForceLast = this._dragForce;
        arrowAttack.gameObject.SetActive(distance >= GameManager.instance.gameInfoManager.gameplayStat.minRangeShoot);

        arrowAttack.transform.eulerAngles = new Vector3(0, 0, CalculateRotation(direction));
        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[arrowAttack.main.maxParticles];
        arrowAttack.GetParticles(particles);

        int litParticles = Mathf.CeilToInt(((distance - GameManager.instance.gameInfoManager.gameplayStat.minRangeShoot) / (GameManager.instance.gameInfoManager.gameplayStat.maxRangeShoot - GameManager.instance.gameInfoManager.gameplayStat.minRangeShoot)) * particles.Length);
        float maxAge = litParticles / 4.0f;
        for (int i = 0; i < particles.Length; i++)
        {
            if ((particles[i].startLifetime - particles[i].remainingLifetime) > maxAge)
            {
                particles[i].rotation3D = new Vector3(0, 90, 0);
            }
            else
            {
                particles[i].rotation3D = new Vector3(0, 0, 0);
            }
        }

        arrowAttack.SetParticles(particles, particles.Length);
        capController.capParticles.DoAttackMax(litParticles >= 7);
    }

    /// <summary>
    /// Signed angle from up: positive within 90° of left, negative otherwise. (-1, 0) gives 90, (1,
    /// 0) gives -90, and (0, -1) gives -180.
    /// </summary>
    public float CalculateRotation(Vector2 direction)
    {
        float result;

        if(Vector2.Angle(direction, Vector2.left) < 90)
        {
            result = Vector2.Angle(direction, Vector2.up);
        }
        else
        {
            result = Vector2.Angle(direction, Vector2.up) * -1;
        }
        return result;
    }

    /// <summary>
    /// Drags count only in StrategyPhase with no card selected. A gesture that fails the ownership
    /// or shooting checks cancels any active drag, both locally and for the other client. Ended
    /// clears selectedCap only after the last phase has been processed and sent.
    /// </summary>
    protected virtual void OnDragGesture(DragGesture gesture)
    {
        if(GameManager.instance.gameDirector.gameState == Structs.GameState.StrategyPhase)
        {
            if (GameManager.instance.gameDirector.panelGame.uiCardGameManager.cardSelected == null)
            {
                if(capController.playerController.CanControl && capController.elements.character.characterAlteredState.CanShoot() && gesture.StartSelection && gesture.StartSelection == gameObject)
                {
                    if (gesture.Phase.Equals(ContinuousGesturePhase.Started))
                    {
                        selectedCap = true;
                    }
                    if(selectedCap)  
                    {
                        DoManagerDirection(gesture.Phase, gesture.StartPosition, gesture.Position);
                        GameManager.instance.networkDirector.DoUpdateAim(capController.idElement, gesture.Phase, gesture.StartPosition, gesture.Position);
                    }
                    
                    if (gesture.Phase.Equals(ContinuousGesturePhase.Ended))
                    {
                        selectedCap = false;
                    }
                }
                else
                {
                    if (isDragging)
                    {
                        CancelDragDirection();
                        GameManager.instance.networkDirector.DoCancelDragDirection(capController.idElement);
                        selectedCap = false;
                    }
                }
            }
            
        }
        
        
    }

    /// <summary>
    /// shotDirection is not normalized, so its length is the force. The shot is sent only on this
    /// player's turn, while AnalyticsManager.Movement is called either way. Below the range, the
    /// charge, arrow and camera reset and the auras go back to playable. Both paths stop the charge
    /// clip indexed by character id.
    /// </summary>
    protected virtual void DoShot()
    {
        if (_dragForce >= GameManager.instance.gameInfoManager.gameplayStat.minRangeShoot)
        {
            Vector2 shotDirection = _dragDirection * _dragForce;
            shotDirection = FenvotiaUtils.RoundVector(shotDirection);
            UpdateLastRotation(shotDirection, RotationSpeed.Fast);

            if (capController.playerController.ItsTurn)
            {
                capController.ShotWithDrag(shotDirection);
            }

            AnalyticsManager.instance.Movement();
        }
        else
        {
            capController.elements.character.characterAnimator.DoCharge(false);
            capController.capParticles.DoPlayable();
            ResetHelpers();
        }
        isDragging = false;
        SoundManager.instance.StopClip(AudioBank.instance.listChargeSounds[capController.elements.character.idCharacter]);
    }


    public void CancelDragDirection()
    {
        capController.elements.character.characterAnimator.DoCharge(false);
        ResetHelpers();
    }

    /// <summary>
    /// Started computes nothing; it only clears isDragging and the auras. Crossing the minimum
    /// range upward starts the charge animation and sounds once. Dropping back below it stops the
    /// charge and ends the trajectory. On Ended the direction is computed once more before DoShot
    /// reads it.
    /// </summary>
    public void DoManagerDirection(ContinuousGesturePhase gesturePhase, Vector2 startPos, Vector2 pos)
    {
        if (gesturePhase == ContinuousGesturePhase.Started)
        {
            isDragging = false;
            capController.capParticles.StopAuras();
        }
        else if (gesturePhase == ContinuousGesturePhase.Updated || gesturePhase == ContinuousGesturePhase.Ended)
        {
            ManageDirection(startPos, pos);
            if (isDragging && _dragForce < GameManager.instance.gameInfoManager.gameplayStat.minRangeShoot)
            {
                capController.elements.character.characterAnimator.DoCharge(false);
                isDragging = false;
                capController.capEvents.CastFinishTrajectory();
            }
            else if (!isDragging && _dragForce >= GameManager.instance.gameInfoManager.gameplayStat.minRangeShoot)
            {
                isDragging = true;
                AkSoundEngine.PostEvent("Game_Player_Selected", gameObject);
                capController.elements.character.characterAnimator.DoCharge(true);
                chargeChannel = AkSoundEngine.PostEvent("Character" + capController.elements.character.idCharacter.ToString("D2") + "_Charge", gameObject);
            }

            if (gesturePhase == ContinuousGesturePhase.Ended)
            {
                ManageDirection(startPos, pos);
                DoShot();
            }
        }
    }

    /// <summary>
    /// The parameter shadows the field, hence this.lastRot. Any other speed value leaves
    /// factorRotation unchanged.
    /// </summary>
    public void UpdateLastRotation(Vector2 lastRot, RotationSpeed speed)
    {
        this.lastRot = lastRot;
        if (speed == RotationSpeed.Slow)
        {
            factorRotation = rotationSlow;
        }
        else if (speed == RotationSpeed.Normal)
        {
            factorRotation = rotationNormal;
        }
        else if (speed == RotationSpeed.Fast)
        {
            factorRotation = rotationFast;
        }
    }

    public void ResetHelpers()
    {
        arrowAttack.gameObject.SetActive(false);

        isShowArrow = false;
        
        // Uses the tutorial arrow for zero wins, matching the draw path in ManageDirection.
        // FinishTrajectory is cast even when no trajectory was shown.
        if (GameManager.instance.playerManager.pStats_matchs_wins == 0)
            GameManager.instance.tutorialGameDirector.arrowCap.DoReset();
        else
            GameManager.instance.gameDirector.gameScene.arrowCap.DoReset();

        ResetCamera();
        _dragDirection = Vector2.zero;
        _dragForce = 0;
        capController.capEvents.CastFinishTrajectory();
    }

    public virtual void Setup()
    {
        // Player 1 starts facing up and the other player down. The facing snaps only if currentRot
        // is still zero.
        if (capController.playerController.IDPlayer == 1)
        {
            UpdateLastRotation(Vector2.up, RotationSpeed.Fast);
        }
        else
        {
            UpdateLastRotation(Vector2.down, RotationSpeed.Fast);
        }
        ResetHelpers();
    }

    /// <summary>
    /// Signed angle from right: positive in the upper half. Adding 90 and subtracting the token's
    /// own z rotation gives the character's rotation relative to the token. Example: (1, 0) gives 0
    /// + 90 − z.
    /// </summary>
    void LookDirection(Vector2 lookDir)
    {
        float direction;
        if(Vector2.Angle(lookDir, Vector2.up) < 90)
        {
            direction = Vector2.Angle(lookDir, Vector2.right);
        }
        else
        {
            direction = Vector2.Angle(lookDir, Vector2.right) * -1;
        }
        
        capController.characterFixRotation.UpdateExternalRotation(direction + 90 - transform.localEulerAngles.z);
    }

    /// <summary>
    /// elementSelectedToShot stays set until ResetCap clears it.
    /// </summary>
    public void BeginShot()
    {
        capController.elements.character.characterAnimator.DoRun(true);
        elementSelectedToShot = true;
        ResetHelpers();
        ResetCamera();
    }

    public void BeginDefense()
    {
        capController.elements.character.characterAnimator.DoRun(true);
        elementSelectedToDefense = true;
        ResetHelpers();
    }

    public void ResetCap()
    {
        this.elementSelectedToShot = false;
        this.elementSelectedToDefense = false;
        ResetHelpers();
    }

    public void Restart()
    {
        Setup();
    }

    public virtual void OnSwipe(SwipeGesture gesture)
    {
        // A defense swipe is accepted only on the opponent's turn, on my own token, in
        // StrategyPhase, with a character that can shoot. The swipe is flipped for any local
        // player id other than 1, while ManageDirection flips only for id 2.
        if (gesture.StartSelection && gesture.StartSelection == gameObject && GameManager.instance.gameDirector.gameState == Structs.GameState.StrategyPhase)
        {
            if(!GameManager.instance.gameDirector.isMyTurn && capController.playerController.ItsMine && capController.elements.character.characterAlteredState.CanShoot())
            {
                Vector2 gestureMove = gesture.Move.normalized;
                if (GameManager.instance.networkDirector.myPlayerID != 1)
                    gestureMove = -gestureMove;

                capController.capParticles.DoArrowDefense(CalculateRotation(gestureMove));

                GameManager.instance.networkDirector.DoMoveDefense(capController.idElement, gestureMove);

                capController.capEvents.CastOnDefensePrepared();
            }
        }
    }

    private void ResetCamera()
    {
        // gameCamera is set only in OnEnable, hence the check. The tween returns over 0.75 s to x
        // 0 and to the base size 30 or 35, the same bases CheckSidesZoom lerps from.
        if (gameCamera)
        {
            gameCamera.transform.DOMoveX(0, 0.75f).SetEase(Ease.OutQuint);
            if (GameManager.instance.isNormalRatio)
            {
                gameCamera.DOOrthoSize(30, 0.75f).SetEase(Ease.OutQuint);
            }
            else
            {
                gameCamera.DOOrthoSize(35, 0.75f).SetEase(Ease.OutQuint);
            }
        }
    }

    private void SubscribeToEvents()
    {
        // DoFixedUpdate is driven by EventsManager.OnFixedUpdate, not Unity's FixedUpdate, and
        // runs only while this component is enabled.
        EventsManager.OnFixedUpdate += DoFixedUpdate;
    }

    private void UnSubscribeToEvents()
    {
        EventsManager.OnFixedUpdate -= DoFixedUpdate;
    }
}
