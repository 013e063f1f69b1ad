using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

/// <summary>
/// The servers program started on free local ports with its own data folder, for the tests of one
/// class; and the player run as a person runs it, with typed commands, against them.
/// </summary>
public sealed class ServersFixture : IDisposable
{
    public readonly int WebPort = FreePort(), PhotonPort = FreePort();
    public readonly string Folder = Directory.CreateTempSubdirectory("game-tests-").FullName;
    readonly Process servers;

    public ServersFixture()
    {
        servers = Start("Servers.dll", "--web-port " + WebPort + " --photon-port " + PhotonPort + " --data " + Path.Combine(Folder, "server"));
        servers.BeginOutputReadLine();
        for (int i = 0; i < 600 && !(Listening(WebPort) && Listening(PhotonPort)); i++)
            Thread.Sleep(100);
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
        servers.Kill();
        servers.WaitForExit();
    }
}
