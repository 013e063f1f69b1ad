// Stand-in for the game's web server: the .php endpoints, the chest data and the geo lookup the
// game calls, on 127.0.0.1 only. The game data is the plain file data/game.json; the players are
// kept in players.json in the folder given by --data. Bodies are encrypted as the game's CryptManager expects.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class WebServer
{
	const string TimeFormat = "yyyy-MM-dd HH:mm:ss", DayFormat = "yyyy-MM-dd";
	static readonly string[] AccountFields = { "googleaccount", "iosaccount", "facebookaccount" };

	readonly JObject data;
	readonly string playersFile;
	readonly JObject store;
	readonly JObject players;
	readonly int port, photonPort;
	readonly bool maintenance;
	readonly string minVersion;
	readonly Random random = new Random();
	readonly HttpListener listener = new HttpListener();

	public WebServer(int port, int photonPort, string dataDir, bool maintenance, string minVersion)
	{
		this.port = port;
		this.photonPort = photonPort;
		this.maintenance = maintenance;
		this.minVersion = minVersion;
		data = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "game.json")));
		Directory.CreateDirectory(dataDir);
		playersFile = Path.Combine(dataDir, "players.json");
		store = File.Exists(playersFile) ? JObject.Parse(File.ReadAllText(playersFile)) : new JObject { ["nextRowId"] = 1, ["players"] = new JObject() };
		players = (JObject)store["players"];
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
	}

	public void Start()
	{
		listener.Start();
		Console.WriteLine("web server on http://127.0.0.1:" + port + "/");
		listener.BeginGetContext(OnContext, null);
	}

	public void Stop()
	{
		listener.Close();
	}

	void OnContext(IAsyncResult result)
	{
		HttpListenerContext context;
		try
		{
			context = listener.EndGetContext(result);
			listener.BeginGetContext(OnContext, null);
		}
		catch (Exception)
		{
			return;
		}
		string body;
		using (StreamReader reader = new StreamReader(context.Request.InputStream))
		{
			body = reader.ReadToEnd();
		}
		NameValueCollection form = HttpUtility.ParseQueryString(body);
		string page = context.Request.Url.AbsolutePath.TrimStart('/');
		string answer;
		int status = 200;
		lock (players)
		{
			try
			{
				answer = Answer(page, form);
			}
			catch (Exception e)
			{
				status = 500;
				answer = e.Message;
			}
		}
		Console.WriteLine("web " + page + " -> " + status);
		byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "");
		context.Response.StatusCode = answer == null ? 404 : status;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	string Answer(string page, NameValueCollection form)
	{
		switch (page)
		{
			case "gameInfoURL.php": return VersionInfo(form["version"]);
			case "json": return data["geo"].ToString(Formatting.None);
			case "gameInfo.php": return Encrypt(data["gameInfo"]);
			case "chestsInfo.php": return Encrypt(data["chestsInfo"]);
			case "userInfo.php": return Encrypt(UserInfo(Player(Int(form["idplayer"]), form["locale"])));
			case "saveUserInfo.php": return Encrypt(SaveUser(Int(form["idplayers"]), Decrypt(form["json"])));
			case "refreshShop.php": return Encrypt(RefreshShop(Find(form["idplayers"]), Int(form["idstadium"])));
			case "saveBuyAlignment.php": return Encrypt(BuyAlignment(Find(form["idPlayer"]), Int(form["idAlign"])));
			case "getNextChest.php": return Encrypt(NextChest(Find(form["idPlayer"]), Int(form["idNext"])));
			case "getRanking.php": return Encrypt(Ranking(Int(form["idplayer"]), form["locale"]));
			case "checkID.php": return Encrypt(CheckID(Int(form["idPlayer"]), Int(form["idType"]), form["id"]));
			case "disableID.php": return SetField(form["idPlayer"], "isactive", 0);
			case "disableFBMain.php": return SetField(form["idPlayer"], "ismainfacebook", 0);
		}
		return null;
	}

	string VersionInfo(string version)
	{
		JObject info = (JObject)data["version"].DeepClone();
		Version asked, min;
		if (!Version.TryParse(version, out asked) || !Version.TryParse(minVersion ?? (string)info["minVersion"], out min) || asked < min)
			info["idVersion"] = 0;
		info["urlWS"] = "http://127.0.0.1:" + port + "/";
		info["urlPhoton"] = "127.0.0.1";
		info["portPhoton"] = photonPort;
		info["inMaintenance"] = maintenance || (bool)info["inMaintenance"];
		info["currentTimeString"] = DateTime.Now.ToString(TimeFormat);
		return info.ToString(Formatting.None);
	}

	JObject Find(string id)
	{
		JObject player = (JObject)players[Int(id).ToString()];
		if (player == null)
			throw new InvalidOperationException("no player " + id);
		return player;
	}

	/// <summary>
	/// The kept player, or a new one from the data's newPlayer on first contact.
	/// </summary>
	JObject Player(int id, string locale)
	{
		JObject player = (JObject)players[id.ToString()];
		if (player != null)
			return player;
		id = players.Count == 0 ? 1 : players.Properties().Max(p => int.Parse(p.Name)) + 1;
		JObject start = (JObject)data["newPlayer"];
		string now = DateTime.Now.ToString(TimeFormat);
		player = new JObject
		{
			["idplayers"] = id, ["isactive"] = 1, ["isbanned"] = 0, ["googleaccount"] = "", ["iosaccount"] = "",
			["facebookaccount"] = "", ["ismainfacebook"] = 0, ["guid"] = Guid.NewGuid().ToString(), ["locale"] = locale ?? "",
			["goalschestcurrent"] = 0, ["goalschestavailable"] = 0, ["goalschesttime"] = now, ["freechesttime"] = now,
			["offer_welcome"] = 0, ["show_chest_slot"] = 0, ["next_chest_id"] = 0, ["next_chest_type"] = data["chestCycle"][0],
			["max_cups"] = 0, ["last_server_change_values"] = now
		};
		foreach (JProperty p in start.Properties().Where(p => p.Value.Type != JTokenType.Array))
			player[p.Name] = p.Value;
		foreach (string stat in new[] { "wins", "loses", "ties" })
			player["stats_matchs_" + stat] = 0;
		foreach (string stat in new[] { "stats_goal_favor", "stats_goal_against", "stats_total_matches", "stats_matchs_wins_3_goals" })
			player[stat] = 0;
		for (int d = 0; d < 5; d++)
		{
			for (int s = 0; s < 8; s++)
				player["deck" + d + "_slot" + s] = start["deck"][s];
			foreach (string f in new[] { "idcolor", "idpattern", "iddetail", "idalignment" })
				player["deck" + d + "_" + f] = 0;
		}
		for (int s = 0; s < 4; s++)
		{
			player["chest_slot" + s + "_state"] = 0;
			player["chest_slot" + s + "_type"] = 0;
			player["chest_slot" + s + "_time"] = now;
			player["chest_slot" + s + "_arena"] = 0;
		}
		JArray cards = new JArray();
		foreach (JObject card in start["cards"])
		{
			JObject c = (JObject)card.DeepClone();
			c["id"] = NextRowId();
			c["amountGoals"] = 0;
			c["owner"] = true;
			cards.Add(c);
		}
		player["cards"] = cards;
		player["alignments"] = new JArray();
		players[id.ToString()] = player;
		RefreshShop(player, 0);
		Console.WriteLine("web: new player " + id);
		return player;
	}

	JObject UserInfo(JObject player)
	{
		// The daily offers are new on a player's first request of a new day.
		if ((string)player["shop_day"] != DateTime.Now.ToString(DayFormat))
			RefreshShop(player, (int)player["stadium"]);
		JObject info = new JObject();
		foreach (JProperty p in player.Properties().Where(p => p.Value.Type != JTokenType.Array))
			info[p.Name] = p.Value;
		JArray decks = new JArray();
		for (int d = 0; d < 5; d++)
		{
			decks.Add(new JObject
			{
				["listCards"] = new JArray(Enumerable.Range(0, 8).Select(s => player["deck" + d + "_slot" + s])),
				["idColor"] = player["deck" + d + "_idcolor"], ["idPattern"] = player["deck" + d + "_idpattern"],
				["idDetail"] = player["deck" + d + "_iddetail"], ["idAlignment"] = player["deck" + d + "_idalignment"]
			});
		}
		info["listCardsSlots"] = decks;
		info["cardsManager"] = new JObject { ["listCards"] = player["cards"] };
		info["alignmentsManager"] = new JObject { ["listAlignments"] = player["alignments"] };
		return info;
	}

	/// <summary>
	/// Applies each field and card of the game's save pool to the kept player.
	/// </summary>
	JObject SaveUser(int id, string json)
	{
		JObject player = (JObject)players[id.ToString()];
		if (player == null)
			return new JObject { ["response"] = new JObject { ["code"] = 1, ["message"] = "no player " + id }, ["listRespCard"] = new JArray() };
		JObject pool = JObject.Parse(json);
		foreach (JObject field in pool["listFieldsValues"] ?? new JArray())
		{
			string key = (string)field["key"], value = (string)field["value"];
			int number;
			JToken old = player[key];
			player[key] = (old == null || old.Type == JTokenType.Integer) && int.TryParse(value, out number) ? (JToken)number : value;
		}
		JArray answer = new JArray();
		JArray cards = (JArray)player["cards"];
		foreach (JObject card in pool["listSaveCards"] ?? new JArray())
		{
			JObject kept = cards.Children<JObject>().FirstOrDefault(c => (int)c["idCard"] == (int)card["idCard"]);
			if (kept == null)
			{
				kept = new JObject { ["id"] = NextRowId() };
				cards.Add(kept);
			}
			foreach (string f in new[] { "idCard", "level", "amountCards", "amountGoals", "owner" })
				kept[f] = card[f];
			answer.Add(new JObject { ["id"] = kept["id"], ["idCard"] = kept["idCard"] });
		}
		player["last_server_change_values"] = DateTime.Now.ToString(TimeFormat);
		Save();
		return new JObject { ["response"] = new JObject { ["code"] = 0, ["message"] = "OK" }, ["listRespCard"] = answer };
	}

	/// <summary>
	/// Five new daily cards among those of the stadiums reached, more copies for commoner cards, and
	/// in the last slot a line-up sold in the shop that the player lacks (0, none, when all are had).
	/// </summary>
	JObject RefreshShop(JObject player, int stadium)
	{
		List<JToken> pool = data["gameInfo"]["listCards"].Where(c => (int)c["idCard"] > 0 && (int)c["idStadiums"] <= stadium).ToList();
		JToken line = data["gameInfo"]["listAlignments"].FirstOrDefault(a => (int)a["unlock"] == 1 && !player["alignments"].Any(b => (int)b["idAlignment"] == (int)a["idAlignment"]));
		JObject answer = new JObject { ["shop_card5_id"] = line == null ? 0 : line["idAlignment"], ["shop_card5_amount"] = 1, ["shop_card5_used"] = 0 };
		for (int s = 0; s < 5 && pool.Count > 0; s++)
		{
			JToken card = pool[random.Next(pool.Count)];
			pool.Remove(card);
			int[] amounts = { 10, 4, 1, 1 };
			answer["shop_card" + s + "_id"] = card["idCard"];
			answer["shop_card" + s + "_amount"] = amounts[(int)card["cardRarity"]];
			answer["shop_card" + s + "_used"] = 0;
		}
		foreach (JProperty p in answer.Properties())
			player[p.Name] = p.Value;
		player["shop_day"] = DateTime.Now.ToString(DayFormat);
		Save();
		return answer;
	}

	string BuyAlignment(JObject player, int idAlign)
	{
		int id = NextRowId();
		((JArray)player["alignments"]).Add(new JObject { ["id"] = id, ["idAlignment"] = idAlign });
		Save();
		return id.ToString();
	}

	JObject NextChest(JObject player, int idNext)
	{
		JArray cycle = (JArray)data["chestCycle"];
		int next = (idNext + 1) % cycle.Count;
		player["next_chest_id"] = next;
		player["next_chest_type"] = cycle[next];
		Save();
		return new JObject { ["next_chest_id"] = next, ["next_chest_type"] = cycle[next] };
	}

	/// <summary>
	/// Every active player by cups (most first), and those of the asking player's country.
	/// </summary>
	JObject Ranking(int idPlayer, string locale)
	{
		List<JObject> all = players.Properties().Select(p => (JObject)p.Value).Where(p => (int)p["isactive"] == 1)
			.OrderByDescending(p => (int)p["cups"]).ThenBy(p => (int)p["idplayers"]).ToList();
		return new JObject
		{
			["rankGlobal"] = Ranks(all, idPlayer),
			["rankLocale"] = Ranks(all.Where(p => (string)p["locale"] == locale).ToList(), idPlayer)
		};
	}

	/// <summary>
	/// The top ten, then the rows around the asking player (up to five before), twenty rows at most,
	/// each with its position in the list.
	/// </summary>
	static JArray Ranks(List<JObject> list, int idPlayer)
	{
		int from = Math.Max(10, list.FindIndex(p => (int)p["idplayers"] == idPlayer) - 5);
		JArray ranks = new JArray();
		foreach (int i in Enumerable.Range(0, list.Count).Where(i => i < 10 || i >= from && i < from + 10))
		{
			JObject p = list[i];
			string deck = "deck" + p["deckselected"] + "_";
			ranks.Add(new JObject
			{
				["idPlayer"] = p["idplayers"], ["position"] = i + 1, ["playerName"] = p["nickname"],
				["idFacebook"] = p["facebookaccount"], ["cups"] = p["cups"], ["idColor"] = p[deck + "idcolor"],
				["idPattern"] = p[deck + "idpattern"], ["idDetail"] = p[deck + "iddetail"], ["idFlag"] = p["idflag"]
			});
		}
		return ranks;
	}

	/// <summary>
	/// Another active player linked to the same Google (0), iOS (1) or Facebook (2) id.
	/// </summary>
	JObject CheckID(int idPlayer, int idType, string id)
	{
		string field = AccountFields[idType];
		JObject linked = players.Properties().Select(p => (JObject)p.Value).FirstOrDefault(p =>
			(int)p["idplayers"] != idPlayer && (int)p["isactive"] == 1 && !string.IsNullOrEmpty(id) && (string)p[field] == id);
		if (linked == null)
			return new JObject { ["code"] = 0, ["message"] = "" };
		JObject found = new JObject { ["idPlayer"] = linked["idplayers"], ["level"] = linked["level"], ["cups"] = linked["cups"] };
		return new JObject { ["code"] = 1, ["message"] = found.ToString(Formatting.None) };
	}

	string SetField(string id, string field, int value)
	{
		Find(id)[field] = value;
		Save();
		return "OK";
	}

	int NextRowId()
	{
		int id = (int)store["nextRowId"];
		store["nextRowId"] = id + 1;
		return id;
	}

	void Save()
	{
		File.WriteAllText(playersFile, store.ToString());
	}

	static int Int(string value)
	{
		int number;
		int.TryParse(value, out number);
		return number;
	}

	// The same scheme as the game's CryptManager: AES-256-CBC, PKCS7, base64.
	static Aes CreateAes()
	{
		Aes aes = Aes.Create();
		aes.Key = Encoding.ASCII.GetBytes("Xq7m2Lp9Rv4Tz8Kc1Nw6Hb3Jd5Fg0Ys2");
		aes.IV = Encoding.ASCII.GetBytes("Ue4Pa9Wk2Mz7Qr1c");
		return aes;
	}

	static string Encrypt(object value)
	{
		string text = value is JToken ? ((JToken)value).ToString(Formatting.None) : value.ToString();
		using (Aes aes = CreateAes())
		{
			return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV));
		}
	}

	static string Decrypt(string text)
	{
		using (Aes aes = CreateAes())
		{
			return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text), aes.IV));
		}
	}
}
