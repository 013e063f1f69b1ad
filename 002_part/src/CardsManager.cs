using System;
using System.Collections.Generic;

/// <summary>
/// The player's cards, filled from the user data (PlayerManager loads it by name), and the rules
/// of card levels. A card's level counts within its rarity from 1; the upgrade table and the
/// starting level of each rarity in the economy data give the shared level used to look it up.
/// </summary>
[Serializable]
public class CardsManager
{
    public List<CardPlayer> listCards = new List<CardPlayer>();

    /// <summary>
    /// Cards asked for but not owned yet, kept so every caller gets the same object and sees it
    /// become owned when the first copies arrive.
    /// </summary>
    [NonSerialized]
    private List<CardPlayer> listNotOwned = new List<CardPlayer>();

    /// <summary>
    /// Never null: a card the player does not own comes back at level 1 with no copies and owner
    /// false.
    /// </summary>
    public CardPlayer GetCardPlayer(int idCard)
    {
        CardPlayer card = listCards.Find(c => c.idCard == idCard);
        if (card == null)
        {
            if (listNotOwned == null)
                listNotOwned = new List<CardPlayer>();
            card = listNotOwned.Find(c => c.idCard == idCard);
            if (card == null)
            {
                card = new CardPlayer(idCard);
                listNotOwned.Add(card);
            }
        }
        return card;
    }

    public CardPlayer GetCardPlayerFromCharacter(int idCharacter)
    {
        return GetCardPlayer(GameManager.instance.gameInfoManager.GetIdCardFromIdCharacter(idCharacter));
    }

    /// <summary>
    /// Stores the card as owned. A card new to the list raises OnGetNewCard; sendEvent raises
    /// OnChangeCardPlayer for it.
    /// </summary>
    public void UpdateCard(CardPlayer cardPlayer, bool sendEvent)
    {
        cardPlayer.owner = true;
        int index = listCards.FindIndex(c => c.idCard == cardPlayer.idCard);
        if (index < 0)
        {
            if (listNotOwned != null)
                listNotOwned.RemoveAll(c => c.idCard == cardPlayer.idCard);
            listCards.Add(cardPlayer);
            EventsManager.CastGetNewCard();
        }
        else
        {
            listCards[index] = cardPlayer;
        }

        if (sendEvent)
            EventsManager.CastChangeCardPlayer(cardPlayer);
    }

    /// <summary>
    /// The server's answer to a save gives the row id of each card it stored.
    /// </summary>
    public void UpdateIDCard(int id, int idCard)
    {
        CardPlayer card = listCards.Find(c => c.idCard == idCard);
        if (card != null)
            card.id = id;
    }

    /// <summary>
    /// The upgrade table row for the card's shared level, or null at the rarity's top level.
    /// </summary>
    GameInfoManager.EconomyUpgradeCard GetUpgrade(int idCard, int level, Structs.CardRarity rarity)
    {
        GameInfoManager gameInfo = GameManager.instance.gameInfoManager;
        if (level >= gameInfo.GetMaxLevelByRarity(rarity))
            return null;

        int sharedLevel = gameInfo.GetLevelByRarity(rarity, level);
        return gameInfo.economyStat.upgradeCards.Find(u => u.level == sharedLevel);
    }

    GameInfoManager.EconomyUpgradeCard GetUpgrade(int idCard, int level)
    {
        return GetUpgrade(idCard, level, GameManager.instance.gameInfoManager.listCards[idCard].cardRarity);
    }

    /// <summary>
    /// Copies needed to go from level to level + 1; 0 at the rarity's top level.
    /// </summary>
    public int GetCardsNeedToUpdate(int idCard, int level, Structs.CardRarity rarity)
    {
        GameInfoManager.EconomyUpgradeCard upgrade = GetUpgrade(idCard, level, rarity);
        return upgrade == null ? 0 : upgrade.cards;
    }

    public int GetCostNeedToUpdate(int idCard, int level)
    {
        GameInfoManager.EconomyUpgradeCard upgrade = GetUpgrade(idCard, level);
        return upgrade == null ? 0 : upgrade.cost;
    }

    public int GetExpGetUpdate(int idCard, int level)
    {
        GameInfoManager.EconomyUpgradeCard upgrade = GetUpgrade(idCard, level);
        return upgrade == null ? 0 : upgrade.exp;
    }

    /// <summary>
    /// Applies the character's progression up to level to stats: force grows by factorForceLevel
    /// of itself for each level above 1, every Stat entry at or below level adds its amount to its
    /// stat (idType is a Structs.Stats), and every Ability entry at or below level is given to
    /// abilityController when there is one. cardStat is left as it is.
    /// </summary>
    public void CalculateCharacterProgress(int idType, int level, AbilityController abilityController, ref GameInfoManager.CardCharacterStats stats, ref GameInfoManager.CardStats cardStat)
    {
        stats.force += stats.force * GameManager.instance.gameInfoManager.economyStat.factorForceLevel * (level - 1);

        foreach (GameInfoManager.CharacterProgression progression in GameManager.instance.gameInfoManager.listCardCharacters[idType].progression)
        {
            if (progression.level > level)
                continue;

            if (progression.type == Structs.ProgressCharType.Stat)
            {
                AddStat(stats, (Structs.Stats)progression.idType, progression.amount);
            }
            else if (progression.type == Structs.ProgressCharType.Ability && abilityController != null)
            {
                abilityController.AddAbility(progression);
            }
        }
    }

    static void AddStat(GameInfoManager.CardCharacterStats stats, Structs.Stats stat, float amount)
    {
        switch (stat)
        {
            case Structs.Stats.Power: stats.force += amount; break;
            case Structs.Stats.Shoot: stats.shotBall += amount; break;
            case Structs.Stats.Tackle: stats.hitPlayer += amount; break;
            case Structs.Stats.Resistence: stats.resistencePlayer += amount; break;
            case Structs.Stats.ShootDefense: stats.shotBallDefense += amount; break;
            case Structs.Stats.TackleDefense: stats.hitPlayerDefense += amount; break;
            case Structs.Stats.Defense: stats.defense += amount; break;
        }
    }

    /// <summary>
    /// Applies the spell's progression up to level: each entry at or below level (stat or skill
    /// upgrade) adds its amount to the radius or to the effect amount, as its affect says.
    /// </summary>
    public void CalculateSpellProgress(int idType, int level, ref GameInfoManager.CardStats cardStat, ref GameInfoManager.CardSpellStats stats)
    {
        foreach (GameInfoManager.SpellProgression progression in GameManager.instance.gameInfoManager.listCardSpells[idType].progression)
        {
            if (progression.level > level || progression.type == Structs.ProgressSpellType.None)
                continue;

            if (progression.affect == Structs.ProgressSpellAffect.Area)
                stats.radiusEffect += progression.amount;
            else
                stats.amount += progression.amount;
        }
    }

    /// <summary>
    /// A card can drop (chests, shop) once the player has reached the stadium it belongs to.
    /// </summary>
    public bool HasCardFromStadiums(int idCard)
    {
        return GameManager.instance.gameInfoManager.listCards[idCard].idStadiums <= GameManager.instance.playerManager.pStadium;
    }

    /// <summary>
    /// The owned character card with most goals; card 0 when no card has scored.
    /// </summary>
    public int GetCardWithMoreGoals()
    {
        int idCard = 0;
        int goals = 0;
        foreach (CardPlayer card in listCards)
        {
            if (card.amountGoals > goals && GameManager.instance.gameInfoManager.listCards[card.idCard].cardType == Structs.CardType.Character)
            {
                goals = card.amountGoals;
                idCard = card.idCard;
            }
        }
        return idCard;
    }

    /// <summary>
    /// The card found in most slots of the player's decks; ties keep the first one met.
    /// </summary>
    public int GetCardMoreUsed()
    {
        Dictionary<int, int> uses = new Dictionary<int, int>();
        int idCard = 0;
        int maxUses = 0;
        foreach (PlayerManager.DeckSlots deck in GameManager.instance.playerManager.listCardsSlots)
        {
            foreach (int id in deck.listCards)
            {
                if (id <= 0)
                    continue;
                int count;
                uses.TryGetValue(id, out count);
                uses[id] = ++count;
                if (count > maxUses)
                {
                    maxUses = count;
                    idCard = id;
                }
            }
        }
        return idCard;
    }
}
