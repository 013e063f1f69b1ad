// Stand-in for the game's Photon server: players, rooms with custom and lobby properties, random
// join with the SQL lobby filter, events and RPCs passed between the players of a room, and the room
// plugin GameControllerPlugin. It speaks the line protocol described at the top of the client
// stand-in (stubs/Photon/PhotonNetwork.cs): one JSON object per line, typed values, "ack" after
// each message handled. Listens on 127.0.0.1 only. One lock guards all state. A room's clock is
// the game time its players report (op clock), the slowest of them: the plugin times turns on it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

class Peer
{
	public StreamWriter writer;
	public string nick, user;
	public PhotonRoom room;
	public int actor;
	public double clock; // game time in the room, in seconds, from the last clock op
	public double? clockOffset; // the player's game time less the room's clock when it first reported

	public void Send(JObject msg)
	{
		try { writer.WriteLine(msg.ToString(Formatting.None)); }
		catch (Exception) { } // gone: its reader thread cleans up
	}
}

class PhotonRoom
{
	public string name, lobby;
	public int maxPlayers, nextActor = 1;
	public bool isOpen, isVisible;
	public JObject props;
	public HashSet<string> lobbyKeys;
	public List<Peer> actors = new List<Peer>();
	public GameControllerPlugin plugin;

	// Typed int property, 0 if missing.
	public int Int(string key) => props[key] is JArray a ? (int)a[1] : 0;

	// The smallest game time of the players who reported one, 0 before any did.
	public double Clock() => actors.Where(p => p.clockOffset != null).Select(p => p.clock).DefaultIfEmpty(0).Min();

	public void SendEvent(Peer to, int code, JToken data)
	{
		to.Send(new JObject { ["op"] = "event", ["code"] = code, ["data"] = data ?? JValue.CreateNull(), ["sender"] = 0 });
	}

	public void SendOthers(Peer from, JObject msg)
	{
		foreach (Peer p in actors)
			if (p != from) p.Send(msg);
	}
}

static class PhotonServer
{
	public static readonly object gate = new object();
	static readonly Dictionary<string, PhotonRoom> rooms = new Dictionary<string, PhotonRoom>();

	public static void Start(int port)
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine("photon server: listening on 127.0.0.1:" + port);
		new Thread(() =>
		{
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				new Thread(() => Serve(client)) { IsBackground = true }.Start();
			}
		}) { IsBackground = true }.Start();
	}

	static void Serve(TcpClient client)
	{
		Peer peer = new Peer { writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true } };
		try
		{
			StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8);
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				JObject msg = JObject.Parse(line);
				lock (gate)
				{
					Handle(peer, msg);
					peer.Send(new JObject { ["op"] = "ack" });
				}
			}
		}
		catch (IOException)
		{
		}
		catch (Exception e)
		{
			Console.WriteLine("photon: " + peer.nick + ": " + e.Message);
		}
		lock (gate) Leave(peer);
		client.Close();
		Console.WriteLine("photon: " + peer.nick + " disconnected");
	}

	static void Handle(Peer peer, JObject msg)
	{
		PhotonRoom room = peer.room;
		switch ((string)msg["op"])
		{
			case "connect":
				peer.nick = (string)msg["nick"];
				peer.user = (string)msg["user"];
				Console.WriteLine("photon: " + peer.nick + " connected");
				peer.Send(new JObject { ["op"] = "connected" });
				break;
			case "joinRandom":
				string sql = (string)msg["sql"];
				int max = (int)msg["maxPlayers"];
				PhotonRoom found = rooms.Values.FirstOrDefault(r => r.lobby == (string)msg["lobby"] && r.isOpen && r.isVisible
					&& r.actors.Count < r.maxPlayers && (max == 0 || r.maxPlayers == max) && Matches(sql, r));
				if (found == null) peer.Send(new JObject { ["op"] = "joinRandomFailed" });
				else Join(peer, found, false);
				break;
			case "create":
				string name = (string)msg["name"];
				List<string> plugins = msg["plugins"].Values<string>().ToList();
				if (rooms.ContainsKey(name) || plugins.Any(p => p != "GameControllerPlugin"))
				{
					peer.Send(new JObject { ["op"] = "createFailed", ["msg"] = rooms.ContainsKey(name) ? "A game with the specified id already exist." : "Plugin not found" });
					break;
				}
				room = new PhotonRoom
				{
					name = name, lobby = (string)msg["lobby"], maxPlayers = (int)msg["maxPlayers"],
					isOpen = (bool)msg["isOpen"], isVisible = (bool)msg["isVisible"], props = (JObject)msg["props"],
					lobbyKeys = new HashSet<string>(msg["lobbyProps"].Values<string>())
				};
				if (plugins.Count > 0) room.plugin = new GameControllerPlugin(room);
				rooms[name] = room;
				Join(peer, room, true);
				break;
			case "setProps":
				if (room == null) break;
				foreach (JProperty p in ((JObject)msg["props"]).Properties()) room.props[p.Name] = p.Value;
				room.SendOthers(peer, new JObject { ["op"] = "props", ["props"] = msg["props"] });
				break;
			case "visible":
				if (room != null) room.isVisible = (bool)msg["value"];
				break;
			case "leave":
				Leave(peer);
				peer.Send(new JObject { ["op"] = "left" });
				break;
			case "event":
				if (room == null) break;
				if (room.plugin != null) room.plugin.OnEvent(peer, (int)msg["code"], msg["data"]);
				else room.SendOthers(peer, new JObject { ["op"] = "event", ["code"] = msg["code"], ["data"] = msg["data"], ["sender"] = peer.actor });
				break;
			case "rpc":
				if (room != null) room.SendOthers(peer, msg);
				break;
			case "clock":
				if (room == null) break;
				double t = (double)msg["t"];
				if (peer.clockOffset == null) peer.clockOffset = t - room.Clock();
				peer.clock = t - peer.clockOffset.Value;
				if (room.plugin != null) room.plugin.OnClock();
				break;
		}
	}

	static void Join(Peer peer, PhotonRoom room, bool created)
	{
		peer.room = room;
		peer.actor = room.nextActor++;
		peer.clockOffset = null;
		room.SendOthers(null, new JObject { ["op"] = "playerJoined", ["actor"] = peer.actor, ["nick"] = peer.nick, ["user"] = peer.user });
		room.actors.Add(peer);
		Console.WriteLine("photon: " + peer.nick + " " + (created ? "created" : "joined") + " room " + room.name + " as actor " + peer.actor);
		peer.Send(new JObject { ["op"] = "joined", ["name"] = room.name, ["actor"] = peer.actor, ["created"] = created, ["isVisible"] = room.isVisible, ["props"] = room.props });
	}

	static void Leave(Peer peer)
	{
		PhotonRoom room = peer.room;
		if (room == null) return;
		peer.room = null;
		room.actors.Remove(peer);
		room.SendOthers(null, new JObject { ["op"] = "playerLeft", ["actor"] = peer.actor, ["nick"] = peer.nick, ["user"] = peer.user });
		Console.WriteLine("photon: " + peer.nick + " left room " + room.name);
		if (room.plugin != null) room.plugin.OnLeave(peer);
		if (room.actors.Count == 0) rooms.Remove(room.name);
	}

	// The SQL lobby filter: comparisons joined by AND, on the room's lobby properties, against a
	// number or a 'string' (e.g. "C0 = 0 AND C1 <= 300 AND C1 >= 100"). A missing property fails.
	static bool Matches(string sql, PhotonRoom room)
	{
		if (string.IsNullOrWhiteSpace(sql)) return true;
		foreach (string cond in Regex.Split(sql.Trim(), @"\s+AND\s+", RegexOptions.IgnoreCase))
		{
			Match m = Regex.Match(cond.Trim(), @"^(\w+)\s*(<=|>=|<>|!=|=|<|>)\s*(.+)$");
			if (!m.Success || !room.lobbyKeys.Contains(m.Groups[1].Value) || !(room.props[m.Groups[1].Value] is JArray value)) return false;
			string literal = m.Groups[3].Value.Trim();
			int cmp;
			if (literal.StartsWith("'")) cmp = string.CompareOrdinal(value[1].ToString(), literal.Trim('\''));
			else if (value[1].Type == JTokenType.Integer || value[1].Type == JTokenType.Float)
				cmp = ((double)value[1]).CompareTo(double.Parse(literal, CultureInfo.InvariantCulture));
			else return false;
			string op = m.Groups[2].Value;
			bool ok = op == "=" ? cmp == 0 : op == "<>" || op == "!=" ? cmp != 0 : op == "<" ? cmp < 0 : op == ">" ? cmp > 0 : op == "<=" ? cmp <= 0 : cmp >= 0;
			if (!ok) return false;
		}
		return true;
	}
}
