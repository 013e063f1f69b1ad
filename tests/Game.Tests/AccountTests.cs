/*
 * Runs two players with the same sign-in identity, each from its own data folder, then checks the
 * server's saved player records. Kept joins the two sides: it reads a folder's IDPLAYER from its
 * PlayerPrefs.json and returns that player's record from the server data, so each test runs its
 * players first and inspects records after.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Linking an account on one player's data folder and recovering it on another's, through the
/// sign-in settings; each player stays in its first scene, the tutorial match.
/// </summary>
public class AccountTests : IClassFixture<ServersFixture>
{
    readonly ServersFixture servers;

    public AccountTests(ServersFixture servers)
    {
        this.servers = servers;
    }

    JObject Kept(string folder, out int id)
    {
        // A folder without PlayerPrefs.json, or one without IDPLAYER, makes this throw rather than
        // give null.
        id = (int)JObject.Parse(File.ReadAllText(Path.Combine(servers.Folder, folder, "PlayerPrefs.json")))["IDPLAYER"];
        return (JObject)JObject.Parse(servers.ServerData)["players"][id.ToString()];
    }

    [Fact]
    public void GameServicesIdLinkedToAKeptPlayerSwitchesToIt()
    {
        servers.PlayerAs("GAME_SERVICES_ID=g-ana", "phone", "wait 10");
        JObject first = Kept("phone", out int firstId);
        string output = servers.PlayerAs("GAME_SERVICES_ID=g-ana", "tablet", "wait 10",
            "call RecoverPlayerDirector.CheckID Android g-ana null", "wait 10");

        Assert.Equal("g-ana", (string)first["googleaccount"]);
        Assert.Equal(1, (int)Kept("tablet", out int nowId)["isactive"]);
        Assert.Equal(firstId, nowId);
        // Only the text after the CHECKID reply marker is searched, so the id must come from that
        // reply; a missing marker throws.
        Assert.Contains("\"idplayers\":" + firstId + ",", output.Split("RESP CHECKID")[1]);
        // Single fails unless exactly one record other than firstId carries g-ana, and that record
        // must be inactive.
        JObject left = (JObject)((JObject)JObject.Parse(servers.ServerData)["players"]).Properties()
            .Single(p => (int)p.Value["idplayers"] != firstId && (string)p.Value["googleaccount"] == "g-ana").Value;
        Assert.Equal(0, (int)left["isactive"]);
    }

    [Fact]
    public void FacebookLinkedElsewhereAsksAndYesMakesThisPlayerTheMainOne()
    {
        const string ana = "FB_USER_ID=fb-ana FB_USER_NAME=Ana FB_FRIENDS=fb-bea:Bea";
        servers.PlayerAs(ana, "old", "wait 10", "call FacebookDirector.Login", "wait 3");
        string output = servers.PlayerAs(ana, "new", "wait 10", "call FacebookDirector.Login", "wait 3",
            "show PanelMessages(Clone)", "call PanelMessages.Button1", "wait 2", "show PanelMessages(Clone)");

        Assert.Contains("Button1\n    Label \"Si\"", output);
        Assert.Contains("PanelMessages(Clone) is not active", output);
        Assert.Equal(0, (int)Kept("old", out _)["ismainfacebook"]);
        JObject now = Kept("new", out _);
        Assert.Equal("fb-ana", (string)now["facebookaccount"]);
        Assert.Equal(1, (int)now["ismainfacebook"]);
    }
}
