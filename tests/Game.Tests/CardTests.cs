using System.Linq;
using Xunit;

/// <summary>
/// The deck screen and the card upgrade (with CardsManager's rules of cost, copies and progression),
/// reached as a new player reaches them: the tutorial match, then the menu's deck button. After the
/// tutorial the player has 100 coins, the Captain (rare, deck slot 3) with 10 of 10 copies, the
/// Yellow card (slot 4) with 1 of 2, and the Energy drink owned outside the deck.
/// </summary>
public class CardTests : IClassFixture<ServersFixture>
{
    const string Deck = "click UI Root/Camera/PanelMenu/BottomButtons/ButtonDeck", Upgrade = "click Upgrade/ButtonUpgrade";
    readonly ServersFixture servers;

    public CardTests(ServersFixture servers)
    {
        this.servers = servers;
    }

    string[] Menu(string player, params string[] commands)
    {
        return ServersFixture.Shows(servers.Player(player, TutorialTests.Match.Concat(new[] { Deck, "wait 1" }).Concat(commands).ToArray()));
    }

    // The info button of deck slot n.
    static string[] Info(int n)
    {
        return new[] { "click Deck/Card" + n, "click Deck/Card" + n + "/Buttons/ButtonInfo", "wait 1" };
    }

    [Fact]
    public void CardSwapReachesTheSavedDeck()
    {
        string[] shows = Menu("swap", "show Deck/LabelAverage", "click Collection/Table/Card00_013", "click Card00_013/Buttons/ButtonUse",
            "click Deck/Card2", "wait 1", "show Deck/Card2/Card", "show Deck/LabelAverage");

        Assert.Contains("\"Average cost: 4.2\"", shows[0]);
        Assert.Contains("[Card13]", shows[1]);
        Assert.Contains("\"Average cost: 3.8\"", shows[2]);
        Assert.Contains("\"deck0_slot2\": 13", servers.ServerData);

        Assert.Contains("[Card13]", servers.Player("swap", "wait 10", Deck, "wait 1", "show Deck/Card2/Card"));
    }

    // The Winger's details, then the Energy drink's, then the Keeper's: each shows only the stats
    // of its own kind.
    [Fact]
    public void CardDetailsShowOnlyTheStatsOfTheirKind()
    {
        string[] shows = Menu("details", Info(1).Concat(new[] { "call PanelCardStats.OnClose", "wait 1", "click Collection/Table/Card00_013",
            "click Card00_013/Buttons/ButtonInfo", "wait 1", "show PanelCardStats", "call PanelCardStats.OnClose", "wait 1" })
            .Concat(Info(2)).Append("show PanelCardStats").ToArray());

        Assert.Contains("labEffect", shows[0]);
        Assert.DoesNotContain("labDistance", shows[0]);
        Assert.Contains("labDistance", shows[1]);
        Assert.DoesNotContain("labEffect", shows[1]);
    }

    [Fact]
    public void UpgradeSpendsCoinsAndCopiesAndReachesTheSavedProfile()
    {
        string[] shows = Menu("upgrade", Info(3).Concat(new[] { "show PanelCardStats", Upgrade, "wait 5", "show PanelCardStats", "show TopInfo/Coins" }).ToArray());

        // Rare level 1 is the table's third row; force 2.25 shows doubled, with level 2's gain.
        Assert.Contains("LabelCards \"10 / 10\"", shows[0]);
        Assert.Contains("LabelCost \"50\"", shows[0]);
        Assert.Contains("LabelExp \"6 XP\"", shows[0]);
        Assert.Contains("labDistance \"4 [FFDA2DFF]+2[-]\"", shows[0]);
        Assert.Contains("labLevel \"Level 2\"", shows[1]);
        Assert.Contains("LabelCards \"0 / 20\"", shows[1]);
        Assert.Contains("LabelCost \"150\"", shows[1]);
        Assert.Contains("labDistance \"7\"", shows[1]);
        Assert.Contains("LabelCoins \"50\"", shows[2]);
        string saved = servers.ServerData;
        Assert.Contains("\"coins\": 50,", saved);
        Assert.Contains("\"exp\": 6,", saved);
        Assert.Matches("\"idCard\": 4,\\s*\"level\": 2,\\s*\"amountCards\": 0,", saved);

        Assert.Contains("LabelLevel \"Level 2\"", servers.Player("upgrade", "wait 10", Deck, "wait 1", "show Deck/Card3/LabelLevel"));
    }

    [Fact]
    public void UpgradeIsRefusedWithoutCopiesOrCoins()
    {
        // The Yellow card lacks a copy; after one upgrade the Captain's next 150 coins are lacking.
        string[] shows = Menu("refuse", Info(4).Concat(new[] { Upgrade, "show PanelInfoText", "back" }).Concat(Info(3))
            .Concat(new[] { Upgrade, "wait 5", Upgrade, "show PanelInfoText" }).ToArray());

        Assert.Contains("\"You don't have enough cards.\"", shows[0]);
        Assert.Contains("\"You don't have enough gold.\"", shows[1]);
        string saved = servers.ServerData;
        Assert.Contains("\"coins\": 50,", saved);
        Assert.Matches("\"idCard\": 9,\\s*\"level\": 1,", saved);
        Assert.Matches("\"idCard\": 4,\\s*\"level\": 2,", saved);
    }
}
