// Stand-in for Stan's Assets' common code: SA.Common.Pattern.Singleton<T>, one lazily created
// instance per type.
namespace SA.Common.Pattern
{
	public abstract class Singleton<T> where T : Singleton<T>, new()
	{
		static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
					instance = new T();
				return instance;
			}
		}
	}
}
