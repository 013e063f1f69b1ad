// Stand-in for the game's servers: starts the Photon server and the web server on 127.0.0.1.
// Usage: Servers --web-port N --photon-port M [--data DIR] [--maintenance] [--min-version V]
using System;
using System.Threading;

static class Program
{
	static int Main(string[] args)
	{
		int webPort = 0, photonPort = 0;
		string dataDir = "ServerData", minVersion = null;
		bool maintenance = Array.IndexOf(args, "--maintenance") >= 0;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--web-port") webPort = int.Parse(args[i + 1]);
			else if (args[i] == "--photon-port") photonPort = int.Parse(args[i + 1]);
			else if (args[i] == "--data") dataDir = args[i + 1];
			else if (args[i] == "--min-version") minVersion = args[i + 1];
		}
		if (webPort <= 0 || photonPort <= 0)
		{
			Console.Error.WriteLine("usage: Servers --web-port N --photon-port M [--data DIR] [--maintenance] [--min-version V]");
			return 2;
		}
		PhotonServer.Start(photonPort);
		// The web server is told the Photon port, which it gives the game.
		new WebServer(webPort, photonPort, dataDir, maintenance, minVersion).Start();
		Thread.Sleep(Timeout.Infinite);
		return 0;
	}
}
