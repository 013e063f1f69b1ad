using UnityEngine;
using DeltaDNA;

public class AnalyticsManager : MonoBehaviour
{
    public const string ENVIRONMENT_KEY = "YOUR_ENVIRONMENT_KEY";
    public const string COLLECT_URL = "https://collect-placeholder.deltadna.net/collect/api";
    public const string ENGAGE_URL = "https://engage-placeholder.deltadna.net";

    public static AnalyticsManager instance;

    void Awake()
    {
        instance = this;
    }

    public void Initialize()
    {
        DeltaDNA.DDNA.Instance.SetLoggingLevel(DeltaDNA.Logger.Level.ERROR);
        DeltaDNA.DDNA.Instance.ClientVersion = Application.version;
        DeltaDNA.DDNA.Instance.StartSDK();
    }

    #region GAME PARAMETERS

    private bool GetBool(BOOL_PARAMS boolParams)
    {
        return PersistentDataObject.instance.GetBool(boolParams);
    }

    private int GetInt(INT_PARAMS intParams)
    {
        return PersistentDataObject.instance.GetInt(intParams);
    }

    private float GetFloat(FLOAT_PARAMS floatParams)
    {
        return PersistentDataObject.instance.GetFloat(floatParams);
    }

    private string GetString(STRING_PARAMS stringParams)
    {
        return PersistentDataObject.instance.GetString(stringParams);
    }

    private void AddDefaultParams(ref GameEvent gameEvent)
    {
        //INT
        gameEvent.AddParam(INT_PARAMS.progressVictory.ToString(), GetInt(INT_PARAMS.progressVictory));
        gameEvent.AddParam(INT_PARAMS.progressTie.ToString(), GetInt(INT_PARAMS.progressTie));
        gameEvent.AddParam(INT_PARAMS.progressLose.ToString(), GetInt(INT_PARAMS.progressLose));
        gameEvent.AddParam(INT_PARAMS.progressMatches.ToString(), GetInt(INT_PARAMS.progressMatches));
        gameEvent.AddParam(INT_PARAMS.progressGoalsAgainst.ToString(), GetInt(INT_PARAMS.progressGoalsAgainst));
        gameEvent.AddParam(INT_PARAMS.progressGoalsInFavor.ToString(), GetInt(INT_PARAMS.progressGoalsInFavor));
        gameEvent.AddParam(INT_PARAMS.resourceBalanceGold.ToString(), GetInt(INT_PARAMS.resourceBalanceGold));
        gameEvent.AddParam(INT_PARAMS.resourceBalanceGems.ToString(), GetInt(INT_PARAMS.resourceBalanceGems));
        gameEvent.AddParam(INT_PARAMS.resourceBalanceCommonCards.ToString(), GetInt(INT_PARAMS.resourceBalanceCommonCards));
        gameEvent.AddParam(INT_PARAMS.resourceBalanceRareCards.ToString(),GetInt(INT_PARAMS.resourceBalanceRareCards));
        gameEvent.AddParam(INT_PARAMS.resourceBalanceEpicCards.ToString(), GetInt(INT_PARAMS.resourceBalanceEpicCards));
        gameEvent.AddParam(INT_PARAMS.resourceBalanceLegendaryCards.ToString(), GetInt(INT_PARAMS.resourceBalanceLegendaryCards));
        gameEvent.AddParam(INT_PARAMS.resourceBalanceCards.ToString(), GetInt(INT_PARAMS.resourceBalanceCards));
        gameEvent.AddParam(INT_PARAMS.resourceBalanceTrophy.ToString(), GetInt(INT_PARAMS.resourceBalanceTrophy));
        gameEvent.AddParam(STRING_PARAMS.commonScreen.ToString(), GetString(STRING_PARAMS.commonScreen));
        gameEvent.AddParam(BOOL_PARAMS.commonFirstSession.ToString(), GetBool(BOOL_PARAMS.commonFirstSession));
        gameEvent.AddParam(BOOL_PARAMS.commonJustPaid.ToString(), GetBool(BOOL_PARAMS.commonJustPaid));
        gameEvent.AddParam(INT_PARAMS.commonABTesting.ToString(), GetInt(INT_PARAMS.commonABTesting));
        gameEvent.AddParam(INT_PARAMS.userLevel.ToString(), GetInt(INT_PARAMS.userLevel));
        gameEvent.AddParam(INT_PARAMS.userScore.ToString(), GetInt(INT_PARAMS.userScore));
        gameEvent.AddParam(INT_PARAMS.userXP.ToString(), GetInt(INT_PARAMS.userXP));
        gameEvent.AddParam(STRING_PARAMS.clientVersion.ToString(), GetString(STRING_PARAMS.clientVersion));
        gameEvent.AddParam(STRING_PARAMS.soccerUserId.ToString(), GetString(STRING_PARAMS.soccerUserId));
    }

    void AddMissionParams(ref GameEvent gameEvent)
    {
        string missionID = GetString(STRING_PARAMS.missionID);
        gameEvent.AddParam(STRING_PARAMS.missionID.ToString(), missionID);
        string missionCategory = GetString(STRING_PARAMS.missionCategory);
        gameEvent.AddParam(STRING_PARAMS.missionCategory.ToString(), missionCategory);
        float missionDeckAverage = GetFloat(FLOAT_PARAMS.missionDeckAverage);
        gameEvent.AddParam(FLOAT_PARAMS.missionDeckAverage.ToString(), missionDeckAverage);
        string missionEventID = GetString(STRING_PARAMS.missionEventID);
        gameEvent.AddParam(STRING_PARAMS.missionEventID.ToString(), missionEventID);
        string missionDeck = GetString(STRING_PARAMS.missionDeck);
        gameEvent.AddParam(STRING_PARAMS.missionDeck.ToString(), missionDeck);
        string missionSand = GetString(STRING_PARAMS.missionSand);
        gameEvent.AddParam(STRING_PARAMS.missionSand.ToString(), missionSand);
        string missionLabel = missionEventID + "_" + missionDeck + "_" + missionDeckAverage;
        PersistentDataObject.instance.SetString(STRING_PARAMS.missionLabel, missionLabel);
        PersistentDataObject.instance.SetString(STRING_PARAMS.missionName, missionCategory + "_" + missionSand);
        gameEvent.AddParam(STRING_PARAMS.missionLabel.ToString(), GetString(STRING_PARAMS.missionLabel));
        gameEvent.AddParam(STRING_PARAMS.missionName.ToString(), GetString(STRING_PARAMS.missionName));
        gameEvent.AddParam(FLOAT_PARAMS.missionDeckAverageEnemy.ToString(), GetFloat(FLOAT_PARAMS.missionDeckAverageEnemy));
        gameEvent.AddParam(STRING_PARAMS.missionDeckEnemy.ToString(), GetString(STRING_PARAMS.missionDeckEnemy));
        gameEvent.AddParam(STRING_PARAMS.missionAlign.ToString(), GetString(STRING_PARAMS.missionAlign));
        gameEvent.AddParam(BOOL_PARAMS.isTutorial.ToString(), GetBool(BOOL_PARAMS.isTutorial));
    }

    void AddMissionCompletedParams(ref GameEvent gameEvent)
    {
        gameEvent.AddParam(BOOL_PARAMS.missionExtension.ToString(), GetBool(BOOL_PARAMS.missionExtension));
        gameEvent.AddParam(INT_PARAMS.missionGoalsAgainst.ToString(), GetInt(INT_PARAMS.missionGoalsAgainst));
        gameEvent.AddParam(INT_PARAMS.missionGoalsInFavor.ToString(), GetInt(INT_PARAMS.missionGoalsInFavor));
        gameEvent.AddParam(INT_PARAMS.missionMoves.ToString(), GetInt(INT_PARAMS.missionMoves));
        gameEvent.AddParam(INT_PARAMS.missionWinTrophy.ToString(), GetInt(INT_PARAMS.missionWinTrophy));
    }

    void AddMissionFailedParams(ref GameEvent gameEvent)
    {
        gameEvent.AddParam(BOOL_PARAMS.missionExtension.ToString(), GetBool(BOOL_PARAMS.missionExtension));
        gameEvent.AddParam(INT_PARAMS.missionGoalsAgainst.ToString(), GetInt(INT_PARAMS.missionGoalsAgainst));
        gameEvent.AddParam(INT_PARAMS.missionGoalsInFavor.ToString(), GetInt(INT_PARAMS.missionGoalsInFavor));
        gameEvent.AddParam(INT_PARAMS.missionMoves.ToString(), GetInt(INT_PARAMS.missionMoves));
        gameEvent.AddParam(INT_PARAMS.missionDuration.ToString(), GetInt(INT_PARAMS.missionDuration));
        gameEvent.AddParam(INT_PARAMS.missionLoseTrophy.ToString(), GetInt(INT_PARAMS.missionLoseTrophy));
    }

    void AddMissionAbandonedParams(ref GameEvent gameEvent)
    {
        gameEvent.AddParam(BOOL_PARAMS.missionExtension.ToString(), GetBool(BOOL_PARAMS.missionExtension));
        gameEvent.AddParam(INT_PARAMS.missionGoalsAgainst.ToString(), GetInt(INT_PARAMS.missionGoalsAgainst));
        gameEvent.AddParam(INT_PARAMS.missionGoalsInFavor.ToString(), GetInt(INT_PARAMS.missionGoalsInFavor));
        gameEvent.AddParam(INT_PARAMS.missionMoves.ToString(), GetInt(INT_PARAMS.missionMoves));
        gameEvent.AddParam(INT_PARAMS.missionDuration.ToString(), GetInt(INT_PARAMS.missionDuration));
        gameEvent.AddParam(INT_PARAMS.missionLoseTrophy.ToString(), GetInt(INT_PARAMS.missionLoseTrophy));
    }

    void AddMovementParams(ref GameEvent gameEvent)
    {
        gameEvent.AddParam(STRING_PARAMS.nombreCarta.ToString(), GetString(STRING_PARAMS.nombreCarta));
        gameEvent.AddParam(INT_PARAMS.nivelCarta.ToString(), GetInt(INT_PARAMS.nivelCarta));
        gameEvent.AddParam(INT_PARAMS.progresoCarta.ToString(), GetInt(INT_PARAMS.progresoCarta));
        gameEvent.AddParam(INT_PARAMS.progresoTotalCarta.ToString(), GetInt(INT_PARAMS.progresoTotalCarta));
        gameEvent.AddParam(BOOL_PARAMS.tocaPelota.ToString(), GetBool(BOOL_PARAMS.tocaPelota));
        gameEvent.AddParam(INT_PARAMS.tocaJugador.ToString(), GetInt(INT_PARAMS.tocaJugador));
        gameEvent.AddParam(BOOL_PARAMS.hizoGol.ToString(), GetBool(BOOL_PARAMS.hizoGol));
        gameEvent.AddParam(INT_PARAMS.progresoHabilidades.ToString(), GetInt(INT_PARAMS.progresoHabilidades));
    }

    void AddEventsParams(ref GameEvent gameEvent)
    {
        gameEvent.AddParam(INT_PARAMS.EventTotalLevels.ToString(), GetInt(INT_PARAMS.EventTotalLevels));
        gameEvent.AddParam(INT_PARAMS.EventLevelCheckpoint1.ToString(), GetInt(INT_PARAMS.EventLevelCheckpoint1));
        gameEvent.AddParam(INT_PARAMS.EventLevelCheckpoint2.ToString(), GetInt(INT_PARAMS.EventLevelCheckpoint2));
        gameEvent.AddParam(INT_PARAMS.EventLevelCheckpoint3.ToString(), GetInt(INT_PARAMS.EventLevelCheckpoint3));
        gameEvent.AddParam(INT_PARAMS.EventLevelCheckpoint4.ToString(), GetInt(INT_PARAMS.EventLevelCheckpoint4));
    }

    private void RecordEvent(GameEvent gameEvent)
    {
        DDNA.Instance.RecordEvent(gameEvent);
    }

    #endregion //GAME PARAMETERS

    #region GAME EVENTS

    public void MissionCompleted()
    {
#if UNITY_IOS || UNITY_ANDROID
        Product product = new Product();
        Product productspent = new Product();
        GameEvent gameEvent = new GameEvent("missionCompleted");
        AddDefaultParams(ref gameEvent);
        AddMissionParams(ref gameEvent);
        AddMissionCompletedParams(ref gameEvent);
        RecordEvent(gameEvent);
#endif
    }

    public void MissionStarted()
    {
#if UNITY_IOS || UNITY_ANDROID
        GameEvent gameEvent = new GameEvent("missionStarted");
        AddDefaultParams(ref gameEvent);
        AddMissionParams(ref gameEvent);
        RecordEvent(gameEvent);
#endif
    }

    public void MissionFailed()
    {
#if UNITY_IOS || UNITY_ANDROID
        GameEvent gameEvent = new GameEvent("missionFailed");
        AddDefaultParams(ref gameEvent);
        AddMissionParams(ref gameEvent);
        AddMissionFailedParams(ref gameEvent);
        RecordEvent(gameEvent);
#endif
    }

    public void MissionAbandoned()
    {
#if UNITY_IOS || UNITY_ANDROID
        GameEvent gameEvent = new GameEvent("missionAbandoned");
        AddDefaultParams(ref gameEvent);
        AddMissionParams(ref gameEvent);
        AddMissionAbandonedParams(ref gameEvent);
        RecordEvent(gameEvent);
#endif
    }

    public void ScreenChange()
    {
#if UNITY_IOS || UNITY_ANDROID
        GameEvent gameEvent = new GameEvent("screenChange");
        AddDefaultParams(ref gameEvent);
        gameEvent.AddParam(STRING_PARAMS.screenNext.ToString(), GetString(STRING_PARAMS.screenNext));
        RecordEvent(gameEvent);
#endif
    }

    public void UseGUI()
    {
#if UNITY_IOS || UNITY_ANDROID
        GameEvent gameEvent = new GameEvent("useGUI");
        AddDefaultParams(ref gameEvent);
        gameEvent.AddParam(STRING_PARAMS.guiInteractor.ToString(), GetString(STRING_PARAMS.guiInteractor));
        RecordEvent(gameEvent);
#endif
    }

    public void FtueLandmark()
    {
#if UNITY_IOS || UNITY_ANDROID
        int ftueStepNumber = PersistentDataObject.instance.GetInt(INT_PARAMS.ftueStepNumber);
        GameEvent gameEvent = new GameEvent("ftueLandmark");
        gameEvent.AddParam(INT_PARAMS.ftueStepNumber.ToString(), ftueStepNumber);
        gameEvent.AddParam(STRING_PARAMS.ftueStepName.ToString(), GetString(STRING_PARAMS.ftueStepName));
        if (ftueStepNumber > GameManager.instance.ftueStep)
        {
            RecordEvent(gameEvent);
            GameManager.instance.ftueStep = ftueStepNumber;
            GameManager.instance.UpdateGameStepInfo();
        }
#endif
    }

    public void BuyGold()
    {
#if UNITY_IOS || UNITY_ANDROID
        Product product = new Product();
        Product productspent = new Product();
        GameEvent gameEvent = new GameEvent("buy");
        AddDefaultParams(ref gameEvent);
        gameEvent.AddParam("transactionName", GetString(STRING_PARAMS.productName));
        product.AddVirtualCurrency("GOLD", "GRIND", GetInt(INT_PARAMS.productAmount));
        productspent.AddVirtualCurrency("GEM", "PREMIUM", GetInt(INT_PARAMS.productCost));
        gameEvent.AddParam("transactionType", "BUY");
        gameEvent.AddParam("productsSpent", productspent);
        gameEvent.AddParam("productsReceived", product);
        RecordEvent(gameEvent);
#endif
    }

    public void BuyGems()
    {
#if UNITY_IOS || UNITY_ANDROID
        Product product = new Product();
        Product productspent = new Product();
        GameEvent gameEvent = new GameEvent("transaction");
        AddDefaultParams(ref gameEvent);
        gameEvent.AddParam("transactionName", GetString(STRING_PARAMS.productName));
        gameEvent.AddParam("transactionServer", GetString(STRING_PARAMS.transactionServer));
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            gameEvent.AddParam("transactionReceiptSignature", GetString(STRING_PARAMS.transactionReceiptSignature));
            gameEvent.AddParam("transactionID", GetString(STRING_PARAMS.transactionID));
            gameEvent.AddParam("transactionReceipt", GetString(STRING_PARAMS.transactionReceipt));
        }
        gameEvent.AddParam("productID", GetString(STRING_PARAMS.productID));
        product.AddVirtualCurrency("GEM", "PREMIUM", GetInt(INT_PARAMS.productAmount));
        product.AddItem("IAP_" + GetString(STRING_PARAMS.productName) + "_" + GetInt(INT_PARAMS.progressMatches), "ABSTRACT", 1);
        string currency = GetString(STRING_PARAMS.currencyCode);
        productspent.SetRealCurrency(currency, Product.ConvertCurrency(currency, GetInt(INT_PARAMS.realCurrencyAmount)));
        gameEvent.AddParam("transactionType", "PURCHASE");
        gameEvent.AddParam("productsSpent", productspent);
        gameEvent.AddParam("productsReceived", product);
        RecordEvent(gameEvent);
#endif
    }

    public void BuyChest()
    {
#if UNITY_IOS || UNITY_ANDROID
        Product product = new Product();
        Product productspent = new Product();
        GameEvent gameEvent = new GameEvent("buy");
        AddDefaultParams(ref gameEvent);
        gameEvent.AddParam("transactionName", GetString(STRING_PARAMS.productName));
        for (int i = 0; i < GameManager.instance.chestsManager.currentRewards.Count; i++)
        {
            product.AddItem(GameManager.instance.gameInfoManager.listCards[GameManager.instance.chestsManager.currentRewards[i].idCard].cardName,
                "CARD", GameManager.instance.chestsManager.currentRewards[i].amountReward);
        }
        productspent.AddVirtualCurrency("GEM", "PREMIUM", GetInt(INT_PARAMS.productCost));
        gameEvent.AddParam("transactionType", "BUY");
        gameEvent.AddParam("productsSpent", productspent);
        gameEvent.AddParam("productsReceived", product);
        RecordEvent(gameEvent);
#endif
    }

    public void BuyCard(Structs.ShopCostType costType)
    {
#if UNITY_IOS || UNITY_ANDROID
        Product product = new Product();
        Product productspent = new Product();
        GameEvent gameEvent = new GameEvent("buy");
        AddDefaultParams(ref gameEvent);
        gameEvent.AddParam("transactionName", "carta");
        product.AddItem(GetString(STRING_PARAMS.itemName) + GetString(STRING_PARAMS.itemRarity),
                "CARD", GetInt(INT_PARAMS.productAmount));
        if (costType.Equals(Structs.ShopCostType.Coins))
        {
            productspent.AddVirtualCurrency("GOLD", "GRIND", PersistentDataObject.instance.GetInt(INT_PARAMS.productCost));
        }
        else
        {
            productspent.AddVirtualCurrency("GEM", "PREMIUM", PersistentDataObject.instance.GetInt(INT_PARAMS.productCost));
        }
        gameEvent.AddParam("transactionType", "BUY");
        gameEvent.AddParam("productsSpent", productspent);
        gameEvent.AddParam("productsReceived", product);
        RecordEvent(gameEvent);
#endif
    }

    public void BuyAlignment()
    {
#if UNITY_IOS || UNITY_ANDROID
        Product product = new Product();
        Product productspent = new Product();
        GameEvent gameEvent = new GameEvent("buy");
        AddDefaultParams(ref gameEvent);
        gameEvent.AddParam("transactionName", "alineacion");
        product.AddItem(GetString(STRING_PARAMS.itemName), "ALIGN", 1);
        productspent.AddVirtualCurrency("GOLD", "GRIND", PersistentDataObject.instance.GetInt(INT_PARAMS.productCost));
        gameEvent.AddParam("transactionType", "BUY");
        gameEvent.AddParam("productsSpent", productspent);
        gameEvent.AddParam("productsReceived", product);
        RecordEvent(gameEvent);
#endif
    }

    public void BuyWelcomePack(int gems, int gold)
    {
#if UNITY_IOS || UNITY_ANDROID
        Product product = new Product();
        Product productspent = new Product();
        GameEvent gameEvent = new GameEvent("transaction");
        AddDefaultParams(ref gameEvent);
        gameEvent.AddParam("transactionName", GetString(STRING_PARAMS.productName));
        gameEvent.AddParam("transactionServer", GetString(STRING_PARAMS.transactionServer));
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            gameEvent.AddParam("transactionReceiptSignature", GetString(STRING_PARAMS.transactionReceiptSignature));
            gameEvent.AddParam("transactionID", GetString(STRING_PARAMS.transactionID));
            gameEvent.AddParam("transactionReceipt", GetString(STRING_PARAMS.transactionReceipt));
        }
        gameEvent.AddParam("productID", GetString(STRING_PARAMS.productID));
        product.AddVirtualCurrency("GEM", "PREMIUM", gems);
        product.AddVirtualCurrency("GOLD", "GRIND", gold);
        product.AddItem("IAP_" + GetString(STRING_PARAMS.productName) + "_" + GetInt(INT_PARAMS.progressMatches), "ABSTRACT", 1);
        string currency = GetString(STRING_PARAMS.currencyCode);
        productspent.SetRealCurrency(currency, Product.ConvertCurrency(currency, GetInt(INT_PARAMS.realCurrencyAmount)));
        gameEvent.AddParam("transactionType", "PURCHASE");
        gameEvent.AddParam("productsSpent", productspent);
        gameEvent.AddParam("productsReceived", product);
        RecordEvent(gameEvent);
#endif
    }

    public void BuyStadiumOffer()
    {
#if UNITY_IOS || UNITY_ANDROID
        Product product = new Product();
        Product productspent = new Product();
        GameEvent gameEvent = new GameEvent("transaction");
        AddDefaultParams(ref gameEvent);
        gameEvent.AddParam("transactionType", "PURCHASE");
        gameEvent.AddParam("productsSpent", productspent);
        gameEvent.AddParam("productsReceived", product);
        RecordEvent(gameEvent);
#endif
    }

    public void SocialLogin()
    {
#if UNITY_IOS || UNITY_ANDROID
        Product product = new Product();
        Product productspent = new Product();
        GameEvent gameEvent = new GameEvent("social_login");
        AddDefaultParams(ref gameEvent);
        gameEvent.AddParam("transactionName", "login");
        gameEvent.AddParam("transactionType", "OTHER");
        gameEvent.AddParam("productsSpent", productspent);
        gameEvent.AddParam("productsReceived", product);
        RecordEvent(gameEvent);
#endif
    }

    public void SocialLogout()
    {
#if UNITY_IOS || UNITY_ANDROID
        GameEvent gameEvent = new GameEvent("social_logout");
        AddDefaultParams(ref gameEvent);
        RecordEvent(gameEvent);
#endif
    }

    public void SocialAction()
    {
#if UNITY_IOS || UNITY_ANDROID
        GameEvent gameEvent = new GameEvent("social_action");
        AddDefaultParams(ref gameEvent);
        gameEvent.AddParam(STRING_PARAMS.guiInteractor.ToString(), GetString(STRING_PARAMS.guiInteractor));
        RecordEvent(gameEvent);
#endif
    }

    public void Movement()
    {
#if UNITY_IOS || UNITY_ANDROID
        GameEvent gameEvent = new GameEvent("movimiento");
        AddDefaultParams(ref gameEvent);
        AddMovementParams(ref gameEvent);
        RecordEvent(gameEvent);
#endif
    }

    public void OpenChest()
    {
#if UNITY_IOS || UNITY_ANDROID
        Product product = new Product();
        Product productspent = new Product();
        GameEvent gameEvent = new GameEvent("abrirCofre");
        AddDefaultParams(ref gameEvent);
        gameEvent.AddParam(STRING_PARAMS.tipoCofre.ToString(), GetString(STRING_PARAMS.tipoCofre));
        gameEvent.AddParam("transactionName", "cofre");
        for (int i = 0; i < GameManager.instance.chestsManager.currentRewards.Count; i++)
        {
            if (GameManager.instance.chestsManager.currentRewards[i].rewardType.Equals(Structs.RewardType.Coins))
            {
                product.AddVirtualCurrency("GOLD", "GRIND", GameManager.instance.chestsManager.currentRewards[i].amountReward);
            }
            else if (GameManager.instance.chestsManager.currentRewards[i].rewardType.Equals(Structs.RewardType.Gems))
            {
                product.AddVirtualCurrency("GEM", "PREMIUM", GameManager.instance.chestsManager.currentRewards[i].amountReward);
            }
            else
            {
                RewardChest reward = GameManager.instance.chestsManager.currentRewards[i];
                product.AddItem(GameManager.instance.gameInfoManager.listCards[reward.idCard].cardName +
                    "-" + GameManager.instance.gameInfoManager.listCards[reward.idCard].cardRarity.ToString(), "CARD", reward.amountReward);
            }
        }
        gameEvent.AddParam("transactionType", "REWARD");
        gameEvent.AddParam("productsSpent", productspent);
        gameEvent.AddParam("productsReceived", product);
        RecordEvent(gameEvent);
#endif
    }

    public void UpgradeCard()
    {
#if UNITY_IOS || UNITY_ANDROID
        Product product = new Product();
        Product productspent = new Product();
        GameEvent gameEvent = new GameEvent("mejorarCarta");
        AddDefaultParams(ref gameEvent);
        gameEvent.AddParam(INT_PARAMS.nivelCarta.ToString(), GetInt(INT_PARAMS.nivelCarta));
        gameEvent.AddParam("transactionName", GetString(STRING_PARAMS.itemName) + "-" + GetString(STRING_PARAMS.itemRarity));
        product.AddItem(GetString(STRING_PARAMS.itemName) + "-" + GetString(STRING_PARAMS.itemRarity), "CARD", 0);
        productspent.AddVirtualCurrency("GOLD", "GRIND", GetInt(INT_PARAMS.itemCost));
        gameEvent.AddParam("transactionType", "OTHER");
        gameEvent.AddParam("productsSpent", productspent);
        gameEvent.AddParam("productsReceived", product);
        RecordEvent(gameEvent);
#endif
    }

    public void Retire()
    {
#if UNITY_IOS || UNITY_ANDROID
        GameEvent gameEvent = new GameEvent("retirada");
        AddDefaultParams(ref gameEvent);
        gameEvent.AddParam(STRING_PARAMS.missionName.ToString(), GetString(STRING_PARAMS.missionName));
        RecordEvent(gameEvent);
#endif
    }

    public void ShowEvent()
    {
#if UNITY_IOS || UNITY_ANDROID
        GameEvent gameEvent = new GameEvent("EventoMostrar");
        AddDefaultParams(ref gameEvent);
        AddEventsParams(ref gameEvent);
        RecordEvent(gameEvent);
#endif
    }

    public void CheckpointEvent()
    {
#if UNITY_IOS || UNITY_ANDROID
        GameEvent gameEvent = new GameEvent("EventoCheckpoint");
        AddDefaultParams(ref gameEvent);
        gameEvent.AddParam(INT_PARAMS.EventCheckpointNumber.ToString(), GetInt(INT_PARAMS.EventCheckpointNumber));
        AddEventsParams(ref gameEvent);
        RecordEvent(gameEvent);
#endif
    }

    public void CompletedEvent()
    {
#if UNITY_IOS || UNITY_ANDROID
        GameEvent gameEvent = new GameEvent("EventoCompletado");
        AddDefaultParams(ref gameEvent);
        AddEventsParams(ref gameEvent);
        RecordEvent(gameEvent);
#endif
    }

    #endregion //GAME EVENTS

    #region NO MOVER!!!

    public void CustomADRequest()
    {

    }

    public void CustomADFail()
    {

    }

    public void CustomADServed()
    {

    }

    public void CustomADSuccess()
    {

    }

    public void CustomADInterrupt()
    {

    }

    public void SocialShare()
    {

    }

    public void SocialChallenge()
    { }

    public void SocialAsk()
    { }

    public void SocialHelp()
    { }

    public void SocialReward()
    { }

    public void DailyReward()
    { }
    #endregion //NO MOVER!!!
}
