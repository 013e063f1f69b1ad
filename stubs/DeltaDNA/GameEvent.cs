// Stand-in for the DeltaDNA analytics SDK: GameEvent, a named event with parameters.
using System.Collections.Generic;

namespace DeltaDNA
{
	public class GameEvent
	{
		internal readonly string name;
		internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public GameEvent(string name)
		{
			this.name = name;
		}

		/// <summary>Adds or replaces a parameter; a Product is kept as its contents.</summary>
		public GameEvent AddParam(string key, object value)
		{
			Product product = value as Product;
			parameters[key] = product != null ? product.contents : value;
			return this;
		}
	}
}
