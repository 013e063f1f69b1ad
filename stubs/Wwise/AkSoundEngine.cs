// Stand-in for the Wwise sound engine: AkSoundEngine. No sound is played; each posted event is
// printed on one line so a run can be read.
using System;
using UnityEngine;

public static class AkSoundEngine
{
	static uint lastPlayingId;

	/// <summary>Prints the event and returns a new playing id (never 0, Wwise's invalid id).</summary>
	public static uint PostEvent(string eventName, GameObject gameObject)
	{
		Console.WriteLine("AkSoundEngine.PostEvent: " + eventName);
		return ++lastPlayingId;
	}

	public static void Suspend()
	{
		Console.WriteLine("AkSoundEngine.Suspend");
	}

	public static void WakeupFromSuspend()
	{
		Console.WriteLine("AkSoundEngine.WakeupFromSuspend");
	}
}
