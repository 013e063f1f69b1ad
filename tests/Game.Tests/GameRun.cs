using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The servers program started on free local ports with its own data folder, for the tests of one
/// class; and the player run as a person runs it, with typed commands, against them.
/// </summary>
public sealed class ServersFixture : IDisposable
{
    public readonly int WebPort = FreePort(), PhotonPort = FreePort();
    public readonly string Folder = Directory.CreateTempSubdirectory("game-tests-").FullName;
    Process servers;

    public ServersFixture()
    {
        Run();
    }

    // The servers program on the fixture's ports and data, once both ports answer; Stop ends it,
    // as when the servers can't be reached, and Run starts it again.
    public void Run()
    {
        servers = Start("Servers.dll", "--web-port " + WebPort + " --photon-port " + PhotonPort + " --data " + Path.Combine(Folder, "server"));
        servers.BeginOutputReadLine();
        for (int i = 0; i < 600 && !(Listening(WebPort) && Listening(PhotonPort)); i++)
            Thread.Sleep(100);
    }

    public void Stop()
    {
        servers.Kill();
        servers.WaitForExit();
    }

    public string ServerData => File.ReadAllText(Path.Combine(Folder, "server", "players.json"));

    /// <summary>
    /// Runs the player with PLAYER_DATA in the named folder, types the commands, and returns what
    /// it printed.
    /// </summary>
    public string Player(string playerData, params string[] commands)
    {
        return PlayerAs("", playerData, commands);
    }

    // What each `show` printed, in order.
    public static string[] Shows(string output)
    {
        return output.Split("scene 1-Menu:\n").Skip(1).ToArray();
    }

    /// <summary>As Player, with the sign-in settings given as "NAME=VALUE NAME=VALUE".</summary>
    public string PlayerAs(string settings, string playerData, params string[] commands)
    {
        Process player = Start("Player.dll", "", p =>
        {
            p.Environment["WWW_HOST"] = "http://127.0.0.1:" + WebPort;
            p.Environment["PLAYER_DATA"] = Path.Combine(Folder, playerData);
            foreach (string setting in settings.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                p.Environment[setting.Split('=')[0]] = setting.Split('=')[1];
        });
        player.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
        player.StandardInput.Close();
        string output = player.StandardOutput.ReadToEnd();
        Assert.True(player.WaitForExit(120000), "the player did not end");
        return output;
    }

    static Process Start(string program, string args, Action<ProcessStartInfo> setup = null)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, program) + " " + args)
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
        };
        setup?.Invoke(info);
        return Process.Start(info);
    }

    // Ports below the system's ephemeral range, apart for each test run and each fixture, so no
    // two servers and no outgoing connection ever take the same one.
    static int nextPort = 10000 + Environment.ProcessId % 400 * 50;

    static int FreePort()
    {
        return Interlocked.Increment(ref nextPort);
    }

    static bool Listening(int port)
    {
        try
        {
            using (TcpClient client = new TcpClient("127.0.0.1", port))
                return true;
        }
        catch (SocketException)
        {
            return false;
        }
    }

    public void Dispose()
    {
        Stop();
    }
}

/// <summary>
/// The player program typed into a line at a time, as a person plays: each command's output is read
/// before the next is typed.
/// </summary>
public sealed class Live : IDisposable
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
    }

    public string Do(string command)
    {
        player.StandardInput.Write(command + "\nwait 0\n");
        StringBuilder output = new StringBuilder();
        for (string line; (line = player.StandardOutput.ReadLine()) != null && !line.StartsWith("waited 0s");)
            output.AppendLine(line);
        return output.ToString();
    }

    public string DoAll(params string[] commands)
    {
        return string.Concat(commands.Select(Do));
    }

    // Game time runs a second at a time until one of the texts is printed (ten minutes at most).
    public string Until(params string[] texts)
    {
        StringBuilder output = new StringBuilder();
        for (int i = 0; i < 600 && !texts.Any(output.ToString().Contains); i++)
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

    // A character card of the hand that the player can pay, dropped on the cap: the character it
    // brought (null when there is none).
    public string Summon(string cap)
    {
        string hand = Do("show UI Root/Camera/PanelGame/UICardGameManager");
        int elixir = int.Parse(Regex.Match(hand, "labCurrentElixir \"(\\d+)\"").Groups[1].Value);
        int n = Regex.Matches(hand, "spriteCard \\[Card(\\d+)\\]\\s+labElixir \"(\\d+)\"").Take(4)
            .ToList().FindIndex(m => int.Parse(m.Groups[1].Value) <= 8 && int.Parse(m.Groups[2].Value) <= elixir);
        if (n < 0)
            return null;
        Do("card " + n);
        Do("drop " + cap);
        return Assert.Single(Regex.Matches(Do("show " + cap), "Character0[1-8]")).Value;
    }

    public static int Score(string show, string side)
    {
        return int.Parse(Regex.Match(show, "labScore" + side + " \"(\\d+)\"").Groups[1].Value);
    }

    // Where `show` printed an object of the pitch.
    public static Vector2 At(string show, string name)
    {
        Match m = Regex.Match(show, "(?m)^ *" + name + " .*at \\((\\S+), (\\S+)\\)$");
        return new Vector2(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// The match against the computer on screen played to its end, as player 1: on each turn the
    /// cap nearest the ball shoots straight at it, at full force (the drag pulls back 100 pixels).
    /// No card is played, so nothing random reaches the pitch (the hand is shuffled, the computer's
    /// think time only delays its shot) and every such match from the kick-off runs the same: a
    /// 2-0 win. Returns what was printed, the game-over screen last.
    /// </summary>
    public string PlayToTheEnd()
    {
        StringBuilder output = new StringBuilder();
        while (true)
        {
            output.Append(Until("MY-TURN", "FINISH GAME")).Append(Do("wait 1"));
            if (output.ToString().Contains("FINISH GAME"))
                break;
            string pitch = Do("show GameScene");
            Vector2 ball = At(pitch, "Ball");
            string cap = Enumerable.Range(0, 5).Select(i => "Cap" + i + "ControllerP1").OrderBy(c => (ball - At(pitch, c)).magnitude).First();
            Vector2 pull = new Vector2(540, 960) - (ball - At(pitch, cap)).normalized * 100;
            output.Append(Do(string.Format(CultureInfo.InvariantCulture, "drag GameScene/Player1/{0} 540 960 {1:0.#} {2:0.#}", cap, pull.x, pull.y)));
        }
        return output.Append(Do("show PanelGameover")).ToString();
    }

    // From the menu: Play, the match against the computer won, and home.
    public void WinAgainstTheComputer()
    {
        Do("call PanelMatch.OnButtonPlay");
        string over = PlayToTheEnd();
        Assert.True(Score(over, "Me") > Score(over, "Opp"), "not won: " + over.Substring(over.LastIndexOf("scene ")));
        DoAll("call PanelGameover.GoHome", "wait 5");
    }

    public void Dispose()
    {
        player.StandardInput.Write("quit\n");
        player.WaitForExit(60000);
    }
}
