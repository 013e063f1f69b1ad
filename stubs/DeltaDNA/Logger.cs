// Stand-in for the DeltaDNA analytics SDK: Logger levels (the stand-in logs nothing of its own).
namespace DeltaDNA
{
	public static class Logger
	{
		public enum Level
		{
			ERROR
		}
	}
}
