/*
 * Runs a scripted tutorial match as a chain of phases. Start prepares the camera, the stadium, the
 * ball and two caps. ShowTutorialPhase then starts the coroutine that matches tutorialPhase, and
 * NextPhase moves the enum on by one and starts the next. Most shot steps follow one pattern. A
 * Show method starts physics, shows an instruction and a looping hand hint, subscribes a one-shot
 * handler to a cap event and raises canShot. The handler unsubscribes, hides the hint and starts a
 * Post coroutine. That coroutine waits for the bodies to stop, stops physics, and then either
 * advances or resets positions and repeats, depending on isGoal, which OnGoal sets from the goal
 * event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using SmartLocalization;

using DG.Tweening;

/// <summary>
/// Start stores this instance in GameManager.instance.tutorialGameDirector.
/// </summary>
public class TutorialGameDirector : MonoBehaviour
{
    /// <summary>
    /// Current phase. NextPhase increments it, so the enum's order is the order of play, and
    /// ShowTutorialPhase does nothing for a value it has no case for.
    /// </summary>
    [HideInInspector]
    public Structs.TutorialGamePhase tutorialPhase;

    /// <summary>
    /// Start sets its fitWidth and fitHeight from isNormalRatio, so one is always true and the
    /// other false.
    /// </summary>
    [Header("Root Tutorial")]
    public UIRoot rootTutorial;
    public UICamera cameraUI;
    [Header("Game References")]
    public PanelGameTutorial panelGameTutorial;
    public PanelGameover panelGameover;

    /// <summary>
    /// The camera and the stadium are both placed at y = -fixedCameraPos, so they stay aligned
    /// whatever value is set.
    /// </summary>
    [Header("Camera")]
    public float fixedCameraPos;
    public Camera mainCamera;

    /// <summary>
    /// PrepareTutorial overwrites this with a new instance of stadium 0 from AssetBundleDirector,
    /// so any inspector value is replaced.
    /// </summary>
    [Header("Stadium Reference")]
    public BackgroundController backgroundController;

    [Header("References")]
    public GameObject gameScene;
    public BallController ball;

    /// <summary>
    /// playerControllerTutorial is player 1 and owns capTutorial, whose shot, summon and defense
    /// events drive the steps. The Opp controller is player 2 and owns capTutorial2.
    /// </summary>
    [Header("Chapas")]
    public PlayerControllerTutorial playerControllerTutorial;
    public PlayerControllerTutorial playerControllerTutorialOpp;
    public CapControllerTutorial capTutorial;
    public CapControllerTutorial capTutorial2;

    public ArrowCap arrowCap;

    /// <summary>
    /// This class only writes these flags. They are raised while a step waits for input and lowered
    /// once the input arrives or the step resets.
    /// </summary>
    [Header("Others")]
    public bool canShot;
    public bool canDefense;
    public bool isShoting;

    /// <summary>
    /// The looping hand-hint animation. SetHand and SetHandSlide replace it with an endless loop,
    /// so it has to be killed (HideInstruction, the summon handlers, ShotShowDefense) before the
    /// hint can go away.
    /// </summary>
    public Sequence handShotSeq;
    /// <summary>
    /// Set by OnGoal and cleared at the start of each step. The Post coroutines read it once every
    /// body has stopped.
    /// </summary>
    bool isGoal;

    /// <summary>
    /// Awake runs before this object's Start, so the language is active before PhaseIntro first
    /// reads localized text.
    /// </summary>
    void Awake()
    {
        GameManager.instance.ActiveLanguage();
    }

    // Use this for initialization
    void Start()
    {
        // Stored before the check below, so it is set even when the scene is left at once.
        GameManager.instance.tutorialGameDirector = this;

        // Without GameManager.instance.networkDirector the splash scene is loaded instead, and the
        // return skips all tutorial setup.
        if(GameManager.instance.networkDirector == null)
        {
            SceneManager.LoadScene("0-SplashScreen");
            return;
        }

        // Fit to height on a normal ratio, to width otherwise.
        rootTutorial.fitWidth = !GameManager.instance.isNormalRatio;
        rootTutorial.fitHeight = GameManager.instance.isNormalRatio;

        // PrepareTutorial sets tutorialPhase to Intro, so ShowTutorialPhase always begins with
        // PhaseIntro.
        PrepareTutorial();
        ShowTutorialPhase();
    }

    void OnEnable()
    {
        // Added in OnEnable and removed in OnDisable, so the static event holds no reference to a
        // disabled or destroyed director.
        EventsManager.OnDoGoalTutorial += OnGoal;
    }

    void OnDisable()
    {
        EventsManager.OnDoGoalTutorial -= OnGoal;
    }

    /// <summary>
    /// Only records the goal and plays effects. The running Post coroutine decides what the goal
    /// means once everything has stopped: in some steps it advances, in others it forces a retry.
    /// </summary>
    void OnGoal()
    {
        this.isGoal = true;

        panelGameTutorial.particlesGoal.ShowGoal();

        AkSoundEngine.PostEvent("Game_Goal", this.gameObject);
        AkSoundEngine.PostEvent("UI_Tutorial_Pa", this.gameObject);
    }

    /// <summary>
    /// Puts the scene into its starting state. It sets the phase to Intro, places the camera,
    /// stadium, ball and caps, lowers canShot and canDefense, and hides the panels.
    /// </summary>
    public void PrepareTutorial()
    {
        tutorialPhase = Structs.TutorialGamePhase.Intro;

        //Camera
        mainCamera.transform.localPosition = new Vector3(0f, -fixedCameraPos, -20f);
        mainCamera.transform.localEulerAngles = Vector3.zero;

        //Stadium
        backgroundController = Instantiate(AssetBundleDirector.instance.LoadStadium(0), gameScene.transform, false);
        // Placed at the same y offset as the camera, so the field lines up with the view.
        backgroundController.transform.localPosition = new Vector3(0f, -fixedCameraPos, 0f);
        backgroundController.transform.localEulerAngles = Vector3.zero;
        // Doors start closed. Later phases open the left or right door while a cap walks in and
        // close it afterwards.
        backgroundController.CloseDoors();

        // A larger orthographic size shows more of the field vertically: 30 on a normal ratio, 35
        // otherwise.
        if (GameManager.instance.isNormalRatio)
        {
            mainCamera.orthographicSize = 30f;
        }
        else
        {
            mainCamera.orthographicSize = 35f;
        }

        // The hand hint stays invisible until the first SetHand fades it in.
        panelGameTutorial.handContainer.alpha = 0f;

        // Starting spots in physics units: the ball at (0,14), capTutorial at (-40,-12) and
        // capTutorial2 at (40,9).
        ball.body.position = new Photon.Deterministic.FPVector2(0, 14);

        playerControllerTutorial.IDPlayer = 1;
        // Only player 1 gets a fresh listMoveDefenses. PhaseDefensePostDoDefense replaces it with
        // a new empty dictionary again after DoShotDefenses.
        playerControllerTutorial.listMoveDefenses = new Dictionary<int, Vector2>();
        playerControllerTutorialOpp.IDPlayer = 2;

        // Both caps go through Setup(0, 0, ...), each tied to its own player controller.
        capTutorial.Setup(0, 0, playerControllerTutorial);
        // MAIN
        capTutorial.capPhysics.body.position = new Photon.Deterministic.FPVector2(-40f, -12f);

        capTutorial2.Setup(0, 0, playerControllerTutorialOpp);
        capTutorial2.capPhysics.body.position = new Photon.Deterministic.FPVector2(40f, 9f);

        canShot = false;
        canDefense = false;

        panelGameTutorial.HideContainerBottom();
        panelGameover.Hide(true, 0f);

        AkSoundEngine.PostEvent("Game_StartScene", this.gameObject);
    }
    /// <summary>
    /// The loop is killed first, because a running sequence would keep writing handContainer's
    /// alpha against the fade. The fade then takes the alpha from wherever the loop stopped to 0
    /// over 0.3 s.
    /// </summary>
    public void HideInstruction()
    {
        panelGameTutorial.HideInstruction();

        handShotSeq.Kill();
        DOTween.ToAlpha(() => panelGameTutorial.handContainer.color, x => panelGameTutorial.handContainer.color = x, 0f, .3f);
    }

    /// <summary>
    /// Tap-and-drag hint. The hand is reset to posInit, turned -30 degrees and given the base
    /// sprite, with all three layers transparent. Each loop fades in (0–0.3 s) and turns upright
    /// (0.3–0.6 s), then waits 0.3 s and drags to posEnd over 1 s. After that it turns back, fades
    /// out and jumps to posInit with a zero-length move, so the next loop starts there.
    /// </summary>
    void SetHand(Vector3 posInit, Vector3 posEnd, bool hasCard = false, string cardHandSprite = "")
    {
        panelGameTutorial.handContainer.transform.localPosition = posInit;
        panelGameTutorial.handTutorial.transform.localEulerAngles = new Vector3(0f, 0f, -30f);
        panelGameTutorial.handTutorial.spriteName = "handTutorial_base";
        panelGameTutorial.handContainer.alpha = 0f;
        panelGameTutorial.handTutorialClick.alpha = 0f;
        panelGameTutorial.handTutorialShadow.alpha = 0f;

        // Card Hand
        panelGameTutorial.cardHand.spriteName = cardHandSprite;
        // The card is shown only when a sprite name is given. hasCard separately adds the punch at
        // 0.5 s, so ShowIrishCard and PhaseShowAbilityInfoSummonChip pass both.
        panelGameTutorial.cardHand.gameObject.SetActive(!cardHandSprite.Equals(string.Empty));

        handShotSeq = DOTween.Sequence();
        // A dummy value tweened 0 to 1 only so its OnComplete fires at 0.3 + 0.1 = 0.4 s and swaps
        // in the click sprite. The drag's OnComplete swaps the base sprite back.
        float temp = 0f;
        handShotSeq.
        Append(DOTween.ToAlpha(() => panelGameTutorial.handContainer.color, x => panelGameTutorial.handContainer.color = x, 1f, .3f)).
        Append(panelGameTutorial.handTutorial.transform.DOLocalRotate(Vector3.zero, 0.3f)).
        Append(panelGameTutorial.handContainer.transform.DOLocalMove(posEnd, 1f).OnComplete(() => panelGameTutorial.handTutorial.spriteName = "handTutorial_base").SetDelay(0.3f)).
        Append(panelGameTutorial.handTutorial.transform.DOLocalRotate(new Vector3(0f, 0f, -30f), 0.3f)).
        Append(DOTween.ToAlpha(() => panelGameTutorial.handContainer.color, x => panelGameTutorial.handContainer.color = x, 0f, .3f)).
        Append(panelGameTutorial.handContainer.transform.DOLocalMove(posInit, 0f));

        handShotSeq.Insert(0.3f, DOTween.To(() => temp, x => temp = x, 1f, 0.1f).OnComplete(() =>
        {
            panelGameTutorial.handTutorial.spriteName = "handTutorial_click";
        }));

        // The click layer fades in over 0.5–0.8 s and out over 1.8–2.0 s. The shadow, inserted
        // below, fades in over 0.3–0.6 s and out over 1.9–2.2 s.
        handShotSeq.Insert(0.5f, DOTween.ToAlpha(() => panelGameTutorial.handTutorialClick.color, x => panelGameTutorial.handTutorialClick.color = x, 1f, 0.3f));

        if(hasCard)
        {
            handShotSeq.Insert(0.5f, panelGameTutorial.cardHand.transform.DOPunchScale(Vector3.one * 0.3f, 0.2f));
        }

        handShotSeq.Insert(1.8f, DOTween.ToAlpha(() => panelGameTutorial.handTutorialClick.color, x => panelGameTutorial.handTutorialClick.color = x, 0f, 0.2f));
        handShotSeq.Insert(0.3f, DOTween.ToAlpha(() => panelGameTutorial.handTutorialShadow.color, x => panelGameTutorial.handTutorialShadow.color = x, 1f, 0.3f));
        handShotSeq.Insert(1.9f, DOTween.ToAlpha(() => panelGameTutorial.handTutorialShadow.color, x => panelGameTutorial.handTutorialShadow.color = x, 0f, 0.3f));

        // -1 loops forever, so only Kill ends this sequence.
        handShotSeq.SetLoops(-1);
        handShotSeq.Play();
    }

    /// <summary>
    /// Slide hint with no click sprite, card or shadow. It fades in (0–0.3 s), turns upright
    /// (0.3–0.6 s), slides to posEnd (0.6–1.1 s), fades out (1.1–1.4 s) and jumps back to posInit.
    /// The insert at 0.8 s turns the hand back to -30 degrees while it is still sliding (0.8–1.1
    /// s).
    /// </summary>
    void SetHandSlide(Vector3 posInit, Vector3 posEnd)
    {
        panelGameTutorial.handContainer.transform.localPosition = posInit;
        panelGameTutorial.handTutorial.transform.localEulerAngles = new Vector3(0f, 0f, -30f);
        panelGameTutorial.handTutorial.spriteName = "handTutorial_base";
        panelGameTutorial.handContainer.alpha = 0f;
        panelGameTutorial.handTutorialClick.alpha = 0f;
        panelGameTutorial.handTutorialShadow.alpha = 0f;

        handShotSeq = DOTween.Sequence();
        handShotSeq.
        Append(DOTween.ToAlpha(() => panelGameTutorial.handContainer.color, x => panelGameTutorial.handContainer.color = x, 1f, .3f)).
        Append(panelGameTutorial.handTutorial.transform.DOLocalRotate(Vector3.zero, 0.3f)).
        Append(panelGameTutorial.handContainer.transform.DOLocalMove(posEnd, 0.5f)).
        Append(DOTween.ToAlpha(() => panelGameTutorial.handContainer.color, x => panelGameTutorial.handContainer.color = x, 0f, .3f)).
        Append(panelGameTutorial.handContainer.transform.DOLocalMove(posInit, 0f));

        handShotSeq.Insert(0.8f, panelGameTutorial.handTutorial.transform.DOLocalRotate(new Vector3(0f, 0f, -30f), 0.3f));

        handShotSeq.SetLoops(-1);
        handShotSeq.Play();
    }

    #region Intro

    /// <summary>
    /// Hide with a zero duration and then Show, so the panel always appears from its hidden state.
    /// This coroutine never calls NextPhase; the tutorial waits for the dialog's callback,
    /// panelGameTutorial.OnNextTutorialPhase.
    /// </summary>
    IEnumerator PhaseIntro()
    {
        panelGameTutorial.Hide(true, 0f);
        panelGameTutorial.Show(0f);

        panelGameTutorial.dialogTutorial.ShowDialog("engy_tutorial", LanguageManager.Instance.GetTextValue("TutorialBocadillo01"), panelGameTutorial.OnNextTutorialPhase);

        // SetFtueStep records the step, and FtueLandmark is called straight after it. Every step
        // marker in this class uses that pair in that order.
        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.BocadilloInfo_1);
        AnalyticsManager.instance.FtueLandmark();

        yield return null;
    }

    #endregion

    #region ShowAttack

    /// <summary>
    /// capTutorial walks in through the left door via (-10,-12) to (0,8) over 1.5 s. The 3 s wait
    /// covers the walk before the door shuts and the first shot is offered.
    /// </summary>
    IEnumerator PhaseShowAttack()
    {
        panelGameTutorial.dialogTutorial.HideDialog();
        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.CerrarConversacion_1);
        AnalyticsManager.instance.FtueLandmark();

        backgroundController.OpenDoorLeft(0.5f);

        capTutorial.capPhysics.capReposition.Reposition(capTutorial, new List<Vector3> { new Vector3(-10f, -12f), new Vector3(0f, 8f) }, 0f, 1.5f, 0f, true, true);
        capTutorial.elements.character.characterAnimator.DoUpdateFactorSpeed(1.2f);

        yield return new WaitForSeconds(3f);

        backgroundController.CloseDoorLeft();

        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ColocacionJugadores_1);
        AnalyticsManager.instance.FtueLandmark();

        // ShowAttack is called directly rather than through NextPhase, because the retry loop
        // stays within this phase.
        ShowAttack();
    }

    /// <summary>
    /// Entry point for every try at the first shot. A miss calls it again, so each call has to set
    /// everything afresh: physics, instruction, hint, subscription and flags.
    /// </summary>
    void ShowAttack()
    {
        // Physics runs only while a shot plays out. The Post coroutine stops it, and caps are
        // repositioned with physics off.
        GameManager.instance.punSoccerDeterministic.StartPhysics();

        panelGameTutorial.ShowInstruction(LanguageManager.Instance.GetTextValue("TutorialChutaTitulo"), LanguageManager.Instance.GetTextValue("TutorialChutaTexto"), 0f);

        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.InstruccionesChutar_1);
        AnalyticsManager.instance.FtueLandmark();

        // The hint drags from (160,460) down to (160,260) in UI units, a 200-unit pull.
        SetHand(new Vector3(160f, 460f, 0f), new Vector2(160f, 260f));

        // The handler removes itself on the first shot. Without that, each retry's new
        // subscription would stack and one shot would run the handler several times.
        capTutorial.capEvents.OnShot += ShotShowAttack;

        this.isGoal = false;
        this.canShot = true;
        this.isShoting = true;
    }
    /// <summary>
    /// Lowers canShot at once, so no second shot can be taken while the first one rolls.
    /// </summary>
    void ShotShowAttack()
    {
        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.DisparoChapa_1);
        AnalyticsManager.instance.FtueLandmark();

        capTutorial.capEvents.OnShot -= ShotShowAttack;

        this.canShot = false;

        HideInstruction();

        StartCoroutine(PhaseShowPostAttack());
    }

    /// <summary>
    /// The 0.2 s wait gives the shot time to set the bodies moving. Checked earlier, both
    /// magnitudes could still be 0 and the loop would end at once.
    /// </summary>
    IEnumerator PhaseShowPostAttack()
    {
        yield return new WaitForSeconds(0.2f);

        while(capTutorial.capPhysics.lastMagnitude > 0 || ball.lastMagnitude > 0)
        {
            yield return null;
        }

        GameManager.instance.punSoccerDeterministic.StopPhysics();

        this.isShoting = false;

        // In this step a goal advances. A miss puts the cap back at (0,8) and the ball at (0,14)
        // over 0.2 s and offers the shot again.
        if(this.isGoal)
        {
            FenvotiaUtils.Log("GOAL");
            
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.Gol_1);
            AnalyticsManager.instance.FtueLandmark();

            this.NextPhase();
        }
        else
        {
            FenvotiaUtils.Log("NO GOAL");

            capTutorial.capPhysics.capReposition.Reposition(capTutorial, new List<Vector3> { new Vector3(0f, 8f) }, 0f, 0.2f, 0f, true, true);
            capTutorial.elements.character.characterAnimator.DoUpdateFactorSpeed(1f);
            ball.capReposition.Reposition(new List<Vector3>() { new Vector3(0f, 14f) }, 0f, 0.2f, 0f, true, true);

            ShowAttack();
        }
    }

    #endregion

    #region HardAttack

    /// <summary>
    /// Moves the cap to (0,-8) and the ball to (0,7) over 1 s, which the 1 s wait below covers
    /// before shooting is enabled.
    /// </summary>
    IEnumerator PhaseShowHardAttack()
    {
        capTutorial.capPhysics.capReposition.Reposition(capTutorial, new List<Vector3> { new Vector3(0f, -8f) }, 0f, 1f, 0f, true, true);
        capTutorial.elements.character.characterAnimator.DoUpdateFactorSpeed(1f);
        ball.capReposition.Reposition(new List<Vector3>() { new Vector3(0f, 7f) }, 0f, 1f, 0f, true, true);
        capTutorial.elements.character.characterAnimator.DoUpdateFactorSpeed(1.2f);

        yield return new WaitForSeconds(1f);

        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ColocacionJugadores_2);
        AnalyticsManager.instance.FtueLandmark();

        ShowHardAttack();
    }

    /// <summary>
    /// Same shape as ShowAttack, with the playable aura on the cap and the instruction at offset
    /// 485 instead of 0. The hint drags from (160,-65) to (160,-285).
    /// </summary>
    void ShowHardAttack()
    {
        GameManager.instance.punSoccerDeterministic.StartPhysics();

        capTutorial.capParticles.DoPlayable();

        panelGameTutorial.ShowInstruction(LanguageManager.Instance.GetTextValue("TutorialChutaTitulo"), LanguageManager.Instance.GetTextValue("TutorialChutaTexto"), 485f);

        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.InstruccionesChutar_2);
        AnalyticsManager.instance.FtueLandmark();

        SetHand(new Vector3(160f, -65f, 0f), new Vector3(160f, -285f));

        capTutorial.capEvents.OnShot += ShotShowHardAttack;

        this.isGoal = false;
        this.canShot = true;
        this.isShoting = true;
    }
    void ShotShowHardAttack()
    {
        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.DisparoChapa_2);
        AnalyticsManager.instance.FtueLandmark();

        capTutorial.capEvents.OnShot -= ShotShowHardAttack;

        this.canShot = false;

        HideInstruction();

        StartCoroutine(PhaseShowPostHardAttack());
    }

    IEnumerator PhaseShowPostHardAttack()
    {
        yield return new WaitForSeconds(0.2f);

        while (capTutorial.capPhysics.lastMagnitude > 0 || ball.lastMagnitude > 0)
        {
            yield return null;
        }

        GameManager.instance.punSoccerDeterministic.StopPhysics();

        // Lowered only after physics stops, so it covers the whole roll.
        this.isShoting = false;

        // Only a miss advances the tutorial, since this step teaches that a plain cap can't score
        // from this spot: a goal puts cap and ball back and shows the same shot step again.
        if (this.isGoal)
        {
            // Same reset as the miss branch: cap at (0,-8) and ball at (0,7) over 0.5 s, the
            // layout the retry starts from.
            capTutorial.capPhysics.capReposition.Reposition(capTutorial, new List<Vector3> { new Vector3(0f, -8f) }, 0f, 0.5f, 0f, true, true);
            capTutorial.elements.character.characterAnimator.DoUpdateFactorSpeed(1f);
            ball.capReposition.Reposition(new List<Vector3>() { new Vector3(0f, 7f) }, 0f, 0.5f, 0f, true, true);

            ShowHardAttack();
        }
        else
        {
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.GolpeaPelota_1);
            AnalyticsManager.instance.FtueLandmark();

            // The miss branch resets too, because ShowIrishShot reuses this layout for the next
            // shot.
            capTutorial.capPhysics.capReposition.Reposition(capTutorial, new List<Vector3> { new Vector3(0f, -8f) }, 0f, 0.5f, 0f, true, true);
            capTutorial.elements.character.characterAnimator.DoUpdateFactorSpeed(1f);
            ball.capReposition.Reposition(new List<Vector3>() { new Vector3(0f, 7f) }, 0f, 0.5f, 0f, true, true);

            this.NextPhase();
        }
    }

    #endregion

    #region Hard Attack Text

    /// <summary>
    /// Like PhaseIntro, this phase ends with an open dialog and advances only through its
    /// OnNextTutorialPhase callback.
    /// </summary>
    IEnumerator PhaseShowHardAttackDialog()
    {
        panelGameTutorial.dialogTutorial.ShowDialog("irish_tutorial", LanguageManager.Instance.GetTextValue("TutorialBocadillo02"), panelGameTutorial.OnNextTutorialPhase);

        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.BocadilloInfo_2);
        AnalyticsManager.instance.FtueLandmark();

        yield return null;
    }

    #endregion

    #region Irish Card

    /// <summary>
    /// Closes the dialog and shows the bottom container, then waits 0.5 s before the summon hint
    /// starts.
    /// </summary>
    IEnumerator PhaseShowIrishCard()
    {
        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.CerrarConversacion_2);
        AnalyticsManager.instance.FtueLandmark();

        panelGameTutorial.dialogTutorial.HideDialog();
        panelGameTutorial.ShowContainerBottom();

        yield return new WaitForSeconds(0.5f);

        ShowIrishCard();
    }

    void ShowIrishCard()
    {
        panelGameTutorial.ShowInstruction(LanguageManager.Instance.GetTextValue("TutorialSustituyeTitulo"), LanguageManager.Instance.GetTextValue("TutorialSustituyeTexto"), 485f);

        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.InstruccionesInvocar_1);
        AnalyticsManager.instance.FtueLandmark();

        // The hint starts low at (-100,-670) and drags up to (160,-60), showing the "Card4" sprite
        // in the hand and a punch at the tap.
        SetHand(new Vector3(-100f, -670f, 0f), new Vector3(160f, -60f, 0f), true, "Card4");

        // Only the summon is offered here; canShot stays false until ShowIrishShot raises it after
        // the summon.
        capTutorial.capParticles.DoSelectable();
        capTutorial.capEvents.OnSummon += ShowIrishSummon;

        this.isGoal = false;
    }
    /// <summary>
    /// Unsubscribes first so a second summon does nothing, clears the summoned character's
    /// abilities and moves straight to the shot step.
    /// </summary>
    public void ShowIrishSummon()
    {
        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.Invocar_1);
        AnalyticsManager.instance.FtueLandmark();

        capTutorial.capEvents.OnSummon -= ShowIrishSummon;

        capTutorial.characterActions.actions = 10000;
        capTutorial.capParticles.DoPlayable();

        capTutorial.elements.character.abilityController.ClearAbilities();

        // The summon hint's loop ends before the shot hint's begins.
        handShotSeq.Kill();
        ShowIrishShot();
    }

    /// <summary>
    /// Retry entry for the shot after the summon. It reuses ShowHardAttack's instruction, hint path
    /// and flags.
    /// </summary>
    void ShowIrishShot()
    {
        GameManager.instance.punSoccerDeterministic.StartPhysics();

        capTutorial.capParticles.DoPlayable();

        panelGameTutorial.ShowInstruction(LanguageManager.Instance.GetTextValue("TutorialChutaTitulo"), LanguageManager.Instance.GetTextValue("TutorialChutaTexto"), 485f);

        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.InstruccionesChutar_3);
        AnalyticsManager.instance.FtueLandmark();

        SetHand(new Vector3(160f, -65f, 0f), new Vector3(160f, -285f));

        capTutorial.capEvents.OnShot += ShotShowIrish;

        this.isGoal = false;
        this.canShot = true;
        this.isShoting = true;
    }
    void ShotShowIrish()
    {
        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.DisparoChapa_3);
        AnalyticsManager.instance.FtueLandmark();

        capTutorial.capEvents.OnShot -= ShotShowIrish;

        this.canShot = false;

        HideInstruction();

        StartCoroutine(PhaseShowPostIrish());
    }

    IEnumerator PhaseShowPostIrish()
    {
        yield return new WaitForSeconds(0.2f);

        while (capTutorial.capPhysics.lastMagnitude > 0 || ball.lastMagnitude > 0)
        {
            yield return null;
        }

        GameManager.instance.punSoccerDeterministic.StopPhysics();

        this.isShoting = false;

        // In this step a goal advances. A miss resets the cap to (0,-8) and the ball to (0,7) and
        // calls ShowIrishShot again.
        if (this.isGoal)
        {
            FenvotiaUtils.Log("GOAL");
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.Gol_2);
            AnalyticsManager.instance.FtueLandmark();

            this.NextPhase();
        }
        else
        {
            FenvotiaUtils.Log("NO GOAL");

            capTutorial.capPhysics.capReposition.Reposition(capTutorial, new List<Vector3> { new Vector3(0f, -8f) }, 0f, 0.5f, 0f, true, true);
            capTutorial.elements.character.characterAnimator.DoUpdateFactorSpeed(1f);
            ball.capReposition.Reposition(new List<Vector3>() { new Vector3(0f, 7f) }, 0f, 0.5f, 0f, true, true);

            ShowIrishShot();
        }
    }

    #endregion

    #region Defense

    /// <summary>
    /// Flags are cleared and physics stopped before anything moves. Timeline: 1 s wait, right door
    /// opens, capTutorial2 walks via (13,9) to (0,9) while capTutorial goes to (-4,-15) and the
    /// ball to (0,0). After 2.2 s capTutorial2 turns down, 0.5 s later it summons, 1 s later its
    /// abilities are cleared, and 1 s after that the door closes.
    /// </summary>
    IEnumerator PhaseShowDefenseMove()
    {
        this.isGoal = false;
        this.canShot = false;
        this.canDefense = false;

        GameManager.instance.punSoccerDeterministic.StopPhysics();

        yield return new WaitForSeconds(1f);

        backgroundController.OpenDoorRight(0.5f);

        // Set straight to its start at the right door, so the walk-in begins there whatever moved
        // it earlier.
        capTutorial2.capPhysics.body.position = new Photon.Deterministic.FPVector2(40f, 9f);

        capTutorial.capPhysics.capReposition.Reposition(capTutorial, new List<Vector3> { new Vector3(-4f, -15f) }, 0f, 1.5f, 0f, true, true);
        capTutorial.elements.character.characterAnimator.DoUpdateFactorSpeed(1f);
        capTutorial2.capPhysics.capReposition.Reposition(capTutorial2, new List<Vector3> { new Vector3(13f, 9f), new Vector3(0f, 9f) }, 0f, 1f, 0f, true, true);
        capTutorial2.elements.character.characterAnimator.DoUpdateFactorSpeed(1.2f);
        ball.capReposition.Reposition(new List<Vector3>() { new Vector3(0f, 0f) }, 0f, 0.5f, 0f, true, true);

        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ColocacionJugadores_3);
        AnalyticsManager.instance.FtueLandmark();

        yield return new WaitForSeconds(2.2f);

        capTutorial2.capDirection.UpdateLastRotation(Vector2.down, CapDirection.RotationSpeed.Fast);

        yield return new WaitForSeconds(0.5f);

        capTutorial2.SummonCharacter(2, 1);

        yield return new WaitForSeconds(1f);

        capTutorial2.characterActions.actions = 10000;
        capTutorial2.elements.character.abilityController.ClearAbilities();

        // capTutorial2 gets the enemy-turn aura and capTutorial the defense aura. ShowDefenseMove
        // sets the latter again because it is also the retry entry.
        capTutorial2.capParticles.DoTurnEnemy();

        capTutorial.capParticles.DoDefensable();

        yield return new WaitForSeconds(1f);

        backgroundController.CloseDoorRight();

        ShowDefenseMove();
    }

    /// <summary>
    /// Offers the defense move with a slide hint from (50,-300) to (200,-300) and waits for
    /// capTutorial's OnDefensePrepared. A goal in PhaseShowPostDefense calls it again.
    /// </summary>
    void ShowDefenseMove()
    {
        capTutorial.capParticles.DoDefensable();

        panelGameTutorial.ShowInstruction(LanguageManager.Instance.GetTextValue("TutorialDefiendeTitulo"), LanguageManager.Instance.GetTextValue("TutorialDefiendeDescripcion"), -150f);

        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.InstruccionesDefender_3);
        AnalyticsManager.instance.FtueLandmark();

        SetHandSlide(new Vector3(50f, -300f), new Vector2(200f, -300f));

        canDefense = true;
        isGoal = false;

        capTutorial.capEvents.OnDefensePrepared += DoDefenseShowDefense;
        // isShoting stays raised through the whole defense exchange until PhaseShowPostDefense
        // lowers it.
        this.isShoting = true;
    }

    /// <summary>
    /// ShotShowDefense is subscribed to capTutorial2's OnShot before PhaseDefensePostDoDefense
    /// starts the scripted shot, so that shot's event is caught.
    /// </summary>
    void DoDefenseShowDefense()
    {
        this.canDefense = false;
        
        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.Defensa_1);
        AnalyticsManager.instance.FtueLandmark();

        capTutorial.capEvents.OnDefensePrepared -= DoDefenseShowDefense;

        capTutorial2.capEvents.OnShot += ShotShowDefense;

        HideInstruction();

        StartCoroutine(PhaseDefensePostDoDefense());
    }
    /// <summary>
    /// Plays capTutorial2's shot as a scripted drag. After 0.2 s physics starts and a gesture
    /// begins at its world position, aimed 200 units above it. After 2 s the same gesture ends,
    /// with canShot raised only while that Ended call runs. Then the player's defenses are
    /// executed, the recorded moves are replaced by an empty dictionary and the opponent's auras
    /// stop.
    /// </summary>
    IEnumerator PhaseDefensePostDoDefense()
    {
        yield return new WaitForSeconds(0.2f);
        Vector3 startPos = capTutorial2.transform.position;
        Vector3 offsetPos = new Vector3(0f, 200f, 0f);

        GameManager.instance.punSoccerDeterministic.StartPhysics();

        capTutorial2.capDirection.DoManagerDirection(ContinuousGesturePhase.Started, startPos, startPos + offsetPos);

        yield return new WaitForSeconds(2f);
        this.canShot = true;

        capTutorial2.capDirection.DoManagerDirection(ContinuousGesturePhase.Ended, startPos, startPos + offsetPos);
        
        this.canShot = false;
        this.canDefense = false;
        playerControllerTutorial.DoShotDefenses();
        playerControllerTutorial.listMoveDefenses = new Dictionary<int, Vector2>();

        capTutorial2.capParticles.StopAuras();
    }

    /// <summary>
    /// The instruction was already hidden in DoDefenseShowDefense, so only the hint loop is killed
    /// and faded here and the dialog is hidden.
    /// </summary>
    void ShotShowDefense()
    {
        capTutorial2.capEvents.OnShot -= ShotShowDefense;

        this.canShot = false;

        handShotSeq.Kill();
        DOTween.ToAlpha(() => panelGameTutorial.handContainer.color, x => panelGameTutorial.handContainer.color = x, 0f, .3f);
        panelGameTutorial.dialogTutorial.HideDialog();

        StartCoroutine(PhaseShowPostDefense());
    }

    /// <summary>
    /// Also waits for capTutorial2, which moves in this exchange. Here a goal counts as a failed
    /// defense: positions reset to (-4,-15), (0,9) and (0,0), and after 1.1 s the opponent turns
    /// down and ShowDefenseMove runs again. No goal advances.
    /// </summary>
    IEnumerator PhaseShowPostDefense()
    {
        yield return new WaitForSeconds(0.2f);

        while (capTutorial.capPhysics.lastMagnitude > 0 || capTutorial2.capPhysics.lastMagnitude > 0 || ball.lastMagnitude > 0)
        {
            yield return null;
        }

        GameManager.instance.punSoccerDeterministic.StopPhysics();

        this.isShoting = false;
        if (this.isGoal)
        {
            FenvotiaUtils.Log("GOAL");

            capTutorial.capPhysics.capReposition.Reposition(capTutorial, new List<Vector3> { new Vector3(-4f, -15f) }, 0f, 0.5f, 0f, true, true);
            capTutorial.elements.character.characterAnimator.DoUpdateFactorSpeed(0.7f);

            capTutorial2.capPhysics.capReposition.Reposition(capTutorial2, new List<Vector3> { new Vector3(0f, 9f) }, 0f, 1f, 0f, true, true);
            capTutorial2.elements.character.characterAnimator.DoUpdateFactorSpeed(1f);
            ball.capReposition.Reposition(new List<Vector3>() { new Vector3(0f, 0f) }, 0f, 0.5f, 0f, true, true);

            yield return new WaitForSeconds(1.1f);
            capTutorial2.capDirection.UpdateLastRotation(Vector2.down, CapDirection.RotationSpeed.Fast);

            ShowDefenseMove();
        }
        else
        {
            FenvotiaUtils.Log("NO GOAL");

            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ParadaPelota);
            AnalyticsManager.instance.FtueLandmark();

            this.NextPhase();
        }
    }

    #endregion

    #region Ability Information
    /// <summary>
    /// New layout: capTutorial at (0,-10), capTutorial2 at (0,6) and the ball at (0,-4). The
    /// opponent turns down, summons with SummonCharacter(5, 1) and gets the enemy-turn aura. The
    /// phase ends with a dialog whose OnNextTutorialPhase callback moves on.
    /// </summary>
    IEnumerator PhaseShowAbilityInfo()
    {
        this.isGoal = false;
        this.canShot = false;
        this.canDefense = false;

        GameManager.instance.punSoccerDeterministic.StopPhysics();

        yield return new WaitForSeconds(1f);

        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ColocacionJugadores_4);
        AnalyticsManager.instance.FtueLandmark();

        capTutorial.capPhysics.capReposition.Reposition(capTutorial, new List<Vector3> { new Vector3(0f, -10f) }, 0f, 1f, 0f, true, true);
        capTutorial.elements.character.characterAnimator.DoUpdateFactorSpeed(1f);

        capTutorial2.capPhysics.capReposition.Reposition(capTutorial2, new List<Vector3> { new Vector3(0f, 6f) }, 0f, 1f, 0f, true, true);
        capTutorial2.elements.character.characterAnimator.DoUpdateFactorSpeed(1.2f);

        ball.capReposition.Reposition(new List<Vector3>() { new Vector3(0f, -4f) }, 0f, 0.5f, 0f, true, true);

        yield return new WaitForSeconds(1.2f);

        capTutorial2.capDirection.UpdateLastRotation(Vector2.down, CapDirection.RotationSpeed.Fast);

        yield return new WaitForSeconds(0.5f);

        capTutorial2.SummonCharacter(5, 1);

        yield return new WaitForSeconds(1f);

        capTutorial2.characterActions.actions = 10000;

        capTutorial2.capParticles.DoTurnEnemy();

        yield return new WaitForSeconds(1f);

        panelGameTutorial.dialogTutorial.ShowDialog("chip_tutorial", LanguageManager.Instance.GetTextValue("TutorialBocadillo03"), panelGameTutorial.OnNextTutorialPhase);

        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.BocadilloInfo_3);
        AnalyticsManager.instance.FtueLandmark();
    }

    /// <summary>
    /// Logs two step markers back to back and replaces the text of the dialog that is already open
    /// instead of opening a new one.
    /// </summary>
    IEnumerator PhaseShowAbilityInfo2()
    {
        yield return new WaitForSeconds(0.1f);

        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.CerrarConversacion_3);
        AnalyticsManager.instance.FtueLandmark();

        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.BocadilloInfo_4);
        AnalyticsManager.instance.FtueLandmark();

        panelGameTutorial.dialogTutorial.ChangeDialog(LanguageManager.Instance.GetTextValue("TutorialBocadillo04"));
    }

    /// <summary>
    /// Shows the summon instruction first. 0.5 s later it makes the cap selectable, sets up
    /// cardChip and starts the hint with the "Card1" sprite. canShot stays false until the summon.
    /// </summary>
    IEnumerator PhaseShowAbilityInfoSummonChip()
    {
        canDefense = false;

        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.CerrarConversacion_4);
        AnalyticsManager.instance.FtueLandmark();

        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.InstruccionesInvocar_2);
        AnalyticsManager.instance.FtueLandmark();

        panelGameTutorial.dialogTutorial.HideDialog();

        panelGameTutorial.ShowInstruction(LanguageManager.Instance.GetTextValue("TutorialSustituyeTitulo"), LanguageManager.Instance.GetTextValue("TutorialSustituyeTexto"), 480f);

        yield return new WaitForSeconds(0.5f);

        capTutorial.capParticles.DoSelectable();

        panelGameTutorial.cardChip.Setup(1, Structs.CardUIType.Game);

        SetHand(new Vector3(-100f, -670f, 0f), new Vector3(160f, -145f, 0f), true, "Card1");

        capTutorial.capEvents.OnSummon += ShowChipSummon;

        this.isGoal = false;
        this.canShot = false;
    }
    /// <summary>
    /// Like ShowIrishSummon, but it does not clear the summoned character's abilities.
    /// </summary>
    void ShowChipSummon()
    {
        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.Invocar_2);
        AnalyticsManager.instance.FtueLandmark();

        capTutorial.capEvents.OnSummon -= ShowChipSummon;

        capTutorial.characterActions.actions = 10000;
        capTutorial.capParticles.DoPlayable();

        handShotSeq.Kill();
        ShowChipShot();
    }

    /// <summary>
    /// Retry entry for the final shot. The hint drags from (160,-145) to (160,-345).
    /// </summary>
    void ShowChipShot()
    {
        GameManager.instance.punSoccerDeterministic.StartPhysics();

        capTutorial.capParticles.DoPlayable();

        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.InstruccionesChutar_4);
        AnalyticsManager.instance.FtueLandmark();

        panelGameTutorial.ShowInstruction(LanguageManager.Instance.GetTextValue("TutorialChutaTitulo"), LanguageManager.Instance.GetTextValue("TutorialChutaTexto"), 485f);

        SetHand(new Vector3(160f, -145f, 0f), new Vector3(160f, -345f));

        capTutorial.capEvents.OnShot += ShotShowChip;

        this.isGoal = false;
        this.canShot = true;
        this.isShoting = true;
    }
    void ShotShowChip()
    {
        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.DisparoChapa_4);
        AnalyticsManager.instance.FtueLandmark();

        capTutorial.capEvents.OnShot -= ShotShowChip;

        this.canShot = false;

        HideInstruction();

        StartCoroutine(PhaseShowPostChip());
    }

    /// <summary>
    /// This is the last phase, so a goal does not call NextPhase. It ends the tutorial, and a miss
    /// repeats the shot.
    /// </summary>
    IEnumerator PhaseShowPostChip()
    {
        yield return new WaitForSeconds(0.2f);

        while (capTutorial.capPhysics.lastMagnitude > 0 || ball.lastMagnitude > 0)
        {
            yield return null;
        }

        GameManager.instance.punSoccerDeterministic.StopPhysics();

        isShoting = false;
        if (isGoal)
        {
            FenvotiaUtils.Log("GOAL");
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.Gol_3);
            AnalyticsManager.instance.FtueLandmark();

            // Marks the tutorial as done and sets one win. SaveUser is given exactly the two
            // fields changed here, then a free chest is added.
            GameManager.instance.tutorialGameActive = false;
            GameManager.instance.playerManager.tutorial_game = 0;
            GameManager.instance.playerManager.pStats_matchs_wins = 1;
            GameManager.instance.playerManager.SaveUser(PlayerManager.UserFields.tutorial_game, PlayerManager.UserFields.stats_matchs_wins);

            GameManager.instance.playerManager.AddChest(Structs.ChestType.Free);

            yield return new WaitForSeconds(1f);

            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.PantallaVictoria_1);
            AnalyticsManager.instance.FtueLandmark();

            // After a 1 s pause the game-over panel opens with a WinMe result.
            panelGameover.Setup(Structs.ResultMatch.WinMe, 0);

            AkSoundEngine.PostEvent("State_Win", this.gameObject);
        }
        else
        {
            FenvotiaUtils.Log("NO GOAL");

            capTutorial.capPhysics.capReposition.Reposition(capTutorial, new List<Vector3> { new Vector3(0f, -10f) }, 0f, 1f, 0f, true, true);
            // isHitBall stays true during the 1 s reposition and is cleared just before the shot
            // is offered again.
            capTutorial.capPhysics.isHitBall = true;

            capTutorial2.capPhysics.capReposition.Reposition(capTutorial2, new List<Vector3> { new Vector3(0f, 6f) }, 0f, 1f, 0f, true, true);
            capTutorial2.elements.character.characterAnimator.DoUpdateFactorSpeed(0.7f);
            ball.capReposition.Reposition(new List<Vector3>() { new Vector3(0f, -4f) }, 0f, 0.5f, 0f, true, true);

            yield return new WaitForSeconds(1f);

            capTutorial.capPhysics.isHitBall = false;

            ShowChipShot();
        }
    }

    #endregion

    #region ShowTutorialPhase
    /// <summary>
    /// Called by the Post coroutines when a step is passed. Moving on depends on the enum values
    /// following each other in the order of play.
    /// </summary>
    public void NextPhase()
    {
        tutorialPhase++;
        ShowTutorialPhase();
    }

    /// <summary>
    /// Starts one coroutine per phase. Retries inside a phase are direct calls to the Show methods
    /// and do not pass through this switch.
    /// </summary>
    void ShowTutorialPhase()
    {
        switch (tutorialPhase)
        {
            case Structs.TutorialGamePhase.Intro:
                StartCoroutine(PhaseIntro());
                break;
            case Structs.TutorialGamePhase.ShowAttack:
                StartCoroutine(PhaseShowAttack());
                break;
            case Structs.TutorialGamePhase.ShowHardAttack:
                StartCoroutine(PhaseShowHardAttack());
                break;
            case Structs.TutorialGamePhase.ShowHardAttackDialog:
                StartCoroutine(PhaseShowHardAttackDialog());
                break;
            case Structs.TutorialGamePhase.ShowIrishCard:
                StartCoroutine(PhaseShowIrishCard());
                break;
            case Structs.TutorialGamePhase.ShowDefenseMove:
                StartCoroutine(PhaseShowDefenseMove());
                break;
            case Structs.TutorialGamePhase.ShowAbilityInfo:
                StartCoroutine(PhaseShowAbilityInfo());
                break;
            case Structs.TutorialGamePhase.ShowAbilityInfo2:
                StartCoroutine(PhaseShowAbilityInfo2());
                break;
            case Structs.TutorialGamePhase.ShowAbilityInfoSummonChip:
                StartCoroutine(PhaseShowAbilityInfoSummonChip());
                break;
        }
    }
    #endregion
}
