/*
 * Connects the client to a Photon server, finds or creates a two-player soccer room, and carries
 * match traffic in both directions. Matchmaking widens a cup-range SQL filter step by step through
 * the random-join failure callback, and creates a room once it stops searching; players with fewer
 * than three wins get a hidden one-player room against the AI. Once in a room, player 1 is the
 * creator and player 2 the joiner, and each side publishes its name, level, cups and deck as room
 * properties. Outgoing actions go to the other client as numbered raised events with binary
 * payloads or as RPCs, and OnEvent decodes incoming events into calls on the game director and
 * scene. The dataGameFromNet buffer is shared by state sending and state resync.
 */
using Photon;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using SmartLocalization;
using Photon.Deterministic;
using System.Linq;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class NetworkDirector : PunBehaviour {

    /// <summary>
    /// Passed to ConnectUsingSettings as the application version; PUN only matches clients that
    /// connect with the same version string.
    /// </summary>
    private string _gameVersion = "1";

    public PhotonLogLevel Loglevel = PhotonLogLevel.Informational;

    /// <summary>
    /// An SQL lobby lets DoMatchMaking filter rooms by the C0 and C1 properties that
    /// CreateRoomForMatch exposes to the lobby; room creation and random join both use this same
    /// lobby so the filter can see the rooms.
    /// </summary>
    TypedLobby myLobby = new TypedLobby { Name = "soccerLobby", Type = LobbyType.SqlLobby };

    public bool IsConnected;

    /// <summary>
    /// Chooses the branch in OnJoinedRoom: when set, the client asks for state with event 11 and
    /// waits, instead of marking itself in game and sending event 1. Cleared on connecting to
    /// master and on a failed room join.
    /// </summary>
    public bool forceGoToMatch;

    /// <summary>
    /// Set in OnJoinedRoom; while true, receiving event 12 marks the client connected again.
    /// </summary>
    public bool isWaitingStateInfo;

    /// <summary>
    /// 1 for the room creator, 2 for the joiner; set in OnJoinedRoom from the room's idp1 property
    /// and used to build deck property keys and to pick the aim coordinate frame.
    /// </summary>
    public int myPlayerID;

    public int oppPlayerID;

    

    /// <summary>
    /// One buffer is reused both to build the outgoing state in CreateStreamState and to receive
    /// state in event 9, so each of those resets its list before filling it.
    /// </summary>
    public DataGameFromNet dataGameFromNet;

    /// <summary>
    /// Current widening step of the cup search, from 1 to 5; each step adds 100 cups on each side
    /// of the player's own count.
    /// </summary>
    int matchmakingStep;

    bool startMatchAfterConnect = false;
    /// <summary>
    /// Set by ExitRoom when no room has been entered yet, so a pending join is left as soon as it
    /// completes and a failed random join stops retrying.
    /// </summary>
    bool forceExitRoom = false;

    /// <summary>
    /// False from ExitRoom until OnConnectedToMaster runs, which PUN calls again after leaving a
    /// room, so it tells callers when the leave has finished.
    /// </summary>
    public bool leaveComplete;

    /// <summary>
    /// Counts DoUpdateAim calls since the last aim RPC was sent, for throttling.
    /// </summary>
    int numUpdateAim;
    
    #region MonoBehaviour
    void Start () {
        // Subscribes to every raised event; OnEvent dispatches them by event code.
        PhotonNetwork.OnEventCall += this.OnEvent;
        GameManager.instance.networkDirector = this;
        dataGameFromNet = new DataGameFromNet();
        startMatchAfterConnect = false;
    }
    #endregion

    #region Connection and Entry Callbacks
    public void Connect()
    {
        // #Critical, we must first and foremost connect to Photon Online Server.
        if (PhotonNetwork.connected)
        {
            IsConnected = true;
        } else
        {
            // Server address, port, nickname and user id must be set before ConnectUsingSettings,
            // which uses them when it starts connecting.
            PhotonNetwork.PhotonServerSettings.ServerAddress = GameManager.instance.gameVersionManager.urlPhoton;
            PhotonNetwork.PhotonServerSettings.ServerPort = GameManager.instance.gameVersionManager.portPhoton;
            PhotonNetwork.player.NickName = GameManager.instance.playerManager.nickname;
            PhotonNetwork.player.UserId = GameManager.instance.playerManager.pGuid;
            PhotonNetwork.ConnectUsingSettings(_gameVersion);
        }
        // Both branches reset to the creator's ids; OnJoinedRoom corrects them once the room's
        // idp1 is known.
        myPlayerID = 1;
        oppPlayerID = 2;
        
    }

    public override void OnConnectedToMaster()
    {
        FenvotiaUtils.Log("CONNECTED TO MASTER");
        // Reached on first connection and again after leaving a room, so it both marks the
        // connection and completes ExitRoom by setting leaveComplete.
        IsConnected = true;
        forceGoToMatch = false;
        leaveComplete = true;
        if (startMatchAfterConnect)
        {
            StartMatchMaking();
        }
    }

    public void ForceReconnect()
    {
        // PUN answers the disconnect with OnDisconnectedFromPhoton, which shows the
        // lost-connection message unless a purchase is running.
        PhotonNetwork.Disconnect();
    }

    public void Reconnect()
    {
        // Start adds this handler each time it runs, so it is removed before the splash scene
        // reloads and restarts the connection flow, keeping events that arrive meanwhile away from
        // this instance.
        PhotonNetwork.OnEventCall -= this.OnEvent;
        SceneManager.LoadScene("0-SplashScreen");
    }

    /// <summary>
    /// Checks the connection and reconnect if necessary.
    /// </summary>
    public void CheckConnectionAndReconnect()
    {
        // Either branch ends in OnDisconnectedFromPhoton: when connected, PUN raises it after
        // Disconnect; otherwise it is called directly so the same message and reconnect path run.
        if (PhotonNetwork.connectedAndReady)
        {
            PhotonNetwork.Disconnect();

        } else
        {
            OnDisconnectedFromPhoton();
        }
    }

    public override void OnDisconnectedFromPhoton()
    {
        FenvotiaUtils.Log("DISCONECTED FROM PHOTON");
        IsConnected = false;
        // During a purchase the client reconnects silently instead of interrupting with a dialog.
        if (GameManager.instance.purchaseDirector.isPurchasing)
        {
            Connect();
        } else
        {
            // Tweens are stopped before the dialog whose OK button calls Reconnect, which reloads
            // the splash scene.
            DOTween.KillAll();
            GameManager.instance.panelMessagesDirector.ShowMessage1Button(LanguageManager.Instance.GetTextValue("NetworkDisconnected"), LanguageManager.Instance.GetTextValue("NetworkLostConnection"), LanguageManager.Instance.GetTextValue("ButtonOK"), Reconnect);
        }
        
    }


    void DoMatchMaking()
    {
        // The window is the player's cups plus or minus 100 per step, with the lower bound clamped
        // to 0. Example: 250 cups at step 3 gives max 550 and min -50, clamped to 0, so the filter
        // reads "C0 = 0 AND C1 <= 550 AND C1 >= 0".
        int maxValCups = GameManager.instance.playerManager.pCups + (100 * matchmakingStep);
        int minValCups = GameManager.instance.playerManager.pCups - (100 * matchmakingStep);
        if (minValCups < 0)
        {
            minValCups = 0;
        }

        string sqlLobby = "C0 = 0 AND C1 <= " + maxValCups + " AND C1 >= " + minValCups;

        FenvotiaUtils.Log("BUSCAMOS: " + sqlLobby);

        // Asks for any room in myLobby with space for 2 players that matches the filter; a failure
        // comes back through OnPhotonRandomJoinFailed, which widens the step and retries.
        PhotonNetwork.JoinRandomRoom(null, 2, 0, myLobby, sqlLobby);

    }

    public void CreateRoomForMatch()
    {
        // The creator is always player 1.
        myPlayerID = 1;
        oppPlayerID = 2;
        // EmptyRoomTtl is in milliseconds, keeping the room for one second after it empties; the
        // named plugin runs on the server for this room.
        RoomOptions roomOptions = new RoomOptions { IsOpen = true, IsVisible = true, MaxPlayers = 2, Plugins = new string[] { "GameControllerPlugin" },EmptyRoomTtl = 1000 };
        // Only keys listed here are visible in the lobby, and C0 and C1 must be among them for the
        // SQL filter in DoMatchMaking to match.
        roomOptions.CustomRoomPropertiesForLobby = new string[] { "C0", "C1", "vsIA", "std", "p1fb","p2fb", "matchsWins", "maxGoals", "numCaps", "normalTurnTime","normalTurns" ,"extTurnTime","extTurns", "gameTime", "gameExtendedTime", "p1name", "p2name","p1flag","p2flag", "p1lvl", "p2lvl", "idp1", "idp2", "p1cups", "p2cups", "p1c0","p1c0L", "p1c1", "p1c1L", "p1c2", "p1c2L", "p1c3", "p1c3L", "p1c4", "p1c4L", "p1c5", "p1c5L", "p1c6", "p1c6L", "p1c7", "p1c7L", "p2c0", "p2c0L", "p2c1", "p2c1L", "p2c2", "p2c2L", "p2c3", "p2c3L", "p2c4", "p2c4L", "p2c5", "p2c5L", "p2c6", "p2c6L", "p2c7", "p2c7L", "p1idc", "p1idp", "p1idd", "p1ida", "p2idc", "p2idp", "p2idd", "p2ida" };
        Hashtable props = new Hashtable();
        // Fewer than three wins gives a one-player hidden room flagged vsIA, so no one else can
        // find or join it; otherwise a visible two-player room.
        if (GameManager.instance.playerManager.pStats_matchs_wins < 3)
        {
            FenvotiaUtils.Log("Creamos ROOM Solo");
            roomOptions.MaxPlayers = 1;
            roomOptions.IsVisible = false;
            props.Add("vsIA", true);
        } else
        {
            FenvotiaUtils.Log("Creamos ROOM Multi");
            roomOptions.MaxPlayers = 2;
            roomOptions.IsVisible = true;
            props.Add("vsIA", false);
        }
        // C0 is always 0 here, which the matchmaking filter's "C0 = 0" requires; C1 carries the
        // cups the filter ranges over.
        props.Add("C0", 0);
        props.Add("C1", GameManager.instance.playerManager.pCups);
        // Stadium
        props.Add("std", GameManager.instance.playerManager.stadium);
        // matchsWins
        props.Add("matchsWins", GameManager.instance.playerManager.pStats_matchs_wins);
        // NameP1
        props.Add("p1name", GameManager.instance.playerManager.nickname);
        // LevelP1
        props.Add("p1lvl", GameManager.instance.playerManager.pLevel);
        // CupsP1
        props.Add("p1cups", GameManager.instance.playerManager.pCups);

        // Match rules come from the creator's local gameplay stats and are stored in the room, so
        // the joiner reads the same settings.
        props.Add("maxGoals", GameManager.instance.gameInfoManager.gameplayStat.goals);
        props.Add("numCaps", GameManager.instance.gameDirector.numberCaps);
        props.Add("normalTurnTime", GameManager.instance.gameInfoManager.gameplayStat.normalTurnTime);
        props.Add("normalTurns", GameManager.instance.gameInfoManager.gameplayStat.normalTurns);
        props.Add("extTurnTime", GameManager.instance.gameInfoManager.gameplayStat.extendedTurnTime);
        props.Add("extTurns", GameManager.instance.gameInfoManager.gameplayStat.extendedTurns);
        props.Add("gameTime", GameManager.instance.gameInfoManager.gameplayStat.gameTime);
        props.Add("gameExtendedTime", GameManager.instance.gameInfoManager.gameplayStat.gameExtendedTime);

        props.Add("idp1", GameManager.instance.playerManager.idplayers);
        props.Add("p1flag", GameManager.instance.playerManager.idflag);        


        // The card slot for the selected deck supplies the appearance ids; the joiner writes the
        // same fields under p2 keys in OnJoinedRoom.
        props.Add("p1idc", GameManager.instance.playerManager.listCardsSlots[GameManager.instance.playerManager.deckselected].idColor);
        props.Add("p1idp", GameManager.instance.playerManager.listCardsSlots[GameManager.instance.playerManager.deckselected].idPattern);
        props.Add("p1idd", GameManager.instance.playerManager.listCardsSlots[GameManager.instance.playerManager.deckselected].idDetail);
        props.Add("p1ida", GameManager.instance.playerManager.listCardsSlots[GameManager.instance.playerManager.deckselected].idAlignment);
        
        props.Add("p1fb", GameManager.instance.playerManager.facebookaccount);

        roomOptions.CustomRoomProperties = props;
        
        // The name is "room" plus a random float between 1 and 9, for example "room4.371".
        PhotonNetwork.CreateRoom("room" + UnityEngine.Random.Range(1f, 9f), roomOptions, myLobby);
    }
    #endregion

    #region PunBehaviour server
    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        // After ExitRoom has set forceExitRoom, a failed join ends the search without retrying or
        // creating a room.
        if (!forceExitRoom)
        {
            // With StartMatchMaking starting at step 1, steps 1 to 4 each widen and retry, and a
            // failure at step 5 creates a room, so at most five searches run, with windows of ±100
            // up to ±500. A step beyond 5 does nothing.
            if (matchmakingStep < 5)
            {
                FenvotiaUtils.Log("No encontramos a nadie con estos limites...");
                matchmakingStep++;
                DoMatchMaking();
            }
            else if (matchmakingStep == 5)
            {
                CreateRoomForMatch();
            }
        }
    }

    public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        // Clears the saved in-game room so the client no longer treats itself as in a match.
        forceGoToMatch = false;
        IsConnected = true;
        PlayerPrefsX.SetBool("INGAME", false);
        PlayerPrefs.SetString("ROOMINGAME", string.Empty);
    }

    public override void OnJoinedRoom()
    {
        FenvotiaUtils.Log("OnJoinedRoom() called by PUN. Now this client is in a room. ID: " + PhotonNetwork.player.ID + " AND LVL " + PhotonNetwork.room.CustomProperties["p1lvl"]);
        // ExitRoom was called while the join was in flight, so the room is left at once and the
        // flag cleared.
        if (forceExitRoom)
        {
            PhotonNetwork.LeaveRoom();
            forceExitRoom = false;
        }
        else
        {
            // The creator stored its own idplayers as idp1, so a match means this client made the
            // room; any other client is the joiner.
            if (PhotonNetwork.room.CustomProperties["idp1"].Equals(GameManager.instance.playerManager.idplayers))
            {
                myPlayerID = 1;
                oppPlayerID = 2;
            }
            else
            {
                myPlayerID = 2;
                oppPlayerID = 1;
                Hashtable props = new Hashtable();
                props.Add("idp2", GameManager.instance.playerManager.idplayers);
                props.Add("p2name", GameManager.instance.playerManager.nickname);
                props.Add("p2flag", GameManager.instance.playerManager.idflag);
                props.Add("p2lvl", GameManager.instance.playerManager.pLevel);
                props.Add("p2cups", GameManager.instance.playerManager.pCups);
                props.Add("p2idc", GameManager.instance.playerManager.listCardsSlots[GameManager.instance.playerManager.deckselected].idColor);
                props.Add("p2idp", GameManager.instance.playerManager.listCardsSlots[GameManager.instance.playerManager.deckselected].idPattern);
                props.Add("p2idd", GameManager.instance.playerManager.listCardsSlots[GameManager.instance.playerManager.deckselected].idDetail);
                props.Add("p2ida", GameManager.instance.playerManager.listCardsSlots[GameManager.instance.playerManager.deckselected].idAlignment);
                props.Add("p2fb", GameManager.instance.playerManager.facebookaccount);
                // The joiner fills the p2 half of the properties that the creator left empty.
                PhotonNetwork.room.SetCustomProperties(props, null, false);
                // Hiding the full room keeps it out of further random joins.
                PhotonNetwork.room.IsVisible = false;
            }


            // With forceGoToMatch the client asks with event 11 and waits for event 12 state;
            // otherwise the room name is saved in player prefs, which OnPhotonJoinRoomFailed
            // clears again, and event 1 is sent.
            if (forceGoToMatch)
            {
                isWaitingStateInfo = true;
                SendEvent(11, null);
            }
            else
            {
                isWaitingStateInfo = false;
                PlayerPrefsX.SetBool("INGAME", true);
                PlayerPrefs.SetString("ROOMINGAME", PhotonNetwork.room.Name);
                SendEvent(1, null);
            }
        }
    }

    public override void OnPhotonPlayerConnected(PhotonPlayer other)
    {
        FenvotiaUtils.Log("OnPhotonPlayerConnected() " + other.NickName); // not seen if you're the player connecting
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer other)
    {
        FenvotiaUtils.Log("OnPhotonPlayerDisconnected() " + other.NickName); // seen when other disconnects
    }

    public override void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
    {

    }
    #endregion

    #region Events
    /// <summary>
    /// Handles raised events by code; binary payloads are read with BinaryReader in exactly the
    /// order the sending method wrote them, and codes without a branch are ignored.
    /// </summary>
    private void OnEvent(byte eventcode, object content, int senderid)
    {
        if (eventcode == 2)
        {
            // The room property vsIA is a boxed bool, so Equals(true) holds only when it stores
            // true.
            GameManager.instance.gameDirector.vsIA = (PhotonNetwork.room.CustomProperties["vsIA"].Equals(true));
            EventsManager.CastBeginMatch();
        }
        else if (eventcode == 4)
        {
            MemoryStream stream = new MemoryStream((byte[])content);
            BinaryReader br = new BinaryReader(stream);
            // Payload: int player id, int turn time, bool continue flag, read in that order.
            int idPlayer = br.ReadInt32();
            int turnTime = br.ReadInt32();
            bool isContinueTurn = br.ReadBoolean();
            EventsManager.CastBeginTurn(idPlayer, turnTime, isContinueTurn);
        }
        else if (eventcode == 5)
        {
            GameManager.instance.gameDirector.EndTimeTurn();
        }
        else if (eventcode == 7)
        {
            // The defense list is replaced before any check, so even an event rejected below
            // leaves this player's moves empty.
            GameManager.instance.gameDirector.gameScene.playerMe.listMoveDefenses = new Dictionary<int, Vector2>();
            MemoryStream stream = new MemoryStream((byte[])content);
            BinaryReader br = new BinaryReader(stream);
            int idElement = br.ReadInt32();
            // Payload from DoBeginShot: int element, two floats of direction, int count, then
            // count entries of an int id and two floats.
            if (!IsValidIndex(GameManager.instance.gameDirector.gameScene.playerOpp.listCaps, idElement))
            {
                return;
            }

            Vector2 direction = new Vector2(br.ReadSingle(), br.ReadSingle());

            int numD = br.ReadInt32();
            // Each defense entry is 12 bytes (an int and two floats), so a negative count or one
            // larger than the remaining bytes divided by 12 is rejected. Example: 40 bytes left
            // allow at most 3 entries.
            if (numD < 0 || numD > (stream.Length - stream.Position) / 12)
            {
                return;
            }

            // Runs numD times; the sender wrote its opponent-side defense list, which here becomes
            // this player's own.
            for (int i = 1; i <= numD; i++)
            {
                int idD = br.ReadInt32();

                Vector2 direD = new Vector2(br.ReadSingle(), br.ReadSingle());

                GameManager.instance.gameDirector.gameScene.playerMe.listMoveDefenses[idD] = direD;
            }

            // The shot is applied only after the defenses are stored.
            GameManager.instance.gameDirector.gameScene.playerOpp.listCaps[idElement].ShotWithDrag(direction);
        }
        else if (eventcode == 9)
        {
            // Obtenemos datos de los elementos por sincronización

            string jsonString = (string) content;

            // Content arrives as base64 text holding UTF-8 JSON; an empty string after decoding
            // means there is nothing to resync.
            byte[] base64EncodedBytes = System.Convert.FromBase64String(jsonString);
            jsonString = System.Text.Encoding.UTF8.GetString(base64EncodedBytes);

            if (jsonString != string.Empty)
            {
                // Physics stops before positions are overwritten.
                GameManager.instance.punSoccerDeterministic.StopPhysics();

                // The list is reset because FromJsonOverwrite fills dataGameFromNet in place.
                dataGameFromNet.listElementsFromNet = new List<DataGameFromNet.ElementData>();

                JsonUtility.FromJsonOverwrite(jsonString, dataGameFromNet);
                
                GameScene game = GameManager.instance.gameDirector.gameScene;
                // Index 0 is the ball, as CreateStreamState writes it first; numbers are parsed
                // with the invariant culture to match how they were written, then scaled by FP.One
                // into fixed-point.
                if (dataGameFromNet.listElementsFromNet.Count > 0)
                {
                    game.ball.body.position = new FPVector2(float.Parse(dataGameFromNet.listElementsFromNet[0].posX, System.Globalization.CultureInfo.InvariantCulture) * FP.One, float.Parse(dataGameFromNet.listElementsFromNet[0].posY, System.Globalization.CultureInfo.InvariantCulture) * FP.One);
                    game.ball.body.rotation = float.Parse(dataGameFromNet.listElementsFromNet[0].rotation, System.Globalization.CultureInfo.InvariantCulture) * FP.One;
                }
                bool adjust = false;
                // Caps start at index 1; idPlayer is 1-based, so idPlayer 2 addresses
                // listPlayers[1], and entries whose player or cap index is out of range are
                // skipped.
                for (int i = 1; i < dataGameFromNet.listElementsFromNet.Count; i++)
                {
                    DataGameFromNet.ElementData item = dataGameFromNet.listElementsFromNet[i];
                    if (!IsValidIndex(game.listPlayers, item.idPlayer - 1) || !IsValidIndex(game.listPlayers[item.idPlayer - 1].listCaps, item.idElement))
                    {
                        continue;
                    }
                    FPVector2 pos = new FPVector2(float.Parse(item.posX, System.Globalization.CultureInfo.InvariantCulture) * FP.One, float.Parse(item.posY, System.Globalization.CultureInfo.InvariantCulture) * FP.One);
                    FP rot = float.Parse(item.rotation, System.Globalization.CultureInfo.InvariantCulture) * FP.One;
                    // Only caps whose position differs are moved and counted as an adjustment.
                    if (game.listPlayers[item.idPlayer - 1].listCaps[item.idElement].capPhysics.body.position != pos)
                    {
                        adjust = true;
                        FenvotiaUtils.Log("REAJUSTAMOS " + game.listPlayers[item.idPlayer - 1].listCaps[item.idElement].name);
                        game.listPlayers[item.idPlayer - 1].listCaps[item.idElement].capPhysics.body.MovePosition(pos);
                        // When the remote copy has no actions left but the local one does, actions
                        // is set to 1 and then spent through UseActions(true).
                        if (item.actions == 0 && game.listPlayers[item.idPlayer - 1].listCaps[item.idElement].characterActions.actions > 0)
                        {
                            game.listPlayers[item.idPlayer - 1].listCaps[item.idElement].characterActions.actions = 1;
                            game.listPlayers[item.idPlayer - 1].listCaps[item.idElement].characterActions.UseActions(true);
                        }
                    }

                }
                // UpdateChecksum receives true when no cap had to be moved.
                GameManager.instance.gameDirector.panelGame.UpdateChecksum(!adjust);
            } else
            {
                GameManager.instance.gameDirector.panelGame.UpdateChecksum(true);
            }
            FenvotiaUtils.Log("READY FROM EVENT 9");
            // Readiness is sent through event 3 after the resync, whether state was received or
            // not.
            DoPlayerReady();
        }
        else if (eventcode == 10)
        {
            MemoryStream stream = new MemoryStream((byte[])content);
            BinaryReader br = new BinaryReader(stream);
            int idElement = br.ReadInt32();
            // Payload from DoSummonCharacter: element, character and level as three ints.
            int idCharacter = br.ReadInt32();
            int level = br.ReadInt32();
            GameManager.instance.gameDirector.gameScene.playerOpp.SummonCharacter(idElement, idCharacter, level);
        }
        else if (eventcode == 12)
        {
            MemoryStream stream = new MemoryStream((byte[])content);
            BinaryReader br = new BinaryReader(stream);
            ReadStreamState(br);
            // Only a client that joined with forceGoToMatch waits for this state before counting
            // as connected.
            if (isWaitingStateInfo)
            {
                IsConnected = true;
            }
        }
        else if (eventcode == 14)
        {
            FenvotiaUtils.Log("OTRO JUGADOR DESCONECTADO");
            // Ignored once the game has finished.
            if (GameManager.instance.gameDirector.gameState != Structs.GameState.FinishGame)
            {
                // Before the match starts (connecting players, or the enum's default value), the
                // pending match is cancelled instead of finished.
                if (GameManager.instance.gameDirector.gameState == Structs.GameState.ConnectingPlayers || GameManager.instance.gameDirector.gameState == default(Structs.GameState))
                {
                    EventsManager.CastCancelInitMatch();
                }
                else
                {
                    FenvotiaUtils.Log("FORCE FINISH");
                    MemoryStream stream = new MemoryStream((byte[])content);
                    BinaryReader br = new BinaryReader(stream);
                    int idPlayerWinner = br.ReadInt32();
                    // The winner id comes from the payload. If it is this player outside vsIA, the
                    // score is raised to a win before finishing; another non-zero id runs the
                    // disconnect and reconnect path; 0 finishes with no change. This player
                    // winning in vsIA matches no branch.
                    if (idPlayerWinner == GameManager.instance.gameDirector.gameScene.playerMe.IDPlayer && !GameManager.instance.gameDirector.vsIA)
                    {
                        GameManager.instance.menuDirector.panelInfoText.ShowText(LanguageManager.Instance.GetTextValue("NetworkOppDisconnected"));
                        int goalsToAdd = 0;
                        // When level or ahead, the score is set to the match goal limit; when
                        // behind, to one more than the opponent. Example: limit 3 and a 1–1 score
                        // adds 2 for 3–1; a 0–2 score adds 3 for 3–2.
                        if (GameManager.instance.gameDirector.gameScene.playerMe.goals >= GameManager.instance.gameDirector.gameScene.playerOpp.goals)
                        {
                            goalsToAdd = GameManager.instance.gameInfoManager.gameplayStat.goals - GameManager.instance.gameDirector.gameScene.playerMe.goals;
                        }
                        else
                        {
                            goalsToAdd = GameManager.instance.gameDirector.gameScene.playerOpp.goals - GameManager.instance.gameDirector.gameScene.playerMe.goals + 1;
                        }
                        GameManager.instance.gameDirector.gameScene.playerMe.goals += goalsToAdd;
                        // The same added goals count toward the saved goals-for stat and chest
                        // progress, and only those two fields are saved.
                        GameManager.instance.playerManager.pStats_goal_favor += goalsToAdd;
                        GameManager.instance.playerManager.goalschestcurrent += goalsToAdd;
                        GameManager.instance.playerManager.SaveUser(new PlayerManager.UserFields[] { PlayerManager.UserFields.stats_goal_favor, PlayerManager.UserFields.goalschestcurrent });
                        FenvotiaUtils.Log("FINISH POR FORCEWIN = 1 NETWORKDIRECTOR");
                        GameManager.instance.gameDirector.FinishGame();
                    }
                    else if (idPlayerWinner != 0 && idPlayerWinner != GameManager.instance.gameDirector.gameScene.playerMe.IDPlayer)
                    {
                        GameManager.instance.networkDirector.CheckConnectionAndReconnect();
                    }
                    else if (idPlayerWinner == 0)
                    {
                        FenvotiaUtils.Log("FINISH POR FORCEWIN = 0 NETWORKDIRECTOR");
                        GameManager.instance.gameDirector.FinishGame();
                    }
                }
            }
        }
    }
    #endregion

    #region StreamState
    private static bool IsValidIndex<T>(IEnumerable<T> source, int index)
    {
        // Count() from LINQ walks the sequence; a null source or a negative index returns false.
        return source != null && index >= 0 && index < source.Count();
    }

    private void ReadStreamState(BinaryReader br)
    {
    }

    private void CreateStreamState(ref BinaryWriter bw )
    {
        // Builds the full physics state as JSON: the ball first with idPlayer 0 and idElement 0,
        // then every cap of every player with its IDPlayer, element id, position, rotation and
        // remaining actions.
        GameScene game = GameManager.instance.gameDirector.gameScene;
        dataGameFromNet.listElementsFromNet = new List<DataGameFromNet.ElementData>();
        DataGameFromNet.ElementData item = new DataGameFromNet.ElementData();
        item.idPlayer = 0;
        item.idElement = 0;
        // Coordinates are written as invariant-culture decimal strings so they parse the same way
        // on any locale in the event 9 handler.
        item.posX = (game.ball.Position.x.AsDouble()).ToString(System.Globalization.CultureInfo.InvariantCulture);
        item.posY = (game.ball.Position.y.AsDouble()).ToString(System.Globalization.CultureInfo.InvariantCulture);
        item.rotation = (game.ball.Rotation.AsDouble()).ToString(System.Globalization.CultureInfo.InvariantCulture);
        dataGameFromNet.listElementsFromNet.Add(item);
        foreach (var player in game.listPlayers)
        {
            foreach (var cap in player.listCaps)
            {
                item = new DataGameFromNet.ElementData();
                item.idPlayer = player.IDPlayer;
                item.idElement = cap.idElement;
                item.posX = (cap.capPhysics.Position.x.AsDouble()).ToString(System.Globalization.CultureInfo.InvariantCulture);
                item.posY = (cap.capPhysics.Position.y.AsDouble()).ToString(System.Globalization.CultureInfo.InvariantCulture);
                item.rotation = (cap.capPhysics.Rotation.AsDouble()).ToString(System.Globalization.CultureInfo.InvariantCulture);
                item.actions = cap.characterActions.actions;
                dataGameFromNet.listElementsFromNet.Add(item);
            }
        }
      
        string jsonString = JsonUtility.ToJson(dataGameFromNet);

        // BinaryWriter writes the string length-prefixed in UTF-8, after whatever the caller
        // already wrote.
        bw.Write(jsonString);
    }
    #endregion

    #region RPC's send
    /// <summary>
    /// Update the arrow direction
    /// </summary>
    /// <param name="gesturePhase"></param>
    /// <param name="startPos"></param>
    /// <param name="pos"></param>
    [PunRPC]
    void UpdateAim(int gesturePhase, int idElement, Vector2 startPos, Vector2 pos)
    {
        // Aim updates are drawn only during the strategy phase; others are dropped.
        if (GameManager.instance.gameDirector.gameState == Structs.GameState.StrategyPhase)
        {
            //ARROW POSITIONS
            GameManager.instance.gameDirector.gameScene.playerOpp.UpdateAim(idElement, gesturePhase, startPos, pos);
        }
    }

    [PunRPC]
    void CancelDragDirection(int idElement)
    {
        GameManager.instance.gameDirector.gameScene.playerOpp.CancelDragDirection(idElement);
    }

    [PunRPC]
    void CastSpell(int idSpell, Vector2 position, string targetCap, int level)
    {
        GameManager.instance.gameDirector.panelGame.uiCardGameManager.floorCardsContainer.CastSpell(idSpell, position, GameManager.instance.gameDirector.gameScene.playerOpp.transform, false, targetCap, level);
    }

    [PunRPC]
    void MoveDefense(int idElement, Vector2 direction)
    {
        // Stored only in the strategy phase and only on this client's turn or against the AI. In
        // vsIA the call is local and goes to playerMe's list; otherwise it arrives from the other
        // client and goes to playerOpp's list, which DoBeginShot later sends.
        if (GameManager.instance.gameDirector.gameState == Structs.GameState.StrategyPhase)
        {
            if (GameManager.instance.gameDirector.isMyTurn || GameManager.instance.gameDirector.vsIA)
            {
                if (GameManager.instance.gameDirector.vsIA)
                {
                    GameManager.instance.gameDirector.gameScene.playerMe.listMoveDefenses[idElement] = direction;
                } else
                {
                    GameManager.instance.gameDirector.gameScene.playerOpp.listMoveDefenses[idElement] = direction;
                }
                
            }
        }
    }

    [PunRPC]
    void SendExpression(int idCommand)
    {
        GameManager.instance.gameDirector.panelGame.ShowExpression(false, idCommand);
    }
    #endregion

    #region Metodos de envio de InObjects
    void SendEvent(byte codeEvent, object data)
    {
        // Events are sent reliably (the true argument) and not cached on the server, so a client
        // that joins later never receives earlier ones.
        RaiseEventOptions reo = new RaiseEventOptions();
        reo.CachingOption = EventCaching.DoNotCache;
        PhotonNetwork.RaiseEvent(codeEvent, data, true, reo);
    }

    public void StartMatchMaking()
    {
        forceExitRoom = false;
        // Fewer than three wins skips searching and creates a solo room; otherwise the search
        // starts at step 1 (±100 cups).
        if (GameManager.instance.playerManager.stats_matchs_wins < 3)
        {
            CreateRoomForMatch();
        } else
        {
            matchmakingStep = 1;
            DoMatchMaking();
        }
        
    }

    public void DoPlayerReady()
    {
        FenvotiaUtils.Log("DO PLAYER READY");
        SendEvent(3, null);
    }

    /**
     * El jugador termina su tiempo de salto
     * */
    public void DoEndShotTurn()
    {
        FenvotiaUtils.Log("END SHOT");
        MemoryStream stream = new MemoryStream();
        BinaryWriter bw = new BinaryWriter(stream);

        // Payload layout: a bool for whose turn it is, the checksum byte from the deterministic
        // physics, then the length-prefixed JSON state, carried by event 8.
        byte checksum = GameManager.instance.punSoccerDeterministic.GetChecksum();

        bw.Write(GameManager.instance.gameDirector.isMyTurn);
        bw.Write(checksum);

        CreateStreamState(ref bw);
        SendEvent(8, stream.ToArray());

    }

    public void DoUpdateAim(int idElement, ContinuousGesturePhase gesturePhase, Vector2 startPos, Vector2 pos)
    {
        // Sends on every sixth call (when the count passes 5) and always on the Started and Ended
        // phases, then resets the count. Example: five Updated calls are skipped and the sixth is
        // sent.
        numUpdateAim++;
        if (numUpdateAim > 5 || gesturePhase == ContinuousGesturePhase.Started || gesturePhase == ContinuousGesturePhase.Ended)
        {
            // Player 1 sends the vectors as they are; player 2 sends both negated, reflected
            // through the origin.
            if (myPlayerID == 1)
            {
                photonView.RPC("UpdateAim", PhotonTargets.Others, (int)gesturePhase, idElement, startPos, pos);
            }
            else
            {
                photonView.RPC("UpdateAim", PhotonTargets.Others, (int)gesturePhase, idElement, -startPos, -pos);
            }
            numUpdateAim = 0;
        }
    }

    public void DoCancelDragDirection(int idElement)
    {
        photonView.RPC("CancelDragDirection", PhotonTargets.Others, idElement);
    }


    public void DoBeginShot(int idElement, Vector2 direction)
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter bw = new BinaryWriter(stream);

        bw.Write(idElement);
        bw.Write(direction.x); bw.Write(direction.y);

        // Against the AI when it is not this client's turn, the defense count is written as 0 with
        // no entries; otherwise the opponent-side defense list is written as a count followed by
        // id, x, y per entry, which event 7 reads back.
        if (GameManager.instance.gameDirector.vsIA && !GameManager.instance.gameDirector.isMyTurn)
        {
            bw.Write(0);
        }
        else
        {
            bw.Write(GameManager.instance.gameDirector.gameScene.playerOpp.listMoveDefenses.Count);
            foreach (int idD in GameManager.instance.gameDirector.gameScene.playerOpp.listMoveDefenses.Keys)
            {
                bw.Write(idD); bw.Write(GameManager.instance.gameDirector.gameScene.playerOpp.listMoveDefenses[idD].x); bw.Write(GameManager.instance.gameDirector.gameScene.playerOpp.listMoveDefenses[idD].y);
            }
        }

        SendEvent(7, stream.ToArray());
    }

    public void DoSummonCharacter(int idElement, int idCharacter, int level)
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter bw = new BinaryWriter(stream);

        // Written as three ints in the order the event 10 handler reads them.
        bw.Write(idElement);
        bw.Write(idCharacter);
        bw.Write(level);

        SendEvent(10, stream.ToArray());
    }

    public void DoPlayerGoal(bool isP1)
    {
        FenvotiaUtils.Log("GOL " + isP1);
        MemoryStream stream = new MemoryStream();
        BinaryWriter bw = new BinaryWriter(stream);

        // The payload is a single bool.
        bw.Write(isP1);

        SendEvent(13, stream.ToArray());
    }

    public void DoCastSpell(int idSpell, Vector2 position, string targetCap, int level)
    {
        photonView.RPC("CastSpell", PhotonTargets.Others, idSpell, position, targetCap, level);
    }

    public void DoMoveDefense(int idElement, Vector2 direction)
    {
        // Against the AI there is no other client, so the RPC method runs locally.
        if (GameManager.instance.gameDirector.vsIA)
        {
            MoveDefense(idElement, direction);
        } else
        {
            photonView.RPC("MoveDefense", PhotonTargets.Others, idElement, direction);
        }
    }

    public void DoSendExpression(int idCommand)
    {
        photonView.RPC("SendExpression", PhotonTargets.Others, idCommand);
    }

    public void ExitRoom()
    {
        // leaveComplete stays false until OnConnectedToMaster runs after the leave.
        leaveComplete = false;
        if (PhotonNetwork.inRoom)
        {
            PhotonNetwork.LeaveRoom();
        }  else
        {
            // When not yet in a room, the flag lets OnJoinedRoom leave right after a pending join
            // and stops retries in OnPhotonRandomJoinFailed.
            forceExitRoom = true;
        }
    }

    public void ChangeDeckCard(int orderCard, int idCard)
    {
        if (PhotonNetwork.room != null)
        {
            Hashtable props = new Hashtable();
            // The key is "p", player id, "c", slot: player 2 changing slot 3 writes "p2c3". Only
            // the card id changes and the level key keeps its value; nothing is sent outside a
            // room.
            props.Add("p" + myPlayerID + "c" + orderCard, idCard);
            PhotonNetwork.room.SetCustomProperties(props, null, false);
        }
    }

    public void SetupDeckCard(int playerID,params CardPlayer[] cards)
    {
        if (PhotonNetwork.room != null)
        {
            Hashtable props = new Hashtable();
            for (int i = 0; i < cards.Length; i++)
            {
                // Each card writes an id key and a level key with an "L" suffix, for example
                // "p1c0" and "p1c0L" for player 1 slot 0; slots past the array length keep any
                // earlier values.
                props.Add("p" + playerID + "c" + i, cards[i].idCard);
                props.Add("p" + playerID + "c" + i + "L", cards[i].level);
            }
            
            PhotonNetwork.room.SetCustomProperties(props, null, false);
        }
    }

    public KeyValuePair<int, int> GetCardDeck(int idPlayer, int orderCard)
    {

        // Needs a room with both keys set, as SetupDeckCard does; a missing key unboxes null to
        // int and throws. Returns the card id as key and its level as value.
        return new KeyValuePair<int,int>((int)PhotonNetwork.room.CustomProperties["p" + idPlayer + "c" + orderCard], (int)PhotonNetwork.room.CustomProperties["p" + idPlayer + "c" + orderCard + "L"]);
    }
    #endregion
}
