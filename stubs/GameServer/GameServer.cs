// Stands in for the game's server: plain HTTP on 127.0.0.1 answering the actions of the wire protocol from its data files (catalogue, new player's save, bonus codes) and the players it keeps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public class GameServer
{
	class Failure : Exception { public Failure(string m) : base(m) {} }

	static string dataDir, stateDir;
	static JsonObject shop, newPlayer;
	static JsonArray bonusCodes;
	static readonly Dictionary<string, JsonObject> players = new Dictionary<string, JsonObject>();
	static readonly Random random = new Random();
	static readonly string[] actions = { "user", "save", "setfull", "fullinfo", "bugged", "top", "random", "bonus", "friend", "message", "wake", "payment", "import", "beg" };
	HttpListener listener;

	// Settings: --port / GAMESERVER_PORT, --data / GAMESERVER_DATA, --state / GAMESERVER_STATE.
	static void Main(string[] args)
	{
		StartServer(int.Parse(Setting(args, "--port", "GAMESERVER_PORT", "8765")),
			Setting(args, "--data", "GAMESERVER_DATA", Path.Combine(AppContext.BaseDirectory, "data")),
			Setting(args, "--state", "GAMESERVER_STATE", Path.Combine(AppContext.BaseDirectory, "state")));
		Thread.Sleep(Timeout.Infinite);
	}

	// Loads the data and the stored players and answers on a background thread until Stop (one server per process).
	public static GameServer StartServer(int port, string data, string state)
	{
		dataDir = data;
		stateDir = state;
		shop = Read(Path.Combine(dataDir, "shop.json")).AsObject();
		newPlayer = Read(Path.Combine(dataDir, "newplayer.json")).AsObject();
		bonusCodes = Read(Path.Combine(dataDir, "bonuscodes.json")).AsArray();
		Directory.CreateDirectory(stateDir);
		players.Clear();
		foreach (string f in Directory.GetFiles(stateDir, "u*.json"))
		{
			JsonObject p = Read(f).AsObject();
			players[Str(p, "userid")] = p;
		}
		GameServer server = new GameServer { listener = new HttpListener() };
		server.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.listener.Start();
		Console.WriteLine("Game server on http://127.0.0.1:" + port + "/ (data " + dataDir + ", players " + stateDir + ", " + players.Count + " stored)");
		new Thread(server.Run) { IsBackground = true }.Start();
		return server;
	}

	void Run()
	{
		while (true)
		{
			HttpListenerContext c;
			try { c = listener.GetContext(); }
			catch (Exception) { return; } // closed by Stop
			try { Serve(c); }
			catch (HttpListenerException) {} // the asker went away
			catch (Exception) when (!listener.IsListening) {} // stopped while answering
		}
	}

	public void Stop()
	{
		listener.Close();
	}

	static string Setting(string[] args, string name, string env, string fallback)
	{
		int i = Array.IndexOf(args, name);
		if (i >= 0 && i + 1 < args.Length) return args[i + 1];
		string e = Environment.GetEnvironmentVariable(env);
		return string.IsNullOrEmpty(e) ? fallback : e;
	}

	static JsonNode Read(string file)
	{
		return JsonNode.Parse(File.ReadAllText(file));
	}

	static void Serve(HttpListenerContext c)
	{
		string action = c.Request.Url.AbsolutePath.Trim('/');
		JsonObject reply;
		int status = 200;
		try
		{
			string body = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
			JsonObject q = body.Trim().Length == 0 ? new JsonObject() : JsonNode.Parse(body).AsObject();
			reply = Handle(action, q);
			reply["ok"] = true;
			Console.WriteLine(action + " " + Str(q, "userid") + " ok");
		}
		catch (Failure e)
		{
			if (e.Message == "unknown action") status = 404;
			reply = new JsonObject { ["ok"] = false, ["error"] = e.Message };
			Console.WriteLine(action + " failed: " + e.Message);
		}
		catch (Exception e)
		{
			status = e is System.Text.Json.JsonException || e is InvalidOperationException ? 400 : 500;
			reply = new JsonObject { ["ok"] = false, ["error"] = e.GetType().Name + ": " + e.Message };
			Console.WriteLine(action + " error: " + e);
		}
		byte[] bytes = Encoding.UTF8.GetBytes(reply.ToJsonString());
		c.Response.StatusCode = status;
		c.Response.ContentType = "application/json; charset=utf-8";
		c.Response.ContentLength64 = bytes.Length;
		c.Response.OutputStream.Write(bytes, 0, bytes.Length);
		c.Response.Close();
	}

	static JsonObject Handle(string action, JsonObject q)
	{
		if (action == "login") return Login(Str(q, "device"));
		if (action == "shop") return new JsonObject { ["shop"] = shop.DeepClone() };
		if (Array.IndexOf(actions, action) < 0) throw new Failure("unknown action");
		JsonObject p = Player(Str(q, "userid"));
		JsonObject save = p["save"].AsObject();
		JsonObject r = new JsonObject();
		p["seen"] = Now() / 1000;
		switch (action)
		{
			case "user":
				r["user"] = save.DeepClone();
				r["messages"] = p["messages"].DeepClone();
				// The news (the sales) are read on each request, so that whoever runs the server can add one.
				r["news"] = Read(Path.Combine(dataDir, "news.json"));
				Invites(p, r);
				r["time"] = Now() / 1000;
				break;
			case "save":
				foreach (KeyValuePair<string, JsonNode> part in Obj(q, "parts")) SetPart(save, part.Key, part.Value);
				// The device's telemetry: a batch, until the device flushes it, is sent whole each time and kept under its id.
				if (q["events"] is JsonObject)
				{
					if (p["events"] == null) p["events"] = new JsonObject();
					p["events"][Str(q["events"], "batch")] = q["events"].DeepClone();
				}
				// The answer brings what is held for the player while it plays.
				r["messages"] = p["messages"].DeepClone();
				r["friends"] = save["user"]["friends"].DeepClone();
				Invites(p, r);
				break;
			case "setfull":
				JsonNode info = q["info"];
				if (info is JsonValue) info = JsonNode.Parse((string)info);
				if (info is JsonObject) foreach (KeyValuePair<string, JsonNode> part in info.AsObject()) SetPart(save, part.Key, part.Value);
				if (q["name"] != null) save["user"]["name"] = Str(q, "name");
				if (q["avatar"] != null) save["user"]["avatar"] = Str(q, "avatar");
				break;
			case "fullinfo":
				JsonObject other = Player(Str(q, "friendid"));
				r["user"] = other["save"].DeepClone();
				if (Str(q, "restore") == "true" && other != p)
				{
					other["device"] = Str(p, "device");
					p["device"] = string.Empty;
					Store(other);
				}
				break;
			case "bugged":
				string code = Code(Str(q, "code"));
				r["user"] = Player(code.StartsWith("u") ? code : "u" + code)["save"].DeepClone();
				break;
			case "top":
				Top(p, r);
				break;
			case "random":
				List<string> others = players.Keys.Where(id => id != Str(p, "userid") && !IsFriend(p, id)).OrderBy(id => random.Next()).Take(10).ToList();
				r["users"] = Entries(others);
				break;
			case "bonus":
				Bonus(p, Code(Str(q, "code")), r);
				break;
			case "friend":
				JsonArray list = q["friends"] as JsonArray;
				if (list != null)
					for (int i = 0; i + 1 < list.Count; i += 2) Friend(p, Str(list[i]), Str(list[i + 1]));
				else
					Friend(p, Str(q, "id"), Str(q, "status"));
				r["friends"] = save["user"]["friends"].DeepClone();
				Invites(p, r);
				break;
			case "message":
				JsonObject to = Player(Str(q, "to"));
				JsonArray inbox = to["messages"].AsArray();
				// Seconds to the millisecond: the game tells a sender's messages apart by their time.
				inbox.Add(new JsonObject { ["from"] = Str(p, "userid"), ["created"] = Now() / 1000.0, ["msgid"] = Str(q, "msgid"), ["msgargs"] = Str(q, "args") });
				while (inbox.Count > 100) inbox.RemoveAt(0);
				Store(to);
				break;
			case "wake":
				JsonObject sleeper = Player(Str(q, "to"));
				sleeper["wakes"] = (int)sleeper["wakes"] + 1;
				Console.WriteLine("wake: " + Str(p, "userid") + " woke " + Str(sleeper, "userid"));
				Store(sleeper);
				break;
			case "payment":
				string line = DateTime.UtcNow.ToString("u") + " " + Str(p, "userid") + " item " + Str(q, "item") + " price " + Str(q, "price") + " " + Str(q, "currency") + (Str(q, "elrinix") == "true" ? " (ElriNix)" : "");
				File.AppendAllText(Path.Combine(stateDir, "payments.log"), line + "\n");
				Console.WriteLine("payment: " + line);
				break;
			case "import":
				string kind = Str(q, "kind");
				if (kind.EndsWith("log"))
				{
					if (!(p["imports"][kind] is JsonArray)) p["imports"][kind] = new JsonArray();
					p["imports"][kind].AsArray().Add(q["data"] == null ? null : q["data"].DeepClone());
				}
				else p["imports"][kind] = q["data"] == null ? null : q["data"].DeepClone();
				break;
			case "beg":
				Beg(p, Str(q, "kind"), q, r);
				break;
		}
		Store(p);
		return r;
	}

	// invited: players this one asked to be friends; invites: players who asked this one.
	static void Invites(JsonObject p, JsonObject r)
	{
		r["invited"] = Entries(p["invited"].AsArray().Select(id => (string)id));
		r["invites"] = Entries(players.Values.Where(o => Has(o["invited"], Str(p, "userid"))).Select(o => Str(o, "userid")));
	}

	static JsonObject Login(string device)
	{
		if (device.Length == 0) throw new Failure("no device");
		JsonObject p = players.Values.FirstOrDefault(o => Str(o, "device") == device);
		bool created = p == null;
		if (created)
		{
			long n = 10000001;
			foreach (string id in players.Keys) n = Math.Max(n, long.Parse(id.Substring(1)) + 1);
			string userid = "u" + n;
			JsonObject save = newPlayer.DeepClone().AsObject();
			save["user"]["userid"] = userid;
			foreach (JsonNode t in save["trains"].AsArray()) t["lastrepair"] = (Now() / 1000).ToString(); // its condition counts from now
			p = new JsonObject { ["userid"] = userid, ["device"] = device, ["save"] = save, ["messages"] = new JsonArray(), ["bonus"] = new JsonArray(),
				["invited"] = new JsonArray(), ["imports"] = new JsonObject(), ["requests"] = new JsonArray(), ["wakes"] = 0, ["seen"] = Now() / 1000 };
			players[userid] = p;
			Store(p);
			Console.WriteLine("new player " + userid + " for device " + device);
		}
		return new JsonObject { ["userid"] = Str(p, "userid"), ["created"] = created };
	}

	// A part of the save replaced as sent; a ban, once stored, stays.
	static void SetPart(JsonObject save, string name, JsonNode value)
	{
		if (name == "messages" || name == "news" || name == "invitedFriends" || name == "invitesFriends") return;
		JsonNode v = value == null ? null : value.DeepClone();
		if (name == "user" && v is JsonObject && Str(save["user"], "banned") == "true") v["banned"] = "true";
		if (name == "user" && v is JsonObject) v["friends"] = save["user"]["friends"] == null ? new JsonArray() : save["user"]["friends"].DeepClone();
		save[name] = v;
	}

	static void Top(JsonObject p, JsonObject r)
	{
		string me = Str(p, "userid");
		List<JsonObject> all = players.Values.OrderByDescending(o => Num(o, "experience")).ToList();
		r["top"] = Ranked(all.Take(30), all);
		r["weekly"] = Ranked(all.Where(o => Now() / 1000 - (long)o["seen"] < 7 * 86400).Take(30), all);
		r["friends"] = Ranked(all.Where(o => Str(o, "userid") == me || IsFriend(p, Str(o, "userid"))).Take(30), all);
		r["rich"] = Ranked(players.Values.OrderByDescending(o => Num(o, "money")).Take(30), all);
		if (!all.Take(30).Contains(p)) r["top"].AsArray().Add(Entry(p, all.IndexOf(p) + 1));
	}

	static JsonArray Ranked(IEnumerable<JsonObject> list, List<JsonObject> all)
	{
		JsonArray a = new JsonArray();
		foreach (JsonObject o in list) a.Add(Entry(o, all.IndexOf(o) + 1));
		return a;
	}

	static void Bonus(JsonObject p, string code, JsonObject r)
	{
		JsonNode entry = bonusCodes.FirstOrDefault(b => Str(b, "code") == code);
		if (entry == null) throw new Failure("unknown code");
		if (Has(p["bonus"], code)) throw new Failure("code already used");
		p["bonus"].AsArray().Add(code);
		foreach (KeyValuePair<string, JsonNode> kv in entry.AsObject()) if (kv.Key != "code") r[kv.Key] = kv.Value.DeepClone();
	}

	// Friend requests: invite and cancel by the one who asks, accept and reject by the one asked.
	static void Friend(JsonObject p, string id, string status)
	{
		string me = Str(p, "userid");
		if (id == me) throw new Failure("own id");
		JsonObject other = Player(id);
		if (status == "invite")
		{
			if (!IsFriend(p, id) && !Has(p["invited"], id)) p["invited"].AsArray().Add(id);
		}
		else if (status == "cancel") Remove(p["invited"].AsArray(), id);
		else if (status == "delete")
		{
			RemoveFriend(p, id);
			RemoveFriend(other, me);
		}
		else if (status == "accept" || status == "reject")
		{
			if (!Has(other["invited"], me)) throw new Failure("no request from " + id);
			Remove(other["invited"].AsArray(), me);
			if (status == "accept")
			{
				AddFriend(p, other);
				AddFriend(other, p);
			}
		}
		else throw new Failure("unknown status " + status);
		Store(other);
	}

	static void AddFriend(JsonObject p, JsonObject friend)
	{
		JsonNode user = p["save"]["user"];
		if (!(user["friends"] is JsonArray)) user["friends"] = new JsonArray();
		if (IsFriend(p, Str(friend, "userid"))) return;
		JsonNode fu = friend["save"]["user"];
		user["friends"].AsArray().Add(new JsonObject { ["id"] = Str(friend, "userid"), ["name"] = Str(fu, "name"), ["avatar"] = Str(fu, "avatar") });
	}

	static void RemoveFriend(JsonObject p, string id)
	{
		JsonArray friends = p["save"]["user"]["friends"] as JsonArray;
		for (int i = friends == null ? -1 : friends.Count - 1; i >= 0; i--) if (Str(friends[i], "id") == id) friends.RemoveAt(i);
	}

	static void Beg(JsonObject p, string kind, JsonObject q, JsonObject r)
	{
		if (kind == "friends")
		{
			JsonNode ids = q["ids"];
			string request = Str(ids, "request");
			IEnumerable<string> to = ids is JsonArray ? ids.AsArray().Select(n => Str(n)) : ids is JsonObject ? ids.AsObject().Where(kv => kv.Key != "request").Select(kv => Str(kv.Value)) : new string[0];
			foreach (string id in to)
				p["requests"].AsArray().Add(new JsonObject { ["id"] = request.Length > 0 ? request : Str(p, "userid") + "-" + Now() + "-" + id, ["to"] = id, ["itemid"] = Str(q, "itemid"), ["created"] = (double)Now(), ["numresponded"] = 0 });
		}
		else if (kind == "respond")
		{
			foreach (JsonObject o in players.Values)
				foreach (JsonNode req in o["requests"].AsArray())
					if (Str(req, "id") == Str(q, "id"))
					{
						req["numresponded"] = (int)req["numresponded"] + 1;
						Store(o);
					}
		}
		else if (kind != "status") throw new Failure("unknown kind " + kind);
		r["requests"] = p["requests"].DeepClone();
	}

	static JsonObject Player(string userid)
	{
		JsonObject p;
		if (!players.TryGetValue(userid, out p)) throw new Failure("unknown user " + userid);
		return p;
	}

	static void Store(JsonObject p)
	{
		File.WriteAllText(Path.Combine(stateDir, Str(p, "userid") + ".json"), p.ToJsonString());
	}

	static JsonArray Entries(IEnumerable<string> ids)
	{
		JsonArray a = new JsonArray();
		foreach (string id in ids.ToList())
		{
			JsonObject o;
			if (players.TryGetValue(id, out o)) a.Add(Entry(o, 0));
		}
		return a;
	}

	// One player as the lists show it (tops, random users, friend requests).
	static JsonObject Entry(JsonObject p, int rank)
	{
		JsonNode u = p["save"]["user"];
		return new JsonObject { ["userid"] = Str(p, "userid"), ["id"] = Str(p, "userid"), ["name"] = Str(u, "name"), ["avatar"] = Str(u, "avatar"),
			["level"] = Str(u, "level"), ["exp"] = Str(u, "experience"), ["wealth"] = Str(u, "money"), ["rank"] = rank.ToString(), ["platform"] = "a" };
	}

	static bool IsFriend(JsonObject p, string id)
	{
		JsonArray friends = p["save"]["user"]["friends"] as JsonArray;
		return friends != null && friends.Any(f => Str(f, "id") == id);
	}

	static bool Has(JsonNode list, string s)
	{
		return list.AsArray().Any(n => Str(n) == s);
	}

	static void Remove(JsonArray list, string s)
	{
		for (int i = list.Count - 1; i >= 0; i--) if (Str(list[i]) == s) list.RemoveAt(i);
	}

	static string Code(string code)
	{
		return code.Replace("-", string.Empty).Trim().ToLowerInvariant();
	}

	static long Num(JsonObject p, string key)
	{
		long n;
		long.TryParse(Str(p["save"]["user"], key), out n);
		return n;
	}

	static JsonObject Obj(JsonObject q, string key)
	{
		JsonObject o = q[key] as JsonObject;
		if (o == null) throw new Failure("no " + key);
		return o;
	}

	static string Str(JsonNode o, string key)
	{
		return o is JsonObject ? Str(o[key]) : string.Empty;
	}

	static string Str(JsonNode n)
	{
		return n == null ? string.Empty : n.ToString();
	}

	static long Now()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
	}
}
