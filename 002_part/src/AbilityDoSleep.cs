/// <summary>
/// Puts the chosen cap to sleep, with the amount rounded to the nearest integer.
/// </summary>
public class AbilityDoSleep : AbilityBase
{
    public AbilityDoSleep()
    {
    }

    protected override void DoAction(CapController cap)
    {
        base.DoAction(cap);
        cap.elements.character.characterAlteredState.AddAlteredState(Structs.AlteredStates.Asleep, UnityEngine.Mathf.RoundToInt(amount));
    }
}
