/// <summary>
/// When used, plays the battlecry effect at the owner, clears every altered state on the given cap,
/// then marks that cap Inmune.
/// </summary>
public class AbilityInmune : AbilityBase
{
	protected override void DoAction(CapController cap)
	{
		base.DoAction(cap);
		GameManager.instance.fxManager.PlayOneShot(FX_TYPE.FX_ABILITY_BATTLECRY, capController.transform.position);
		cap.elements.character.characterAlteredState.RemoveAlteredStates();
		cap.elements.character.characterAlteredState.AddAlteredState(Structs.AlteredStates.Inmune, 1000000);
	}
}
