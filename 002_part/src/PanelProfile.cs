/*
 * Fills the player profile panel. Setup writes the name and flag, cups, ID, stadium, crest,
 * profile picture, level, the base character stats at the current level, match statistics, the
 * most-scoring and most-used cards, and the selected deck with its average cost. It then points
 * the back button at OnClose. While the panel is enabled, a player-stats change event refreshes
 * only the name and flag. Closing the panel also advances the first-time tutorial when the
 * tutorial is on the profile-edit step.
 */
using System.Collections.Generic;
using SA.Common.Pattern;
using SmartLocalization;
using UnityEngine;

public class PanelProfile : PanelTransitions
{
    public PanelNick panelNick;
    public UIScrollView scroll;

    [Header("PLAYER")]
    public UILabel labPlayer, labNumCups, labID, labCurrentStadium;
    public UITexture stadiumIcon;
    public UILabel labStadium;
    public Crest crest;
    public UISprite flag;
    public UITexture imageFB;

    [Header("BASE PLAYER")]
    public UILabel labLevel;
    public UILabel labPower, labTackle, labShot, labResistance, labSize;

    [Header("STATS")]
    public UILabel labWins;
    public UILabel labWins3Goals, labMaxCups;
    public UILabel labFounded, labCardUsed;
    public UILabel labCardGoals;

    [Header("BATTLE DECK")]
    public List<CardItem> listCardsDeck;
    public UILabel labAverageCost;

    #region Inicialization    
    /// <summary>
    /// The handler is attached only while the panel is enabled. The scroll view returns to its
    /// start each time the panel becomes active.
    /// </summary>
    void OnEnable()
    {
        EventsManager.OnChangePlayerStats += UpdatePlayer;
        scroll.ResetPosition();
    }
    void OnDisable()
    {
        EventsManager.OnChangePlayerStats -= UpdatePlayer;
    }
    void UpdatePlayer()
    {
        labPlayer.text = GameManager.instance.playerManager.nickname;
        // Builds the flag sprite name from the player's flag id. For example, id 12 gives "flag
        // (12)".
        flag.spriteName = "flag (" + GameManager.instance.playerManager.idflag + ")";
    }
    void UpdateAverage()
    {
        float averageCost = GameManager.instance.playerManager.GetAverageCardDeck();
        // Shows the deck's average cost with one decimal after the localised caption. For example,
        // 4 shows as "4.0".
        labAverageCost.text = LanguageManager.Instance.GetTextValue("InventaryAverageCost") + " " + averageCost.ToString("F1");
    }
    public void Setup()
    {
        UpdatePlayer();
        labNumCups.text = GameManager.instance.playerManager.pCups.ToString();
        labID.text = "ID: #" + GameManager.instance.playerManager.pGuid;


        // The stadium number is padded to two digits. Stadium 3 loads the texture "stadium03_icon"
        // and the text key "Estadio03".
        stadiumIcon.mainTexture = AssetBundleDirector.instance.LoadOtherTexture("stadium" + GameManager.instance.playerManager.pStadium.ToString("D2") + "_icon");
        labStadium.text = LanguageManager.Instance.GetTextValue("Estadio" + GameManager.instance.playerManager.pStadium.ToString("D2"));

        // The crest is taken from the card slot of the currently selected deck.
        crest.Setup(GameManager.instance.playerManager.listCardsSlots[GameManager.instance.playerManager.deckselected]);
        imageFB.mainTexture = GameManager.instance.facebookDirector.imageFB;
        labLevel.text = GameManager.instance.playerManager.pLevel.ToString();

        // The stats are computed at the player's level on clones of entry 0 of the character and
        // card lists. Each value is then shown doubled with no decimals, matching the level-up
        // panel.
        GameInfoManager.CardCharacterStats maxStatsCharacter = GameManager.instance.gameInfoManager.listCardCharacters[0].Clone();
        GameInfoManager.CardStats maxStats= GameManager.instance.gameInfoManager.listCards[0].Clone();
        GameManager.instance.playerManager.cardsManager.CalculateCharacterProgress(0, GameManager.instance.playerManager.pLevel, null, ref maxStatsCharacter, ref maxStats); 
        labPower.text = (maxStatsCharacter.force*2).ToString("F0");
        labTackle.text = (maxStatsCharacter.hitPlayer*2).ToString("F0");
        labShot.text = (maxStatsCharacter.shotBall*2).ToString("F0");
        labResistance.text = (maxStatsCharacter.resistencePlayer * 2).ToString("F0");
        // The cap size is shown through a localised key that ends in its numeric value.
        labSize.text =  LanguageManager.Instance.GetTextValue("InventaryCapSize"+maxStatsCharacter.capSize.ToString());
       

        labWins.text = GameManager.instance.playerManager.pStats_matchs_wins.ToString();
        labWins3Goals.text =GameManager.instance.playerManager.pStats_matchs_wins_3_goals.ToString();
        labMaxCups.text = GameManager.instance.playerManager.max_cups.ToString();
        // The found count is shown against the card list size minus one. For example, a 41-entry
        // list shows "n / 40".
        labFounded.text = GameManager.instance.playerManager.pCards_founded + " / " + (GameManager.instance.gameInfoManager.listCards.Count-1).ToString();
        // The top-scoring card's name always uses the "CharacterNNName" key, with idType padded to
        // two digits.
        labCardGoals.text =LanguageManager.Instance.GetTextValue("Character" + GameManager.instance.gameInfoManager.listCards[GameManager.instance.playerManager.cardsManager.GetCardWithMoreGoals()].idType.ToString("D2") + "Name");      
        int idMoreUsed= GameManager.instance.playerManager.cardsManager.GetCardMoreUsed();
        // The most-used card picks its key by type: Character cards use "CharacterNNName" and
        // every other type uses "SpellNNName".
        if(GameManager.instance.gameInfoManager.listCards[idMoreUsed].cardType== Structs.CardType.Character)
            labCardUsed.text = LanguageManager.Instance.GetTextValue("Character" + GameManager.instance.gameInfoManager.listCards[idMoreUsed].idType.ToString("D2") + "Name");
        else
            labCardUsed.text = LanguageManager.Instance.GetTextValue("Spell" + GameManager.instance.gameInfoManager.listCards[idMoreUsed].idType.ToString("D2") + "Name");

        // Sets up one CardItem per deck position. The selected deck's card list must hold at least
        // as many entries as listCardsDeck.
        for (int i = 0; i < listCardsDeck.Count; i++)
        {
           listCardsDeck[i].Setup(GameManager.instance.playerManager.listCardsSlots[GameManager.instance.playerManager.deckselected].listCards[i], Structs.CardUIType.Stadium);            
        }
        UpdateAverage();
        AndroidBack.instance.currentAction = OnClose;       
    }
    #endregion

    #region Design    
    #endregion

    #region Events   
    public void OnEditNick()
    {
        
        panelNick.Show();
    }

    public void OnClose()
    {
        // At the profile-edit tutorial step, closing sets two later steps in turn and reports each
        // to analytics, so the tutorial ends at FinFTUE.
        if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.EditarPerfil))
        {
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.CrearPerfil);
            AnalyticsManager.instance.FtueLandmark();
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.FinFTUE);
            AnalyticsManager.instance.FtueLandmark();
        }
            Hide();
    }
    #endregion

    #region Actions   
    #endregion


}
