// Stand-in for the game's PHP web back end (https://www.poker-backend.example/api/maf_poker/...): answers the client's
// WWW requests in process, in the XML the client reads (root <xml>, lists of <item> or singular child names),
// from what the request carries and the players, buddies, servers and packages it holds in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Xml.Linq;
using Prime31;
using UnityEngine;

namespace BackendStandIn
{
	public static class BackendServer
	{
		private const string Salt = "YOUR_HASH_SALT";
		private const long StartChips = 50000;
		private const string GooglePlayPublicKey = "MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAPokerMafiaStandIn";

		public static IList<GameServerEntry> GameServers = new List<GameServerEntry> {
			new GameServerEntry(1, "Las Vegas", 9339),
			new GameServerEntry(2, "Atlantic City", 9340),
			new GameServerEntry(3, "Macau", 9341)
		};

		public static readonly List<PaymentPackage> Packages = new List<PaymentPackage> {
			new PaymentPackage("1009", 200000, "$1.99"),
			new PaymentPackage("1010", 550000, "$4.99"),
			new PaymentPackage("1011", 1200000, "$9.99"),
			new PaymentPackage("1012", 2600000, "$19.99"),
			new PaymentPackage("1013", 7000000, "$49.99"),
			new PaymentPackage("1014", 15000000, "$99.99"),
			new PaymentPackage("1015", 40000000, "$199.99")
		};

		public static readonly List<Player> Players = new List<Player>();

		private static readonly HashSet<string> _creditedOrders = new HashSet<string>();
		private static long _nextGuestId = 500000000000001;   // guests' ids are >= 5e14 (the client shows no picture for them)

		static BackendServer()
		{
			Seed("100001000000001", "Vito", 12500000, 14, "840", "United States", 1);
			Seed("100001000000002", "Carmela", 3200000, 9, "840", "United States", 2);
			Seed("100001000000003", "Luca", 870000, 6, "380", "Italy", -1);
			Seed("100001000000004", "Sonny", 25000000, 21, "840", "United States", 1);
			Seed("100001000000005", "Tessa", 450000, 4, "826", "United Kingdom", 3);
		}

		private static void Seed(string fbId, string name, long chips, int level, string countryId, string country, int serverId)
		{
			Players.Add(new Player { Id = fbId, FbId = fbId, Name = name, Chips = chips, Level = level,
				CountryId = countryId, Country = country, ServerId = serverId, LastBonus = DateTime.UtcNow });
		}

		public static void Start()
		{
			Engine.RegisterWebHost("www.poker-backend.example", Answer);
			WebHosts.Register();
		}

		public static Player FindPlayer(string playerId, string hash)
		{
			return Players.Find(p => p.Id == playerId && p.Hash == hash);
		}

		private static string Md5(string text)
		{
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text));
			return Convert.ToHexString(hash).ToLowerInvariant();
		}

		// the signature Google Play gives a purchase, checked against the key the back end hands the client
		public static string PurchaseSignature(string publicKey, string originalJson)
		{
			// Google Play signs a purchase with RSA using the developer's private key, and apps
			// verify it with the public key. This stub instead takes an HMAC-SHA256 of the JSON
			// keyed by the public key text, so only signatures made the same way pass.
			byte[] mac = HMACSHA256.HashData(Encoding.UTF8.GetBytes(publicKey), Encoding.UTF8.GetBytes(originalJson));
			return Convert.ToBase64String(mac);
		}

		// GET https://host/api/maf_poker/<method>/<key>/<value>/... or POST .../<method>/format/xml with form fields
		private static byte[] Answer(string url, IDictionary<string, string> form)
		{
			string[] parts = new Uri(url).AbsolutePath.Split('/');
			if (parts.Length < 4 || parts[1] != "api" || parts[2] != "maf_poker") return null;
			Dictionary<string, string> args = new Dictionary<string, string>();
			for (int i = 4; i + 1 < parts.Length; i += 2)
			{
				args[parts[i]] = WebUtility.UrlDecode(parts[i + 1]);
			}
			if (form != null)
			{
				foreach (KeyValuePair<string, string> field in form) args[field.Key] = field.Value;
			}

			XElement answer;
			switch (parts[3])
			{
				case "initMobi": answer = InitMobi(args); break;
				case "init": answer = Init(args); break;
				case "mobileFbMerge": answer = Reply("userData", MobileFbMerge(args) ? "1" : "0"); break;
				case "refreshBuddies": answer = RefreshBuddies(args); break;
				case "modifyBuddies": answer = Reply("buddyUpdate", ModifyBuddies(args) ? "1" : "0"); break;
				case "verifyAndroidPayments": answer = Reply("verifyReceipt", Verify(FbPlayer(args), args) ? "1" : "0"); break;
				case "verifyAndroidMobilePayments": answer = Reply("verifyReceipt", Verify(Guest(args), args) ? "1" : "0"); break;
				case "countryTop": answer = CountryTop(args); break;
				case "friendsTop": answer = FriendsTop(args); break;
				default: return null;
			}
			// a refused init, initMobi, refreshBuddies, countryTop or friendsTop answers nothing (the WWW gets an error);
			// the others answer 0
			return answer == null ? null : Encoding.UTF8.GetBytes(answer.ToString());
		}

		private static string Arg(Dictionary<string, string> args, string key)
		{
			string value;
			return args.TryGetValue(key, out value) ? value : string.Empty;
		}

		private static XElement Reply(string name, object value)
		{
			return new XElement("xml", new XElement(name, value));
		}

		// the guest whose device_id and hash = md5(device_id + salt) the request carries
		private static Player Guest(Dictionary<string, string> args)
		{
			string deviceId = Arg(args, "device_id");
			if (deviceId == string.Empty || Arg(args, "hash") != Md5(deviceId + Salt)) return null;
			return Players.Find(p => p.DeviceId == deviceId);
		}

		// a request of the Facebook user: a token Facebook issued to uid, and hash = md5(uid + token + salt)
		private static bool FbHashOk(Dictionary<string, string> args)
		{
			string uid = Arg(args, "uid"), token = Arg(args, "token");
			return FacebookAccount.VerifyToken(uid, token) && Arg(args, "hash") == Md5(uid + token + Salt);
		}

		private static Player FbPlayer(Dictionary<string, string> args)
		{
			return FbHashOk(args) ? Players.Find(p => p.FbId == Arg(args, "uid")) : null;
		}

		private static XElement InitMobi(Dictionary<string, string> args)
		{
			string deviceId = Arg(args, "device_id");
			string name = Arg(args, "username").Trim();
			if (deviceId == string.Empty || Arg(args, "hash") != Md5(deviceId + Salt)) return null;

			Player player = Players.Find(p => p.DeviceId == deviceId);
			if (player == null)
			{
				if (name == string.Empty) return null;
				player = new Player { Id = (_nextGuestId++).ToString(), DeviceId = deviceId, Chips = StartChips };
				Players.Add(player);
			}
			if (name != string.Empty && player.FbId == null) player.Name = name;
			player.Hash = Md5(player.Id + Guid.NewGuid() + Salt);

			return new XElement("xml",
				new XElement("userData",
					new XElement("player_id", player.Id),
					new XElement("username", player.Name),
					new XElement("device_id", deviceId)),
				Servers("gameServers", "gameServer"),
				DailyBonus(player),
				PaymentPackages(),
				SessionNodes(player));
		}

		private static XElement Init(Dictionary<string, string> args)
		{
			if (!FbHashOk(args)) return null;
			string uid = Arg(args, "uid");
			Player player = Players.Find(p => p.FbId == uid);
			if (player == null)
			{
				player = new Player { Id = uid, FbId = uid, Name = FacebookAccount.FirstName, Chips = StartChips };
				player.Buddies.AddRange(PlayingFriends().Select(p => p.Id));
				Players.Add(player);
			}
			player.Hash = Md5(player.Id + Guid.NewGuid() + Salt);

			XElement friends = new XElement("allFriends");
			foreach (KeyValuePair<string, string> friend in FacebookAccount.Friends)
			{
				friends.Add(new XElement("allFriend",
					new XElement("uid", friend.Key),
					new XElement("first_name", friend.Value),
					new XElement("pic_square", Picture(friend.Key))));
			}

			return new XElement("xml",
				new XElement("userData",
					new XElement("player_id", player.Id),
					new XElement("username", player.Name)),
				Servers("gameServers", "gameServer"),
				Servers("buddyServers", "buddyServer"),
				friends,
				OnlineBuddies(player),
				DailyBonus(player),
				PaymentPackages(),
				SessionNodes(player));
		}

		// a guest (by device) takes the Facebook account: becomes that player, or joins its chips to it
		private static bool MobileFbMerge(Dictionary<string, string> args)
		{
			string uid = Arg(args, "uid");
			string deviceId = Arg(args, "device_id");
			Player guest = Players.Find(p => p.DeviceId == deviceId);
			if (!FbHashOk(args) || deviceId == string.Empty || guest == null) return false;
			if (guest.FbId != null) return guest.FbId == uid;

			Player fbPlayer = Players.Find(p => p.FbId == uid);
			if (fbPlayer == null)
			{
				guest.Id = uid;
				guest.FbId = uid;
				guest.Name = FacebookAccount.FirstName;
				guest.Buddies.AddRange(PlayingFriends().Select(p => p.Id));
			}
			else
			{
				fbPlayer.Chips += guest.Chips;
				fbPlayer.DeviceId = deviceId;
				Players.Remove(guest);
			}
			return true;
		}

		private static XElement RefreshBuddies(Dictionary<string, string> args)
		{
			Player player = FbPlayer(args);
			return player == null ? null : new XElement("xml", OnlineBuddies(player));
		}

		private static bool ModifyBuddies(Dictionary<string, string> args)
		{
			Player player = FbPlayer(args);
			string buddyId = Arg(args, "buddy_id");
			if (player == null || buddyId == string.Empty || buddyId == player.Id) return false;
			switch (Arg(args, "action"))
			{
				case "add":
					if (!player.Buddies.Contains(buddyId)) player.Buddies.Add(buddyId);
					return true;
				case "delete":
					return player.Buddies.Remove(buddyId);
				default:
					return false;
			}
		}

		// a Google Play purchase: signed by the store for its originalJson, not credited before, for a known package
		private static bool Verify(Player player, Dictionary<string, string> args)
		{
			string json = Arg(args, "json_sig");
			string orderId = Arg(args, "order_id");
			if (player == null || json == string.Empty || Arg(args, "signature") != PurchaseSignature(GooglePlayPublicKey, json))
				return false;

			// the json is the store's (signed): it names the order and the product
			JsonElement purchase = JsonDocument.Parse(json).RootElement;
			PaymentPackage package = PaymentPackage.Find(Arg(args, "package_id"));
			if (purchase.GetProperty("orderId").GetString() != orderId || package == null
				|| PaymentPackage.Find(purchase.GetProperty("productId").GetString()) != package) return false;
			if (!_creditedOrders.Add(orderId)) return false;
			player.Chips += package.Chips;
			return true;
		}

		private static XElement CountryTop(Dictionary<string, string> args)
		{
			if (FbPlayer(args) == null) return null;
			string countryId = Arg(args, "countryId");
			return new XElement("xml", Top("countryTop", Players.Where(p => p.CountryId == countryId)));
		}

		private static XElement FriendsTop(Dictionary<string, string> args)
		{
			Player player = FbPlayer(args);
			if (player == null) return null;
			return new XElement("xml", Top("friendsTop", PlayingFriends().Concat(new[] { player })));
		}

		// the players among the Facebook user's friends
		private static IEnumerable<Player> PlayingFriends()
		{
			return Players.Where(p => p.FbId != null && FacebookAccount.Friends.ContainsKey(p.FbId));
		}

		private static XElement Top(string name, IEnumerable<Player> players)
		{
			XElement top = new XElement(name);
			foreach (Player p in players.OrderByDescending(p => p.Chips).Take(50))
			{
				top.Add(new XElement("item",
					new XElement("player_id", p.Id),
					new XElement("username", p.Name),
					new XElement("pic", Picture(p.FbId)),
					new XElement("points", p.Chips),
					new XElement("countryId", p.CountryId)));
			}
			return top;
		}

		private static string Picture(string fbId)
		{
			return string.IsNullOrEmpty(fbId) ? string.Empty : "http://graph.facebook.com/" + fbId + "/picture";
		}

		private static XElement Servers(string name, string itemName)
		{
			XElement servers = new XElement(name);
			foreach (GameServerEntry s in GameServers)
			{
				servers.Add(new XElement(itemName,
					new XElement("server_id", s.Id),
					new XElement("server_name", s.Name),
					new XElement("server_ip", s.Ip),
					new XElement("port", s.Port)));
			}
			return servers;
		}

		// the buddies logged in to a game server now
		private static XElement OnlineBuddies(Player player)
		{
			XElement buddies = new XElement("onlineBuddies");
			foreach (Player b in Players.Where(p => player.Buddies.Contains(p.Id) && p.ServerId >= 0))
			{
				buddies.Add(new XElement("onlineBuddy",
					new XElement("player_id", b.Id),
					new XElement("username", b.Name),
					new XElement("pic", Picture(b.FbId)),
					new XElement("online", 1),
					new XElement("serverId", b.ServerId)));
			}
			return buddies;
		}

		// one bonus a day: given at the first visit 24 hours after the last one; consecutive if within 48 hours
		private static XElement DailyBonus(Player player)
		{
			DateTime now = DateTime.UtcNow;
			TimeSpan since = now - player.LastBonus;
			bool isBonus = since >= TimeSpan.FromDays(1);
			int days = (isBonus && since >= TimeSpan.FromDays(2)) ? 0 : player.ConsecDays + 1;

			long bonusBase = 5000;
			long bonusVip = 2000L * (player.Level - 1);
			long bonusTeam = 1000L * Math.Min(player.Buddies.Count, 10);
			long consecDaysBonus = 5000L * Math.Min(days, 5);
			long total = bonusBase + bonusVip + bonusTeam + consecDaysBonus;
			int timeLeft = 0;
			if (isBonus)
			{
				player.Chips += total;
				player.LastBonus = now;
				player.ConsecDays = days;
			}
			else
			{
				timeLeft = (int)Math.Ceiling((TimeSpan.FromDays(1) - since).TotalMinutes);
			}

			return new XElement("dailyBonus",
				new XElement("isBonus", isBonus ? 1 : 0),
				new XElement("timeLeft", timeLeft),
				new XElement("consecDays", days),
				new XElement("bonusVIP", bonusVip),
				new XElement("bonusBase", bonusBase),
				new XElement("bonusTeam", bonusTeam),
				new XElement("consecDaysBonus", consecDaysBonus),
				new XElement("bonusTotal", total));
		}

		private static XElement PaymentPackages()
		{
			XElement packages = new XElement("paymentPackages");
			foreach (PaymentPackage p in Packages)
			{
				packages.Add(new XElement("paymentPackage",
					new XElement("id", p.Id),
					new XElement("chips", p.Chips),
					new XElement("price", p.Price)));
			}
			return packages;
		}

		private static XElement[] SessionNodes(Player player)
		{
			return new[] {
				new XElement("userHash", player.Hash),
				new XElement("googlePlayPublicKey", GooglePlayPublicKey),
				new XElement("norsalinXpromoHost", WebHosts.PromoHost)
			};
		}
	}
}
