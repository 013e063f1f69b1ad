/*
 * Holds the game's balance tables (cards, character and spell stats with per-level progression,
 * gameplay constants, economy, stadiums and alignments) and fills them by overwriting this
 * component from decrypted JSON. LoadGameInfo fetches the encrypted payload over the network,
 * caches the still-encrypted text in PlayerPrefs and parses the decrypted copy.
 * LoadGameInfoFromFile later replays that cache without the network. Both paths go through
 * LoadCardStats, so anything absent from the JSON keeps its previous value. The lookup helpers
 * then scan listCards and the per-id stat lists, and shift card levels between rarity-relative and
 * absolute scales using economyStat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using SmartLocalization;

[Serializable]
public class GameInfoManager : MonoBehaviour
{
    /// <summary>
    /// Set to true only after a network load parses without throwing. Start resets it, and
    /// LoadGameInfoFromFile never sets it, so a load from the cache leaves it as it was.
    /// </summary>
    public bool IsCardsLoaded;
    /// <summary>
    /// Master card index, searched linearly by the lookup helpers, which link each card to a
    /// character or spell through cardType plus idType.
    /// </summary>
    public List<CardStats> listCards;
    public GameplayStat gameplayStat;
    public EconomyStat economyStat;
    public List<CardCharacterStats> listCardCharacters;
    public List<CardSpellStats> listCardSpells;
    public List<StadiumStat> listStadiums;
    public List<AlignmentStat> listAlignments;

    [Serializable]
    public class CardStats
    {
        public int idCard;
        public string cardName;
        public Structs.CardType cardType;
        /// <summary>
        /// Key compared with the character or spell id in GetIdCardFromIdCharacter and
        /// GetIdCardFromIdSpell, so it is only meaningful together with cardType.
        /// </summary>
        public int idType;
        public Structs.CardRarity cardRarity;
        public int costElixir;
        public int idStadiums;

        /// <summary>
        /// Member-wise copy: every field is a value type or an immutable string, so the copy shares
        /// no mutable state with the source.
        /// </summary>
        public CardStats Clone()
        {
            return new CardStats()
            {
                idCard = idCard,
                cardName = cardName,
                cardType = cardType,
                idType = idType,
                cardRarity = cardRarity,
                costElixir = costElixir,
                idStadiums = idStadiums
            };
        }
    }
    /// <summary>
    /// One step of a character's progression list; GetLevelForCharacterSkill numbers skills by
    /// counting the entries whose type is Ability.
    /// </summary>
    [Serializable]
    public class CharacterProgression
    {
        public int level;
        public Structs.ProgressCharType type;
        public int idType;
        public Structs.AbilityTrigger triggerAbility;
        public Structs.AbilityTarget targetAbility;
        public Structs.Affect affectAbility;
        public Structs.AffectCharacter affectCharacter;
        public Structs.EffectType effectType;
        public float amount;
        public float areaRadius;

        public CharacterProgression Clone()
        {
            return new CharacterProgression()
            {
                level = level,
                type = type,
                idType = idType,
                triggerAbility = triggerAbility,
                targetAbility = targetAbility,
                affectAbility = affectAbility,
                affectCharacter = affectCharacter,
                effectType = effectType,
                amount = amount,
                areaRadius = areaRadius
            };
        }

    }
    [Serializable]
    public class CardCharacterStats
    {
        public int idCard;
        public string cardName;
        public float mass;
        public float drag;
        public float angularDrag;
        public float friction;
        public float bounciness;
        public Structs.CapSize capSize;
        public float force;
        public float hitPlayer;
        public float pasiveHitPlayer;
        public float resistencePlayer;
        public float shotBall;
        public float defense;
        public float hitPlayerDefense;
        public float shotBallDefense;
        public int actionsAmount;
        public float outlineQuad;
        public int turnsSleep;
        public float speedNormalRun;
        /// <summary>
        /// Order matters: skill numbers in GetLevelForCharacterSkill follow the order of the
        /// Ability entries in this list.
        /// </summary>
        public List<CharacterProgression> progression;

        /// <summary>
        /// Every field is copied, but progression becomes a new list holding the same
        /// CharacterProgression objects, so editing an element through the clone also changes the
        /// source. A null progression makes the List constructor throw ArgumentNullException.
        /// </summary>
        public CardCharacterStats Clone()
        {
            return new CardCharacterStats()
            {
                idCard = idCard,
                cardName = cardName,
                mass = mass,
                drag = drag,
                angularDrag = angularDrag,
                friction = friction,
                bounciness = bounciness,
                capSize = capSize,
                force = force,
                hitPlayer = hitPlayer,
                pasiveHitPlayer = pasiveHitPlayer,
                resistencePlayer = resistencePlayer,
                shotBall = shotBall,
                defense = defense,
                hitPlayerDefense = hitPlayerDefense,
                shotBallDefense = shotBallDefense,
                actionsAmount = actionsAmount,
                outlineQuad = outlineQuad,
                turnsSleep = turnsSleep,
                speedNormalRun = speedNormalRun,
                progression = new List<CharacterProgression>(progression)
            };
        }

        /// <summary>
        /// Subtracts the argument's values from this object in place, turning it into a difference.
        /// Only the nine fields below change; mass, drag, capSize, turnsSleep, progression and the
        /// rest stay as they are. Example: force 12 minus force 9 leaves 3, and actionsAmount 2
        /// minus 3 gives -1, so results can be negative.
        /// </summary>
        public void SetDiferenceStats(CardCharacterStats cardStats)
        {
            force -= cardStats.force;
            hitPlayer -= cardStats.hitPlayer;
            pasiveHitPlayer -= cardStats.pasiveHitPlayer;
            resistencePlayer -= cardStats.resistencePlayer;
            shotBall -= cardStats.shotBall;
            defense -= cardStats.defense;
            hitPlayerDefense -= cardStats.hitPlayerDefense;
            shotBallDefense -= cardStats.shotBallDefense;
            actionsAmount -= cardStats.actionsAmount;
        }
    }
    /// <summary>
    /// One step of a spell's progression list; GetLevelForSpellSkill counts the entries whose type
    /// is Upgrade.
    /// </summary>
    [Serializable]
    public class SpellProgression
    {
        public int level;
        public Structs.ProgressSpellType type;
        public Structs.ProgressSpellAffect affect;
        public float amount;

        public SpellProgression Clone()
        {
            return new SpellProgression()
            {
                level = level,
                type = type,
                affect = affect,
                amount = amount
            };
        }
    }
    [Serializable]
    public class CardSpellStats
    {
        public int idCard;
        public string cardName;
        public int turns;
        public float radiusEffect;
        public Structs.Affect affect;
        public Structs.AffectCharacter affectCharacter;
        public Structs.EffectType effectType;
        public Structs.SpellType type;
        public Structs.SpellAmountTarget target;
        public float amount;
        public List<SpellProgression> progression;
        
        /// <summary>
        /// As in CardCharacterStats.Clone, the progression list is new but its SpellProgression
        /// elements are shared with the source.
        /// </summary>
        public CardSpellStats Clone()
        {
            return new CardSpellStats()
            {
                idCard = idCard,
                cardName = cardName,
                turns = turns,
                radiusEffect = radiusEffect,
                affect = affect,
                affectCharacter = affectCharacter,
                effectType = effectType,
                type = type,
                target = target,
                amount = amount,
                progression = new List<SpellProgression>(progression)
            };
        }

        /// <summary>
        /// Subtracts in place only turns, radiusEffect and amount; the enums and progression are
        /// untouched. Example: turns 3 and radiusEffect 2.5, minus turns 1 and radiusEffect 1.5,
        /// leave 2 and 1.0.
        /// </summary>
        public void SetDiferenceStats(CardSpellStats cardSpellStats)
        {
            turns -= cardSpellStats.turns;
            radiusEffect -= cardSpellStats.radiusEffect;
            amount -= cardSpellStats.amount;
        }
    }
    /// <summary>
    /// Match-wide constants read from the same JSON as the card tables. Clone yields a fully
    /// independent copy because every field is a value type.
    /// </summary>
    [Serializable]
    public class GameplayStat
    {
        public int lockedTimeStep;
        public int goals;
        public int initialElixir;
        public int maxRangeShoot;
        public int minRangeShoot;
        public int angleView;
        public float factorForceSmall;
        public float factorForceMedium;
        public float factorForceBig;
        public int normalTurnTime;
        public int normalTurns;
        public int normalTurnElixir;
        public int extendedTurnTime;
        public int extendedTurns;
        public int extendedTurnElixir;
        public int gameTime;
        public int gameExtendedTime;
        public int maxCups;
        public float ballMass;
        public float ballDrag;
        public float ballAngularDrag;
        public float ballFriction;
        public float ballRestitution;

        public GameplayStat Clone()
        {
            return new GameplayStat()
            {
                lockedTimeStep = lockedTimeStep,
                goals = goals,
                initialElixir = initialElixir,
                maxRangeShoot = maxRangeShoot,
                minRangeShoot = minRangeShoot,
                angleView = angleView,
                factorForceSmall = factorForceSmall,
                factorForceMedium = factorForceMedium,
                factorForceBig = factorForceBig,
                normalTurnTime = normalTurnTime,
                normalTurns = normalTurns,
                normalTurnElixir = normalTurnElixir,
                extendedTurnTime = extendedTurnTime,
                extendedTurns = extendedTurns,
                extendedTurnElixir = extendedTurnElixir,
                gameTime = gameTime,
                gameExtendedTime = gameExtendedTime,
                maxCups = maxCups,
                ballMass = ballMass,
                ballDrag = ballDrag,
                ballAngularDrag = ballAngularDrag,
                ballFriction = ballFriction,
                ballRestitution = ballRestitution
            };
        }
    }
    [Serializable]
    public class EconomyUpgradeCard
    {
        public int level;
        public int cost;
        public int cards;
        public int exp;
    }

    [Serializable]
    public class EconomyPlayerLevel
    {
        public int level;
        public int exp;
    }

    /// <summary>
    /// levelRare and levelEpic give the absolute level that level 1 of a rare or epic card maps to,
    /// as applied by GetMaxLevelByRarity and GetLevelByRarity.
    /// </summary>
    [Serializable]
    public class EconomyStat
    {
        public int levelCommon;
        public int levelRare;
        public int levelEpic;
        public int levelLegendary;
        public int maxLevelCards;
        public float factorForceLevel;
        public int priceCommon;
        public int priceRare;
        public int priceEpic;
        public int priceAlignment;
        public List<EconomyUpgradeCard> upgradeCards;
        public List<EconomyPlayerLevel> playerLevels;
    }

    [Serializable]
    public class StadiumCard
    {
        public int idCard;
    }
    [Serializable]
    public class StadiumStat
    {
        public int idStadium;
        public string name;
        public int cups;
        public int coins_win;
        public int trophies_win;
        public int trophies_lose;
        public int common1;
        public int common2;
        public int common3;
        public int rare1;
        public int rare2;
        public int rare3;
        public int epic1;
        public int epic2;
        public int epic3;
        public List<StadiumCard> cards;
    }
    [Serializable]
    public class AlignmentStat
    {
        public int idAlignment;
        public string alignmentName;
        public Structs.AlignmentUnlockType unlock;
        public int amount;
        public float cap1x;
        public float cap1y;
        public float cap2x;
        public float cap2y;
        public float cap3x;
        public float cap3y;
        public float cap4x;
        public float cap4y;
        public float cap5x;
        public float cap5y;
    }

    /// <summary>
    /// Keys that match a public field replace its value, while fields missing from the JSON keep
    /// their current values. Malformed JSON throws, and LoadGameInfo catches that.
    /// </summary>
    private void LoadCardStats(string json)
    {
        JsonUtility.FromJsonOverwrite(json, this);
    }

    private void Start()
    {
        // Registers with the GameManager singleton, which is how other code reaches these tables.
        GameManager.instance.gameInfoManager = this;
        IsCardsLoaded = false;
    }

    public void LoadGameInfoFromFile()
    {
        // The cache holds the server text exactly as received, so it has to be decrypted before it
        // can be parsed.
        string data = PlayerPrefs.GetString("GAME_INFO_DATA");
        data = CryptManager.DecryptString(data);
        LoadCardStats(data);
    }

    //INFO GAME
    public IEnumerator LoadGameInfo()
    {
        // The request address is built from GameVersionManager.urlWS, so LoadGameVersion must have
        // filled that field first. The loop polls once per frame and stops early on an error or
        // after 5 seconds of accumulated Time.deltaTime. Because deltaTime is scaled, the timeout
        // does not advance while DoPause holds timeScale at 0.
        WWW post = new WWW(GameManager.instance.gameVersionManager.urlWS + "gameInfo.php");
        float timePost = 0;
        bool isTimeout = false;
        while (!post.isDone)
        {
            if (post.error != null)
                break;

            timePost += Time.deltaTime;
            if (timePost >= 5f)
            {
                isTimeout = true;
                break;
            }
            yield return null;
        }
        // A timeout and a request error are handled alike: reconnect handling runs and
        // IsCardsLoaded stays false.
        if (isTimeout || post.error != null)
        {
            GameManager.instance.networkDirector.CheckConnectionAndReconnect();
        }
        else
        {
            try
            {
                FenvotiaUtils.Log(post.text);
                string json = CryptManager.DecryptString(post.text);
                FenvotiaUtils.Log(json);
                // The encrypted text is cached after decryption returns but before parsing, so a
                // payload that decrypts and then fails to parse is still written to the cache.
                PlayerPrefs.SetString("GAME_INFO_DATA", post.text);
                LoadCardStats(json);
                IsCardsLoaded = true;
            }
            catch
            {
                // Any exception from decrypting or parsing is treated as a lost connection, and
                // IsCardsLoaded is not set.
                GameManager.instance.networkDirector.OnDisconnectedFromPhoton();
            }
        }
    }

    /// <summary>
    /// Returns the idCard of the last Character card whose idType equals idCharacter, or 0 when
    /// none matches. The scan keeps going after a hit, so a later duplicate wins.
    /// </summary>
    public int GetIdCardFromIdCharacter(int idCharacter)
    {
        int idReturn = 0;
        foreach (CardStats cardStat in listCards)
        {
            if (cardStat.cardType == Structs.CardType.Character && cardStat.idType == idCharacter)
            {
                idReturn = cardStat.idCard;
            }
        }
        return idReturn;
    }
    /// <summary>
    /// Same scan as GetIdCardFromIdCharacter, limited to Spell cards.
    /// </summary>
    public int GetIdCardFromIdSpell(int idSpell)
    {
        int idReturn = 0;
        foreach (CardStats cardStat in listCards)
        {
            if (cardStat.cardType == Structs.CardType.Spell && cardStat.idType == idSpell)
            {
                idReturn = cardStat.idCard;
            }
        }
        return idReturn;
    }

    /// <summary>
    /// Collects the ids of cards with this rarity for which cardsManager.HasCardFromStadiums
    /// returns true; the list is empty when nothing qualifies.
    /// </summary>
    public List<int> GetCardsIds(Structs.CardRarity rarity)
    {
        List<int> cardsIds = new List<int>();

        for (int i = 1; i < listCards.Count; i++)
        {
            if (listCards[i].cardRarity.Equals(rarity)
                && GameManager.instance.playerManager.cardsManager.HasCardFromStadiums(listCards[i].idCard))
            {
                cardsIds.Add(listCards[i].idCard);
            }
        }

        return cardsIds;
    }

    /// <summary>
    /// Converts the global maxLevelCards into the top level on a rarity's own scale. Example:
    /// maxLevelCards 13 and levelRare 3 give 13 - 3 + 1 = 11 for Rare. Every rarity other than Rare
    /// or Epic returns maxLevelCards unchanged.
    /// </summary>
    public int GetMaxLevelByRarity(Structs.CardRarity rarity)
    {
        int level = economyStat.maxLevelCards;
        if (rarity == Structs.CardRarity.Rare)
        {
            level = level - economyStat.levelRare + 1;
        }
        else if (rarity == Structs.CardRarity.Epic)
        {
            level = level - economyStat.levelEpic + 1;
        }
        return level;
    }

    /// <summary>
    /// Shifts a rarity-relative level to the absolute scale, the inverse of the offset in
    /// GetMaxLevelByRarity. Example: with levelRare 3, rare level 1 becomes 3 and rare level 11
    /// becomes 13. Other rarities pass through unchanged.
    /// </summary>
    public int GetLevelByRarity(Structs.CardRarity rarity, int level)
    {
        if (rarity == Structs.CardRarity.Rare)
        {
            level += economyStat.levelRare - 1;
        }
        else if (rarity == Structs.CardRarity.Epic)
        {
            level += economyStat.levelEpic - 1;
        }
        return level;
    }

    /// <summary>
    /// idCharacter indexes listCardCharacters directly, so an out-of-range value throws. Ability
    /// entries are numbered from 1 in list order, and the level of entry number skill is returned,
    /// or 1 when there are fewer Ability entries. Example: Ability entries at levels 3 and 7 with
    /// skill 2 return 7.
    /// </summary>
    public int GetLevelForCharacterSkill(int idCharacter, int skill)
    {
        int levelSkill = 1;
        int skillSearch = 0;
        foreach (var item in listCardCharacters[idCharacter].progression)
        {
            if(item.type == Structs.ProgressCharType.Ability)
            {
                skillSearch++;
                if(skillSearch == skill)
                {
                    levelSkill = item.level;
                }
            }
        }

        return levelSkill;
    }

    /// <summary>
    /// idSpell indexes listCardSpells directly. The counter starts at 1 and is incremented before
    /// the comparison, so skill 2 selects the first Upgrade entry and skill 3 the second. Skill 1
    /// always yields 1.
    /// </summary>
    public int GetLevelForSpellSkill(int idSpell, int skill)
    {
        int levelSkill = 1;
        int skillSearch = 1;
        foreach (var item in listCardSpells[idSpell].progression)
        {
            if (item.type == Structs.ProgressSpellType.Upgrade)
            {
                skillSearch++;
                if (skillSearch == skill)
                {
                    levelSkill = item.level;
                }
            }
        }

        return levelSkill;
    }
}
