using System.Collections;
using UnityEngine;
using SmartLocalization;

/// <summary>
/// Guides a new player through the menu after the scripted match: each phase points the hand of
/// PanelMenuTutorial at one tap target, whose Tap method does the real action and moves the phase on.
/// Phases follow the declaration order of Structs.TutorialMenuPhase and are saved on the player
/// (tutorial_menu_phase), so the tutorial resumes where it was left. Wait phases show nothing and
/// are moved on by the screens they wait for; one resumed after a quit goes on to the next phase.
/// </summary>
public class TutorialMenuDirector : MonoBehaviour
{
	public Structs.TutorialMenuPhase tutorialMenuPhase;

	public PanelMenuTutorial panelMenuTutorial;

	/// <summary>
	/// Done in Awake because the menu's Start already asks for the current phase. A player who has
	/// finished the tutorial stays on FinishTutorial.
	/// </summary>
	void Awake()
	{
		GameManager.instance.tutorialMenuDirector = this;

		if (GameManager.instance.tutorialMenuActive)
		{
			tutorialMenuPhase = (Structs.TutorialMenuPhase)GameManager.instance.playerManager.tutorial_menu_phase;
			// A phase with no tap target waits on a screen that the quit closed: resume at the
			// phase that screen would have led on to.
			while (tutorialMenuPhase == Structs.TutorialMenuPhase.WaitOpenFreeChest || tutorialMenuPhase == Structs.TutorialMenuPhase.WaitAfterMaradona
				|| tutorialMenuPhase == Structs.TutorialMenuPhase.TapShowDeckMaradona || tutorialMenuPhase == Structs.TutorialMenuPhase.WaitAfterPortero
				|| tutorialMenuPhase == Structs.TutorialMenuPhase.WaitGoMenu || tutorialMenuPhase == Structs.TutorialMenuPhase.WaitOpenFreeChest2)
			{
				tutorialMenuPhase++;
			}
		}
		else
		{
			tutorialMenuPhase = Structs.TutorialMenuPhase.FinishTutorial;
		}

		panelMenuTutorial.Setup();
	}

	public void NextPhase()
	{
		tutorialMenuPhase++;

		GameManager.instance.playerManager.tutorial_menu_phase = (int)tutorialMenuPhase;
		GameManager.instance.playerManager.SaveUser(PlayerManager.UserFields.tutorial_menu_phase);

		ShowTutorialPhase();
	}

	/// <summary>
	/// Lets the screen opened by the last tap finish appearing before the next phase shows.
	/// </summary>
	public IEnumerator WaitForNextPhase(float delay)
	{
		yield return new WaitForSeconds(delay);
		NextPhase();
	}

	/// <summary>
	/// The tap targets of PanelMenuTutorial are, in order: free chest, unlock, open, deck button,
	/// first card, its info button, its upgrade, second card, its info button, its upgrade, main
	/// button, play button. The second chest uses the first chest's targets.
	/// </summary>
	public void ShowTutorialPhase()
	{
		if (!GameManager.instance.tutorialMenuActive)
		{
			return;
		}

		switch (tutorialMenuPhase)
		{
			case Structs.TutorialMenuPhase.TapFreeChest:
			case Structs.TutorialMenuPhase.TapFreeChest2:
				panelMenuTutorial.SetTapHand(0);
				break;
			case Structs.TutorialMenuPhase.TapUnlockFreeChest:
			case Structs.TutorialMenuPhase.TapUnlockFreeChest2:
				panelMenuTutorial.SetTapHand(1);
				break;
			case Structs.TutorialMenuPhase.TapOpenFreeChest:
			case Structs.TutorialMenuPhase.TapOpenFreeChest2:
				panelMenuTutorial.SetTapHand(2);
				break;
			case Structs.TutorialMenuPhase.TapShowDeck:
				panelMenuTutorial.SetTapHand(3);
				break;
			case Structs.TutorialMenuPhase.ShowDialogUpdateCards:
				panelMenuTutorial.dialogTutorial.ShowDialog("engy_tutorial", LanguageManager.Instance.GetTextValue("TutorialBocadillo05"), panelMenuTutorial.TapCloseDialogShowDeck);
				if (PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.TocaInventario_1))
				{
					PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.BocadilloInfo_5);
					AnalyticsManager.instance.FtueLandmark();
				}
				break;
			case Structs.TutorialMenuPhase.TapCardMaradona:
				panelMenuTutorial.SetTapHand(4);
				break;
			case Structs.TutorialMenuPhase.TapUpgradeCardMaradona:
				panelMenuTutorial.SetTapHand(5);
				break;
			case Structs.TutorialMenuPhase.TapUpgradeMaradona:
				panelMenuTutorial.SetTapHand(6);
				break;
			case Structs.TutorialMenuPhase.TapCardPortero:
				panelMenuTutorial.SetTapHand(7);
				break;
			case Structs.TutorialMenuPhase.TapUpgradeCardPortero:
				panelMenuTutorial.SetTapHand(8);
				break;
			case Structs.TutorialMenuPhase.TapUpgradePortero:
				panelMenuTutorial.SetTapHand(9);
				break;
			case Structs.TutorialMenuPhase.TapShowMain:
				panelMenuTutorial.SetTapHand(10);
				break;
			case Structs.TutorialMenuPhase.TapPlayMatch:
				panelMenuTutorial.SetTapHand(11);
				break;
			case Structs.TutorialMenuPhase.WaitNextChest:
				// The second match is played freely, so the menu takes input again.
				panelMenuTutorial.SetupFinish();
				break;
			case Structs.TutorialMenuPhase.FinishTutorial:
				FinishTutorial();
				break;
		}
	}

	void FinishTutorial()
	{
		GameManager.instance.tutorialMenuActive = false;
		GameManager.instance.playerManager.tutorial_menu = 0;
		GameManager.instance.playerManager.SaveUser(PlayerManager.UserFields.tutorial_menu, PlayerManager.UserFields.tutorial_menu_phase);

		panelMenuTutorial.SetupFinish();
		panelMenuTutorial.Hide();
	}
}
