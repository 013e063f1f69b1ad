/*
 * Drives the main match menu: it shows the player's name, cups, flag, crest, Facebook picture and
 * current stadium, and keeps them current through static EventsManager events that it subscribes
 * to only while enabled. Setup hides the sub-panels, prepares the crest and chests, then
 * CheckSlotToShowChest lays out the chest slots and, when the player manager's show_chest_slot is
 * non-negative, animates the newly earned chest flying from the stadium image into its slot. Below
 * three match wins a tutorial progress bar replaces the normal widgets, and reaching three fades
 * them back in. The button handlers open sub-panels or start matchmaking once Photon is connected.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using SmartLocalization;

public class PanelMatch : MonoBehaviour
{
    [Header("PANELS")]
    public PanelMatchmaking panelMatchmaking;
    public PanelProfile panelProfile;
    public PanelArenaScroll panelArenaScroll;
    public PanelRanking panelRanking;
    public PanelNews panelNews;

    [Header("ELEMENTS")]
    public Crest crestPlayer;
    public UILabel labPlayerCups;
    public UILabel labPlayer;
    public UISprite flag;
    public UITexture fbImage;
    public UILabel labNumberStadium;
    public UIWidget containerProgressTutorial;
    public UIProgressBar progressTutorial;
    public UILabel labProgressTutorial;
    public UITexture stadium;
    public UIWidget containerPlayer;
    public FreeChest freeChest;
    public GoalChest goalChest;
    public UIWidget buttonNews;
    public UIWidget buttonRanking;
    public UIWidget buttonMatch;
    public List<ChestSlot> listChestSlots;
    public GameObject ballUIPrefab;

    /// <summary>
    /// Coin amount animated out of the match button the next time CheckSlotToShowChest runs with
    /// three or more wins; it is reset to zero once shown.
    /// </summary>
    public int showCoins = 0;
    private UIWidget widget;

    private void Start()
    {
        panelArenaScroll.Setup();
    }
    private void OnEnable()
    {
        // Refreshes right after subscribing so the labels are current on every enable; the stadium
        // is refreshed by CheckSlotToShowChest instead.
        EventsManager.OnChangePlayerStats += ChangeStats;
        EventsManager.OnChangeStadium += ChangeStadium;
        EventsManager.OnChangeImageFB += ChangeImageFB;

        ChangeStats();
        ChangeImageFB();
    }

    private void OnDisable()
    {
        // Removes the same three handlers so the static events stop calling into a disabled panel.
        EventsManager.OnChangePlayerStats -= ChangeStats;
        EventsManager.OnChangeStadium -= ChangeStadium;
        EventsManager.OnChangeImageFB -= ChangeImageFB;
    }

    private void ChangeImageFB()
    {
        fbImage.mainTexture = GameManager.instance.facebookDirector.imageFB;
        fbImage.MarkAsChanged();
    }

    private void ChangeCrest()
    {
        // The crest is built from the card slot set indexed by the selected deck.
        crestPlayer.Setup(GameManager.instance.playerManager.listCardsSlots[GameManager.instance.playerManager.deckselected]);
    }

    public void ChangeStats()
    {
        // Unity's object check skips the update while the player manager is missing or destroyed.
        if (GameManager.instance.playerManager)
        {

            labPlayer.text = GameManager.instance.playerManager.nickname;
            labPlayerCups.text = GameManager.instance.playerManager.pCups.ToString();
            // The sprite name comes from the flag id; for example, idflag 7 gives "flag (7)".
            flag.spriteName = "flag (" + GameManager.instance.playerManager.idflag + ")";

        }
    }

    void ShowFinishTutorial()
    {
        // This acts only at exactly three wins, so the call from the under-three branch of
        // CheckSlotToShowChest does nothing and the chest animation callback is what fires it.
        if (GameManager.instance.playerManager.pStats_matchs_wins == 3)
        {
            // The tutorial bar fades out over 0.3 s while the normal widgets fade in over 0.3 s
            // after a 0.3 s delay, so they follow it.
            TweenAlpha.Begin(containerProgressTutorial.gameObject, 0.3f, 0, 0);
            TweenAlpha.Begin(containerPlayer.gameObject, 0.3f, 1, 0.3f);
            TweenAlpha.Begin(freeChest.gameObject, 0.3f, 1, 0.3f);
            TweenAlpha.Begin(goalChest.gameObject, 0.3f, 1, 0.3f);
            TweenAlpha.Begin(buttonNews.gameObject, 0.3f, 1, 0.3f);
            TweenAlpha.Begin(buttonRanking.gameObject, 0.3f, 1, 0.3f);



            // This comparison is case-sensitive and needs only one default value, where Setup
            // needs a lowercase match and both conditions.
            if (GameManager.instance.playerManager.nickname.Equals("Player") || GameManager.instance.playerManager.idflag == 0)
            {
                panelProfile.Setup();
                panelProfile.Show();
                panelProfile.panelNick.Show();

                // With close and save hidden, the player is left on the nickname panel until it is
                // completed.
                panelProfile.panelNick.buttonClose.SetActive(false);
                panelProfile.panelNick.buttonSave.SetActive(false);
            }
        }
    }

    private void ChangeStadium()
    {
        labNumberStadium.text = "Stadium " + GameManager.instance.playerManager.pStadium.ToString();
        // D2 pads the stadium number; for example, pStadium 4 shows "Stadium 4" and loads
        // "stadium04_icon".
        stadium.mainTexture = AssetBundleDirector.instance.LoadOtherTexture("stadium" + GameManager.instance.playerManager.pStadium.ToString("D2") + "_icon");
    }

    public void Setup()
    {
        panelMatchmaking.Hide(true, 0);
        panelProfile.Hide(true, 0);
        panelArenaScroll.Hide(true, 0);
        panelRanking.Hide(true, 0);

        ChangeCrest();
        freeChest.Setup();
        goalChest.Setup();
        this.CheckSlotToShowChest();

        // All three must hold: at least three wins, a nickname of "player" in any case, and flag
        // id 0.
        if (GameManager.instance.playerManager.pStats_matchs_wins >= 3 && GameManager.instance.playerManager.nickname.ToLower().Equals("player") 
            && GameManager.instance.playerManager.idflag == 0)
        {
            panelProfile.Setup();
            panelProfile.Show();
            panelProfile.panelNick.Show();

            panelProfile.panelNick.buttonClose.SetActive(false);
            panelProfile.panelNick.buttonSave.SetActive(false);
        }
    }

    public void  CheckSlotToShowChest()
    {
        // The stadium is refreshed first because its position is where the new chest's flight
        // starts.
        this.ChangeStadium();

        bool newChestAppeared = false;

        for (int i = 0; i < listChestSlots.Count; i++)
        {
            // The slot awaiting a reveal gets only its geometry; its full setup waits for the end
            // of the flight.
            if (i != GameManager.instance.playerManager.show_chest_slot)
            {
                this.SetupChest(i);
            }
            else
            {
                this.SetupChestOnlyGeo(i);
            }
        }
        
        Vector3[] path = new Vector3[3];
        if (GameManager.instance.playerManager.show_chest_slot >= 0)
        {
            GameObject chestGeo = listChestSlots[GameManager.instance.playerManager.show_chest_slot].chest;

            // The chest starts at the stadium image, at zero scale and tilted, and grows and
            // straightens during the flight.
            chestGeo.transform.position = stadium.transform.position;
            Vector3 chestGeoLocalScaleOriginal = chestGeo.transform.localScale;
            chestGeo.transform.localScale = Vector3.zero;
            chestGeo.transform.localEulerAngles = new Vector3(20, -165, 0);

            // The curve runs from the start point through a point at half its x and 200 higher to
            // the slot origin; for example, (-300, 100) goes through (-150, 300) to (0, 0).
            path = new[] { chestGeo.transform.localPosition, new Vector3(chestGeo.transform.localPosition.x / 2, chestGeo.transform.localPosition.y + 200, 0), Vector3.zero };
            Sequence sequence = DOTween.Sequence();
            // A one-second Catmull-Rom flight with a cubic ease-in.
            sequence.Append(chestGeo.transform.DOLocalPath(path, 1, PathType.CatmullRom, PathMode.Full3D, 5).SetEase(Ease.InCubic)
                .OnComplete(() => {
                    if (GameManager.instance.tutorialMenuActive)
                    {
                        GameManager.instance.tutorialMenuDirector.ShowTutorialPhase();
                    }
                    // Completing the slot setup and saving show_chest_slot as -1 keeps the reveal
                    // from replaying on the next menu visit.
                    this.SetupChest(GameManager.instance.playerManager.show_chest_slot);
                    GameManager.instance.playerManager.show_chest_slot = -1;
                    GameManager.instance.playerManager.SaveUser(
                        PlayerManager.UserFields.show_chest_slot);
                    this.ShowFinishTutorial();
                }));
            // After landing, the slot is punched down 10 units for 0.3 s.
            sequence.Append(listChestSlots[GameManager.instance.playerManager.show_chest_slot].transform.DOPunchPosition(new Vector3(0f, -10f), 0.3f, 0));
            // Inserting at time 0 runs these in parallel with the flight; the rotation's length is
            // read here, so it spans the flight plus the punch, about 1.3 s.
            sequence.Insert(0, chestGeo.transform.DOScale(chestGeoLocalScaleOriginal, 0.5f)); 
            sequence.Insert(0, chestGeo.transform.DOLocalRotate(Vector3.zero, sequence.Duration(true)));
            sequence.SetDelay(0);
            sequence.Play();

            AkSoundEngine.PostEvent("Chest_New", gameObject);

            if (GameManager.instance.playerManager.pStats_matchs_wins < 3)
            {
                // The bar starts one win back and fills after one second; for example, two wins go
                // from 1/3 to 2/3.
                this.progressTutorial.value = (GameManager.instance.playerManager.pStats_matchs_wins - 1) / 3f;
                DOTween.To(() => this.progressTutorial.value, (x) => this.progressTutorial.value = x, GameManager.instance.playerManager.pStats_matchs_wins/3f, 0.5f).SetDelay(1);
                newChestAppeared = true;
            }
        }
        
        if (GameManager.instance.playerManager.pStats_matchs_wins < 3)
        {
            goalChest.Setup();
            this.containerProgressTutorial.alpha = 1;
            // Normal widgets are hidden instantly while the tutorial bar is shown.
            this.containerPlayer.alpha = 0;
            this.freeChest.widget.alpha = 0;
            this.goalChest.widget.alpha = 0;
            this.buttonNews.alpha = 0;
            this.buttonRanking.alpha = 0;

            // Without a new chest the bar is set at once and the tutorial phase is shown now;
            // otherwise the animation callback shows it when tutorialMenuActive is set.
            if (!newChestAppeared)
            {
                this.progressTutorial.value = GameManager.instance.playerManager.pStats_matchs_wins / 3f;
                GameManager.instance.tutorialMenuDirector.ShowTutorialPhase();
            }
            // For example, 2 wins reads "2 / 3".
            this.labProgressTutorial.text = GameManager.instance.playerManager.pStats_matchs_wins + " / 3";
            this.ShowFinishTutorial();
        }
        else
        {
            this.containerProgressTutorial.alpha = 0;
            this.containerPlayer.alpha = 1;
            this.freeChest.widget.alpha = 1;
            this.goalChest.widget.alpha = 1;
            this.buttonNews.alpha = 1;
            this.buttonRanking.alpha = 1;
            
            // Only goals not yet counted by the goal chest are animated from the match button.
            int goalsToShow = GameManager.instance.playerManager.goalschestcurrent - goalChest.goalsShowed;
            if (goalsToShow > 0)
            {
                GameManager.instance.menuDirector.panelShowResources.ShowResources(0,Structs.ResourcesAnimated.Goals,goalsToShow,buttonMatch.transform.position);
            }
            if (showCoins > 0)
            {
                GameManager.instance.menuDirector.panelShowResources.ShowResources(0,Structs.ResourcesAnimated.Coins,showCoins,buttonMatch.transform.position);
                showCoins = 0;
            }
        }
    }

    public void SetupChest(int idSlot)
    {
        this.listChestSlots[idSlot].Setup(idSlot);
    }

    public void SetupChestOnlyGeo(int idSlot)
    {
        this.listChestSlots[idSlot].SetupOnlyGeo(idSlot); 
    }

    //=================
    // BUTTON
    // INICIO
    //=================

    public void OnOpenProfile()
    {
        panelProfile.Setup();
        panelProfile.Show();
    }

    public void OnStadium()
    {
        panelArenaScroll.Show();
    }

    public void OnButtonPlay()
    {

        FenvotiaUtils.Log("PHOTON STATE: " + PhotonNetwork.connectionState);

        // If not ready, this shows a wait message and reconnects only from a fully disconnected
        // state; the player must press again afterwards.
        if (PhotonNetwork.connectionState != ConnectionState.Connected 
            || !PhotonNetwork.connectedAndReady)
        {
            GameManager.instance.menuDirector.panelInfoText.ShowText(LanguageManager.Instance.GetTextValue("NetworkWaitConnection"));

            if (PhotonNetwork.connectionState == ConnectionState.Disconnected)
            {
                GameManager.instance.networkDirector.Connect();
            }
            return;
        }

        // The FTUE step advances and its landmark is logged only when the current step is
        // CerrarRecuento_2.
        if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.CerrarRecuento_2))
        {
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.TocaBotonJugar_2);

            AnalyticsManager.instance.FtueLandmark();
        }

        // The game state is set to matchmaking before the panel opens and the search starts.
        GameManager.instance.gameDirector.gameState = Structs.GameState.Matchmaking;
        panelMatchmaking.Show();
        GameManager.instance.networkDirector.StartMatchMaking();
    }

    public void OnButtonRanking()
    {
        panelRanking.Show();
    }

    public void OnButtonNews()
    {
        panelNews.Show();
    }

    public void OnCoins()
    {
        GameManager.instance.menuDirector.topInfo.OnClickGold();
    }

    //=================
    // BUTTON
    // FIN
    //=================
}
