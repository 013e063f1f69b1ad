/*
 * Fills and shows the end-of-match screen from a match result and the chest slot that received the
 * reward. Setup takes the local player's data from the player manager, and the opponent's crest,
 * name and flag from the Photon room's custom properties. It then sets scores, goal balls,
 * banners, particles, trophies, chest and coin rewards, and a result sound for a win, loss or tie.
 * GoHome advances matching first-time-user steps, leaves the network room, hides the panel and
 * exits the game; both methods are virtual so a subclass can replace them.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using SmartLocalization;

public class PanelGameover : PanelTransitions {
	public UISprite profileMe;
	public UISprite profileOpp;
	public ParticleSystem particleWinner;
	public Crest crestMe;
	public Crest crestOpp;
	public UILabel labScoreMe;
	public UILabel labScoreOpp;
	public UILabel labMe;
	public UILabel labOpp;
	public UITexture imageFBMe;
	public UITexture imageFBOpp;
	public GameObject lightsMe;
	public GameObject lightsOpp;
	public UISprite flagMe;
	public UISprite flagOpp;
	public UILabel labChestName;
	public UITexture chestTexture;
	public GameObject containerTrophies;
	public UILabel labTrophies;
	public ParticleSystem particleWin;
	public ParticleSystem particleLose;
	public List<UISprite> listBallsMe;
	public List<UISprite> listBallsOpp;
	public Transform containerMe;
	public Transform containerOpp;
	public GameObject containerChest;
	public GameObject containerCoins;
	public UILabel labCoins;
	public GameObject winnerBanner;
	public UILabel tieBanner;

	/// <summary>
	/// idSlot is the chest slot granted for a win; a negative value takes the no-free-slot branch
	/// below.
	/// </summary>
	public virtual void Setup(Structs.ResultMatch result, int idSlot){
		Show(0f);

		crestMe.Setup(GameManager.instance.playerManager.listCardsSlots[GameManager.instance.playerManager.deckselected]);
		// The opponent's crest parts are read from room custom properties under keys p + opponent
		// id + idc, idp and idd, and parsed as integers. The name and flag below use the same key
		// scheme.
		crestOpp.Setup(
			int.Parse(PhotonNetwork.room.CustomProperties["p" + GameManager.instance.networkDirector.oppPlayerID + "idc"].ToString()),
			int.Parse(PhotonNetwork.room.CustomProperties["p" + GameManager.instance.networkDirector.oppPlayerID + "idp"].ToString()),
			int.Parse(PhotonNetwork.room.CustomProperties["p" + GameManager.instance.networkDirector.oppPlayerID + "idd"].ToString())
		);
		// Tutorial names are used while the player has fewer than 3 wins, or exactly 3 with this
		// match won, so 3 wins and a loss shows real nicknames. The trophies container below is
		// shown in exactly the other cases.
		if (GameManager.instance.playerManager.pStats_matchs_wins < 3 || (GameManager.instance.playerManager.pStats_matchs_wins == 3 && result == Structs.ResultMatch.WinMe))
		{
			labMe.text = LanguageManager.Instance.GetTextValue("TutorialJugador");
			labOpp.text = LanguageManager.Instance.GetTextValue("TutorialEntrenador");
		} else {
			labMe.text = GameManager.instance.playerManager.nickname;
			labOpp.text = PhotonNetwork.room.CustomProperties["p" + GameManager.instance.networkDirector.oppPlayerID + "name"].ToString();
		}
		labScoreMe.text = GameManager.instance.gameDirector.gameScene.playerMe.goals.ToString();
		labScoreOpp.text = GameManager.instance.gameDirector.gameScene.playerOpp.goals.ToString();
		lightsMe.SetActive(result == Structs.ResultMatch.WinMe);
		lightsOpp.SetActive(result == Structs.ResultMatch.WinOpp);

		// Sprite names follow the pattern flag (N), so flag id 12 gives flag (12).
		flagMe.spriteName = "flag (" + GameManager.instance.playerManager.idflag + ")";
		flagOpp.spriteName = "flag (" + PhotonNetwork.room.CustomProperties["p" + GameManager.instance.networkDirector.oppPlayerID + "flag"].ToString() + ")";

		imageFBMe.mainTexture = GameManager.instance.facebookDirector.imageFB;
		imageFBOpp.mainTexture = GameManager.instance.facebookDirector.imageFBOpp;

		containerTrophies.SetActive(GameManager.instance.playerManager.pStats_matchs_wins > 3 || (GameManager.instance.playerManager.pStats_matchs_wins == 3 && result != Structs.ResultMatch.WinMe));

		if(result == Structs.ResultMatch.WinMe){
			particleWinner.transform.position = profileMe.transform.position;
			particleWinner.Play();
			profileMe.spriteName = "ProfileWin";
			profileOpp.spriteName = "Profile";

			winnerBanner.SetActive(true);
			tieBanner.gameObject.SetActive(false);
			// The trophy delta comes from the current stadium's entry: + trophies_win on a win, -
			// trophies_lose on a loss and +0 on a tie.
			labTrophies.text = "+" + GameManager.instance.gameInfoManager.listStadiums[GameManager.instance.playerManager.pStadium].trophies_win;
			// The winner banner moves horizontally over the winner's container and keeps its own
			// height.
			winnerBanner.transform.localPosition = new Vector3(containerMe.transform.localPosition.x, winnerBanner.transform.localPosition.y, 0f);
			particleWin.Play();
			// A non-negative slot shows the next chest type's localized name, with a two-digit key
			// (type 3 gives TiendaCaja03), and its texture. Otherwise a slots-full message with
			// texture 99 is shown.
			if (idSlot >= 0) {
				labChestName.text = LanguageManager.Instance.GetTextValue("TiendaCaja" + GameManager.instance.playerManager.next_chest_type.ToString("D2"));
				chestTexture.mainTexture = AssetBundleDirector.instance.LoadChestTexture(GameManager.instance.playerManager.next_chest_type);
			} else {
				labChestName.text = LanguageManager.Instance.GetTextValue("CajasSlotsFull");
				chestTexture.mainTexture = AssetBundleDirector.instance.LoadChestTexture(99);
			}
			containerChest.SetActive(true);
			containerCoins.SetActive(true);
			// The coin reward text is read from the match panel's showCoins value.
			labCoins.text = "+" + GameManager.instance.menuDirector.panelMenu.panelScreens.panelMatch.showCoins;

			AkSoundEngine.PostEvent("State_Win", this.gameObject);

		}
		else if(result == Structs.ResultMatch.WinOpp){
			particleWinner.transform.position = profileOpp.transform.position;
			particleWinner.Play();
			profileMe.spriteName = "Profile";
			profileOpp.spriteName = "ProfileWin";

			winnerBanner.SetActive(true);
			tieBanner.gameObject.SetActive(false);
			labTrophies.text = "-" + GameManager.instance.gameInfoManager.listStadiums[GameManager.instance.playerManager.pStadium].trophies_lose;
			winnerBanner.transform.localPosition = new Vector3(containerOpp.transform.localPosition.x, winnerBanner.transform.localPosition.y, 0f);
			particleLose.Play();
			containerChest.SetActive(false);
			containerCoins.SetActive(false);

			AkSoundEngine.PostEvent("State_Lose", this.gameObject);
		}
		else{
			profileMe.spriteName = "Profile";
			profileOpp.spriteName = "Profile";
			// A tie stops the winner particles and hides the winner banner, coins and chest in
			// favour of the tie banner.
			particleWinner.Stop();
			labTrophies.text = "+0";
			winnerBanner.SetActive(false);
			containerCoins.SetActive(false);
			tieBanner.gameObject.SetActive(true);
			containerChest.SetActive(false);
			AkSoundEngine.PostEvent("State_Empate", this.gameObject);
		}

		// Three balls per side: ball i is white once goals reach i+1, otherwise dark grey, so 2
		// goals lights the first two. Goal counts above 3 still light only three.
		for(int i = 0; i < 3; i++){
			if(GameManager.instance.gameDirector.gameScene.playerMe.goals >= i+1){
				listBallsMe[i].color = Color.white;
			}
			else{
				listBallsMe[i].color = new Color(50f/255f, 50f/255f, 50f/255f);
			}

			if(GameManager.instance.gameDirector.gameScene.playerOpp.goals >= i+1){
				listBallsOpp[i].color = Color.white;
			}
			else{
				listBallsOpp[i].color = new Color(50f/255f, 50f/255f, 50f/255f);
			}
		}

		// Matches against the AI also tell the AI controller to finish.
		if (GameManager.instance.gameDirector.vsIA)
		{
			GameManager.instance.iaController.FinishIA();
		}

	}

	public virtual void GoHome(){
		// Only the two victory-screen FTUE steps advance here, each logging an analytics landmark;
		// any other step is left as it is.
		if(PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.PantallaVictoria_2))
		{
			PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.BotonHome_2);
			AnalyticsManager.instance.FtueLandmark();
		}
		else if(PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.PantallaVictoria_3))
		{
			PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.EditarPerfil);
			AnalyticsManager.instance.FtueLandmark();
		}
		// The room is left before the panel hides and the game director exits the game.
		GameManager.instance.networkDirector.ExitRoom();
		// In the menu tutorial's WaitGoMenu phase, a coroutine moves the tutorial to its next
		// phase after 0.4 s.
		if(GameManager.instance.tutorialMenuActive && GameManager.instance.tutorialMenuDirector.tutorialMenuPhase == Structs.TutorialMenuPhase.WaitGoMenu){
			StartCoroutine( GameManager.instance.tutorialMenuDirector.WaitForNextPhase(0.4f) );
		}
		Hide();
		GameManager.instance.gameDirector.ExitGame();
	}
}
