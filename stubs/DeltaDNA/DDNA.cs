// Stand-in for the DeltaDNA analytics SDK: DDNA. Nothing is sent anywhere; each recorded event
// is printed on one line with its name and parameters.
using System;
using Newtonsoft.Json;

namespace DeltaDNA
{
	public class DDNA
	{
		public static readonly DDNA Instance = new DDNA();

		public string ClientVersion { get; set; }

		public void SetLoggingLevel(Logger.Level level)
		{
		}

		public void StartSDK()
		{
			Console.WriteLine("DDNA started, client version " + ClientVersion);
		}

		public void RecordEvent(GameEvent gameEvent)
		{
			Console.WriteLine("DDNA event " + gameEvent.name + " " + JsonConvert.SerializeObject(gameEvent.parameters));
		}
	}
}
