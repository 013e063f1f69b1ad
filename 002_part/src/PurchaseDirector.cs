/*
 * Wraps the in-app purchase client. Init connects billing and records a currency code, and
 * PurchaseItem starts a purchase for an enum value whose name is sent as the product id. The
 * finish handler, subscribed only while the component is enabled, stores transaction data and
 * completes the shop item that started the purchase. isPurchasing is set by PurchaseItem and
 * cleared when the flow ends, and OnApplicationFocus reads it.
 */
using UnityEngine;
using System;
using SmartLocalization;

public class PurchaseDirector : MonoBehaviour
{
    /// <summary>
    /// Member names double as store product ids: PurchaseItem sends item.ToString() and the finish
    /// handler parses result.product.id back with Enum.Parse, so renaming a member changes the
    /// requested id.
    /// </summary>
    public enum PurchaseItems
    {
        WelcomePack = 0,
        GemsPack1 = 1,
        GemsPack2 = 2,
        GemsPack3 = 3,
        GemsPack4 = 4,
        GemsPack5 = 5,
        GemsPack6 = 6,
        GoldPack1 = 7,
        GoldPack2 = 8,
        GoldPack3 = 9,
        GoldPack4 = 10,
        GoldPack5 = 11,
        GoldPack6 = 12,
        EnormousSafe = 13,
        ChampionSafe = 14,
        SuperchampionSafe = 15,
        Card1 = 16,
        Card2 = 17,
        Card3 = 18,
        Card4 = 19,
        Card5 = 20,
        Alignment = 21,
    }

    /// <summary>
    /// Holds only the latest purchase's shop item, which the finish handler completes on success,
    /// so one purchase is tracked at a time.
    /// </summary>
    public ShopBaseContent shopItem;
    public bool isInitialized;
    public bool isPurchasing;

    void Start()
    {
        GameManager.instance.purchaseDirector = this;
        isPurchasing = false;
    }

    /// <summary>
    /// Closes the shop's wait panel as soon as the app regains focus during a pending purchase,
    /// independent of the finish callback.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (focus && isPurchasing)
        {
            GameManager.instance.menuDirector.panelMenu.panelScreens.panelShop.panelWait.Hide();
        }
    }

    void OnDisable()
    {
        UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFlowFinishedAction;
    }

    void OnEnable()
    {
        UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;
    }

    public void Init()
    {
        // USD is the default; the connection handler overwrites it with the first configured
        // product's currency code when billing connects and that code is non-empty.
        PersistentDataObject.instance.SetString(STRING_PARAMS.currencyCode, "USD");

        if (!UM_InAppPurchaseManager.Client.IsConnected)
        {
            UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
            UM_InAppPurchaseManager.Client.Connect();
        }
    }

    public void PurchaseItem(PurchaseItems item, ShopBaseContent shopItem)
    {
        isPurchasing = true;
        this.shopItem = shopItem;

        UM_InAppPurchaseManager.Client.Purchase(item.ToString());
    }

    public void RestorePurchases()
    {
        UM_InAppPurchaseManager.Client.RestorePurchases();
    }

    void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
    {
        PurchaseItems purchaseResult = (PurchaseItems)Enum.Parse(typeof(PurchaseItems), result.product.id);

        FenvotiaUtils.Log("Product " + result.product.id + " purchase " + result.isSuccess);

        if (result.isSuccess)
        {
            FenvotiaUtils.Log("Antes de analiticas");
            // Rounded to the nearest integer, so a price of 4.99 is stored as 5.
            PersistentDataObject.instance.SetInt(INT_PARAMS.realCurrencyAmount, Mathf.RoundToInt(result.product.ActualPriceValue));

            if (Application.platform == RuntimePlatform.Android)
            {
                PersistentDataObject.instance.SetString(STRING_PARAMS.transactionReceiptSignature, result.Google_PurchaseInfo.Signature);
                PersistentDataObject.instance.SetString(STRING_PARAMS.transactionID, result.Google_PurchaseInfo.OrderId);
                PersistentDataObject.instance.SetString(STRING_PARAMS.transactionReceipt, result.Google_PurchaseInfo.OriginalJson);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
            }
            PersistentDataObject.instance.SetString(STRING_PARAMS.productID, result.product.id);
            FenvotiaUtils.Log("Antes de shopitem");
            shopItem.CompleteBuyShop();
        }
        else if (result.ResponceCode != -1005)
        {
            GameManager.instance.panelMessagesDirector.ShowMessage1Button(LanguageManager.Instance.GetTextValue("TiendaErrorTitulo"),
                                                                LanguageManager.Instance.GetTextValue("TiendaErrorTexto"),
                                                                LanguageManager.Instance.GetTextValue("ButtonOK"),null);
        }
        FenvotiaUtils.Log("Antes de panelwait");
        // Runs after every result, success or failure, so the panel closes and isPurchasing is
        // cleared each time.
        GameManager.instance.menuDirector.panelMenu.panelScreens.panelShop.panelWait.Hide();
        isPurchasing = false;
    }


    void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
    {
        // Removing itself makes the handler fire once per connect attempt; isInitialized is set
        // even when connecting fails.
        UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnectFinishedAction;
        isInitialized = true;

        if (result.isSuccess)
        {
            FenvotiaUtils.Log("Billing init Success");
            UM_InAppProduct item = UltimateMobileSettings.Instance.InAppProducts[0];
            string code = item.CurrencyCode;
            if (code.Length > 0)
            {
                PersistentDataObject.instance.SetString(STRING_PARAMS.currencyCode, item.CurrencyCode);
            }
        }
        else
        {
            FenvotiaUtils.Log("Billing init Failed");
        }

    }
}
