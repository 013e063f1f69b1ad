// Stand-in for the game's Photon room plugin "GameControllerPlugin": it runs the match of a room as
// NetworkDirector's OnEvent expects. Player ids are actor numbers (1 created the room); in a room
// vs the computer (property vsIA) the computer is player 2 and plays on the one client.
//   from the players: 1 in the room, 3 ready for the next turn, 7 shot (ends the turn), 8 shot over
//     (bool isMyTurn, byte checksum, string state), 11 back in the room, 13 goal (bool isP1);
//     7, 10 and 13 (and any other code) are passed on to the other player.
//   to the players: 2 match begins (once every player sent 1), 4 turn (int player, int match time
//     left in ms, bool extended), 5 the turn's time ran out, 9 after every player's 8 (base64 of the
//     turn player's state to a player whose checksum differs, else ""), 12 the last state to a
//     player who came back, 14 (int winner) when a player leaves a running match.
// Times come from the room properties (normalTurnTime, extTurnTime, gameTime, gameExtendedTime in
// seconds; normalTurns, extTurns as limits when above 0) and run on the room's clock (the players'
// game time, see PhotonRoom.Clock), checked each time a player reports it. When the match time
// runs out on a tie, extended time begins, as on the client; once the match is over, the next turn
// is given with 0 ms left, so the clients finish it by their own rule; once a side has scored
// maxGoals, no turn is given at all.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

class GameControllerPlugin
{
	readonly PhotonRoom room;
	readonly HashSet<Peer> inRoom = new HashSet<Peer>(), ready = new HashSet<Peer>();
	readonly Dictionary<Peer, (bool myTurn, byte checksum, string state)> shots = new Dictionary<Peer, (bool, byte, string)>();
	readonly int[] goals = new int[2];
	bool started, extended, over, abandoned, turnActive;
	int turnPlayer = 2, turns;
	double turnDeadline, matchDeadline, remainMs; // deadlines in seconds of the room's clock
	string lastState = "";

	// A side reached the room's maxGoals: the clients end the match themselves, so no turn follows.
	bool Decided => room.Int("maxGoals") > 0 && goals.Max() >= room.Int("maxGoals");

	public GameControllerPlugin(PhotonRoom room)
	{
		this.room = room;
	}

	public void OnEvent(Peer from, int code, JToken data)
	{
		switch (code)
		{
			case 1:
				inRoom.Add(from);
				if (!started && inRoom.Count >= room.maxPlayers) Begin();
				break;
			case 3:
				if (!started || abandoned || turnActive || Decided) break;
				ready.Add(from);
				if (room.actors.All(ready.Contains)) NextTurn();
				break;
			case 8:
				if (abandoned) break;
				BinaryReader br = new BinaryReader(new MemoryStream(Bytes(data)));
				shots[from] = (br.ReadBoolean(), br.ReadByte(), br.ReadString());
				if (room.actors.All(shots.ContainsKey)) CompareShots();
				break;
			case 11:
				MemoryStream state = new MemoryStream();
				new BinaryWriter(state).Write(lastState);
				room.SendEvent(from, 12, new JArray("B", Convert.ToBase64String(state.ToArray())));
				break;
			default:
				if (code == 7 && turnActive) EndTurn();
				if (code == 13) goals[Bytes(data)[0] != 0 ? 0 : 1]++;
				if (Decided) turnActive = false;
				room.SendOthers(from, new JObject { ["op"] = "event", ["code"] = code, ["data"] = data, ["sender"] = from.actor });
				break;
		}
	}

	public void OnLeave(Peer peer)
	{
		inRoom.Remove(peer);
		ready.Remove(peer);
		shots.Remove(peer);
		if (!started || abandoned) return;
		abandoned = true;
		foreach (Peer p in room.actors)
		{
			Log("event 14, winner " + p.actor);
			room.SendEvent(p, 14, Ints(p.actor));
		}
	}

	void Begin()
	{
		started = true;
		room.isOpen = false;
		if (room.props["vsIA"] is JArray vs && (bool)vs[1])
		{
			// The computer's side of the room, as a second player would write it.
			JObject cpu = new JObject
			{
				["idp2"] = new JArray("i", 0), ["p2name"] = new JArray("s", "CPU"), ["p2fb"] = new JArray("s", ""),
				["p2flag"] = room.props["p1flag"], ["p2lvl"] = room.props["p1lvl"], ["p2cups"] = room.props["p1cups"],
				["p2idc"] = room.props["p1idc"], ["p2idp"] = room.props["p1idp"], ["p2idd"] = room.props["p1idd"], ["p2ida"] = room.props["p1ida"]
			};
			foreach (JProperty p in cpu.Properties()) room.props[p.Name] = p.Value;
			foreach (Peer p in room.actors) p.Send(new JObject { ["op"] = "props", ["props"] = cpu });
		}
		remainMs = room.Int("gameTime") * 1000.0;
		Log("event 2, match begins");
		foreach (Peer p in room.actors) room.SendEvent(p, 2, null);
	}

	void NextTurn()
	{
		ready.Clear();
		shots.Clear();
		if (!over)
		{
			int limit = room.Int(extended ? "extTurns" : "normalTurns");
			if (remainMs <= 0 || (limit > 0 && turns >= limit))
			{
				if (!extended && goals[0] == goals[1]) StartExtended(room.Clock());
				else over = true;
			}
		}
		turnPlayer = 3 - turnPlayer;
		int turnTimeMs = room.Int(extended ? "extTurnTime" : "normalTurnTime") * 1000;
		SendTurn(over ? 0 : (int)remainMs);
		if (over) return;
		double now = room.Clock();
		turnActive = true;
		turnDeadline = now + turnTimeMs / 1000.0;
		matchDeadline = now + remainMs / 1000.0;
	}

	void StartExtended(double now)
	{
		extended = true;
		turns = 0;
		remainMs = room.Int("gameExtendedTime") * 1000.0;
		matchDeadline = now + remainMs / 1000.0;
		Log("extended time");
	}

	// The room's clock moved: the end of the turn or of the match time, whichever comes first.
	public void OnClock()
	{
		while (turnActive && !abandoned && room.Clock() >= Math.Min(turnDeadline, matchDeadline)) TimeUp();
	}

	void TimeUp()
	{
		double now = room.Clock();
		if (matchDeadline < turnDeadline)
		{
			// The match time ran out during the turn: the clients count it too.
			if (!extended && goals[0] == goals[1])
			{
				StartExtended(now);
				return;
			}
			over = true;
			turnActive = false;
			remainMs = 0;
			Log("match time over");
			return;
		}
		EndTurn();
		Log("event 5, turn time over");
		foreach (Peer p in room.actors) room.SendEvent(p, 5, null);
	}

	void EndTurn()
	{
		turnActive = false;
		remainMs = Math.Max(0, Math.Round((matchDeadline - room.Clock()) * 1000));
		turns++;
	}

	void CompareShots()
	{
		bool same = shots.Values.Select(s => s.checksum).Distinct().Count() == 1;
		var turnShot = shots.Values.FirstOrDefault(s => s.myTurn);
		lastState = (turnShot.state ?? shots.Values.First().state) ?? "";
		string sync = Convert.ToBase64String(Encoding.UTF8.GetBytes(lastState));
		foreach (Peer p in room.actors)
		{
			string content = same || shots[p].myTurn ? "" : sync;
			Log("event 9 to actor " + p.actor + (content == "" ? ", in step" : ", state sent"));
			room.SendEvent(p, 9, new JArray("s", content));
		}
		shots.Clear();
	}

	void SendTurn(int remain)
	{
		MemoryStream stream = new MemoryStream();
		BinaryWriter bw = new BinaryWriter(stream);
		bw.Write(turnPlayer);
		bw.Write(remain);
		bw.Write(extended);
		Log("event 4, turn of player " + turnPlayer + ", " + remain + " ms left" + (extended ? ", extended" : ""));
		foreach (Peer p in room.actors) room.SendEvent(p, 4, new JArray("B", Convert.ToBase64String(stream.ToArray())));
	}

	static byte[] Bytes(JToken data) => Convert.FromBase64String((string)data[1]);

	static JArray Ints(int value) => new JArray("B", Convert.ToBase64String(BitConverter.GetBytes(value)));

	void Log(string text) => Console.WriteLine("plugin " + room.name + ": " + text);
}
