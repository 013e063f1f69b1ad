using UnityEngine;

/// <summary>
/// A line-up in the team screen's scroll. It is shown only when the player has it: line-ups
/// unlocked by level once the player reaches that level (the table's amount), the others once
/// bought.
/// </summary>
public class AlignmentScroll : MonoBehaviour
{
    public int idAlignment;
    public UISprite sprAlign;

    public void Setup()
    {
        GameInfoManager.AlignmentStat stat = GameManager.instance.gameInfoManager.listAlignments[idAlignment];
        bool unlocked = stat.unlock == Structs.AlignmentUnlockType.Level
            ? GameManager.instance.playerManager.pLevel >= stat.amount
            : GameManager.instance.playerManager.alignmentsManager.HasAlignment(idAlignment);

        sprAlign.spriteName = "Align" + idAlignment;
        gameObject.SetActive(unlocked);
    }
}
