using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class TutorialTests : IClassFixture<ServersFixture>
{
    readonly ServersFixture servers;

    public TutorialTests(ServersFixture servers)
    {
        this.servers = servers;
    }

    [Fact]
    public void NewPlayerPlaysTheTutorialMatchThroughToTheMenu()
    {
        const string cap = "GameScene/Player1/Cap0ControllerP1", tap = "call DialogTutorial.OnTapDialog";
        string output = servers.Player("tutorial",
            "wait 10", tap, "wait 5",                                  // intro dialog
            "drag " + cap + " 540 1200", "wait 12",                    // attack: a goal
            "drag " + cap + " 540 700", "wait 12", tap, "wait 2",      // hard attack: saved; dialog
            "card 0", "drop " + cap, "wait 2",                         // the Irish card on the cap
            "drag " + cap + " 540 700", "wait 20",                     // its goal
            "swipe " + cap + " 100 0", "wait 20",                      // the defence
            tap, "wait 1", tap, "wait 2",                              // ability dialogs
            "card 1", "drop " + cap, "wait 2",                         // the chip card
            "drag " + cap + " 559 600", "wait 15",                     // aimed past the opponent: goal
            "show PanelGameover", "call PanelGameoverTutorial.GoHome", "wait 10");

        Assert.Equal(Enumerable.Range(1, 35), Regex.Matches(output, "ftueStepNumber\":(\\d+)").Select(m => int.Parse(m.Groups[1].Value)).Take(35));
        Assert.Contains("labScoreMe \"3\"", output);
        Assert.Contains("labScoreOpp \"0\"", output);
        Assert.Contains("scene 1-Menu", output);
        string saved = servers.ServerData;
        Assert.Contains("\"tutorial_game\": 0", saved);
        Assert.Contains("\"stats_matchs_wins\": 1", saved);
        Assert.Contains("\"chest_slot0_state\": 1", saved);
    }
}
