/*
 * Replaces the game-over screen with fixed tutorial content: set crests, tutorial names, a 3-0
 * score, and lit balls only for the local player. The winner banner and chest type 0 appear only
 * on a win. GoHome advances the first FTUE victory step, shows a loading panel, re-initialises the
 * deterministic physics manager, and loads the menu scene asynchronously while a progress bar
 * tracks it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using SmartLocalization;

public class PanelGameoverTutorial : PanelGameover {

	public UIPanel panelLoading;

	private float finalProgress;
	public UIProgressBar sliderProgress;
	public UILabel labProgress;

	public override void Setup(Structs.ResultMatch result, int idSlot){
		panelLoading.gameObject.SetActive(false);

		crestMe.Setup(0, 0, 0);
		crestOpp.Setup(1, 2, 3);
		labMe.text = LanguageManager.Instance.GetTextValue("TutorialJugador");
		labOpp.text = LanguageManager.Instance.GetTextValue("TutorialEntrenador");
		labScoreMe.text = "3";
		labScoreOpp.text = "0";
		lightsMe.SetActive(result == Structs.ResultMatch.WinMe);
		lightsOpp.SetActive(result == Structs.ResultMatch.WinOpp);
		containerTrophies.SetActive(false);

		if(result == Structs.ResultMatch.WinMe){
			particleWinner.transform.position = profileMe.transform.position;
			profileMe.spriteName = "ProfileWin";
			profileOpp.spriteName = "Profile";
			winnerBanner.SetActive(true);
			winnerBanner.transform.localPosition = new Vector3(containerMe.transform.localPosition.x, winnerBanner.transform.localPosition.y, 0f);
			particleWin.Play();
			labChestName.text = LanguageManager.Instance.GetTextValue("TiendaCaja00");
			chestTexture.mainTexture = AssetBundleDirector.instance.LoadChestTexture(0);
			containerChest.SetActive(true);
		}

		for(int i = 0; i < 3; i++){
			listBallsMe[i].color = Color.white;
			listBallsOpp[i].color = new Color(50f/255f, 50f/255f, 50f/255f);
		}
		// Unlike the base Setup, the panel is shown only after its content is filled.
		Show(0f);
	}

	private void UpdateProgress(){
		// finalProgress is a percentage: 44.2 sets the slider to 0.442 and, rounded up, the label
		// to 45%.
		sliderProgress.value = finalProgress / 100f;
		labProgress.text = Mathf.CeilToInt(finalProgress) + "%";
	}

	private IEnumerator LoadingScreen() {
			string scene = "1-Menu";
			finalProgress = 0;
			UpdateProgress();
			yield return new WaitForSeconds(0.3f);

			AsyncOperation async = SceneManager.LoadSceneAsync(scene);
			// With activation held back, Unity stops reporting progress at 0.9, so the loop breaks
			// there instead of waiting for isDone. The bar then jumps to 100% and activation is
			// released.
			async.allowSceneActivation = false;

			while (!async.isDone)
			{
				if (async.progress >= 0.9f)
				{
					break;
				} 
				else
				{
					finalProgress = async.progress * 100f;
					UpdateProgress();
					yield return null;
				}
			}

			finalProgress = 100f;
			UpdateProgress();
			async.allowSceneActivation = true;
	}

	public override void GoHome(){
		if(PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.PantallaVictoria_1)){
			PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.BotomHome_1);
			AnalyticsManager.instance.FtueLandmark();
		}
		panelLoading.gameObject.SetActive(true);
		GameManager.instance.punSoccerDeterministic.physycsManager.Init();
		StartCoroutine(LoadingScreen());
	}
}
