namespace FenvotiaPool
{
	/// <summary>
	/// An object a Pool can make copies of and throw away.
	/// </summary>
	public interface IPooleableObject
	{
		IPooleableObject Generate();
		void DestroyObject();
	}
}
