using System.Linq;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// NetworkDirector's matchmaking with two players on this machine, reached as new players reach it:
/// the tutorial match gives the first win, and a player is matched with a person only from three
/// wins on, so two matches against the computer are won first.
/// </summary>
public class OnlineTests : IClassFixture<ServersFixture>
{
    readonly ServersFixture servers;

    public OnlineTests(ServersFixture servers)
    {
        this.servers = servers;
    }

    // Both press Play at once: under three wins each gets a room of its own against the coach,
    // never the other's room.
    [Fact]
    public void PlayersUnderThreeWinsAreNotMatchedWithEachOther()
    {
        string[] play = TutorialTests.Match.Concat(new[] { "call PanelMatch.OnButtonPlay", "wait 2", "show PanelMatchmaking" }).ToArray();
        Task<string> other = Task.Run(() => servers.Player("online2", play));
        foreach (string output in new[] { servers.Player("online1", play), other.Result })
        {
            Assert.Contains("Creamos ROOM Solo", output);
            Assert.Contains("LabelNickP2 \"Coach\"", output);
        }
    }

    // A new player named as given, past the tutorial match and two wins against the computer.
    Live WithThreeWins(string name)
    {
        Live player = new Live(servers, name);
        player.DoAll(TutorialTests.Match);
        player.DoAll("call PanelMatch.OnOpenProfile", "call PanelProfile.OnEditNick", "type InputNick " + name, "call PanelNick.OnSave", "wait 2");
        player.WinAgainstTheComputer();
        player.WinAgainstTheComputer();
        return player;
    }

    // Alice searches first and waits in a room of her own; Bob's search finds it. Alice (player 1)
    // has the first turn: her aim (sent every sixth drag move) and her shot reach Bob.
    [Fact]
    public void TwoPlayersAreMatchedAndAShotIsRelayed()
    {
        Task<Live> bobReady = Task.Run(() => WithThreeWins("Bob"));
        using (Live alice = WithThreeWins("Alice"))
        using (Live bob = bobReady.Result)
        {
            Assert.Contains("Creamos ROOM Multi", alice.DoAll("call PanelMatch.OnButtonPlay", "wait 2"));
            Assert.Contains("LabelNickP2 \"Alice\"", bob.DoAll("call PanelMatch.OnButtonPlay", "wait 2", "show PanelMatchmaking"));
            Assert.Contains("LabelNickP2 \"Bob\"", alice.DoAll("wait 0.1", "show PanelMatchmaking"));

            // Game time runs on both (the room's clock follows theirs) until Alice's turn.
            string turn = "";
            for (int i = 0; i < 30 && !turn.Contains("MY-TURN"); i++, bob.Do("wait 1"))
                turn += alice.Do("wait 1");
            Assert.Contains("MY-TURN", turn);

            Assert.Contains("Character00_Shoot", alice.Do("drag GameScene/Player1/Cap3ControllerP1 540 960 470 890"));
            Assert.Matches("Character00_Charge(.|\n)*Character00_Shoot", bob.Do("wait 1"));
        }
    }
}
