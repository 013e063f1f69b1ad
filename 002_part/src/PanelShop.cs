/*
 * Shows the shop's six daily-deal slots and lets the player pay 5 gems to reroll them. Setup fills
 * the slots from values already cached on the player manager. OnRefreshDaily spends the gems, then
 * starts a coroutine that posts the player and stadium ids to the server. The coroutine decrypts
 * the JSON reply into a ShopDialy, copies its six id/amount/used triples into the player manager
 * and redraws through RefreshDaily. Reply slot n always goes to shopItems[n + 1], so shopItems[0]
 * gets no daily values but is still set up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Structs;
using System.Xml.Serialization;
using Text = System.Xml.Serialization;

public class PanelShop : MonoBehaviour
{
	/// <summary>
	/// Receives the decrypted reply: JsonUtility fills each field whose name matches a JSON key.
	/// RefreshDaily treats a used value of 1 as used and any other number as not used.
	/// </summary>
	private class ShopDialy
	{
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
	}

	public UIScrollView scrollShop;
	public UITable tableShop;
	public List<ShopBaseContent> shopItems;

	public PanelConfirm panelConfirm;
	public PanelTransitions panelWait;

	/// <summary>
	/// Redraws from cached values without contacting the server and hides both overlay panels at
	/// once. The table is repositioned only after the items are set up, so the layout and the
	/// scroll start reflect the filled slots.
	/// </summary>
	public void Setup()
	{
		RefreshDaily();
		panelWait.Hide(true);
		panelConfirm.Hide(true);
		tableShop.Reposition();
		scrollShop.ResetPosition();
	}

	IEnumerator _RefreshDaily()
	{
		WWWForm form = new WWWForm();
		form.AddField("idplayers", GameManager.instance.playerManager.idplayers);
		form.AddField("idstadium", GameManager.instance.playerManager.pStadium);

        // Create a download object
		var post = new WWW(GameManager.instance.gameVersionManager.urlWS + "refreshShop.php", form);
		// Waits for the request to finish; on an error nothing is copied and the displayed deals
		// stay as they were.
		yield return post;
        if (post.error != null)
        {
            GameManager.instance.networkDirector.CheckConnectionAndReconnect();
        }

        else
        {
            ShopDialy shopDialy = new ShopDialy();

			FenvotiaUtils.Log("RESP NEXT CHEST SAVE: " + post.text);
			// The body arrives encrypted; only the decrypted text is JSON.
			string textDecrypt = CryptManager.DecryptString(post.text);

			FenvotiaUtils.Log(textDecrypt);
			JsonUtility.FromJsonOverwrite(textDecrypt, shopDialy);

            FenvotiaUtils.Log("RESP SHOP: " + post.text);

			// Values go into the player manager first because RefreshDaily reads only from there,
			// which also keeps the new deals for later Setup calls.
			GameManager.instance.playerManager.shop_card0_id = shopDialy.shop_card0_id;
			GameManager.instance.playerManager.shop_card0_amount = shopDialy.shop_card0_amount;
			GameManager.instance.playerManager.shop_card0_used = shopDialy.shop_card0_used;

			GameManager.instance.playerManager.shop_card1_id = shopDialy.shop_card1_id;
			GameManager.instance.playerManager.shop_card1_amount = shopDialy.shop_card1_amount;
			GameManager.instance.playerManager.shop_card1_used = shopDialy.shop_card1_used;

			GameManager.instance.playerManager.shop_card2_id = shopDialy.shop_card2_id;
			GameManager.instance.playerManager.shop_card2_amount = shopDialy.shop_card2_amount;
			GameManager.instance.playerManager.shop_card2_used = shopDialy.shop_card2_used;

			GameManager.instance.playerManager.shop_card3_id = shopDialy.shop_card3_id;
			GameManager.instance.playerManager.shop_card3_amount = shopDialy.shop_card3_amount;
			GameManager.instance.playerManager.shop_card3_used = shopDialy.shop_card3_used;

			GameManager.instance.playerManager.shop_card4_id = shopDialy.shop_card4_id;
			GameManager.instance.playerManager.shop_card4_amount = shopDialy.shop_card4_amount;
			GameManager.instance.playerManager.shop_card4_used = shopDialy.shop_card4_used;

			GameManager.instance.playerManager.shop_card5_id = shopDialy.shop_card5_id;
			GameManager.instance.playerManager.shop_card5_amount = shopDialy.shop_card5_amount;
			GameManager.instance.playerManager.shop_card5_used = shopDialy.shop_card5_used;

			RefreshDaily();
        }
	}

	/// <summary>
	/// Maps cached slots 0–5 onto shopItems 1–6, so the list needs at least seven entries, each
	/// with a listContent[0]. Every item in the list then rebuilds itself through Setup.
	/// </summary>
	void RefreshDaily()
	{
		//Items del daily deal
		shopItems[1].listContent[0].idType = GameManager.instance.playerManager.shop_card0_id;
		shopItems[1].listContent[0].amount = GameManager.instance.playerManager.shop_card0_amount;
		shopItems[1].used = GameManager.instance.playerManager.shop_card0_used == 1;

		shopItems[2].listContent[0].idType = GameManager.instance.playerManager.shop_card1_id;
		shopItems[2].listContent[0].amount = GameManager.instance.playerManager.shop_card1_amount;
		shopItems[2].used = GameManager.instance.playerManager.shop_card1_used == 1;

		shopItems[3].listContent[0].idType = GameManager.instance.playerManager.shop_card2_id;
		shopItems[3].listContent[0].amount = GameManager.instance.playerManager.shop_card2_amount;
		shopItems[3].used = GameManager.instance.playerManager.shop_card2_used == 1;

		shopItems[4].listContent[0].idType = GameManager.instance.playerManager.shop_card3_id;
		shopItems[4].listContent[0].amount = GameManager.instance.playerManager.shop_card3_amount;
		shopItems[4].used = GameManager.instance.playerManager.shop_card3_used == 1;

		shopItems[5].listContent[0].idType = GameManager.instance.playerManager.shop_card4_id;
		shopItems[5].listContent[0].amount = GameManager.instance.playerManager.shop_card4_amount;
		shopItems[5].used = GameManager.instance.playerManager.shop_card4_used == 1;

		shopItems[6].listContent[0].idType = GameManager.instance.playerManager.shop_card5_id;
		shopItems[6].listContent[0].amount = GameManager.instance.playerManager.shop_card5_amount;
		shopItems[6].used = GameManager.instance.playerManager.shop_card5_used == 1;

		foreach (var item in shopItems)
		{
			item.Setup();
		}
	}

	//EVENTOS
	public void OnRefreshDaily()
	{
		// The 5-gem price is checked and deducted locally, saved and broadcast before the request
		// starts. With fewer than 5 gems only a localized message is shown.
		if (GameManager.instance.playerManager.pGems >= 5)
		{
			GameManager.instance.playerManager.pGems -= 5;
			GameManager.instance.playerManager.SaveUser(PlayerManager.UserFields.gems);

			EventsManager.CastChangePlayerStats();

			StartCoroutine(_RefreshDaily());
		}
		else
		{
			GameManager.instance.menuDirector.panelInfoText.ShowText(SmartLocalization.LanguageManager.Instance.GetTextValue("ShopNoGems"));
		}
	}
	//EVENTOS
	public void InfoDailyPack()
	{
		GameManager.instance.menuDirector.panelInfoText.ShowText(SmartLocalization.LanguageManager.Instance.GetTextValue("ShopInfoDaily"));
	}

}
