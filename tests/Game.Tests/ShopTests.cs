using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// The shop and the chest analytics, reached as a new player reaches them: the tutorial match
/// first (TutorialTests.Match), then the menu, with the 100 coins and 50 gems it leaves.
/// </summary>
public class ShopTests : IClassFixture<ServersFixture>
{
    const string Shop = "UI Root/Camera/PanelMenu/PanelScreens/ContainerShop/Table/";
    readonly ServersFixture servers;

    public ShopTests(ServersFixture servers)
    {
        this.servers = servers;
    }

    // The server's record of the player whose data folder is named.
    JObject Kept(string folder)
    {
        string id = (string)JObject.Parse(File.ReadAllText(Path.Combine(servers.Folder, folder, "PlayerPrefs.json")))["IDPLAYER"];
        return (JObject)JObject.Parse(servers.ServerData)["players"][id];
    }

    [Fact]
    public void DailyCardIsBoughtWithCoinsOnceTheGoldLasts()
    {
        // Five daily cards, at least three of them commons of 10 copies for 100 coins: the first
        // affordable one is bought, every later one wants more gold.
        string output = servers.Player("daily", TutorialTests.Match.Concat(Enumerable.Range(0, 5)
            .SelectMany(i => new[] { "click " + Shop + "Daily" + i, "wait 1", "call PanelConfirm.OnBuy", "show PanelInfoText" }))
            .Concat(new[] { "wait 2" }).ToArray());
        JObject kept = Kept("daily");
        int bought = Enumerable.Range(0, 5).Single(i => (int)kept["shop_card" + i + "_used"] == 1);

        Assert.Equal(0, (int)kept["coins"]);
        Assert.Equal(10, (int)kept["shop_card" + bought + "_amount"]);
        Assert.Matches("\"items\":\\[\\{\"name\":\"[^\"]+Common\"", output.Split("DDNA event buy ")[1]);
        Assert.Contains("labText \"You don't have enough gold.\"", output);

        string restart = servers.Player("daily", "wait 10", "show " + Shop + "Daily" + bought, "show UI Root/Camera/TopInfo/Coins");

        Assert.Contains("labGetIt", restart);
        Assert.Contains("LabelCoins \"0\"", restart);
    }

    [Fact]
    public void UnpaidMoneyPurchaseShowsTheStoreErrorAndCreditsNothing()
    {
        string output = servers.Player("unpaid", TutorialTests.Match.Concat(new[] { "click " + Shop + "Gems4", "wait 3",
            "show PanelMessages(Clone)", "show UI Root/Camera/TopInfo/Gems" }).ToArray());

        Assert.Contains("Message \"The purchase could not be completed.\"", output);
        Assert.Contains("LabelGems \"50\"", output);
        Assert.DoesNotContain("DDNA event transaction", output);
        Assert.Equal(50, (int)Kept("unpaid")["gems"]);
    }

    [Fact]
    public void ChestOpeningReportsTheRewardsItGives()
    {
        // The tutorial's chest in the first slot takes no time: unlocked, then opened.
        string output = servers.Player("chest", TutorialTests.Match.Concat(new[] { "click ContainerMatch/ChestSlot0", "wait 1",
            "call PanelInfoChest.OnButtonUnlock", "wait 1", "click ContainerMatch/ChestSlot0", "wait 3" }).ToArray());
        JObject received = (JObject)JObject.Parse(Regex.Match(output, "DDNA event abrirCofre (.*)").Groups[1].Value)["productsReceived"];

        Assert.Equal((int)Kept("chest")["coins"] - 100, (int)received["virtualCurrencies"].Single(c => (string)c["name"] == "GOLD")["amount"]);
        Assert.Equal(4, received["items"].Sum(c => (int)c["amount"]));
        Assert.All(received["items"], c => Assert.Matches("-Common$", (string)c["name"]));
    }
}
