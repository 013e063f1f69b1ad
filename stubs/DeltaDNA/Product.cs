// Stand-in for the DeltaDNA analytics SDK: Product, the real money, virtual currencies and items
// of a transaction, as an event parameter.
using System;
using System.Collections.Generic;

namespace DeltaDNA
{
	public class Product
	{
		internal readonly Dictionary<string, object> contents = new Dictionary<string, object>();

		/// <summary>Amount in the currency's minor units (cents).</summary>
		public void SetRealCurrency(string type, int amount)
		{
			contents["realCurrency"] = new Dictionary<string, object> { { "type", type }, { "amount", amount } };
		}

		public void AddVirtualCurrency(string name, string type, int amount)
		{
			Add("virtualCurrencies", name, type, amount);
		}

		public void AddItem(string name, string type, int amount)
		{
			Add("items", name, type, amount);
		}

		void Add(string list, string name, string type, int amount)
		{
			if (!contents.ContainsKey(list))
				contents[list] = new List<object>();
			((List<object>)contents[list]).Add(new Dictionary<string, object> { { "name", name }, { "type", type }, { "amount", amount } });
		}

		/// <summary>A price in whole currency units turned into minor units (two decimals).</summary>
		public static int ConvertCurrency(string code, decimal value)
		{
			return (int)Math.Round(value * 100);
		}
	}
}
