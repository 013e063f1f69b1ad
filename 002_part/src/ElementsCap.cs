/*
 * Holds the character standing on a cap and replaces it on demand. Setup records ownership and
 * immediately summons character 0 without effects.
 */
using UnityEngine;

public class ElementsCap : MonoBehaviour {
    
	public Transform geoTransform;

	[HideInInspector]
	public CharacterBase character;

	private bool itsMine;
	
	private CapController capController;

	public void Setup(bool itsMine, CapController capController) {
		this.itsMine = itsMine;
		this.capController = capController;
		SummonCharacter(0, false);
	}

	public void SummonCharacter(int idChar, bool withFX = true) {
		// A replaced character signals death, plays its exit and drops its abilities before the
		// new one is created under geoTransform.
		if(character != null) {
			capController.capEvents.CastDead();
			character.characterAnimator.DoComeout();
			character.abilityController.ClearAbilities();
		}else{
			// This transformation sound plays only on the first summon, when no character exists
			// yet.
			AkSoundEngine.PostEvent("Character00_Transformation", gameObject);
		}
		character = Instantiate(AssetBundleDirector.instance.LoadCharacter(idChar), geoTransform, false);
		character.Setup(idChar, itsMine, capController, withFX);
	}
}
