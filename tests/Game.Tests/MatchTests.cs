using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Matches against the computer, reached as a new player reaches them (the tutorial match first),
/// played from the player program a line at a time, reading the screen before each move.
/// </summary>
public class MatchTests : IClassFixture<ServersFixture>
{
    const string Cap = "GameScene/Player1/Cap1ControllerP1";
    readonly ServersFixture servers;

    public MatchTests(ServersFixture servers)
    {
        this.servers = servers;
    }

    [Fact]
    public void MatchAgainstTheComputerEndsAndItsResultIsKept()
    {
        using (Live player = new Live(servers, "match"))
        {
            player.MyTurn();
            player.Summon();
            player.Do("drag " + Cap + " 540 0");
            Assert.Contains("FINISH GAME", player.Until("FINISH GAME"));
            string over = player.Do("show PanelGameover");
            player.Do("call PanelGameover.GoHome");
            Assert.Contains("scene 1-Menu", player.Do("wait 5"));

            int me = Score(over, "Me"), opp = Score(over, "Opp");
            JsonElement saved = JsonDocument.Parse(servers.ServerData).RootElement.GetProperty("players").EnumerateObject().Last().Value;
            Assert.Equal(1, saved.GetProperty("stats_total_matches").GetInt32());
            Assert.Equal(me > opp ? 2 : 1, saved.GetProperty("stats_matchs_wins").GetInt32());
            Assert.Equal(me < opp ? 1 : 0, saved.GetProperty("stats_matchs_loses").GetInt32());
            Assert.Equal(me == opp ? 1 : 0, saved.GetProperty("stats_matchs_ties").GetInt32());
        }
    }

    // The keeper steps aside and the computer's second shot sends the ball into player 1's goal:
    // the goal counts for player 2.
    [Fact]
    public void BallInAPlayersGoalCountsForTheOtherSide()
    {
        string output = servers.Player("goal", TutorialTests.Match.Concat(new[] {
            "call PanelMatch.OnButtonPlay", "wait 12", "drag GameScene/Player1/Cap0ControllerP1 480 512", "wait 40",
            "show UI Root/Camera/PanelGame/UIPlayer1/labPlayerScore", "show UI Root/Camera/PanelGame/UIPlayer2/labPlayerScore" }).ToArray());

        Assert.Contains("GOL False", output);
        Assert.DoesNotContain("GOL True", output);
        Assert.Equal(new[] { "0", "1" }, Regex.Matches(output, "labPlayerScore \"(\\d)\"").Select(m => m.Groups[1].Value));
    }

    // A moved body changes the checksum; a character's actions run out with its three shots, and
    // the general (character 0, whose actions never run out) is summoned back and plays on.
    [Fact]
    public void ChecksumFollowsTheBodiesAndActionsRunOut()
    {
        using (Live player = new Live(servers, "rules"))
        {
            player.MyTurn();
            string before = player.Checksum(), character = player.Summon();
            player.Do("drag GameScene/Player1/Cap0ControllerP1 480 512");
            player.Do("wait 1");
            Assert.NotEqual(before, player.Checksum());

            for (int shot = 0; shot < 3; shot++)
            {
                player.MyTurn();
                character = character ?? player.Summon();
                Assert.Contains(character, player.Do("show " + Cap));
                Assert.Contains(character + "_Shoot", player.Do("drag " + Cap + " 540 0"));
            }
            player.MyTurn();
            Assert.DoesNotContain(character, player.Do("show " + Cap));
            Assert.Contains("Character00_Shoot", player.Do("drag " + Cap + " 540 0"));
        }
    }

    [Fact]
    public void AlteredStateEndsAfterItsTurns()
    {
        CharacterAlteredStates states = new GameObject("Character").AddComponent<CharacterAlteredStates>();
        states.AddAlteredState(Structs.AlteredStates.Asleep, 2);
        EventsManager.CastEndTurn();
        Assert.False(states.CanShoot());
        EventsManager.CastEndTurn();
        Assert.True(states.CanShoot());
    }

    static int Score(string show, string side)
    {
        return int.Parse(Regex.Match(show, "labScore" + side + " \"(\\d+)\"").Groups[1].Value);
    }

    /// <summary>
    /// The player program past the tutorial match, in the menu, typed into a line at a time: each
    /// command's output is read before the next is typed.
    /// </summary>
    sealed class Live : IDisposable
    {
        readonly Process player;

        public Live(ServersFixture servers, string data)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
            };
            info.Environment["WWW_HOST"] = "http://127.0.0.1:" + servers.WebPort;
            info.Environment["PLAYER_DATA"] = Path.Combine(servers.Folder, data);
            player = Process.Start(info);
            foreach (string command in TutorialTests.Match)
                Do(command);
            Do("call PanelMatch.OnButtonPlay");
        }

        public string Do(string command)
        {
            player.StandardInput.Write(command + "\nwait 0\n");
            StringBuilder output = new StringBuilder();
            for (string line; (line = player.StandardOutput.ReadLine()) != null && !line.StartsWith("waited 0s");)
                output.AppendLine(line);
            return output.ToString();
        }

        // Game time runs a second at a time until the text is printed (ten minutes at most).
        public string Until(string text)
        {
            StringBuilder output = new StringBuilder();
            for (int i = 0; i < 600 && !output.ToString().Contains(text); i++)
                output.Append(Do("wait 1"));
            return output.ToString();
        }

        // The player's next turn, and a moment for the pitch to settle.
        public void MyTurn()
        {
            Assert.Contains("MY-TURN", Until("MY-TURN"));
            Do("wait 1");
        }

        public string Checksum()
        {
            return Regex.Match(Do("call PUNSoccerDeterministic.GetChecksum"), "-> (\\d+)").Groups[1].Value;
        }

        // A character card of the hand that the player can pay, dropped on the cap: the character
        // it brought (null when there is none).
        public string Summon()
        {
            string hand = Do("show UI Root/Camera/PanelGame/UICardGameManager");
            int elixir = int.Parse(Regex.Match(hand, "labCurrentElixir \"(\\d+)\"").Groups[1].Value);
            int n = Regex.Matches(hand, "spriteCard \\[Card(\\d+)\\]\\s+labElixir \"(\\d+)\"").Take(4)
                .ToList().FindIndex(m => int.Parse(m.Groups[1].Value) <= 8 && int.Parse(m.Groups[2].Value) <= elixir);
            if (n < 0)
                return null;
            Do("card " + n);
            Do("drop " + Cap);
            return Assert.Single(Regex.Matches(Do("show " + Cap), "Character0[1-8]")).Value;
        }

        public void Dispose()
        {
            player.StandardInput.Write("quit\n");
            player.WaitForExit(60000);
        }
    }
}
