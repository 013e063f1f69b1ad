using System.Linq;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// NetworkDirector's matchmaking with two players on this machine, reached as new players reach it:
/// the tutorial match gives the first win, and a player is matched with a person only from three
/// wins on (two more wins against the computer each, which no fixed list of commands is sure of,
/// so the match between two people is not reached here).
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
}
