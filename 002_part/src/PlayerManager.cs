/*
 * Holds the player's profile in public fields that mirror the server's user record, loads it from
 * the web service and sends changes back in batches. LoadUserInfo posts the player id, decrypts
 * the reply and overwrites these fields by name, then parses the time strings and pushes selected
 * values through the p-properties so PersistentDataObject receives them too. Changes are queued in
 * a PoolSaveData through SaveUser or AddPoolCard, and DoUpdate sends the queued batch, encrypted,
 * about once per second and starts a new pool each time. A failed or timed-out request asks the
 * network director to check the connection and reconnect, and a timed-out or errored save puts its
 * changes back into the pool. The remaining methods edit decks, chest slots, stadium, card
 * upgrades and purchases, and queue each change for the next save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using Facebook.Unity;
using SmartLocalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

[Serializable]
public class PlayerManager : MonoBehaviour
{
    /// <summary>
    /// Each name is the key a value is saved under on the server, and the params overload of
    /// SaveUser also looks the name up as a public field of this class by reflection, so a field
    /// and its entry must keep the same spelling.
    /// </summary>
    public enum UserFields
    {
        idplayers,
        isactive,
        isbanned,
        googleaccount,
        iosaccount,
        facebookaccount,
        ismainfacebook,
        guid,
        locale,
        nickname,
        idflag,
        tutorial_game,
        tutorial_menu,
        tutorial_menu_phase,
        deckselected,
        coins,
        gems,
        level,
        exp,
        cups,
        stadium,
        freechesttime,
        goalschestcurrent,
        goalschestavailable,
        goalschesttime,
        deck0_slot0,
        deck0_slot1,
        deck0_slot2,
        deck0_slot3,
        deck0_slot4,
        deck0_slot5,
        deck0_slot6,
        deck0_slot7,
        deck0_idcolor,
        deck0_idpattern,
        deck0_iddetail,
        deck0_idalignment,
        deck1_slot0,
        deck1_slot1,
        deck1_slot2,
        deck1_slot3,
        deck1_slot4,
        deck1_slot5,
        deck1_slot6,
        deck1_slot7,
        deck1_idcolor,
        deck1_idpattern,
        deck1_iddetail,
        deck1_idalignment,
        deck2_slot0,
        deck2_slot1,
        deck2_slot2,
        deck2_slot3,
        deck2_slot4,
        deck2_slot5,
        deck2_slot6,
        deck2_slot7,
        deck2_idcolor,
        deck2_idpattern,
        deck2_iddetail,
        deck2_idalignment,
        deck3_slot0,
        deck3_slot1,
        deck3_slot2,
        deck3_slot3,
        deck3_slot4,
        deck3_slot5,
        deck3_slot6,
        deck3_slot7,
        deck3_idcolor,
        deck3_idpattern,
        deck3_iddetail,
        deck3_idalignment,
        deck4_slot0,
        deck4_slot1,
        deck4_slot2,
        deck4_slot3,
        deck4_slot4,
        deck4_slot5,
        deck4_slot6,
        deck4_slot7,
        deck4_idcolor,
        deck4_idpattern,
        deck4_iddetail,
        deck4_idalignment,
        chest_slot0_state,
        chest_slot0_type,
        chest_slot0_time,
        chest_slot0_arena,
        chest_slot1_state,
        chest_slot1_type,
        chest_slot1_time,
        chest_slot1_arena,
        chest_slot2_state,
        chest_slot2_type,
        chest_slot2_time,
        chest_slot2_arena,
        chest_slot3_state,
        chest_slot3_type,
        chest_slot3_time,
        chest_slot3_arena,
        offer_welcome,
        shop_card0_id,
        shop_card0_amount,
        shop_card0_used,
        shop_card1_id,
        shop_card1_amount,
        shop_card1_used,
        shop_card2_id,
        shop_card2_amount,
        shop_card2_used,
        shop_card3_id,
        shop_card3_amount,
        shop_card3_used,
        shop_card4_id,
        shop_card4_amount,
        shop_card4_used,
        shop_card5_id,
        shop_card5_amount,
        shop_card5_used,
        show_chest_slot,
        stats_matchs_wins,
        stats_matchs_loses,
        stats_matchs_ties,
        stats_goal_favor,
        stats_goal_against,
        stats_total_matches,
        stats_matchs_wins_3_goals,
        max_cups
    }

    public float timeToUpdate;

    /// <summary>
    /// Start reads this from the PlayerPrefs key IDPLAYER, with 0 when the key is absent, and
    /// LoadUserInfo writes it back after a successful load.
    /// </summary>
    public int idplayers;
    public int isactive;
    public int isbanned;
    public string googleaccount;
    public string iosaccount;
    public string facebookaccount;
    public int ismainfacebook;
    public string guid;
    public string locale;
    public string nickname;
    public int idflag;

    public int tutorial_game;
    public int tutorial_menu;
    public int tutorial_menu_phase;

    public int level;
    public int exp;
    public int coins;
    public int gems;
    public int cups;
    public int stadium;

    public int goalschestcurrent;
    public int goalschestavailable;
    /// <summary>
    /// Times arrive as strings in the JSON, and LoadUser parses them into the DateTime fields next
    /// to them; HasChestSlotOpening compares the chest slot ones with the server's current time.
    /// </summary>
    public string goalschesttime;
    public DateTime goalsChestDateTime;
    public string freechesttime;
    public DateTime freeChestDateTime;

    public int deckselected;
    /// <summary>
    /// Indexed by deck number 0 to 4, as UpdateCardAllDeck uses it; each entry's listCards is
    /// indexed by slot.
    /// </summary>
    public List<DeckSlots> listCardsSlots;

    /// <summary>
    /// AddChest reaches these four groups by name through reflection, so the pattern
    /// chest_slotN_state, _type and _arena must hold for N from 0 to 3; state holds a
    /// Structs.ChestState cast to int.
    /// </summary>
    public int chest_slot0_state;
    public int chest_slot0_type;
    public string chest_slot0_time;
    public int chest_slot0_arena;
    public DateTime chestSlot0Time;

    public int chest_slot1_state;
    public int chest_slot1_type;
    public string chest_slot1_time;
    public int chest_slot1_arena;
    public DateTime chestSlot1Time;

    public int chest_slot2_state;
    public int chest_slot2_type;
    public string chest_slot2_time;
    public int chest_slot2_arena;
    public DateTime chestSlot2Time;

    public int chest_slot3_state;
    public int chest_slot3_type;
    public string chest_slot3_time;
    public int chest_slot3_arena;
    public DateTime chestSlot3Time;

    public int offer_welcome;

    public int shop_card0_id;
    public int shop_card0_amount;
    public int shop_card0_used;

    public int shop_card1_id;
    public int shop_card1_amount;
    public int shop_card1_used;

    public int shop_card2_id;
    public int shop_card2_amount;
    public int shop_card2_used;

    public int shop_card3_id;
    public int shop_card3_amount;
    public int shop_card3_used;

    public int shop_card4_id;
    public int shop_card4_amount;
    public int shop_card4_used;

    public int shop_card5_id;
    public int shop_card5_amount;
    public int shop_card5_used;

    public string last_server_change_values;
    public DateTime lastServerChangeValues;
    public int show_chest_slot;
    /// <summary>
    /// SetNextChestType posts next_chest_id, and the JSON reply overwrites any field of this object
    /// that it names.
    /// </summary>
    public int next_chest_id;
    public int next_chest_type;

    public int stats_matchs_wins;
    public int stats_matchs_wins_3_goals;
    public int stats_matchs_loses;
    public int stats_matchs_ties;
    public int stats_goal_favor;
    public int stats_goal_against;
    public int stats_total_matches;
    public int max_cups;

    [SerializeField] public CardsManager cardsManager;
    public AlignmentsManager alignmentsManager;

    /// <summary>
    /// The batch of changes waiting to be sent. DoUpdate swaps in an empty batch each time it
    /// sends, and InternalSaveUser may replace it with a merged batch after a failure.
    /// </summary>
    PoolSaveData poolSaveData;

    /// <summary>
    /// Set only when a load succeeds and the player is active and not banned; nothing in this class
    /// clears it.
    /// </summary>
    public bool isUserLoaded;

    void Start() {
        GameManager.instance.playerManager = this;
        poolSaveData = new PoolSaveData();
        idplayers = PlayerPrefs.GetInt("IDPLAYER", 0);
    }

    #region Save User Data

    void OnEnable() {
        EventsManager.OnUpdate += DoUpdate;
    }

    private void OnDisable() {
        EventsManager.OnUpdate -= DoUpdate;
    }

    /// <summary>
    /// Seconds since the last send check. It is reset to 0 rather than reduced by 1, so any
    /// overshoot past one second is dropped.
    /// </summary>
    private float currentTimeSave;

    /// <summary>
    /// Runs on each EventsManager.OnUpdate tick. At 60 frames per second (deltaTime about 0.0167)
    /// the sum passes 1 after 60 ticks, and only then is the pool examined; an empty pool sends
    /// nothing.
    /// </summary>
    void DoUpdate() {
        currentTimeSave += Time.deltaTime;
        if (currentTimeSave >= 1)
        {
            currentTimeSave = 0;
            if (poolSaveData.listFieldsValues.Count > 0 || poolSaveData.listSaveCards.Count > 0)
            {
                string json = JsonUtility.ToJson(poolSaveData);
                FenvotiaUtils.Log(json);
                StartCoroutine(InternalSaveUser(json));
                // Swapping in a new pool right after starting the request keeps the sent snapshot
                // separate, so changes queued while the request is in flight go to the next batch.
                poolSaveData = new PoolSaveData();
            }
        }
    }

    /// <summary>
    /// FromJsonOverwrite replaces only the fields the JSON names and leaves the rest unchanged.
    /// DateTime.Parse throws if any of the six time strings is missing or unreadable, and the
    /// caller's catch then handles it.
    /// </summary>
    void LoadUser(string json) {
        JsonUtility.FromJsonOverwrite(json, this);
        goalsChestDateTime = DateTime.Parse(goalschesttime);
        freeChestDateTime = DateTime.Parse(freechesttime);

        chestSlot0Time = DateTime.Parse(chest_slot0_time);
        chestSlot1Time = DateTime.Parse(chest_slot1_time);
        chestSlot2Time = DateTime.Parse(chest_slot2_time);
        chestSlot3Time = DateTime.Parse(chest_slot3_time);

        // Assigning the loaded values back through the properties runs their setters, which copy
        // them into PersistentDataObject; pCoins and pGems also turn a negative loaded value into
        // 0.
        pGuid = guid;
        pLevel = level;
        pCoins = coins;
        pGems = gems;
        pCups = cups;
        pStadium = stadium;
        pStats_matchs_wins = stats_matchs_wins;
        pStats_matchs_wins_3_goals = stats_matchs_wins_3_goals;
        pStats_matchs_loses = stats_matchs_loses;
        pStats_matchs_ties = stats_matchs_ties;
        pStats_goal_favor = stats_goal_favor;
        pStats_goal_against = stats_goal_against;
        pStats_total_matches = stats_total_matches;
        // A tutorial counts as active only when its flag is exactly 1.
        GameManager.instance.tutorialGameActive = tutorial_game == 1;
        GameManager.instance.tutorialMenuActive = tutorial_menu == 1;
    }

    /// <summary>
    /// Coroutine that posts the stored player id and the geo country code, waits for the full reply
    /// and then loads it. Unlike the save requests it has no 5-second limit and waits until the WWW
    /// request finishes or reports an error.
    /// </summary>
    public IEnumerator LoadUserInfo() {
        WWWForm form = new WWWForm();
        form.AddField("idplayer", idplayers);
        form.AddField("locale", GameManager.instance.geoDataManager.countryCode);
        WWW post = new WWW(
            GameManager.instance.gameVersionManager.urlWS + "userInfo.php"
            , form);
        yield return post;

        if (post.error != null)
        {
            GameManager.instance.networkDirector.CheckConnectionAndReconnect();
        }
        else {
            try {
                FenvotiaUtils.Log(post.text);
                string respDecrypt = CryptManager.DecryptString(post.text);
                FenvotiaUtils.Log(respDecrypt);
                LoadUser(respDecrypt);

                // Stores the id from the reply, so the next Start sends it instead of the earlier
                // value.
                PlayerPrefs.SetInt("IDPLAYER", idplayers);

                // The inactive check comes first, so a player who is both inactive and banned sees
                // only the inactive message. In both cases the OK button calls Reconnect and
                // isUserLoaded stays false.
                if (isactive == 0) {
                    GameManager.instance.panelMessagesDirector.ShowMessage1Button(
                        LanguageManager.Instance.GetTextValue("TiendaErrorTitulo"),
                        LanguageManager.Instance.GetTextValue("PlayerNoActive"),
                        LanguageManager.Instance.GetTextValue("ButtonOK"),
                        GameManager.instance.networkDirector.Reconnect
                    );
                }
                else if (isbanned == 1) {
                    GameManager.instance.panelMessagesDirector.ShowMessage1Button(
                        LanguageManager.Instance.GetTextValue("PlayerBannedTitle"),
                        LanguageManager.Instance.GetTextValue("PlayerBannedMsg"),
                        LanguageManager.Instance.GetTextValue("ButtonOK"),
                        GameManager.instance.networkDirector.Reconnect
                    );
                }
                else {
                    isUserLoaded = true;
                }
            } catch {
                // A reply that can't be read is handled as a failed request.
                GameManager.instance.networkDirector.CheckConnectionAndReconnect();
            }
        }
    }

    /// <summary>
    /// Posts one encrypted batch with the player id and polls once per frame. The loop ends when
    /// the request finishes, reports an error, or 5 seconds of Time.deltaTime have passed; because
    /// that is scaled time, a lower Time.timeScale stretches the real wait.
    /// </summary>
    IEnumerator InternalSaveUser(string json) {
        WWWForm form = new WWWForm();
        form.AddField("idplayers", idplayers);
        form.AddField("json", CryptManager.EncryptString(json));
        WWW post = new WWW(
            GameManager.instance.gameVersionManager.urlWS + "saveUserInfo.php"
            , form);

        float timePost = 0;
        bool isTimeout = false;
        while (!post.isDone && post.error == null) {
            timePost += Time.deltaTime;
            if (timePost >= 5) {
                isTimeout = true;
                break;
            }
            yield return null;
        }

        if (isTimeout || post.error != null)
        {
            // The changes that did not reach the server go back to the pool, under those made
            // since, and are sent again.
            PoolSaveData unsaved = new PoolSaveData();
            // Rebuilds the failed batch from its own JSON, which is the exact snapshot DoUpdate
            // serialized.
            JsonUtility.FromJsonOverwrite(json, unsaved);
            // AddFieldValue replaces a key that is already present, so the newer value wins: if
            // the failed batch had coins=100 and the current pool has coins=80, the merged pool
            // sends coins=80.
            foreach (FieldValue field in poolSaveData.listFieldsValues) unsaved.AddFieldValue(field.key, field.value);
            // Card records from the current pool are appended after the unsent ones, and both keep
            // their order.
            unsaved.listSaveCards.AddRange(poolSaveData.listSaveCards);
            poolSaveData = unsaved;
            GameManager.instance.networkDirector.CheckConnectionAndReconnect();
        }
        else {
            // The reply is decrypted and read into a ResponseData, where code 0 means success.
            string postText = CryptManager.DecryptString(post.text);
            FenvotiaUtils.Log("RESP SAVE: " + postText);
            ResponseData respData = new ResponseData();
            JsonUtility.FromJsonOverwrite(postText, respData);
            if (respData.response.code == 0) {
                // Each returned pair of id and idCard is passed to cardsManager.UpdateIDCard.
                foreach (RespCard respCard in respData.listRespCard) {
                    cardsManager.UpdateIDCard(respCard.id, respCard.idCard);
                }
            }
            else
            {
                // On a non-zero code only the code and message are logged before reconnecting, and
                // the batch is not put back into the pool.
                FenvotiaUtils.Log("ERROR AL GUARDAR, CODE: " + respData.response.code + " MENSAJE: " + respData.response.message);
                GameManager.instance.networkDirector.CheckConnectionAndReconnect();
            }
        }
    }


    /// <summary>
    /// Posts the purchase of one alignment with the same 5-second poll as the save. The decrypted
    /// reply is read with int.Parse as a bare integer and passed with idAlign to
    /// alignmentsManager.AddAlignment; on a timeout or error nothing is added.
    /// </summary>
    IEnumerator SaveBuyAlign(int idAlign)
    {
        WWWForm form = new WWWForm();
        form.AddField("idPlayer", idplayers);
        form.AddField("idAlign", idAlign);
        WWW post = new WWW(
            GameManager.instance.gameVersionManager.urlWS + "saveBuyAlignment.php"
            , form);

        float timePost = 0;
        bool isTimeout = false;
        while (!post.isDone && post.error == null)
        {
            timePost += Time.deltaTime;
            if (timePost >= 5)
            {
                isTimeout = true;
                break;
            }
            yield return null;
        }

        if (isTimeout || post.error != null)
        {
            GameManager.instance.networkDirector.CheckConnectionAndReconnect();
        }
        else
        {
            FenvotiaUtils.Log("RESP BUY ALIGN SAVE: " + post.text);
            FenvotiaUtils.Log(post.text);
            string strId = CryptManager.DecryptString(post.text);
            FenvotiaUtils.Log(strId);
            int id = int.Parse(strId);
            alignmentsManager.AddAlignment(id,idAlign);
        }
    }

    /// <summary>
    /// Asks the server for the next chest by sending next_chest_id, with the same 5-second poll. A
    /// good reply is decrypted and written straight over this object's fields, as LoadUser does
    /// with the full profile, but without parsing dates or running the property setters.
    /// </summary>
    IEnumerator SetNextChestType() {
        WWWForm form = new WWWForm();
        form.AddField("idPlayer", idplayers);
        form.AddField("idNext", next_chest_id);
        WWW post = new WWW(
            GameManager.instance.gameVersionManager.urlWS + "getNextChest.php"
            , form);

        float timePost = 0;
        bool isTimeout = false;
        while (!post.isDone && post.error == null) {
            timePost += Time.deltaTime;
            if (timePost >= 5) {
                isTimeout = true;
                break;
            }
            yield return null;
        }

        if (isTimeout || post.error != null) {
            GameManager.instance.networkDirector.CheckConnectionAndReconnect();
        }
        else {
            FenvotiaUtils.Log("RESP NEXT CHEST SAVE: " + post.text);
            string respText = CryptManager.DecryptString(post.text);
            FenvotiaUtils.Log(respText);
            JsonUtility.FromJsonOverwrite(respText, this);
        }
    }

    /// <summary>
    /// Reads each named field by reflection and queues its current value as a string. The value is
    /// captured at this moment, so later changes to the field are sent only if saved again. Entries
    /// are appended, so one batch can hold the same key more than once, in call order.
    /// </summary>
    public void SaveUser(params UserFields[] fields) {
        foreach (UserFields field in fields) {
            string value =
                GetType().GetField(field.ToString()).GetValue(this).ToString();
            FieldValue fv = new FieldValue(field.ToString(), value);
            poolSaveData.listFieldsValues.Add(fv);
        }
    }

    /// <summary>
    /// Queues a raw key and value, as the deck methods do with keys built from numbers. Like the
    /// other overload, it appends and does not replace an earlier entry.
    /// </summary>
    public void SaveUser(string field, string value) {
        FieldValue fv = new FieldValue(field, value);
        poolSaveData.listFieldsValues.Add(fv);
    }
    #endregion
    #region Data Manipulation Specific

    /// <summary>
    /// Scans the whole deck without stopping early and returns true if any slot holds idCard.
    /// </summary>
    public bool CardHasInDeck(int idCard, int idDeck) {
        bool hasCard = false;
        foreach (int card in listCardsSlots[idDeck].listCards) {
            if (card == idCard) {
                hasCard = true;
            }
        }

        return hasCard;
    }

    /// <summary>
    /// Writes the same card into slot idSlot of decks 0 to 4, which queues five entries;
    /// listCardsSlots must hold at least five decks.
    /// </summary>
    public void UpdateCardAllDeck(int idSlot, int idCard) {
        for (int i = 0; i < 5; i++)
        {
            UpdateCardDeck(i,idSlot,idCard);
        }
    }

    /// <summary>
    /// The key is built from the numbers, for example idDeck 2 and idSlot 3 give deck2_slot3, which
    /// matches a UserFields name.
    /// </summary>
    public void UpdateCardDeck(int idDeck, int idSlot, int idCard) {
        listCardsSlots[idDeck].listCards[idSlot] = idCard;
        SaveUser("deck" + idDeck + "_slot" + idSlot, idCard.ToString());
    }

    /// <summary>
    /// Changes the three crest parts of one deck in memory and queues each under its deckN_ key;
    /// UpdateAlignmentDeck sets the alignment separately.
    /// </summary>
    public void UpdateCrestDeck(int idDeck, int idColor, int idPattern, int idDetail) {
        listCardsSlots[idDeck].idColor = idColor;
        listCardsSlots[idDeck].idPattern = idPattern;
        listCardsSlots[idDeck].idDetail = idDetail;
        SaveUser(("deck" + idDeck + "_idcolor"), idColor.ToString());
        SaveUser(("deck" + idDeck + "_idpattern"), idPattern.ToString());
        SaveUser(("deck" + idDeck + "_iddetail"), idDetail.ToString());
    }

    public void UpdateAlignmentDeck(int idDeck, int idAlign) {
        listCardsSlots[idDeck].idAlignment = idAlign;
        SaveUser(("deck" + idDeck + "_idalignment"), idAlign.ToString());
    }

    /// <summary>
    /// Queues a card record for the next save; records are not merged by card here, so repeated
    /// changes to one card add repeated entries.
    /// </summary>
    void AddPoolCard(CardPlayer cardPlayer) {
        poolSaveData.listSaveCards.Add(cardPlayer);
    }

    /// <summary>
    /// Raises the level by one and spends the required copies: level 3 with 12 copies and needCards
    /// 10 becomes level 4 with 2 copies. amountCards is reduced as given, so callers check the
    /// count first.
    /// </summary>
    public void UpdateLevelCard(CardPlayer cardPlayer, int needCards, bool sendEvent) {
        cardPlayer.level++;
        cardPlayer.amountCards -= needCards;
        AddPoolCard(cardPlayer);
        cardsManager.UpdateCard(cardPlayer, sendEvent);
    }

    public void UpdateCardAmount(CardPlayer cardPlayer) {
        AddPoolCard(cardPlayer);
        cardsManager.UpdateCard(cardPlayer, true);
    }

    /// <summary>
    /// Finds the card through its character id, adds one goal, queues the card and updates it with
    /// the event flag set.
    /// </summary>
    public void AddGoalToCharacter(int idCharacter) {
        CardPlayer cp = cardsManager.GetCardPlayerFromCharacter(idCharacter);
        cp.amountGoals++;
        AddPoolCard(cp);
        cardsManager.UpdateCard(cp, true);
    }

    public void BuyAlignment(int idAlignment) {
        StartCoroutine(SaveBuyAlign(idAlignment));
    }

    /// <summary>
    /// True when at least one of the four slots has the given state.
    /// </summary>
    public bool HasChestSlotState(int state) {
        return chest_slot0_state == state || chest_slot1_state == state || chest_slot2_state == state || chest_slot3_state == state;
    }

    /// <summary>
    /// A slot counts only while it is in the Opening state and its end time is not before the
    /// server's currentTime; a slot whose time has already passed does not count.
    /// </summary>
    public bool HasChestSlotOpening() {
        return (chest_slot0_state == (int)Structs.ChestState.Opening && chestSlot0Time >= GameManager.instance.gameVersionManager.currentTime) ||
               (chest_slot1_state == (int)Structs.ChestState.Opening && chestSlot1Time >= GameManager.instance.gameVersionManager.currentTime) ||
               (chest_slot2_state == (int)Structs.ChestState.Opening && chestSlot2Time >= GameManager.instance.gameVersionManager.currentTime) ||
               (chest_slot3_state == (int)Structs.ChestState.Opening && chestSlot3Time >= GameManager.instance.gameVersionManager.currentTime);
    }

    /// <summary>
    /// Returns the lowest-numbered slot with the given state. It also returns 0 when none matches,
    /// so callers check HasChestSlotState first, as AddChest does.
    /// </summary>
    public int GetIDSlot(int state) {
        if (chest_slot0_state == state) {
            return 0;
        }

        if (chest_slot1_state == state) {
            return 1;
        }
        if (chest_slot2_state == state) {
            return 2;
        }
        if (chest_slot3_state == state) {
            return 3;
        }

        return 0;
    }

    /// <summary>
    /// Puts a chest into the first empty slot, marks it locked, records its type and the current
    /// stadium, and makes it the slot to show. Returns the slot index, or -1 when all four slots
    /// are taken, in which case nothing is changed or saved.
    /// </summary>
    public int AddChest(Structs.ChestType type) {
        int idSlot = -1;
        if (HasChestSlotState((int)Structs.ChestState.Empty)) {
            idSlot = GetIDSlot((int)Structs.ChestState.Empty);
            // Field names are built from the slot number, for example slot 2 gives
            // chest_slot2_state. The UserFields entries with the same names are parsed below so
            // SaveUser reads back the values just set.
            GetType().GetField("chest_slot" + idSlot + "_state").SetValue(this, (int)Structs.ChestState.Locked);
            GetType().GetField("chest_slot" + idSlot + "_type").SetValue(this, (int)type);
            GetType().GetField("chest_slot" + idSlot + "_arena").SetValue(this, pStadium);
            show_chest_slot = idSlot;

            PlayerManager.UserFields stateField = (PlayerManager.UserFields)Enum.Parse(typeof(PlayerManager.UserFields), "chest_slot" + idSlot + "_state");
            PlayerManager.UserFields typeField = (PlayerManager.UserFields)Enum.Parse(typeof(PlayerManager.UserFields), "chest_slot" + idSlot + "_type");
            PlayerManager.UserFields arenaField = (PlayerManager.UserFields)Enum.Parse(typeof(PlayerManager.UserFields), "chest_slot" + idSlot + "_arena");
            SaveUser(stateField, typeField, arenaField, PlayerManager.UserFields.show_chest_slot);
        }

        return idSlot;
    }


    /// <summary>
    /// Promotion needs the next stadium's cups threshold and at least 3 wins; demotion needs
    /// stadium above 1 and cups more than 50 below the current threshold. Both run only below the
    /// last stadium in listStadiums. Example: at stadium 2 with 600 cups and a next threshold of
    /// 600, the player moves to 3; 600 &lt; 600 - 50 is false, so there is no demotion. At stadium
    /// 3 with threshold 600 and 540 cups, 540 &lt; 550 demotes to 2.
    /// </summary>
    public bool CheckUpgradeStadium() {
        bool hasUpGradedStadium = false;
        if (pStadium < GameManager.instance.gameInfoManager.listStadiums.Count - 1)
        {
            if (pCups >= GameManager.instance.gameInfoManager.listStadiums[pStadium + 1].cups && GameManager.instance.playerManager.pStats_matchs_wins >= 3) {
                pStadium++;
                SaveUser(PlayerManager.UserFields.stadium);
                hasUpGradedStadium = true;
            }

            if (pStadium > 1 && pCups < GameManager.instance.gameInfoManager.listStadiums[pStadium].cups - 50 && GameManager.instance.playerManager.pStats_matchs_wins >= 3)
            {
                pStadium--;
                SaveUser(PlayerManager.UserFields.stadium);
                hasUpGradedStadium = true;
            }
           
        }

        return hasUpGradedStadium;
    }

    /// <summary>
    /// Records the upgrade's level and cost in PersistentDataObject, spends the coins through
    /// pCoins (floored at 0), adds the card's upgrade experience and raises the player's level if
    /// the threshold is reached. Returns whether the level rose.
    /// </summary>
    public bool UpgradeCard(int coins, int idCard, int levelCard) {
        PersistentDataObject.instance.SetInt(INT_PARAMS.nivelCarta, levelCard);
        PersistentDataObject.instance.SetInt(INT_PARAMS.itemCost, coins);

        bool hasUp = false;
        pCoins -= coins;
        int additionalEXP = GameManager.instance.playerManager.cardsManager.GetExpGetUpdate(idCard, levelCard);
        exp += additionalEXP;

        // The experience popup is shown only while pLevel is below maxLevelCards, placed at the
        // upgrade button of the deck panel's card stats.
        if (pLevel < GameManager.instance.gameInfoManager.economyStat.maxLevelCards)
            GameManager.instance.menuDirector.panelShowResources.ShowResources(0, Structs.ResourcesAnimated.Exp, additionalEXP, GameManager.instance.menuDirector.panelMenu.panelScreens.panelDeck.containerDeck.panelCardStats.buttonUpgrade.transform.position);

       
        // playerLevels is indexed by level minus one, so level 1 uses entry 0. At most one level
        // is gained per call: with exp at 130 after the gain and a threshold of 100, the level
        // rises by one and exp becomes 30.
        if (pLevel < GameManager.instance.gameInfoManager.economyStat.maxLevelCards && exp >= GameManager.instance.gameInfoManager.economyStat.playerLevels[pLevel-1].exp) {
            exp -= GameManager.instance.gameInfoManager.economyStat.playerLevels[pLevel-1].exp;
            pLevel++;
            hasUp = true;
        }

        // SaveUser turns the values into strings here, so the queued exp includes the gain; the
        // subtraction on the next line changes only the in-memory exp.
        SaveUser(PlayerManager.UserFields.coins,PlayerManager.UserFields.exp,PlayerManager.UserFields.level);
        exp -= additionalEXP;
        return hasUp;
    }

    public void GetNextChestType() {
        StartCoroutine(SetNextChestType());
    }

    /// <summary>
    /// For each card in the selected deck, takes cloned stats, applies the player's level of that
    /// card through the character or spell progress calculation, and sums the resulting costElixir.
    /// The divisor is the deck size once stats_matchs_wins is above 1, and a fixed 6 otherwise: a
    /// total of 32 over 8 cards gives 4.0 with 2 wins, and about 5.33 with 0 or 1 win.
    /// </summary>
    public float GetAverageCardDeck() {
        float total = 0;
        for (int i = 0; i < listCardsSlots[deckselected].listCards.Count; i++) {
            // Every card whose type is not Character takes the spell branch.
            if (GameManager.instance.gameInfoManager.listCards[listCardsSlots[deckselected].listCards[i]].cardType == Structs.CardType.Character) {
                GameInfoManager.CardStats card = GameManager.instance.gameInfoManager.listCards[listCardsSlots[deckselected].listCards[i]].Clone();
                GameInfoManager.CardCharacterStats character = GameManager.instance.gameInfoManager.listCardCharacters[card.idType].Clone();
                GameManager.instance.playerManager.cardsManager.CalculateCharacterProgress(card.idType, GameManager.instance.playerManager.cardsManager.GetCardPlayer(card.idCard).level, null, ref character, ref card);
                total += card.costElixir; 


            }
            else
            {
                GameInfoManager.CardStats card = GameManager.instance.gameInfoManager.listCards[listCardsSlots[deckselected].listCards[i]].Clone();
                GameInfoManager.CardSpellStats spell = GameManager.instance.gameInfoManager.listCardSpells[card.idType].Clone();
                GameManager.instance.playerManager.cardsManager.CalculateSpellProgress(card.idType, GameManager.instance.playerManager.cardsManager.GetCardPlayer(card.idCard).level, ref card, ref spell);
                total += card.costElixir;
            }
        }

        float average;
        if (stats_matchs_wins > 1) {
            average = (total / listCardsSlots[deckselected].listCards.Count);
        }
        else {
            average = (total / 6);
        }


        return average;
    }

    /// <summary>
    /// One pair from a save reply, passed as id and idCard to cardsManager.UpdateIDCard.
    /// </summary>
    [Serializable]
    public class RespCard {
        public int id;
        public int idCard;
    }

    [Serializable]
    public class RespCode {
        public int code;
        public string message;
    }

    [Serializable]
    public class ResponseData {
        public RespCode response;
        public List<RespCard> listRespCard;
    }

    [Serializable]
    public class FieldValue {
        public string key;
        public string value;

        public FieldValue(string key, string value) {
            this.key = key;
            this.value = value;
        }
    }

    [Serializable]
    public class PoolSaveData {
        public List<FieldValue> listFieldsValues;
        public List<CardPlayer> listSaveCards;

        public PoolSaveData() {
            listFieldsValues = new List<FieldValue>();
            listSaveCards = new List<CardPlayer>();
        }

        /// <summary>
        /// Adds the key, or overwrites every existing entry with that key, unlike the plain Add
        /// that SaveUser uses; the merge after a failed save relies on this replacement.
        /// </summary>
        public void AddFieldValue(string field, string value) {
            bool exit = false;
            for (int i = 0; i < listFieldsValues.Count; i++) {
                if (listFieldsValues[i].key.Equals(field))
                {
                    exit = true;
                    listFieldsValues[i].value = value;
                }
            }

            if (!exit)
            {
                FieldValue fieldValue = new FieldValue(field, value);
                listFieldsValues.Add(fieldValue);
            }
        }
    }

    [Serializable]
    public class DeckSlots {
        public List<int> listCards;
        public int idColor;
        public int idPattern;
        public int idDetail;
        public int idAlignment;
    }

    #endregion

    #region Getters and Setters

    /// <summary>
    /// These setters write the backing field and copy the value into PersistentDataObject;
    /// assigning the public field directly skips that copy.
    /// </summary>
    public string pGuid {
        get {
            return guid;
        }
        set {
            guid = value;
            PersistentDataObject.instance.SetString(STRING_PARAMS.soccerUserId, value);
        }
    }

    /// <summary>
    /// The level is copied to both userLevel and userScore.
    /// </summary>
    public int pLevel {
        get {
            return level;
        }
        set {
            level = value;
            PersistentDataObject.instance.SetInt(INT_PARAMS.userLevel, value);
            PersistentDataObject.instance.SetInt(INT_PARAMS.userScore, value);
        }
    }

    /// <summary>
    /// Negative values are stored as 0, so spending 50 coins with 30 in hand leaves 0.
    /// </summary>
    public int pCoins {
        get {
            return coins;
        }
        set {
            if (value < 0) {
                value = 0;
            }
            coins = value;
            PersistentDataObject.instance.SetInt(INT_PARAMS.resourceBalanceGold, value);
        }
    }

    public int pGems {
        get {
            return gems;
        }
        set {
            if (value < 0) {
                value = 0;
            }
            gems = value;
            PersistentDataObject.instance.SetInt(INT_PARAMS.resourceBalanceGems, value);
        }
    }

    public int pCups {
        get {
            return cups;
        }
        set {
            cups = value;
            PersistentDataObject.instance.SetInt(INT_PARAMS.resourceBalanceTrophy, value);
        }
    }

    /// <summary>
    /// Stores the stadium index and writes its Structs.Arenas name as text; an index with no named
    /// Arenas member is written as its number.
    /// </summary>
    public int pStadium {
        get {
            return stadium;
        }
        set {
            stadium = value;
            Structs.Arenas arena = (Structs.Arenas)value;
            PersistentDataObject.instance.SetString(STRING_PARAMS.missionSand, arena.ToString());
        }
    }

    public int pStats_matchs_wins {
        get {
            return stats_matchs_wins;
        }
        set {
            stats_matchs_wins = value;
            PersistentDataObject.instance.SetInt(INT_PARAMS.progressVictory, value);
        }
    }

    /// <summary>
    /// The only stats property that does not copy its value into PersistentDataObject.
    /// </summary>
    public int pStats_matchs_wins_3_goals {
        get {
            return stats_matchs_wins_3_goals;
        }
        set {
            stats_matchs_wins_3_goals = value;
        }
    }

    public int pStats_matchs_loses {
        get {
            return stats_matchs_loses;
        }
        set {
            stats_matchs_loses = value;
            PersistentDataObject.instance.SetInt(INT_PARAMS.progressLose, value);
        }
    }

    public int pStats_matchs_ties {
        get {
            return stats_matchs_ties;
        }
        set {
            stats_matchs_ties = value;
            PersistentDataObject.instance.SetInt(INT_PARAMS.progressTie, value);
        }
    }

    public int pStats_goal_favor {
        get {
            return stats_goal_favor;
        }
        set {
            stats_goal_favor = value;
            PersistentDataObject.instance.SetInt(INT_PARAMS.progressGoalsInFavor, value);
        }
    }

    public int pStats_goal_against {
        get {
            return stats_goal_against;
        }
        set {
            stats_goal_against = value;
            PersistentDataObject.instance.SetInt(INT_PARAMS.progressGoalsAgainst, value);
        }
    }

    /// <summary>
    /// Total matches is copied to both userXP and progressMatches.
    /// </summary>
    public int pStats_total_matches {
        get {
            return stats_total_matches;
        }
        set {
            stats_total_matches = value;
            PersistentDataObject.instance.SetInt(INT_PARAMS.userXP, value);
            PersistentDataObject.instance.SetInt(INT_PARAMS.progressMatches, value);
        }
    }

    /// <summary>
    /// Read-only count of cardsManager.listCards, with no field of its own and nothing saved.
    /// </summary>
    public int pCards_founded {
        get {
            return cardsManager.listCards.Count;
        }
    }

    #endregion
}
