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

    const string Cap = "GameScene/Player1/Cap0ControllerP1", Tap = "call DialogTutorial.OnTapDialog";

    // The tutorial match played to its end, which leaves a new player in the menu.
    public static readonly string[] Match =
    {
        "wait 10", Tap, "wait 5",                                  // intro dialog
        "drag " + Cap + " 540 1200", "wait 12",                    // attack: a goal
        "drag " + Cap + " 540 700", "wait 12", Tap, "wait 2",      // hard attack: saved; dialog
        "card 0", "drop " + Cap, "wait 2",                         // the Irish card on the cap
        "drag " + Cap + " 540 700", "wait 20",                     // its goal
        "swipe " + Cap + " 100 0", "wait 20",                      // the defence
        Tap, "wait 1", Tap, "wait 2",                              // ability dialogs
        "card 1", "drop " + Cap, "wait 2",                         // the chip card
        "drag " + Cap + " 559 600", "wait 15",                     // aimed past the opponent: goal
        "call PanelGameoverTutorial.GoHome", "wait 10"
    };

    [Fact]
    public void NewPlayerPlaysTheTutorialMatchThroughToTheMenu()
    {
        string output = servers.Player("tutorial", Match.Take(Match.Length - 2).Append("show PanelGameover").Concat(Match.Skip(Match.Length - 2)).ToArray());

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
