using System;

/// <summary>
/// One card owned (or looked up) by the player: its level within its rarity (1 = first), the
/// copies held towards the next level and the goals scored with it. id is the server's row id,
/// 0 until the server answers a save.
/// </summary>
[Serializable]
public class CardPlayer
{
    public int id;
    public int idCard;
    public int level;
    public int amountCards;
    public int amountGoals;
    public bool owner;

    public CardPlayer(int idCard)
    {
        this.idCard = idCard;
        level = 1;
    }
}
