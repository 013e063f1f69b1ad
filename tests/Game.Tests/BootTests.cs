/*
 * Boots a new player twice from the same data folder; both runs must reach the tutorial scene
 * while the server keeps a single player record.
 */
using Xunit;

public class BootTests : IClassFixture<ServersFixture>
{
    readonly ServersFixture servers;

    public BootTests(ServersFixture servers)
    {
        this.servers = servers;
    }

    [Fact]
    public void NewPlayerBootsToTheTutorialAndIsKeptByTheServer()
    {
        string first = servers.Player("boot", "wait 10", "show");

        Assert.Contains("scene 2-Tutorial", first);
        Assert.Contains("\"idplayers\": 1", servers.ServerData);

        string second = servers.Player("boot", "wait 10");

        Assert.Contains("scene 2-Tutorial", second);
        Assert.DoesNotContain("\"idplayers\": 2", servers.ServerData);
    }
}
