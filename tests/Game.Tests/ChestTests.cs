/*
 * Plays one player through the tutorial match, then unlocks, waits out and opens the chest in slot
 * 0, reading the server's saved record before and after. The reward summary shown on screen is
 * parsed and checked against the first chest table in the game data and against the change in
 * saved coins and card copies. Saved and Copies read players.json, which the fixture shares with
 * every test of the class.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The chest the tutorial match leaves in slot 0 (a free chest, arena 0), unlocked and opened from
/// the menu, its rewards (ChestsManager.GenerateChestReward) read from the summary of PanelOpenChest.
/// </summary>
public class ChestTests : IClassFixture<ServersFixture>
{
    const string Slot = "UI Root/Camera/PanelMenu/PanelScreens/ContainerMatch/ChestSlot0", Next = "call PanelOpenChest.OnNext";
    readonly ServersFixture servers;

    public ChestTests(ServersFixture servers)
    {
        this.servers = servers;
    }

    JsonElement Saved()
    {
        return JsonDocument.Parse(servers.ServerData).RootElement.GetProperty("players").GetProperty("1");
    }

    static int Copies(JsonElement player, int idCard)
    {
        // An unowned card has no entry, so SingleOrDefault gives 0.
        return player.GetProperty("cards").EnumerateArray().Where(c => c.GetProperty("idCard").GetInt32() == idCard)
            .Select(c => c.GetProperty("amountCards").GetInt32()).SingleOrDefault();
    }

    [Fact]
    public void SlotChestUnlockedWaitedAndOpenedCreditsExactlyItsRewards()
    {
        servers.Player("slot", TutorialTests.Match);
        JsonElement before = Saved();

        // The same slot click opens the chest once it is unlocked; five OnNext presses, each with
        // a pause, step through the opening before tableResult is shown.
        string output = servers.Player("slot", new[] { "wait 10", "click " + Slot, "wait 1", "call PanelInfoChest.OnButtonUnlock", "wait 2",
            "click " + Slot, "wait 1" }.Concat(Enumerable.Repeat(new[] { Next, "wait 2" }, 5).SelectMany(c => c))
            .Concat(new[] { "show UI Root/Camera/PanelMenu/PanelOpenChest/tableResult", Next, "wait 2" }).ToArray());

        // Group 1 is the sprite, group 2 the card id (empty for coins) and group 3 the amount
        // after x, so a row like 'spriteCard [Card7] … "x3"' yields id 7 and amount 3.
        MatchCollection rewards = Regex.Matches(ServersFixture.Shows(output)[0], "spriteCard \\[(Spr_Coin|Card(\\d+))\\][^\"]*\"x(\\d+)\"");
        JsonElement data = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "game.json"))).RootElement;
        JsonElement table = data.GetProperty("chestsInfo").GetProperty("chests")[0].GetProperty("arenas")[0];
        JsonElement after = Saved();

        // The coin reward is expected first, and every later match is a card.
        int coins = int.Parse(rewards[0].Groups[3].Value);
        Assert.Equal("Spr_Coin", rewards[0].Groups[1].Value);
        Assert.InRange(coins, table.GetProperty("gold").GetProperty("min").GetInt32(), table.GetProperty("gold").GetProperty("max").GetInt32());
        Assert.Equal(before.GetProperty("coins").GetInt32() + coins, after.GetProperty("coins").GetInt32());
        var cards = rewards.Skip(1).Select(m => (id: int.Parse(m.Groups[2].Value), amount: int.Parse(m.Groups[3].Value))).ToList();
        Assert.Equal(table.GetProperty("cards").GetProperty("commons").GetProperty("amount").GetInt32(), cards.Sum(c => c.amount));
        Assert.Equal(cards.Count, cards.Select(c => c.id).Distinct().Count());
        foreach (var card in cards)
        {
            // Card ids index listCards directly, and rarity 0 matches the commons amount checked
            // above.
            Assert.Equal(0, data.GetProperty("gameInfo").GetProperty("listCards")[card.id].GetProperty("cardRarity").GetInt32());
            Assert.Equal(Copies(before, card.id) + card.amount, Copies(after, card.id));
        }
        Assert.Equal(0, after.GetProperty("chest_slot0_state").GetInt32());

        // A fresh run is used so that, after its ten-second wait, the top bar shows the saved
        // total.
        Assert.Contains("LabelCoins \"" + after.GetProperty("coins").GetInt32() + "\"", servers.Player("slot", "wait 10", "show UI Root/Camera/TopInfo/Coins"));
    }
}
