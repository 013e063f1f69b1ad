using System;
using System.Linq;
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

    // A new player past the tutorial match who pressed Play: a match against the computer begins.
    Live Playing(string data)
    {
        Live player = new Live(servers, data);
        player.DoAll(TutorialTests.Match);
        player.Do("call PanelMatch.OnButtonPlay");
        return player;
    }

    [Fact]
    public void MatchAgainstTheComputerEndsAndItsResultIsKept()
    {
        using (Live player = Playing("match"))
        {
            player.MyTurn();
            player.Summon(Cap);
            player.Do("drag " + Cap + " 540 0");
            Assert.Contains("FINISH GAME", player.Until("FINISH GAME"));
            string over = player.Do("show PanelGameover");
            player.Do("call PanelGameover.GoHome");
            Assert.Contains("scene 1-Menu", player.Do("wait 5"));

            int me = Live.Score(over, "Me"), opp = Live.Score(over, "Opp");
            JsonElement saved = JsonDocument.Parse(servers.ServerData).RootElement.GetProperty("players").EnumerateObject().Last().Value;
            Assert.Equal(1, saved.GetProperty("stats_total_matches").GetInt32());
            Assert.Equal(me > opp ? 2 : 1, saved.GetProperty("stats_matchs_wins").GetInt32());
            Assert.Equal(me < opp ? 1 : 0, saved.GetProperty("stats_matchs_loses").GetInt32());
            Assert.Equal(me == opp ? 1 : 0, saved.GetProperty("stats_matchs_ties").GetInt32());
            Assert.Equal(opp, saved.GetProperty("stats_goal_against").GetInt32());
        }
    }

    // A tie before three wins (the match ended at 0-0 on its first turn) gives back no stake, as
    // none was taken: the cups stay at 0. The mission's event carries the match's figures.
    [Fact]
    public void TieBeforeThreeWinsLeavesTheCups()
    {
        using (Live player = Playing("tie"))
        {
            player.MyTurn();
            string end = player.DoAll("call GameDirector.FinishGame", "wait 3", "call PanelGameover.GoHome", "wait 5");

            JsonElement saved = JsonDocument.Parse(servers.ServerData).RootElement.GetProperty("players").EnumerateObject().Last().Value;
            Assert.Equal(1, saved.GetProperty("stats_matchs_ties").GetInt32());
            Assert.Equal(0, saved.GetProperty("cups").GetInt32());
            Assert.Matches("DDNA event missionCompleted .*\"missionGoalsAgainst\":0,\"missionGoalsInFavor\":0,\"missionMoves\":0,\"missionWinTrophy\":0", end);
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
        Assert.Contains("\"missionDeckEnemy\":\"\"", output); // the computer plays no cards
        Assert.Equal(new[] { "0", "1" }, Regex.Matches(output, "labPlayerScore \"(\\d)\"").Select(m => m.Groups[1].Value));
    }

    // A moved body changes the checksum; a character's actions run out with its three shots, and
    // the general (character 0, whose actions never run out) is summoned back and plays on.
    [Fact]
    public void ChecksumFollowsTheBodiesAndActionsRunOut()
    {
        using (Live player = Playing("rules"))
        {
            player.MyTurn();
            string before = player.Checksum(), character = player.Summon(Cap);
            player.Do("drag GameScene/Player1/Cap0ControllerP1 480 512");
            player.Do("wait 1");
            Assert.NotEqual(before, player.Checksum());

            for (int shot = 0; shot < 3; shot++)
            {
                player.MyTurn();
                character = character ?? player.Summon(Cap);
                Assert.Contains(character, player.Do("show " + Cap));
                Assert.Contains(character + "_Shoot", player.Do("drag " + Cap + " 540 0"));
            }
            player.MyTurn();
            Assert.DoesNotContain(character, player.Do("show " + Cap));
            Assert.Contains("Character00_Shoot", player.Do("drag " + Cap + " 540 0"));
        }
    }

    // Ice cast on the ball on the first turn (by the first new player whose opening hand holds
    // it): once Ice has ended, the pitch keeps its walls and goals and the match goes on to a goal.
    [Fact]
    public void GoalCountsAfterASpellHasEnded()
    {
        for (int i = 0; i < 10; i++)
        {
            using (Live player = Playing("spell" + i))
            {
                player.MyTurn();
                int n = Regex.Matches(player.Do("show UI Root/Camera/PanelGame/UICardGameManager"), "spriteCard \\[Card(\\d+)\\]").Take(4)
                    .ToList().FindIndex(m => m.Groups[1].Value == "12");
                if (n < 0)
                    continue;
                player.DoAll("card " + n, "drop GameScene/Ball");

                string played = player.PlayToTheEnd();
                Assert.Matches("GOL (True|False)", played.Substring(played.IndexOf("SpellIce(Clone) TURNS 0")));
                return;
            }
        }
        Assert.Fail("no opening hand of ten held Ice");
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
}
