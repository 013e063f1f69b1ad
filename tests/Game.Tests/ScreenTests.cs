using System.Linq;
using Xunit;

/// <summary>
/// The menu's side screens (profile and nickname, settings, ranking) and the chest countdown and
/// price, each reached as a new player reaches them: the tutorial match first, then the menu.
/// </summary>
public class ScreenTests : IClassFixture<ServersFixture>
{
    readonly ServersFixture servers;

    public ScreenTests(ServersFixture servers)
    {
        this.servers = servers;
    }

    string[] Menu(string player, params string[] commands)
    {
        return ServersFixture.Shows(servers.Player(player, TutorialTests.Match.Concat(commands).ToArray()));
    }

    [Fact]
    public void NicknameAndFlagReachTheSavedProfile()
    {
        string[] shows = Menu("nick", "call PanelMatch.OnOpenProfile", "call PanelProfile.OnEditNick", "click Flags/Flag003", "call PanelNick.OnClose",
            "call PanelProfile.OnEditNick", "show PanelNick/ButtonSave", "click Flags/Flag007",
            "show PanelNick/ButtonSave", "type InputNick Alice", "show PanelNick/ButtonSave", "type InputNick ", "show PanelNick/ButtonSave",
            "type InputNick Alice", "call PanelNick.OnSave", "wait 2", "show PanelProfile/labPlayer");

        Assert.Contains("ButtonSave is not active", shows[0]); // opened again on the default name
        Assert.Contains("ButtonSave is not active", shows[1]); // the default name kept
        Assert.StartsWith("ButtonSave\n", shows[2]);
        Assert.Contains("ButtonSave is not active", shows[3]); // no name
        Assert.Contains("labPlayer \"Alice\"", shows[4]);
        Assert.Contains("\"nickname\": \"Alice\"", servers.ServerData);
        Assert.Contains("\"idflag\": 7", servers.ServerData);

        string restart = ServersFixture.Shows(servers.Player("nick", "wait 10", "show ContainerMatch/Player"))[0];

        Assert.Contains("LabelNick \"Alice\"", restart);
        Assert.Contains("Flag [flag (7)]", restart);
    }

    // A nickname saved while the servers can't be reached is sent again, and kept, once they are
    // back.
    [Fact]
    public void NicknameSavedWhileTheServersAreDownIsKeptOnceTheyAreBack()
    {
        using (Live player = new Live(servers, "down"))
        {
            player.DoAll(TutorialTests.Match);
            servers.Stop();
            player.DoAll("call PanelMatch.OnOpenProfile", "call PanelProfile.OnEditNick", "click Flags/Flag007", "type InputNick Carla",
                "call PanelNick.OnSave", "wait 3");
            servers.Run();
            player.Do("wait 3");
        }
        Assert.Contains("\"nickname\": \"Carla\"", servers.ServerData);
    }

    // The match screen's coins button leaves the settings kept on the phone.
    [Fact]
    public void LanguageSwitchRelabelsTheScreenAndSettingsSurviveARestart()
    {
        string[] shows = Menu("lang", "call PanelMatch.OnOpenProfile", "show PanelProfile/TitleLevel", "call PanelMenu.OnSettings",
            "call PanelSettings.OnLanguage", "call PanelSettings.OnMusic", "show PanelProfile/TitleLevel", "show ContainerDeck/Deck/LabelAverage",
            "call PanelMatch.OnCoins");

        Assert.Contains("TitleLevel \"Level\"", shows[0]);
        Assert.Contains("TitleLevel \"Nivel\"", shows[1]);
        Assert.Contains("LabelAverage \"Coste medio:", shows[2]);

        string restart = servers.Player("lang", "wait 10", "show ContainerDeck/Deck/LabelAverage");

        Assert.Contains("UI_Setting_Music_Off", restart);
        Assert.Contains("LabelAverage \"Coste medio:", restart);
    }

    [Fact]
    public void FreeChestCountsDownFourHoursAndTheFreeSlotChestCostsNoGems()
    {
        string[] shows = Menu("chest", "click ContainerMatch/FreeChest", "wait 3", "show ContainerMatch/FreeChest/Time",
            "click ContainerMatch/ChestSlot0", "wait 1", "show PanelInfoChest/labGems");

        Assert.Contains("LabelTime \"3h 59m\"", shows[0]);
        Assert.Contains("labGems \"0\"", shows[1]);
    }
}

/// <summary>
/// The ranking, on a servers program of its own so that it keeps only the players of this test.
/// </summary>
public class RankingTests : IClassFixture<ServersFixture>
{
    readonly ServersFixture servers;

    public RankingTests(ServersFixture servers)
    {
        this.servers = servers;
    }

    [Fact]
    public void RankingListsTheTwoKeptPlayersAndMarksTheOwnRow()
    {
        servers.Player("first", TutorialTests.Match);
        string output = servers.Player("second", TutorialTests.Match.Concat(new[] { "call PanelMatch.OnButtonRanking", "wait 2",
            "call PanelRanking.OnTabLocale", "show PanelRanking/Global/Grid" }).ToArray());
        string[] rows = ServersFixture.Shows(output)[0].Split("Rank1 (RankItem)");

        Assert.DoesNotContain("threw", output);
        Assert.Contains("background [Ranking2]", rows[0]);
        Assert.Contains("labPosition \"1\"", rows[0]);
        Assert.Contains("background [RankingYou]", rows[1]);
        Assert.Contains("labPosition \"2\"", rows[1]);
        Assert.DoesNotContain("Rank2", rows[1]);
    }
}
