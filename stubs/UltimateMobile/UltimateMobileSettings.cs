// Stand-in for Stan's Assets Ultimate Mobile: UltimateMobileSettings with the store's products,
// one per PurchaseDirector.PurchaseItems name, priced plainly in US dollars.
using System.Collections.Generic;
using System.Globalization;

public class UM_InAppProduct
{
	public string id;
	public float ActualPriceValue;
	public string CurrencyCode = "USD";

	public string LocalizedPrice
	{
		get { return "$" + ActualPriceValue.ToString("0.00", CultureInfo.InvariantCulture); }
	}
}

public class UltimateMobileSettings
{
	public static readonly UltimateMobileSettings Instance = new UltimateMobileSettings();

	public List<UM_InAppProduct> InAppProducts = new List<UM_InAppProduct>();

	UltimateMobileSettings()
	{
		Add(1.99f, "WelcomePack");
		Add(0.99f, "GemsPack1", "GoldPack1", "Card1");
		Add(4.99f, "GemsPack2", "GoldPack2", "Card2", "EnormousSafe");
		Add(9.99f, "GemsPack3", "GoldPack3", "Card3", "ChampionSafe");
		Add(19.99f, "GemsPack4", "GoldPack4", "Card4", "SuperchampionSafe");
		Add(49.99f, "GemsPack5", "GoldPack5", "Card5");
		Add(99.99f, "GemsPack6", "GoldPack6");
		Add(2.99f, "Alignment");
	}

	void Add(float price, params string[] ids)
	{
		foreach (string id in ids)
			InAppProducts.Add(new UM_InAppProduct { id = id, ActualPriceValue = price });
	}

	/// <summary>Null for an id the store does not sell.</summary>
	public UM_InAppProduct GetProductById(string id)
	{
		return InAppProducts.Find(p => p.id == id);
	}
}
