using System;

/// <summary>
/// A card in the match draw pile: its card id and the level it is played at.
/// </summary>
[Serializable]
public class CardDeck
{
    public int ID;
    public int level;

    public CardDeck(int idCard, int level)
    {
        ID = idCard;
        this.level = level;
    }
}
