/*
 * Fills a pre-match panel with both players' names, levels, flags, photos and crests, then plays a
 * timed intro animation. The data comes from the game scene's player objects, the player manager,
 * the Facebook director and Photon room custom properties keyed as "p" + player id + suffix. Setup
 * must run before ShowAndHidePlayersName, because it records the containers' starting positions.
 * The coroutine resets the containers to those positions and later returns them there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PanelInfoMatch : PanelTransitions {

	[Header("INFO PLAYERS")]

	public UILabel labPlayer;
	public UILabel labOpp;
	public UISprite flagMe;
	public UISprite flagOpp;
	public Crest crestMe;
	public Crest crestOpp;
	public UIWidget containerPlayer;
	public UIWidget containerOpp;
	public UITexture imageFBMe;
	public UITexture imageFBOpp;
	public UILabel labLevelMe;
	public UILabel labLevelOpp;
	public GameObject VS;
	[HideInInspector]
	public Vector3 posInitPlayer;
	[HideInInspector]
	public Vector3 posInitOpp;
	[HideInInspector]
	public Vector3 posInitVS;

	void Start () {
	}

	public void Setup(){
		
		// These captured positions are where the containers restart and return to in the
		// animation, so they must be read before any tween moves them.
		posInitPlayer = containerPlayer.transform.localPosition;
		posInitOpp = containerOpp.transform.localPosition;
		posInitVS = VS.transform.localPosition;
		labPlayer.text = GameManager.instance.gameDirector.gameScene.playerMe.playerName;
		labLevelMe.text = GameManager.instance.gameDirector.gameScene.playerMe.level.ToString ();

		// Both flags depend on the local player's win count alone. With 2 wins both stay hidden;
		// with 3 or more both are shown.
		if (GameManager.instance.playerManager.pStats_matchs_wins < 3)
		{
			flagMe.gameObject.SetActive (false);
			flagOpp.gameObject.SetActive (false);
		} else {
			flagMe.gameObject.SetActive (true);
			flagOpp.gameObject.SetActive (true);
			// For example, player id 1 with property "p1flag" = "4" gives sprite "flag (4)". The
			// value must parse as an integer or int.Parse throws.
			flagMe.spriteName = "flag (" + int.Parse( PhotonNetwork.room.CustomProperties ["p" + GameManager.instance.networkDirector.myPlayerID + "flag"].ToString() ) + ")";	
			flagOpp.spriteName = "flag (" + int.Parse( PhotonNetwork.room.CustomProperties ["p" + GameManager.instance.networkDirector.oppPlayerID + "flag"].ToString() ) + ")";	
		}

		labOpp.text = GameManager.instance.gameDirector.gameScene.playerOpp.playerName;
		labLevelOpp.text = GameManager.instance.gameDirector.gameScene.playerOpp.level.ToString ();
		imageFBMe.mainTexture = GameManager.instance.facebookDirector.imageFB;
		// The opponent photo is hidden when no texture exists, so no empty image shows.
		imageFBOpp.gameObject.SetActive (GameManager.instance.facebookDirector.imageFBOpp != null);
		if (GameManager.instance.facebookDirector.imageFBOpp != null) {
			imageFBOpp.mainTexture = GameManager.instance.facebookDirector.imageFBOpp;
		}

		crestMe.Setup(GameManager.instance.playerManager.listCardsSlots [GameManager.instance.playerManager.deckselected]);

		// The opponent crest is built from three integers stored under the "idc", "idp" and "idd"
		// room properties.
		crestOpp.Setup( 
			int.Parse( PhotonNetwork.room.CustomProperties ["p" + GameManager.instance.networkDirector.oppPlayerID + "idc"].ToString() ),
			int.Parse( PhotonNetwork.room.CustomProperties ["p" + GameManager.instance.networkDirector.oppPlayerID + "idp"].ToString() ),
			int.Parse( PhotonNetwork.room.CustomProperties ["p" + GameManager.instance.networkDirector.oppPlayerID + "idd"].ToString() )
		);

		containerOpp.transform.localPosition = posInitOpp;
		containerPlayer.transform.localPosition = posInitPlayer;
		VS.SetActive (false);
	}

	IEnumerator _ShowAndHidePlayersName(){
		containerOpp.transform.localPosition = posInitOpp;
		containerPlayer.transform.localPosition = posInitPlayer;
		// Timeline: wait 0.5s, slide both to x = 0 over 0.3s, pop VS, hold 1.8s, then slide back
		// over 0.5s.
		yield return new WaitForSeconds (0.5f);
		containerPlayer.transform.DOLocalMoveX (0f, 0.3f).SetEase (Ease.OutQuad);
		containerOpp.transform.DOLocalMoveX (0f, 0.3f).SetEase (Ease.OutQuad);
		yield return new WaitForSeconds (0.3f);
		VS.SetActive (true);
		// The scale is reset because the previous run ended with VS scaled to zero.
		VS.transform.localScale = Vector3.one;
		VS.transform.localPosition = new Vector3 (0, -80, 0f);
		VS.transform.DOPunchScale (Vector3.one*0.4f,0.3f,5,1);
		yield return new WaitForSeconds (1.8f);
		containerPlayer.transform.DOLocalMoveX (posInitPlayer.x, 0.5f);
		containerOpp.transform.DOLocalMoveX (posInitOpp.x, 0.5f);
		VS.transform.DOScale (Vector3.zero, 0.3f).SetEase (Ease.InBack);
	}

	public void ShowAndHidePlayersName(){
		StartCoroutine (_ShowAndHidePlayersName ());
	}


}
