using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the chest table sent by the server (by chest type, then by arena) and rolls the rewards
/// of a chest being opened. Fields are filled by name from the decrypted JSON, so their names
/// must match the server's keys.
/// </summary>
public class ChestsManager : MonoBehaviour
{
    [Serializable]
    public class Range
    {
        public int min;
        public int max;
    }

    [Serializable]
    public class Amount
    {
        public int amount;
    }

    [Serializable]
    public class ChestCards
    {
        public Amount commons;
        public Amount rares;
        public Amount epics;
    }

    /// <summary>
    /// What a chest holds in one arena, and its gem price in the shop.
    /// </summary>
    [Serializable]
    public class ChestArena
    {
        public Range gold;
        public ChestCards cards;
        public int price_shop;
    }

    [Serializable]
    public class Chest
    {
        public int hours;
        public List<ChestArena> arenas;
    }

    public bool IsChestsLoaded;

    /// <summary>
    /// Indexed by Structs.ChestType.
    /// </summary>
    public List<Chest> chests;

    /// <summary>
    /// The rewards of the last chest opened.
    /// </summary>
    public List<RewardChest> currentRewards = new List<RewardChest>();

    private void Start()
    {
        GameManager.instance.chestsManager = this;
        IsChestsLoaded = false;
    }

    public void LoadChestInfoFromFile()
    {
        // The cache keeps the encrypted text, as LoadChestInfo received it.
        string data = CryptManager.DecryptString(PlayerPrefs.GetString("CHESTS_INFO_DATA"));
        JsonUtility.FromJsonOverwrite(data, this);
    }

    public IEnumerator LoadChestInfo()
    {
        WWW post = new WWW(GameManager.instance.gameVersionManager.urlWS + "chestsInfo.php");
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
        if (isTimeout || post.error != null)
        {
            GameManager.instance.networkDirector.CheckConnectionAndReconnect();
        }
        else
        {
            try
            {
                string json = CryptManager.DecryptString(post.text);
                FenvotiaUtils.Log(json);
                PlayerPrefs.SetString("CHESTS_INFO_DATA", post.text);
                JsonUtility.FromJsonOverwrite(json, this);
                IsChestsLoaded = true;
            }
            catch
            {
                GameManager.instance.networkDirector.OnDisconnectedFromPhoton();
            }
        }
    }

    /// <summary>
    /// Rolls the chest: coins between the arena's gold min and max, then for each rarity its amount
    /// of cards shared out over up to three different cards the player can get (their stadium
    /// reached). Everything is credited to the player and saved at once; the list is coins first,
    /// then commons, rares and epics, one entry per card.
    /// </summary>
    public List<RewardChest> GenerateChestReward(Structs.ChestType chestType, int arena)
    {
        ChestArena content = chests[(int)chestType].arenas[arena];
        PlayerManager playerManager = GameManager.instance.playerManager;
        currentRewards = new List<RewardChest>();

        int coins = UnityEngine.Random.Range(content.gold.min, content.gold.max + 1);
        if (coins > 0)
        {
            playerManager.pCoins += coins;
            playerManager.SaveUser(PlayerManager.UserFields.coins);
            currentRewards.Add(new RewardChest(Structs.RewardType.Coins, coins));
        }

        AddCards(Structs.CardRarity.Common, content.cards.commons.amount);
        AddCards(Structs.CardRarity.Rare, content.cards.rares.amount);
        AddCards(Structs.CardRarity.Epic, content.cards.epics.amount);

        return currentRewards;
    }

    void AddCards(Structs.CardRarity rarity, int amount)
    {
        List<int> ids = GameManager.instance.gameInfoManager.GetCardsIds(rarity);
        if (amount <= 0 || ids.Count == 0)
            return;

        FenvotiaUtils.Shuffle(ids);
        int stacks = Mathf.Min(3, Mathf.Min(ids.Count, amount));
        int[] amounts = new int[stacks];
        for (int i = 0; i < amount; i++)
        {
            // Each chosen card gets one copy, the rest fall at random among them.
            amounts[i < stacks ? i : UnityEngine.Random.Range(0, stacks)]++;
        }

        for (int i = 0; i < stacks; i++)
        {
            CardPlayer card = GameManager.instance.playerManager.cardsManager.GetCardPlayer(ids[i]);
            card.amountCards += amounts[i];
            GameManager.instance.playerManager.UpdateCardAmount(card);
            currentRewards.Add(new RewardChest(ids[i], amounts[i]));
        }
    }
}
