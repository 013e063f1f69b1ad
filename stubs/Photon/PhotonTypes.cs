// Stand-in for the Photon PUN client: the plain types the scripts pass to PhotonNetwork (options, lobby,
// settings, player, room, the property Hashtable and the RPC mark). The room sends its changes on
// through PhotonNetwork; see the protocol at the top of PhotonNetwork.cs.
using System;

namespace ExitGames.Client.Photon
{
	// Property set: a missing key reads as null.
	public class Hashtable : System.Collections.Hashtable
	{
	}
}

public enum PhotonLogLevel { Informational }

public enum ConnectionState { Disconnected, Connecting, Connected }

public enum LobbyType { SqlLobby }

public enum EventCaching { DoNotCache }

public enum PhotonTargets { Others }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public class ServerSettings
{
	public string ServerAddress;
	public int ServerPort;
}

public class TypedLobby
{
	public string Name;
	public LobbyType Type;
}

public class RoomOptions
{
	public bool IsOpen = true;
	public bool IsVisible = true;
	public byte MaxPlayers;
	public string[] Plugins;
	public int EmptyRoomTtl;
	public string[] CustomRoomPropertiesForLobby;
	public ExitGames.Client.Photon.Hashtable CustomRoomProperties;
}

public class RaiseEventOptions
{
	public EventCaching CachingOption;
}

public class PhotonPlayer
{
	public string NickName;
	public string UserId;
	// Actor number in the room (1 for the room's creator); -1 outside a room.
	public int ID = -1;
}

public class Room
{
	public string Name;
	public ExitGames.Client.Photon.Hashtable CustomProperties = new ExitGames.Client.Photon.Hashtable();
	internal bool visible;

	public bool IsVisible
	{
		get { return visible; }
		set
		{
			visible = value;
			PhotonNetwork.SendRoomVisible(value);
		}
	}

	// Applied here at once; the server hands the change to the other players in the room.
	public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet, ExitGames.Client.Photon.Hashtable expectedValues, bool webForward)
	{
		foreach (System.Collections.DictionaryEntry e in propertiesToSet)
			CustomProperties[e.Key] = e.Value;
		PhotonNetwork.SendRoomProperties(propertiesToSet);
	}
}
