/*
 * Configures a character summoned onto a cap. Setup stores the cap, puts the player-one or
 * player-two texture on the dress material depending on ownership, and sets up altered states
 * (starting asleep), abilities and the animator. It then plays the come-in either at once or, with
 * effects, one second later. The come-in starts a self-repeating coroutine that plays a random
 * alternate idle.
 */
using UnityEngine;
using System.Collections;

public class CharacterBase : MonoBehaviour {

	[HideInInspector]
	public int idCharacter = 0;
	
	/// <summary>
	/// Character 0, which ElementsCap.Setup summons by default, cannot super shoot.
	/// </summary>
	public bool canUseSuperShoot {
		get {
			return idCharacter > 0;
		}
	}
	
	public CharacterAlteredStates characterAlteredState;
	public AbilityController abilityController;
	public CharacterAnimator characterAnimator;
	public Renderer renderElement;
	public Texture2D textureP1;
	public Texture2D textureP2;
	public bool chargeSoundLoop;

	private CapController capController;

	public int idMatDress;

	private bool withFX;

	/// <summary>
	/// idMatDress ends as the index of the first material whose name starts with '0'. For materials
	/// "Body", "0Dress" it is 1.
	/// </summary>
	private void Awake () {
		idMatDress = 0;
		foreach (Material material in renderElement.materials) {
			if(material.name[0].Equals('0')) break;
			else idMatDress++;
		}
	}

	private void DoComein() {	
		// With effects, the character also gets summon particles and a start sound, and its first
		// alternate idle comes sooner (5–20 s instead of 10–30 s).
		if(withFX) {
			capController.capParticles.DoSummon();
			// idCharacter 3 gives the event name "Character03_Start".
			AkSoundEngine.PostEvent("Character" + idCharacter.ToString("D2") + "_Start", gameObject);
            StartCoroutine(ChangeIdle(Random.Range(5f, 20f)));
		}else{
			StartCoroutine(ChangeIdle(Random.Range(10f, 30f)));
		}
		characterAnimator.DoComein();
		capController.capParticles.ChangePedestalParticlesScale(capController.characterStats.capSize);
		capController.pedestal.Setup(capController.characterStats.capSize, capController.playerController.ItsMine);
		capController.capEvents.CastSummon();
	}

	/// <summary>
	/// Each run schedules the next one, so alternate idles repeat every 10–30 s for as long as this
	/// component keeps running coroutines.
	/// </summary>
	private IEnumerator ChangeIdle(float delay) {
		yield return new WaitForSeconds(delay);
		// The integer Random.Range excludes its maximum, so the idle variant is 2 or 3.
		characterAnimator.DoOtherIdle(Random.Range(2, 4));
		StartCoroutine(ChangeIdle(Random.Range(10f, 30f)));
	}

	public void Setup(int idCharacter, bool mine, CapController capController, bool withFX) {
		this.idCharacter = idCharacter;
		this.capController = capController;
		this.withFX = withFX;

		if(mine) renderElement.materials[idMatDress].SetTexture("_MainTex", textureP1);
		else renderElement.materials[idMatDress].SetTexture("_MainTex", textureP2);

		characterAlteredState.Setup(this.capController);
		characterAlteredState.AddAlteredState(Structs.AlteredStates.Asleep, capController.characterStats.turnsSleep);
		abilityController.Setup(this.capController);
		characterAnimator.Setup(idCharacter);
		
		// Invoke looks the method up by its string name, so renaming DoComein would silently stop
		// the delayed come-in.
		if(!withFX) DoComein();
		else Invoke("DoComein", 1);
	}

	public void Reset() {
		abilityController.ClearAbilities();
	}
}
