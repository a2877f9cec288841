// Part of the SmartFoxServer game-server stand-in: the poker extension's answers to the game's requests
// (SendXtMessage), computed from the request and the server's users, rooms, seats and balances, and what the server
// takes note of when the host pushes a message of its own.
using System;
using System.Collections.Generic;
using System.Linq;
using SmartFoxClientAPI;
using SmartFoxClientAPI.Data;

namespace SmartFoxStandIn
{
	public partial class GameServer
	{
		// bonus cards hand (high card ... royal flush) -> reward, as the game's rewards table shows them
		private static readonly double[] _handRewards = { 5e6, 10e6, 20e6, 50e6, 75e6, 200e6, 500e6, 1e9, 2e9, 2e9 };

		internal void Request(SmartFoxClient client, string cmd, SFSObject p)
		{
			ServerUser user = User(client);
			if (user == null) return;
			ServerRoom room = user.Room;
			int roomId = room != null ? room.Id : -1;
			int sit = room != null ? room.SeatOf(user) : -1;
			switch (cmd)
			{
				case "sp":
					Send(user, Profile(user));
					break;
				case "pi":
					ServerUser other = _users.FirstOrDefault(u => u.Id == (int)p.GetNumber("userid"));
					if (other != null) Send(user, PlayerInfo(other));
					break;
				case "displayRoomList":
					SFSObject rooms = new SFSObject();
					foreach (ServerRoom r in _rooms) if (!r.IsLobby) rooms.Put(r.Id.ToString(), r.Serialize());
					Send(user, Obj("displayRoomList", "rooms", rooms));
					break;
				case "getRoomInfo":
					ServerRoom info = _rooms.FirstOrDefault(r => r.Id == (int)p.GetNumber("id") && !r.IsLobby);
					if (info != null) Str(user, "roomInfo", roomId, new object[] { info.Id }.Concat(info.InfoFields()).ToArray());
					break;
				case "sit":
				case "rebuy":
					if (room != null && !room.IsLobby) TakeSeat(user, room, cmd == "rebuy", (int)p.GetNumber("sitNo"), p.GetNumber("buyIn"));
					break;
				case "standReq":
					if (sit >= 0) Stand(user, room, sit);
					break;
				case "sitout":
					if (sit < 0) break;
					int st = (int)p.GetNumber("st");
					room.Seats[sit].SitOut = st == 1;
					ToRoom(room, "onsitout", st, sit);
					break;
				case "act":
					if (sit >= 0) Act(room, sit, p.GetString("action"), p.GetNumber("chips"));
					break;
				case "npl":
					Send(user, TopPlayers((int)p.GetNumber("min"), (int)p.GetNumber("max")));
					break;
				case "br":
					string[] nameParts = p.GetString("username").Split('_');   // firstName_playerId_0
					string playerId = nameParts[nameParts.Length - 2];
					ServerUser buddy = _users.FirstOrDefault(u => u.Player != null && u.Player.Id == playerId || u.FbId == playerId);
					Str(user, "friendsroom", roomId, buddy != null && buddy.Room != null && !buddy.Room.IsLobby ? buddy.Room.Id : -1);
					break;
				case "gifts":
					Send(user, Catalogue());
					break;
				case "bd":
					string[] gift = _gifts.FirstOrDefault(g => g[1] == p.GetString("id"));
					if (gift != null && user.Balance >= ServerRoom.Num(gift[3])) user.Balance -= ServerRoom.Num(gift[3]);
					Str(user, "pointsUpdate", roomId, user.Balance);
					break;
				case "dropCard":
					user.BonusCards.Remove(p.GetString("card"));
					SFSObject dropped = Obj("onBonusCard", "nh", string.Join(",", user.BonusCards));
					dropped.PutNumber("aw", 0);
					dropped.Put("cS", string.Empty);
					Send(user, dropped);
					break;
				case "cashOut":
					double reward = user.BonusCards.Count >= 5 ? _handRewards[HandRank(user.BonusCards.Take(5).ToList())] : 0;
					if (reward > 0) user.BonusCards.Clear();
					user.Balance += reward;
					SFSObject cash = Obj("onCashout", "nh", string.Join(",", user.BonusCards));
					cash.PutNumber("chips", reward);
					Send(user, cash);
					Str(user, "pointsUpdate", roomId, user.Balance);
					break;
				case "onTicketUpdate":
					user.Balance += user.TicketPrize;
					user.TicketPrize = 0;
					Str(user, "pointsUpdate", roomId, user.Balance);
					break;
			}
		}

		private SFSObject Profile(ServerUser user)
		{
			SFSObject o = Obj("onSetProfile", "name", user.Name);
			o.PutNumber("myuid", user.Id);
			o.Put("av", string.Empty);
			o.PutNumber("points", user.Balance);
			o.PutNumber("fans", user.Xp);
			o.Put("rpts", "0");
			o.Put("lpts", "0");
			o.Put("vip", "0");
			o.Put("club", user.Club);
			o.Put("cid", user.CountryId);
			o.Put("consec", user.ConsecDays.ToString());
			o.PutNumber("gj", _jackpot);
			o.Put("bh", string.Join(",", user.BonusCards));
			return o;
		}

		private static SFSObject PlayerInfo(ServerUser user)
		{
			SFSObject p = new SFSObject();
			p.PutNumber("id", user.Id);
			p.Put("n", user.Name);
			p.Put("b", Text(user.Balance));
			p.Put("cid", user.CountryId);
			p.Put("c", user.Country);
			p.Put("vip", "0");
			p.Put("club", user.Club);
			p.Put("p", string.Empty);
			p.Put("fbid", user.FbId);
			p.Put("consec", user.ConsecDays.ToString());
			p.Put("pr", Text(user.Xp));
			p.Put("myachi", string.Empty);
			return Obj("gp", "player", p);
		}

		private SFSObject TopPlayers(int min, int max)
		{
			List<ServerUser> ranked = _users.OrderByDescending(Worth).ToList();
			SFSObject db = new SFSObject();
			for (int rank = min; rank <= Math.Min(max, ranked.Count); rank++)
			{
				ServerUser u = ranked[rank - 1];
				SFSObject e = new SFSObject();
				e.Put("id", u.FbId.Length > 0 ? u.FbId : u.PlayerId);
				e.Put("username", u.Name);
				e.Put("pic", string.Empty);
				e.Put("points", Text(Worth(u)));
				e.Put("cid", u.CountryId);
				db.Put(db.Size().ToString(), e);
			}
			return Obj("topPl", "db", db);
		}

		// { _cmd: "allGifts", <category>: { "0": { id, name, price, bonus, icon }, ... }, ... }
		private SFSObject Catalogue()
		{
			SFSObject all = new SFSObject();
			all.Put("_cmd", "allGifts");
			foreach (string[] g in _gifts)
			{
				SFSObject category = all.GetObj(g[0]) ?? new SFSObject();
				SFSObject item = new SFSObject();
				item.PutNumber("id", ServerRoom.Num(g[1]));
				item.Put("name", g[2]);
				item.PutNumber("price", ServerRoom.Num(g[3]));
				item.PutNumber("bonus", ServerRoom.Num(g[4]));
				item.Put("icon", g[5]);
				category.Put(category.Size().ToString(), item);
				all.Put(g[0], category);
			}
			return all;
		}

		private void TakeSeat(ServerUser user, ServerRoom room, bool rebuy, int sit, double buyIn)
		{
			if (sit < 0 || sit >= room.Seats.Length) return;
			int mine = room.SeatOf(user);
			if (rebuy ? mine != sit : (mine >= 0 || room.Seats[sit] != null))
			{
				if (room.Seats[sit] != null && room.Seats[sit].User != user) Str(user, "sitTaken", room.Id, sit);
				return;
			}
			double amount = Math.Max(room.MinBuyIn, Math.Min(room.MaxBuyIn, Math.Floor(buyIn)));
			if (rebuy) amount = Math.Min(amount, room.MaxBuyIn - room.Seats[sit].Chips);
			if (amount <= 0) return;
			if (user.Balance < amount)
			{
				if (user.Client != null) user.Client.ReceiveAdmin("You do not have enough chips to play at this table!");
				return;
			}
			if (rebuy)
			{
				room.Seats[sit].Chips += amount;
				room.Seats[sit].Rebuy = false;
			}
			else room.Seats[sit] = new Seat { User = user, Chips = amount };
			user.Balance -= amount;
			ToRoom(room, "sitJoined", room.JoinedFields(sit));
			Str(user, "pointsUpdate", room.Id, user.Balance);
			if (!rebuy) PlayersCount(room);
		}

		private void Stand(ServerUser user, ServerRoom room, int sit)
		{
			double chips = room.Seats[sit].Chips;
			room.Seats[sit] = null;
			user.Balance += chips;
			ToRoom(room, "userLost", sit);
			Str(user, "pointsUpdate", room.Id, user.Balance);
			PlayersCount(room);
		}

		private void PlayersCount(ServerRoom room)
		{
			foreach (ServerUser u in _lobby.Users) Str(u, "nopc", room.Id, room.Players);
		}

		// f fold, c call/check, r raise, a all-in; chips are what the player puts in from the stack
		private static void Act(ServerRoom room, int sit, string action, double chips)
		{
			Seat s = room.Seats[sit];
			if (action == "f")
			{
				ToRoom(room, "fold", sit);
				return;
			}
			if (action != "c" && action != "r" && action != "a") return;
			double amount = action == "a" ? s.Chips : Math.Max(0, Math.Min(chips, s.Chips));
			string cmd = action == "a" || (amount > 0 && amount >= s.Chips) ? "allin" : action == "r" ? "raise" : "call";
			s.Chips -= amount;
			s.Bet += amount;
			ToRoom(room, cmd, sit, s.Bet, s.Chips);
		}

		private static double Worth(ServerUser u)
		{
			int sit = u.Room != null ? u.Room.SeatOf(u) : -1;
			return u.Balance + (sit >= 0 ? u.Room.Seats[sit].Chips : 0);
		}

		// cards "suit-value" (value 1 or 14 = ace): 0 high card ... 8 straight flush, 9 royal flush
		private static int HandRank(List<string> cards)
		{
			List<int> values = cards.Select(c => int.Parse(c.Split('-')[1])).Select(v => v == 1 ? 14 : v).OrderBy(v => v).ToList();
			bool flush = cards.Select(c => c.Split('-')[0]).Distinct().Count() == 1;
			bool distinct = values.Distinct().Count() == 5;
			bool straight = distinct && (values[4] - values[0] == 4 || values.SequenceEqual(new[] { 2, 3, 4, 5, 14 }));
			List<int> groups = values.GroupBy(v => v).Select(g => g.Count()).OrderByDescending(n => n).ToList();
			if (straight && flush) return values[0] == 10 ? 9 : 8;
			if (groups[0] == 4) return 7;
			if (groups[0] == 3 && groups[1] == 2) return 6;
			if (flush) return 5;
			if (straight) return 4;
			if (groups[0] == 3) return 3;
			if (groups[0] == 2) return groups[1] == 2 ? 2 : 1;
			return 0;
		}

		private static SFSObject Obj(string cmd, string key, object value)
		{
			SFSObject o = new SFSObject();
			o.Put("_cmd", cmd);
			o.Put(key, value);
			return o;
		}

		// state the server keeps from what the host pushes
		private void NoteStr(string[] f)
		{
			int roomId;
			if (f.Length < 3 || !int.TryParse(f[1], out roomId)) return;
			ServerRoom room = _rooms.FirstOrDefault(r => r.Id == roomId && !r.IsLobby);
			if (room == null) return;
			switch (f[0])
			{
				case "clear":
				case "makePot":
					foreach (Seat s in room.Seats) if (s != null) s.Bet = 0;
					break;
				case "postBlind":
				case "call":
				case "raise":
				case "allin":
					NoteSeat(room, f, 2, 3, 4);
					break;
				case "defaultWinner":
					NoteSeat(room, f, 2, -1, 3);
					break;
				case "winners":
					NoteSeat(room, f, 5, -1, 6);
					break;
				case "userRebuyOption":
					Seat rebuy = SeatAt(room, f[2]);
					if (rebuy != null) rebuy.Rebuy = true;
					break;
			}
		}

		private static void NoteSeat(ServerRoom room, string[] f, int sitField, int betField, int chipsField)
		{
			if (f.Length <= chipsField) return;
			Seat s = SeatAt(room, f[sitField]);
			if (s == null) return;
			if (betField >= 0) s.Bet = ServerRoom.Num(f[betField]);
			s.Chips = ServerRoom.Num(f[chipsField]);
		}

		private static Seat SeatAt(ServerRoom room, string field)
		{
			double sit;
			return double.TryParse(field, out sit) && sit >= 0 && sit < room.Seats.Length ? room.Seats[(int)sit] : null;
		}

		private void NoteXml(SFSObject o)
		{
			IEnumerable<ServerUser> players = _connections.Values.Where(u => u != null);
			switch (o.GetString("_cmd"))
			{
				case "onBonusCard":
					string hand = o.GetString("nh") ?? string.Empty;
					foreach (ServerUser u in players) u.BonusCards = hand.Split(',').Where(c => c.Length > 0).ToList();
					break;
				case "onTicket":
					foreach (ServerUser u in players) u.TicketPrize = o.GetNumber("tik");
					break;
				case "lottery":
					if (o.Get("jackpot") != null) _jackpot = o.GetNumber("jackpot");
					foreach (ServerUser u in players) u.Balance += o.GetNumber("cr");
					break;
				case "up":
					ServerUser up = _users.FirstOrDefault(u => u.Id == (int)o.GetNumber("uid"));
					if (up == null) break;
					up.Xp = o.GetNumber("pr");
					if (up.Player != null) up.Player.Level = Math.Max(1, Array.FindLastIndex(_levelXp, x => x <= up.Xp));
					break;
			}
		}
	}
}
