using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The menu tutorial after the tutorial match, walked through PanelMenuTutorial's taps as a person
/// taps them, with a restart in the middle of a wait phase, to its end: the match it starts won, a
/// second free chest.
/// </summary>
public class MenuTutorialTests : IClassFixture<ServersFixture>
{
    const string Tap = "call PanelMenuTutorial.Tap", Next = "call PanelOpenChest.OnNext";
    readonly ServersFixture servers;

    public MenuTutorialTests(ServersFixture servers)
    {
        this.servers = servers;
    }

    static int[] SavedPhases(string output)
    {
        return Regex.Matches(output, "\"tutorial_menu_phase\",\"value\":\"(\\d+)\"").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
    }

    [Fact]
    public void PhasesRunInOrderAndResumeAfterARestart()
    {
        // Quit while the chest's rewards are on screen (WaitOpenFreeChest): the start after it
        // goes on to the deck button.
        string chest = servers.Player("menu", TutorialTests.Match.Concat(new[] {
            Tap + "FreeChest", "wait 1", Tap + "UnlockFreeChest", "wait 1", Tap + "OpenFreeChest", "wait 2" }).ToArray());

        Assert.Equal(new[] { 1, 2, 3 }, SavedPhases(chest));
        Assert.Contains("\"chest_slot0_state\": 0", servers.ServerData);

        using (Live player = new Live(servers, "menu"))
        {
            string deck = player.DoAll("wait 10", "show UI Root/Camera/PanelMenuTutorial/TapShowDeck",
                Tap + "ShowDeck", "wait 1", Tap + "CloseDialogShowDeck", "wait 1",
                Tap + "CardMaradona", "wait 1", Tap + "UpgradeCardMaradona", "wait 1", Tap + "UpgradeMaradona", "wait 3",
                "call PanelCardStats.OnClose", "wait 1",
                Tap + "CardPortero", "wait 1", Tap + "UpgradeCardPortero", "wait 1", Tap + "UpgradePortero", "wait 3",
                "call PanelCardStats.OnClose", "wait 1", Tap + "ShowMain", "wait 1", Tap + "PlayMatch", "wait 2",
                "show UI Root/Camera/PanelMenuTutorial/FullCollider");

            Assert.DoesNotContain("TapShowDeck is not active", deck);
            Assert.Equal(Enumerable.Range(5, 13), SavedPhases(deck));
            Assert.Contains("FullCollider is not active", deck);
            string saved = servers.ServerData;
            Assert.Contains("\"tutorial_menu_phase\": 17", saved);
            Assert.Contains("\"stats_total_matches\": 1", saved);
            Assert.Matches("\"idCard\": 2,\\s+\"level\": 2", saved);
            Assert.Matches("\"idCard\": 4,\\s+\"level\": 2", saved);

            // The match won, home, and the second free chest opened: the tutorial ends.
            string end = player.PlayToTheEnd() + player.DoAll("call PanelGameover.GoHome", "wait 5",
                Tap + "FreeChest", "wait 1", Tap + "UnlockFreeChest", "wait 1", Tap + "OpenFreeChest", "wait 2");
            for (int i = 0; i < 10 && !end.Contains("no active PanelOpenChest"); i++)
                end += player.DoAll(Next, "wait 2");

            Assert.Equal(Enumerable.Range(18, 6), SavedPhases(end).Distinct());
            Assert.Contains("\"tutorial_menu\": 0", servers.ServerData);
        }
    }
}
