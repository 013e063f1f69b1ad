// Stand-in for Stan's Assets Ultimate Mobile: UM_InAppPurchaseManager, the store's billing. It
// connects, and every purchase answers unpaid; only a test may set TestPurchasesSucceed.
using System;

public class UM_InAppPurchaseManager
{
	public static readonly UM_InAppPurchaseManager Client = new UM_InAppPurchaseManager();

	/// <summary>Set only by a test's own call: purchases then succeed.</summary>
	public static bool TestPurchasesSucceed;

	public event Action<UM_BillingConnectionResult> OnServiceConnected;
	public event Action<UM_PurchaseResult> OnPurchaseFinished;

	public bool IsConnected;

	public void Connect()
	{
		ServiceCallbacks.Post(delegate
		{
			IsConnected = true;
			if (OnServiceConnected != null)
				OnServiceConnected(new UM_BillingConnectionResult { isSuccess = true });
		});
	}

	/// <summary>Answers in the next frame: unpaid (response code 3, billing unavailable) unless a test allows it.</summary>
	public void Purchase(string productId)
	{
		bool paid = TestPurchasesSucceed;
		Console.WriteLine("UM_InAppPurchaseManager.Purchase: " + productId + (paid ? " paid (test)" : " unpaid"));
		UM_PurchaseResult result = new UM_PurchaseResult
		{
			product = UltimateMobileSettings.Instance.GetProductById(productId),
			isSuccess = paid,
			ResponceCode = paid ? 0 : 3,
			Google_PurchaseInfo = new GooglePurchaseTemplate { OrderId = "test-" + productId, Signature = string.Empty, OriginalJson = "{\"productId\":\"" + productId + "\"}" }
		};
		ServiceCallbacks.Post(delegate
		{
			if (OnPurchaseFinished != null)
				OnPurchaseFinished(result);
		});
	}

	/// <summary>Nothing was ever bought, so there is nothing to restore.</summary>
	public void RestorePurchases()
	{
		Console.WriteLine("UM_InAppPurchaseManager.RestorePurchases: nothing to restore");
	}
}

public class UM_BillingConnectionResult
{
	public bool isSuccess;
}

public class UM_PurchaseResult
{
	public UM_InAppProduct product;
	public bool isSuccess;
	public int ResponceCode;
	public GooglePurchaseTemplate Google_PurchaseInfo;
}

/// <summary>The Google Play receipt of a purchase.</summary>
public class GooglePurchaseTemplate
{
	public string OrderId;
	public string Signature;
	public string OriginalJson;
}
