using UnityEngine;

/// <summary>
/// HUD of the scripted first match: the tutorial's dialog, instruction box, hint hand, card area and
/// goal particles, which TutorialGameDirector drives. The dialog's tap moves the tutorial on.
/// </summary>
public class PanelGameTutorial : PanelGame
{
	[Header("TUTORIAL")]
	public DialogTutorial dialogTutorial;
	public GoalParticles particlesGoal;
	public UIWidget containerBottom;
	public CardGame cardChip;

	[Header("INSTRUCTION")]
	public UIWidget containerInstruction;
	public UILabel labInstructionTitle;
	public UILabel labInstructionText;

	[Header("HAND")]
	public UIWidget handContainer;
	public UISprite handTutorial;
	public UISprite handTutorialClick;
	public UISprite handTutorialShadow;
	public UISprite cardHand;

	/// <summary>
	/// The tutorial plays offline, so there is no checksum to show.
	/// </summary>
	void Start()
	{
	}

	/// <summary>
	/// Fades the instruction box in at height posY, moved per step to keep it clear of the cap and
	/// the hand.
	/// </summary>
	public void ShowInstruction(string title, string text, float posY)
	{
		labInstructionTitle.text = title;
		labInstructionText.text = text;
		containerInstruction.transform.localPosition = new Vector3(containerInstruction.transform.localPosition.x, posY, 0f);
		TweenAlpha.Begin(containerInstruction.gameObject, 0.3f, 1f, 0f);
	}

	public void HideInstruction()
	{
		TweenAlpha.Begin(containerInstruction.gameObject, 0.3f, 0f, 0f);
	}

	/// <summary>
	/// The card area is shown from the first summon on; hidden, its cards can't be touched.
	/// </summary>
	public void ShowContainerBottom()
	{
		containerBottom.gameObject.SetActive(true);
		containerBottom.alpha = 0f;
		TweenAlpha.Begin(containerBottom.gameObject, 0.3f, 1f, 0f);
	}

	public void HideContainerBottom()
	{
		containerBottom.alpha = 0f;
		containerBottom.gameObject.SetActive(false);
	}

	/// <summary>
	/// Tap on the tutorial dialog.
	/// </summary>
	public void OnNextTutorialPhase()
	{
		GameManager.instance.tutorialGameDirector.NextPhase();
	}
}
