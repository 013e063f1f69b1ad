// Stand-in for the SmartLocalization library: LanguageManager. It reads the game's language files,
// one JSON object of key -> text per language, from the Languages folder next to the program
// (copied there from 002_part/Languages by Game.csproj).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace SmartLocalization
{
	public class LanguageManager
	{
		const string DefaultLanguage = "en-US";

		static LanguageManager instance;
		Dictionary<string, string> texts = new Dictionary<string, string>();

		/// <summary>Created on first use with the default language loaded.</summary>
		public static LanguageManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LanguageManager();
					instance.ChangeLanguage(DefaultLanguage);
				}
				return instance;
			}
		}

		/// <summary>Loads the texts of a language code such as "es-ES"; an unknown code keeps the current texts.</summary>
		public void ChangeLanguage(string languageCode)
		{
			string path = Path.Combine(AppContext.BaseDirectory, "Languages", languageCode + ".json");
			if (!File.Exists(path))
			{
				Console.WriteLine("LanguageManager: no language file " + path);
				return;
			}
			texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path));
		}

		/// <summary>The text of a key in the loaded language, or the key itself when the file lacks it.</summary>
		public string GetTextValue(string key)
		{
			string text;
			return texts.TryGetValue(key, out text) ? text : key;
		}
	}
}
