// Stand-in for the Photon PUN client: PhotonNetwork, the link to the Photon server stand-in
// (stubs/Servers/PhotonServer.cs) at PhotonServerSettings.ServerAddress/ServerPort.
//
// Protocol: TCP, one JSON object per line (UTF-8), each with "op".
//   client -> server: connect {nick, user, version}; joinRandom {lobby, maxPlayers, sql};
//     create {name, lobby, maxPlayers, isOpen, isVisible, props, lobbyProps[], plugins[]};
//     setProps {props}; visible {value}; leave; event {code, data}; rpc {view, method, args[]};
//     clock {t} (the game time, Time.time in seconds, sent by the runner each frame while in a room:
//     the room plugin times turns and the match on it, never on real time).
//     The server answers each of these with "ack" once it has handled it, after any other answer.
//   server -> client: connected; joined {name, actor, created, isVisible, props};
//     joinRandomFailed; createFailed {msg}; left; props {props} (another player's change);
//     playerJoined / playerLeft {actor, nick, user}; event {code, data, sender} (sender 0 is the
//     room plugin); rpc {view, method, args[]}. The end of the link means disconnected.
//   Values are typed: null, ["i",int], ["y",byte], ["b",bool], ["f",float], ["s",string],
//   ["B",base64 of byte[]], ["v2",x,y]. A property set is an object of typed values.
//
// Threads: a reader thread per link only queues what arrives. A hidden DontDestroyOnLoad runner
// handles the queue in its Update, on the game's thread, and calls the PUN callbacks by name on every
// active, enabled script. First it waits (at most 10 s of real time) until the server has acknowledged
// all that was sent, so the answers to the game's own requests come on the next frame however fast
// the loop runs; so do the room plugin's timed events, as they follow the clock op.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ExitGames.Client.Photon;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class PhotonNetwork
{
	public delegate void EventCallback(byte eventCode, object content, int senderId);

	public static EventCallback OnEventCall;
	public static ServerSettings PhotonServerSettings = new ServerSettings();
	public static PhotonPlayer player = new PhotonPlayer();
	public static Room room;

	public static ConnectionState connectionState { get; private set; }
	public static bool connected => connectionState == ConnectionState.Connected;
	public static bool connectedAndReady => connected;
	public static bool inRoom => room != null;

	static TcpClient link;
	static StreamWriter writer;
	static readonly Queue<(TcpClient from, JObject msg)> queue = new Queue<(TcpClient, JObject)>();
	static int unacked;

	public static bool ConnectUsingSettings(string gameVersion)
	{
		EnsureRunner();
		if (link != null) return false;
		connectionState = ConnectionState.Connecting;
		TcpClient client = new TcpClient();
		link = client;
		try
		{
			if (!client.ConnectAsync(PhotonServerSettings.ServerAddress, PhotonServerSettings.ServerPort).Wait(5000))
				throw new TimeoutException("no answer");
		}
		catch (Exception e)
		{
			Debug.Log("Photon: cannot connect to " + PhotonServerSettings.ServerAddress + ":" + PhotonServerSettings.ServerPort + ": " + (e.InnerException ?? e).Message);
			client.Close();
			lock (queue) queue.Enqueue((client, null));
			return false;
		}
		writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
		new Thread(() => Read(client)) { IsBackground = true }.Start();
		Send(new JObject { ["op"] = "connect", ["nick"] = player.NickName, ["user"] = player.UserId, ["version"] = gameVersion });
		return true;
	}

	// The link closes; OnDisconnectedFromPhoton follows when the reader sees it end.
	public static void Disconnect()
	{
		EnsureRunner();
		if (link != null) link.Close();
	}

	static void EnsureRunner()
	{
		if (PhotonRunner.instance != null) return;
		GameObject go = new GameObject("PhotonMono");
		UnityEngine.Object.DontDestroyOnLoad(go);
		PhotonRunner.instance = go.AddComponent<PhotonRunner>();
	}

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, byte matchingType, TypedLobby typedLobby, string sqlLobbyFilter)
	{
		return Send(new JObject { ["op"] = "joinRandom", ["lobby"] = typedLobby.Name, ["maxPlayers"] = expectedMaxPlayers, ["sql"] = sqlLobbyFilter });
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		return Send(new JObject
		{
			["op"] = "create", ["name"] = roomName, ["lobby"] = typedLobby.Name, ["maxPlayers"] = roomOptions.MaxPlayers,
			["isOpen"] = roomOptions.IsOpen, ["isVisible"] = roomOptions.IsVisible,
			["props"] = EncodeProps(roomOptions.CustomRoomProperties ?? new Hashtable()),
			["lobbyProps"] = new JArray(roomOptions.CustomRoomPropertiesForLobby ?? new string[0]),
			["plugins"] = new JArray(roomOptions.Plugins ?? new string[0])
		});
	}

	public static bool LeaveRoom()
	{
		return room != null && Send(new JObject { ["op"] = "leave" });
	}

	public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
	{
		return room != null && Send(new JObject { ["op"] = "event", ["code"] = eventCode, ["data"] = Encode(eventContent) });
	}

	internal static void SendRoomProperties(Hashtable props) => Send(new JObject { ["op"] = "setProps", ["props"] = EncodeProps(props) });

	internal static void SendRoomVisible(bool value) => Send(new JObject { ["op"] = "visible", ["value"] = value });

	internal static void SendRpc(int viewID, string method, object[] args)
	{
		JArray list = new JArray();
		foreach (object a in args) list.Add(Encode(a));
		if (room != null) Send(new JObject { ["op"] = "rpc", ["view"] = viewID, ["method"] = method, ["args"] = list });
	}

	static bool Send(JObject msg)
	{
		if (writer == null)
		{
			Debug.Log("Photon: not connected, " + msg["op"] + " not sent");
			return false;
		}
		lock (queue) unacked++;
		try
		{
			writer.WriteLine(msg.ToString(Formatting.None));
			return true;
		}
		catch (Exception)
		{
			// The reader thread reports the broken link.
			lock (queue) unacked--;
			return false;
		}
	}

	static void Read(TcpClient client)
	{
		try
		{
			StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8);
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				JObject msg = JObject.Parse(line);
				lock (queue)
				{
					if ((string)msg["op"] == "ack") unacked--;
					else queue.Enqueue((client, msg));
					Monitor.PulseAll(queue);
				}
			}
		}
		catch (Exception)
		{
			// closed by Disconnect or by the server
		}
		lock (queue)
		{
			unacked = 0;
			queue.Enqueue((client, null));
			Monitor.PulseAll(queue);
		}
	}

	// Called by the runner each frame: hands on what came, then reports the game time.
	internal static void Dispatch()
	{
		List<(TcpClient from, JObject msg)> items = new List<(TcpClient, JObject)>();
		lock (queue)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(10);
			while (unacked > 0 && DateTime.UtcNow < end) Monitor.Wait(queue, 100);
			if (unacked > 0)
			{
				Debug.Log("Photon: no answer from the server for 10 s");
				unacked = 0;
			}
			items.AddRange(queue);
			queue.Clear();
		}
		foreach (var item in items)
		{
			if (item.from != link) continue;
			try { Handle(item.msg); }
			catch (Exception e) { Engine.Report(e, "Photon " + (item.msg == null ? "disconnect" : (string)item.msg["op"])); }
		}
		if (room != null) Send(new JObject { ["op"] = "clock", ["t"] = Time.time });
	}

	static void Handle(JObject msg)
	{
		switch (msg == null ? "closed" : (string)msg["op"])
		{
			case "closed":
				link = null;
				writer = null;
				room = null;
				player.ID = -1;
				connectionState = ConnectionState.Disconnected;
				Callback("OnDisconnectedFromPhoton");
				break;
			case "connected":
				connectionState = ConnectionState.Connected;
				Callback("OnConnectedToMaster");
				break;
			case "joined":
				player.ID = (int)msg["actor"];
				room = new Room { Name = (string)msg["name"], visible = (bool)msg["isVisible"], CustomProperties = DecodeProps(msg["props"]) };
				if ((bool)msg["created"]) Callback("OnCreatedRoom");
				Callback("OnJoinedRoom");
				break;
			case "joinRandomFailed":
				Callback("OnPhotonRandomJoinFailed", new object[] { (short)32760, "No match found" });
				break;
			case "createFailed":
				Callback("OnPhotonCreateRoomFailed", new object[] { (short)32766, (string)msg["msg"] });
				break;
			case "left":
				room = null;
				player.ID = -1;
				Callback("OnLeftRoom");
				// As PUN, the client is back on the master server.
				Callback("OnConnectedToMaster");
				break;
			case "props":
				if (room == null) break;
				Hashtable changed = DecodeProps(msg["props"]);
				foreach (System.Collections.DictionaryEntry e in changed) room.CustomProperties[e.Key] = e.Value;
				Callback("OnPhotonCustomRoomPropertiesChanged", changed);
				break;
			case "playerJoined":
				Callback("OnPhotonPlayerConnected", new PhotonPlayer { ID = (int)msg["actor"], NickName = (string)msg["nick"], UserId = (string)msg["user"] });
				break;
			case "playerLeft":
				Callback("OnPhotonPlayerDisconnected", new PhotonPlayer { ID = (int)msg["actor"], NickName = (string)msg["nick"], UserId = (string)msg["user"] });
				break;
			case "event":
				if (OnEventCall != null) OnEventCall((byte)(int)msg["code"], Decode(msg["data"]), (int)msg["sender"]);
				break;
			case "rpc":
				List<object> args = new List<object>();
				foreach (JToken a in (JArray)msg["args"]) args.Add(Decode(a));
				PhotonView.Receive((int)msg["view"], (string)msg["method"], args.ToArray());
				break;
		}
	}

	static void Callback(string name, object arg = null)
	{
		foreach (UnityEngine.MonoBehaviour m in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
			if (m.enabled) Engine.Call(m, name, arg, arg != null);
	}

	static JToken Encode(object v)
	{
		switch (v)
		{
			case null: return JValue.CreateNull();
			case int i: return new JArray("i", i);
			case byte y: return new JArray("y", y);
			case bool b: return new JArray("b", b);
			case float f: return new JArray("f", f);
			case string s: return new JArray("s", s);
			case byte[] bytes: return new JArray("B", Convert.ToBase64String(bytes));
			case Vector2 p: return new JArray("v2", p.x, p.y);
		}
		throw new NotSupportedException("Photon stand-in: cannot send a " + v.GetType().Name);
	}

	static object Decode(JToken t)
	{
		if (t.Type == JTokenType.Null) return null;
		JArray a = (JArray)t;
		switch ((string)a[0])
		{
			case "i": return (int)a[1];
			case "y": return (byte)a[1];
			case "b": return (bool)a[1];
			case "f": return (float)a[1];
			case "s": return (string)a[1];
			case "B": return Convert.FromBase64String((string)a[1]);
			case "v2": return new Vector2((float)a[1], (float)a[2]);
		}
		throw new NotSupportedException("Photon stand-in: unknown value type " + a[0]);
	}

	static JObject EncodeProps(Hashtable props)
	{
		JObject o = new JObject();
		foreach (System.Collections.DictionaryEntry e in props) o[e.Key.ToString()] = Encode(e.Value);
		return o;
	}

	static Hashtable DecodeProps(JToken t)
	{
		Hashtable h = new Hashtable();
		foreach (JProperty p in ((JObject)t).Properties()) h[p.Name] = Decode(p.Value);
		return h;
	}
}

// The hidden object that hands what the server sent to the game, once a frame.
class PhotonRunner : UnityEngine.MonoBehaviour
{
	internal static PhotonRunner instance;

	void Update()
	{
		PhotonNetwork.Dispatch();
	}
}
