using System.Collections.Generic;

namespace FenvotiaPool
{
	/// <summary>
	/// Keeps ready copies of a prototype. Take hands out a free copy, making a new one when none is
	/// left; Release gives it back.
	/// </summary>
	public class Pool<T> where T : class, IPooleableObject
	{
		T prototype;
		Stack<T> freeObjects = new Stack<T>();

		public Pool(T prototype)
		{
			this.prototype = prototype;
		}

		/// <summary>
		/// Makes or destroys free copies until exactly size are ready.
		/// </summary>
		public void SetSize(int size)
		{
			while (freeObjects.Count < size)
			{
				freeObjects.Push((T)prototype.Generate());
			}
			while (freeObjects.Count > size)
			{
				freeObjects.Pop().DestroyObject();
			}
		}

		public T Take()
		{
			return freeObjects.Count > 0 ? freeObjects.Pop() : (T)prototype.Generate();
		}

		public void Release(T pooledObject)
		{
			freeObjects.Push(pooledObject);
		}
	}
}
