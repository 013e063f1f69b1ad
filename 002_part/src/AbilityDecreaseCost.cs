/// <summary>
/// In Setup, sets the elixir cost of the owner's card entry to 3; it takes no action when
/// triggered.
/// </summary>
public class AbilityDecreaseCost : AbilityBase
{
    public AbilityDecreaseCost()
    {
    }

    protected override void DoAction(CapController cap)
    {
        base.DoAction(cap);
    }

    public override void Setup(CapController cap, GameInfoManager.CharacterProgression progression)
    {
        base.Setup(cap, progression);
        GameManager.instance.gameInfoManager.listCards[cap.characterStats.idCard].costElixir = 3;
    }
}
