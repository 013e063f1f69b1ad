// Stand-in for Stan's Assets Ultimate Mobile: UM_GameServiceManager, the platform game-services
// sign-in. Who is signed in comes from the setting GAME_SERVICES_ID (the player id); without it a
// connect fails and the service stays disconnected.
using System;
using SA.Common.Pattern;

public enum UM_ConnectionState
{
	CONNECTING,
	CONNECTED,
	DISCONNECTED
}

public class UM_Player
{
	public string PlayerId;
}

public class UM_GameServiceManager : Singleton<UM_GameServiceManager>
{
	public static event Action<UM_ConnectionState> OnConnectionStateChnaged;

	public UM_ConnectionState ConnectionSate = UM_ConnectionState.DISCONNECTED;
	public UM_Player Player;

	public bool IsConnected
	{
		get { return ConnectionSate == UM_ConnectionState.CONNECTED; }
	}

	/// <summary>Connecting until the next frame, then connected or, with no setting, disconnected.</summary>
	public void Connect()
	{
		ConnectionSate = UM_ConnectionState.CONNECTING;
		ServiceCallbacks.Post(delegate
		{
			string id = Environment.GetEnvironmentVariable("GAME_SERVICES_ID");
			Player = string.IsNullOrEmpty(id) ? null : new UM_Player { PlayerId = id };
			SetState(Player != null ? UM_ConnectionState.CONNECTED : UM_ConnectionState.DISCONNECTED);
		});
	}

	public void Disconnect()
	{
		Player = null;
		SetState(UM_ConnectionState.DISCONNECTED);
	}

	void SetState(UM_ConnectionState state)
	{
		ConnectionSate = state;
		Console.WriteLine("UM_GameServiceManager: " + state);
		if (OnConnectionStateChnaged != null)
			OnConnectionStateChnaged(state);
	}
}
