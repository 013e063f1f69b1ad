/*
 * Runs the matchmaking screen. Show resets the panel, fills in the local player and starts
 * flipping the opponent portrait, and each finished half-turn loads the next shuffled placeholder
 * picture. When OnBeginMatch fires, FindOpp may first wait for the opponent's profile picture;
 * then StartMatch sets the cup stake, shows the opponent's name and flags, and sets
 * finishedSearching. The next finished flip sees that flag, shows the real picture and crest, and
 * starts _StartMatch, which after three seconds either cancels or fades into the game. Cancelling
 * leaves the room and hides the panel once the leave completes or five seconds pass.
 */
using System;
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using SmartLocalization;

public class PanelMatchmaking : PanelTransitions
{
	public UILabel labNickP1;

	public UILabel labNickP2;

	public UISprite flagP1;

	public UISprite flagP2;

	public UISprite flagP2_2;

	public Crest crestMe;

	public UITexture imageFBMe;

	public Crest crestOpp;

	/// <summary>
	/// Chooses which of the two portrait textures gets the next placeholder; it flips on every
	/// half-turn, so the two textures take turns.
	/// </summary>
	public bool isImageFB1;

	public UITexture imageFBOpp;

	public UITexture imageFBOpp2;

	public List<Texture2D> listImageFBFake;

	public GameObject geoImageOpp;

	public UILabel labSearching;

	public UITexture stadium;

	public UISprite buttonCancel;

	public BoxCollider buttonCancelCollider;

	private Tweener tweenerCrestOpp;

	/// <summary>
	/// Set by StartMatch; FinishCrestRotation checks it after each half-turn to stop cycling
	/// placeholders and reveal the opponent.
	/// </summary>
	public bool finishedSearching;

	/// <summary>
	/// True only until the first rotation completes, because that first tween has its own delay and
	/// rotation mode.
	/// </summary>
	private bool firstRot;

	private int idImageFBFake;

	private int amountRounds;

	/// <summary>
	/// Set when the opponent cancels; _StartMatch reads it after its three-second wait.
	/// </summary>
	private bool cancelInitMatch;

	private bool isShowFront1;

	public override void Hide(bool obligue, float delay = 0f)
	{
		base.Hide(obligue, delay);
	}

	public override void Show(float delay = 0f)
	{
		base.Show(delay);
		cancelInitMatch = false;
		AkSoundEngine.PostEvent("State_Vs", base.gameObject);
		labSearching.alpha = 1f;
		labNickP2.text = "???????";
		ChangeStadium();
		// Cleared so that the reveal branch and WaitFBOppImage cannot pick up the previous match's
		// picture.
		GameManager.instance.facebookDirector.imageFBOpp = null;
		crestMe.Setup(GameManager.instance.playerManager.listCardsSlots[GameManager.instance.playerManager.deckselected]);
		imageFBMe.mainTexture = GameManager.instance.facebookDirector.imageFB;
		// Both portrait textures start with the first two shuffled placeholders, so the list needs
		// at least two entries.
		FenvotiaUtils.Shuffle(listImageFBFake);
		idImageFBFake = 0;
		isImageFB1 = false;
		imageFBOpp.gameObject.SetActive(true);
		imageFBOpp2.gameObject.SetActive(true);
		imageFBOpp.mainTexture = listImageFBFake[idImageFBFake];
		idImageFBFake++;
		imageFBOpp2.mainTexture = listImageFBFake[idImageFBFake];
		// FindOpp removes itself when it runs, and WaitCancelMatchmaking removes it on cancel, so
		// one Show handles at most one OnBeginMatch.
		EventsManager.OnBeginMatch += FindOpp;
		// Players with fewer than 3 wins get the tutorial label, no flag and a disabled grey
		// cancel button.
		if (GameManager.instance.playerManager.pStats_matchs_wins < 3)
		{
			labNickP1.text = LanguageManager.Instance.GetTextValue("TutorialJugador");
			flagP1.spriteName = string.Empty;
			buttonCancelCollider.enabled = false;
			buttonCancel.spriteName = "Spr_ButtonGreySmall";
		}
		else
		{
			labNickP1.text = GameManager.instance.playerManager.nickname;
			flagP1.spriteName = "flag (" + GameManager.instance.playerManager.idflag + ")";
			buttonCancelCollider.enabled = true;
			buttonCancel.spriteName = "Spr_Button_Red";
		}
		flagP2.gameObject.SetActive(false);
		flagP2_2.gameObject.SetActive(false);
		flagP2.spriteName = "flag (0)";
		flagP2_2.spriteName = "flag (0)";
		geoImageOpp.transform.localEulerAngles = Vector3.zero;
		crestOpp.gameObject.SetActive(false);
		firstRot = true;
		amountRounds = 1;
		// The first half-turn rotates to an absolute 180 degrees and waits until the panel has
		// faded in plus 0.2 seconds; later turns add 180 degrees from wherever the portrait
		// stands.
		tweenerCrestOpp = geoImageOpp.transform.DOLocalRotate(new Vector3(0f, 180f, 0f), 0.4f, RotateMode.FastBeyond360).OnComplete(FinishCrestRotation).SetEase(Ease.Linear)
			.SetDelay(FadeTime + 0.2f);
		finishedSearching = false;
	}

	/// <summary>
	/// Runs after each half-turn. The first call restarts the cycle without a delay, a hidden panel
	/// (alpha 0) stops it, and while searching it loads the next placeholder and queues another
	/// half-turn. Once searching has finished it does the final reveal.
	/// </summary>
	private void FinishCrestRotation()
	{
		if (firstRot)
		{
			amountRounds++;
			tweenerCrestOpp.Kill();
			tweenerCrestOpp = geoImageOpp.transform.DOLocalRotate(new Vector3(0f, 180f, 0f), 0.4f, RotateMode.LocalAxisAdd).OnStepComplete(FinishCrestRotation).SetEase(Ease.Linear);
			idImageFBFake++;
			isImageFB1 = !isImageFB1;
			if (isImageFB1)
			{
				imageFBOpp.mainTexture = listImageFBFake[idImageFBFake];
			}
			else
			{
				imageFBOpp2.mainTexture = listImageFBFake[idImageFBFake];
			}
			firstRot = false;
		}
		else if (panel.alpha == 0f)
		{
			tweenerCrestOpp.Kill();
		}
		else if (!finishedSearching)
		{
			idImageFBFake++;
			// Wraps the index so the placeholders repeat for as long as the search lasts.
			if (idImageFBFake == listImageFBFake.Count)
			{
				idImageFBFake = 0;
			}
			isImageFB1 = !isImageFB1;
			if (isImageFB1)
			{
				imageFBOpp.mainTexture = listImageFBFake[idImageFBFake];
			}
			else
			{
				imageFBOpp2.mainTexture = listImageFBFake[idImageFBFake];
			}
			tweenerCrestOpp = geoImageOpp.transform.DOLocalRotate(new Vector3(0f, 180f, 0f), 0.4f, RotateMode.LocalAxisAdd).OnStepComplete(FinishCrestRotation).SetEase(Ease.Linear);
		}
		else
		{
			// Both portraits are hidden when no opponent picture arrived, leaving only the crest
			// to show.
			imageFBOpp.gameObject.SetActive(GameManager.instance.facebookDirector.imageFBOpp != null);
			imageFBOpp2.gameObject.SetActive(GameManager.instance.facebookDirector.imageFBOpp != null);
			if (GameManager.instance.facebookDirector.imageFBOpp != null)
			{
				imageFBOpp.mainTexture = GameManager.instance.facebookDirector.imageFBOpp;
				imageFBOpp2.mainTexture = GameManager.instance.facebookDirector.imageFBOpp;
			}
			// Reads the opponent's three crest values from the room properties
			// "p{oppPlayerID}idc", "idp" and "idd", each parsed as an int.
			crestOpp.Setup(int.Parse(PhotonNetwork.room.CustomProperties["p" + GameManager.instance.networkDirector.oppPlayerID + "idc"].ToString()), int.Parse(PhotonNetwork.room.CustomProperties["p" + GameManager.instance.networkDirector.oppPlayerID + "idp"].ToString()), int.Parse(PhotonNetwork.room.CustomProperties["p" + GameManager.instance.networkDirector.oppPlayerID + "idd"].ToString()));
			// A full 360-degree spin over 1.6 seconds, then the crest appears with a punch-scale
			// bounce.
			tweenerCrestOpp = geoImageOpp.transform.DOLocalRotate(new Vector3(0f, 360f, 0f), 1.6f, RotateMode.LocalAxisAdd).OnComplete(delegate
			{
				crestOpp.gameObject.SetActive(true);
				crestOpp.transform.DOPunchScale(Vector3.one * 0.5f, 0.3f, 0);
			});
			StartCoroutine(_StartMatch());
		}
	}

	private void OnEnable()
	{
		EventsManager.OnChangeStadium += ChangeStadium;
		EventsManager.OnCancelInitMatch += CancelInitMatch;
		FenvotiaUtils.Log("ENABLE");
	}

	private void OnDisable()
	{
		EventsManager.OnChangeStadium -= ChangeStadium;
		EventsManager.OnCancelInitMatch -= CancelInitMatch;
		FenvotiaUtils.Log("DISABLE");
		// The tweener exists only after Show has run, so a disable before then finds it null.
		if (tweenerCrestOpp != null)
		{
			tweenerCrestOpp.Kill();
		}
	}

	private void ChangeStadium()
	{
		// The stadium number is padded to two digits; for example, pStadium 3 loads
		// "stadium03_icon".
		stadium.mainTexture = AssetBundleDirector.instance.LoadOtherTexture("stadium" + GameManager.instance.playerManager.pStadium.ToString("D2") + "_icon");
	}

	/// <summary>
	/// Starts leaving at once and also sets the flag, so a pending _StartMatch shows the disconnect
	/// message instead of starting the game.
	/// </summary>
	private void CancelInitMatch()
	{
		FenvotiaUtils.Log("CANCEL");
		OnCancelMatchmaking();
		cancelInitMatch = true;
	}

	private IEnumerator WaitForDisconnected()
	{
		float timeWait = 0f;
		bool forceExit = false;
		// Checks leaveComplete every frame; after 5 seconds in total it shows the "NetworkNoRooms"
		// message and stops waiting. In both cases the panel then hides.
		while (!GameManager.instance.networkDirector.leaveComplete && !forceExit)
		{
			timeWait += Time.deltaTime;
			if (timeWait >= 5f)
			{
				forceExit = true;
				GameManager.instance.menuDirector.panelInfoText.ShowText(LanguageManager.Instance.GetTextValue("NetworkNoRooms"));
			}
			yield return null;
		}
		AkSoundEngine.PostEvent("State_Menu", base.gameObject);
		Hide(obligue: true);
		tweenerCrestOpp.Kill();
	}

	public void OnCancelMatchmaking()
	{
		// Disabling the button first stops a second press from starting another cancel.
		buttonCancelCollider.enabled = false;
		buttonCancel.spriteName = "Spr_ButtonGreySmall";
		StartCoroutine(WaitCancelMatchmaking());
	}

	private IEnumerator WaitCancelMatchmaking()
	{
		// Unsubscribing before leaving stops a late OnBeginMatch from starting a match on a closed
		// panel; the one-second wait comes before polling for the leave.
		EventsManager.OnBeginMatch -= FindOpp;
		GameManager.instance.networkDirector.ExitRoom();
		yield return new WaitForSeconds(1f);
		StartCoroutine(WaitForDisconnected());
	}

	private IEnumerator _StartMatch()
	{
		// The three seconds cover the 1.6-second reveal spin and the crest bounce.
		yield return new WaitForSeconds(3f);
		if (cancelInitMatch)
		{
			GameManager.instance.menuDirector.panelInfoText.ShowText(LanguageManager.Instance.GetTextValue("NetworkOppDisconnected"));
			OnCancelMatchmaking();
			yield break;
		}
		GameManager.instance.menuDirector.panelFade.DoFade(0f, delegate
		{
			// Moves the tutorial flow from EncuentraPartido_n to AparecePartido_n, which
			// StartMatch set earlier from TocaBotonJugar_n.
			if (PersistentDataObject.instance.GetFtueStep() == FTUE_STEP_NAME.EncuentraPartido_1)
			{
				PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.AparecePartido_1);
				AnalyticsManager.instance.FtueLandmark();
			}
			else if (PersistentDataObject.instance.GetFtueStep() == FTUE_STEP_NAME.EncuentraPartido_2)
			{
				PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.AparecePartido_2);
				AnalyticsManager.instance.FtueLandmark();
			}
			GameManager.instance.menuDirector.panelMenu.Hide(obligue: true);
			Hide(obligue: true);
			GameManager.instance.gameDirector.panelGame.Show();
			GameManager.instance.gameDirector.StartMatch();
		});
	}

	private IEnumerator WaitFBOppImage()
	{
		// Waits frame by frame until GetOppImage has filled in imageFBOpp.
		while (GameManager.instance.facebookDirector.imageFBOpp == null)
		{
			yield return null;
		}
		StartMatch();
	}

	private void FindOpp()
	{
		EventsManager.OnBeginMatch -= FindOpp;
		// An empty "p{oppPlayerID}fb" property means the opponent has no picture, so the match
		// starts without waiting.
		string linkImageFB = PhotonNetwork.room.CustomProperties["p" + GameManager.instance.networkDirector.oppPlayerID + "fb"].ToString();
		if (linkImageFB != string.Empty)
		{
			GameManager.instance.facebookDirector.GetOppImage(linkImageFB);
			StartCoroutine(WaitFBOppImage());
		}
		else
		{
			StartMatch();
		}
	}

	private void StartMatch()
	{
		// Tutorial players (under 3 wins) stake nothing, so cupsToWin stays 0.
		GameManager.instance.gameDirector.cupsToWin = 0;
		if (GameManager.instance.playerManager.pStats_matchs_wins >= 3)
		{
			// The loss is taken before the match. With trophies_lose 10 and trophies_win 20, 4
			// cups gives cupsToWin 24 and leaves 0 cups, while 50 cups gives cupsToWin 30 and
			// leaves 40.
			if (GameManager.instance.playerManager.pCups < GameManager.instance.gameInfoManager.listStadiums[GameManager.instance.playerManager.pStadium].trophies_lose)
			{
				GameManager.instance.gameDirector.cupsToWin = GameManager.instance.playerManager.pCups + GameManager.instance.gameInfoManager.listStadiums[GameManager.instance.playerManager.pStadium].trophies_win;
				GameManager.instance.playerManager.pCups = 0;
			}
			else
			{
				GameManager.instance.gameDirector.cupsToWin = GameManager.instance.gameInfoManager.listStadiums[GameManager.instance.playerManager.pStadium].trophies_win + GameManager.instance.gameInfoManager.listStadiums[GameManager.instance.playerManager.pStadium].trophies_lose;
				GameManager.instance.playerManager.pCups -= GameManager.instance.gameInfoManager.listStadiums[GameManager.instance.playerManager.pStadium].trophies_lose;
			}
			GameManager.instance.playerManager.SaveUser(PlayerManager.UserFields.cups);
		}
		if (GameManager.instance.playerManager.pStats_matchs_wins < 3)
		{
			labNickP2.text = LanguageManager.Instance.GetTextValue("TutorialEntrenador");
		}
		else
		{
			labNickP2.text = PhotonNetwork.room.CustomProperties["p" + GameManager.instance.networkDirector.oppPlayerID + "name"].ToString();
			flagP2.gameObject.SetActive(true);
			flagP2.spriteName = "flag (" + PhotonNetwork.room.CustomProperties["p" + GameManager.instance.networkDirector.oppPlayerID + "flag"] + ")";
			flagP2_2.gameObject.SetActive(true);
			flagP2_2.spriteName = "flag (" + PhotonNetwork.room.CustomProperties["p" + GameManager.instance.networkDirector.oppPlayerID + "flag"] + ")";
		}
		if (PersistentDataObject.instance.GetFtueStep() == FTUE_STEP_NAME.TocaBotonJugar_1)
		{
			PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.EncuentraPartido_1);
			AnalyticsManager.instance.FtueLandmark();
		}
		else if (PersistentDataObject.instance.GetFtueStep() == FTUE_STEP_NAME.TocaBotonJugar_2)
		{
			PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.EncuentraPartido_2);
			AnalyticsManager.instance.FtueLandmark();
		}
		TweenAlpha.Begin(labSearching.gameObject, 0.5f, 0f, 0f);
		// The next finished half-turn reads this and switches to the reveal; the cancel button is
		// locked from here on.
		finishedSearching = true;
		buttonCancelCollider.enabled = false;
		buttonCancel.spriteName = "Spr_ButtonGreySmall";
		GameManager.instance.playerManager.pStats_total_matches++;
		FenvotiaUtils.Log("MATCHES: " + GameManager.instance.playerManager.pStats_total_matches);
		GameManager.instance.playerManager.SaveUser(PlayerManager.UserFields.stats_total_matches);
	}
}
