/*
 * Runs the match scene. Setup assigns the local and opposing player from the network player id,
 * turns the camera, stadium and view angle around for player 2, and fills in names and levels.
 * After a shot, CheckEndShot arms checkAllStop, and each fixed update then waits until every piece
 * and the ball have stopped. Pieces left in a goal are then moved out, and once all repositioning
 * ends the turn is finished and reported. Restart and Reset pass through to both players and the
 * ball.
 */
using SmartLocalization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameScene : MonoBehaviour
{
    [Header("GAME ELEMENTS")]
    public float fixedCameraPos;
    public Camera mainCamera;

    public List<PlayerController> listPlayers;
    public float fixedBackgroundPos;
    public BackgroundController backgroundController;
    public IAController iaController;

    public ArrowCap arrowCap;

    [HideInInspector] public PlayerController playerMe;
    [HideInInspector] public PlayerController playerOpp;

    public BallController ball;

    [HideInInspector] public CapController capSeletedToShoot;

    #region Events
    /// <summary>
    /// Armed by CheckEndShot and cleared once everything stops or by Setup and Restart, so the stop
    /// handling runs once per armed shot.
    /// </summary>
    bool checkAllStop;

    private void OnEnable()
    {
        EventsManager.OnSelectCardGame += CardSelected;
        EventsManager.OnFixedUpdate += DoFixedUpdate;
    }
    private void OnDisable()
    {
        EventsManager.OnSelectCardGame -= CardSelected;
        EventsManager.OnFixedUpdate -= DoFixedUpdate;
    }

    void DoFixedUpdate()
    {
        // Checked only in the shooting phase, and only after CheckEndShot has armed it.
        if ((checkAllStop) && (GameManager.instance.gameDirector.gameState == Structs.GameState.ShotingPhase))
        {
            bool allStopped = playerMe.CheckAllCapsStoped() && playerOpp.CheckAllCapsStoped() && ball.isStoped;
            if (allStopped)
            {
                checkAllStop = false;
                EventsManager.CastOnAllCapsStopped();

                StartCoroutine(WaitForRepositionPlayerOnGoal());
            }
        }
    }

    void CardSelected(GameInfoManager.CardStats cardStat, bool selected)
    {
    }

    #endregion

    void OrderLayerRender()
    {

    }

    struct CapOrder
    {
        public int idPlayer;
        public int idElement;
        public string name;
        public float posY;
    }

    /// <summary>
    /// Stops the deterministic physics, then handles each piece flagged as in a goal. The flags are
    /// cleared and the piece's actions are used up only on the client whose turn it is, or in a
    /// match against the AI. When no goal was scored, each such piece is also sent to a random
    /// point of its goalRespawn area.
    /// </summary>
    IEnumerator WaitForRepositionPlayerOnGoal()
    {
        GameManager.instance.punSoccerDeterministic.StopPhysics();

        foreach (PlayerController player in listPlayers)
        {
            foreach (CapController cap in player.listCaps)
            {
                if (cap.capPhysics.isInGoal)
                {
                    if ((GameManager.instance.gameDirector.isMyTurn) || (GameManager.instance.gameDirector.vsIA))
                    {
                        if (!GameManager.instance.gameDirector.isGoal)
                            cap.capPhysics.capReposition.Reposition(new List<Vector3>() { cap.capPhysics.goalRespawn.GetRandomPoint() }, 0f, 0.5f, 0f, true, true);

                        // Reposition reads goalRespawn above, so it must run before the field is
                        // cleared here.
                        cap.capPhysics.isInGoal = false;
                        cap.capPhysics.goalRespawn = null;
                        cap.characterActions.UseAllActions(true);
                    }
                }
            }
        }

        // After a goal nothing more happens here, so the turn is neither finished nor reported.
        if (!GameManager.instance.gameDirector.isGoal)
        {
            yield return StartCoroutine(WaitForReposition());

            GameManager.instance.gameDirector.FinishTurn();
            GameManager.instance.networkDirector.DoEndShotTurn();
        }
    }

    IEnumerator WaitForEndGoalReposition()
    {
        yield return StartCoroutine(WaitForReposition());
    }

    /// <summary>
    /// Polls once per frame until both players' pieces and the ball report that they are
    /// repositioned. Because the yield follows the check, it always waits at least one frame. It
    /// then moves the tutorial on from either match-appears step to its match-starts step and logs
    /// an analytics landmark.
    /// </summary>
    public IEnumerator WaitForReposition()
    {
        bool allRepositioned = false;
        while (!allRepositioned)
        {
            allRepositioned = playerMe.CheckAllCapsRepositioned() && playerOpp.CheckAllCapsRepositioned() && ball.capReposition.isRepositioned;

            yield return new WaitForEndOfFrame();
        }

        if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.AparecePartido_1))
        {
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.EmpiezaPartido_1);
            AnalyticsManager.instance.FtueLandmark();
        }
        else if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.AparecePartido_2))
        {
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.EmpiezaPartido_2);
            AnalyticsManager.instance.FtueLandmark();
        }
    }

    /// <summary>
    /// Must run before the match, since every other method uses the playerMe and playerOpp assigned
    /// here.
    /// </summary>
    public void Setup()
    {
        // Player 1 gets a positive view angle and player 2 a negative one; the sign is set again
        // below, where any id other than 1 is treated as player 2.
        if (GameManager.instance.networkDirector.myPlayerID == 1)
        {
            GameManager.instance.gameInfoManager.gameplayStat.angleView = Mathf.Abs(GameManager.instance.gameInfoManager.gameplayStat.angleView);
        }
        else if (GameManager.instance.networkDirector.myPlayerID == 2)
        {
            GameManager.instance.gameInfoManager.gameplayStat.angleView = -1 * Mathf.Abs(GameManager.instance.gameInfoManager.gameplayStat.angleView);
        }

        if (backgroundController != null)
        {
            // Replaces any stadium from an earlier match with the one for the player's pStadium.
            Destroy(backgroundController.gameObject);
        }
        backgroundController = Instantiate(AssetBundleDirector.instance.LoadStadium(GameManager.instance.playerManager.pStadium), transform, false);

        if (GameManager.instance.networkDirector.myPlayerID == 1)
        {
            playerMe = listPlayers[0];
            playerOpp = listPlayers[1];
            mainCamera.transform.localPosition = new Vector3(0, -fixedCameraPos, -20);
            mainCamera.transform.localEulerAngles = Vector3.zero;

            backgroundController.transform.localPosition = new Vector3(0, -fixedBackgroundPos, 0);
            backgroundController.transform.localEulerAngles = Vector3.zero;

            GameManager.instance.gameInfoManager.gameplayStat.angleView = Mathf.Abs(GameManager.instance.gameInfoManager.gameplayStat.angleView);
        }
        else
        {
            // Player 2 views the pitch from the other end: the camera and background sit at the
            // opposite y offset and are rotated 180 degrees about z.
            playerMe = listPlayers[1];
            playerOpp = listPlayers[0];
            mainCamera.transform.localPosition = new Vector3(0, fixedCameraPos, -20);
            mainCamera.transform.localEulerAngles = new Vector3(0, 0, 180);

            backgroundController.transform.localPosition = new Vector3(0, fixedBackgroundPos, 0);
            backgroundController.transform.localEulerAngles = new Vector3(0, 0, 180);

            GameManager.instance.gameInfoManager.gameplayStat.angleView = -1 * Mathf.Abs(GameManager.instance.gameInfoManager.gameplayStat.angleView);
        }

        // With fewer than 3 wins, both names come from localized tutorial texts; otherwise the
        // Photon nickname and the room property "p<id>name" are used. The opponent's level always
        // comes from the room property "p<id>lvl", for example "p2lvl".
        if (GameManager.instance.playerManager.pStats_matchs_wins < 3)
        {
            playerMe.Setup(GameManager.instance.gameDirector.panelGame.uiPlayer1,
                            SmartLocalization.LanguageManager.Instance.GetTextValue("TutorialJugador"),
                            GameManager.instance.playerManager.pLevel, GameManager.instance.facebookDirector.imageFB, playerOpp);

            playerOpp.Setup(GameManager.instance.gameDirector.panelGame.uiPlayer2,
                            SmartLocalization.LanguageManager.Instance.GetTextValue("TutorialEntrenador"),
                            int.Parse(PhotonNetwork.room.CustomProperties["p" + GameManager.instance.networkDirector.oppPlayerID + "lvl"].ToString()),
                            GameManager.instance.facebookDirector.imageFBOpp, playerMe);
        }
        else
        {
            playerMe.Setup(GameManager.instance.gameDirector.panelGame.uiPlayer1, 
                PhotonNetwork.player.NickName,
                GameManager.instance.playerManager.pLevel, GameManager.instance.facebookDirector.imageFB, playerOpp);

            playerOpp.Setup(GameManager.instance.gameDirector.panelGame.uiPlayer2,
                PhotonNetwork.room.CustomProperties["p" + GameManager.instance.networkDirector.oppPlayerID + "name"].ToString(),
                int.Parse(PhotonNetwork.room.CustomProperties["p" + GameManager.instance.networkDirector.oppPlayerID + "lvl"].ToString()),
                GameManager.instance.facebookDirector.imageFBOpp, playerMe);
        }
        backgroundController.OpenDoors();
        // The doors close 3.5 seconds later, through Invoke by method name.
        backgroundController.Invoke("CloseDoors", 3.5f);


        arrowCap.DoReset();
        checkAllStop = false;
    }

    /// <summary>
    /// Restarts both players and the ball and waits until they are repositioned; unlike the end of
    /// a shot, this does not finish the turn.
    /// </summary>
    public void Restart()
    {
        checkAllStop = false;
        playerMe.Restart();
        playerOpp.Restart();
        ball.Restart();

        StartCoroutine(WaitForEndGoalReposition());
    }

    public void Reset()
    {
        playerMe.Reset();
        playerOpp.Reset();
        ball.Reset();
    }

    /// <summary>
    /// Arms the stop check 0.2 seconds after the coroutine starts.
    /// </summary>
    public IEnumerator CheckEndShot()
    {
        yield return new WaitForSeconds(0.2f);
        checkAllStop = true;
    }

    public void DoShot()
    {
        playerMe.DoShot();
        playerOpp.DoShot();
    }
}
