// Part of the SmartFoxServer game-server stand-in: its users, rooms and seats, read from rooms.txt, and the room,
// seat and player strings the game's readers (RoomData, PlayerData, TableData) take apart.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BackendStandIn;
using SmartFoxClientAPI;

namespace SmartFoxStandIn
{
	internal class ServerUser
	{
		public int Id;
		public string Name;
		public Player Player;              // logged-in players; null for the players rooms.txt seats
		public SmartFoxClient Client;      // null for the players rooms.txt seats
		public ServerRoom Room;
		public double OwnBalance;          // balance of a rooms.txt player
		public string CountryId = "0";
		public string Country = string.Empty;
		public int ConsecDays;
		public double Xp;
		public string Club = string.Empty;
		public string FbId = string.Empty;
		public List<string> BonusCards = new List<string>();   // "suit-value" as CardData.SerializeBonusCard
		public double TicketPrize;

		public double Balance
		{
			get { return Player != null ? Player.Chips : OwnBalance; }
			set
			{
				if (Player == null) OwnBalance = value;
				else Player.Chips = (long)Math.Floor(value);
			}
		}

		public string PlayerId
		{
			get { return Player != null ? Player.Id : Id.ToString(); }
		}
	}

	internal class Seat
	{
		public ServerUser User;
		public double Chips;
		public double Bet;
		public bool SitOut;
		public bool Rebuy;
	}

	internal class ServerRoom
	{
		public int Id;
		public string Name;
		public bool IsLobby;
		public string[] Fields;            // the 15 fields of the room string
		public Seat[] Seats = new Seat[0];
		public readonly List<ServerUser> Users = new List<ServerUser>();

		public double BigBlind { get { return Num(Fields[6]); } }
		public double MaxBuyIn { get { return Num(Fields[10]); } }
		public double MinBuyIn { get { return BigBlind * 10; } }
		public int Players { get { return Seats.Count(s => s != null); } }

		public int SeatOf(ServerUser user)
		{
			return Array.FindIndex(Seats, s => s != null && s.User == user);
		}

		// name,id,users,maxUsers,players,smallBlind,bigBlind,type,-,-,maxBuyIn,maxPlayers,-,-,fast
		public string Serialize()
		{
			string[] f = (string[])Fields.Clone();
			f[2] = Users.Count.ToString();
			f[4] = Players.ToString();
			return string.Join(",", f);
		}

		// roomInfo: name, chips, avatar, sit, userId, balance
		public IEnumerable<object> InfoFields()
		{
			for (int i = 0; i < Seats.Length; i++)
			{
				Seat s = Seats[i];
				if (s == null) continue;
				foreach (object o in new object[] { s.User.Name, s.Chips, string.Empty, i, s.User.Id, s.User.Balance }) yield return o;
			}
		}

		// sitJoined: name, userId, chips, sit, avatar, balance, countryId, vip, xp, club, headsUpWins, fbId,
		// clubMembers, clubRank, clubLevel, clubConsec
		public object[] JoinedFields(int sit)
		{
			Seat s = Seats[sit];
			ServerUser u = s.User;
			return new object[] { u.Name, u.Id, s.Chips, sit, string.Empty, u.Balance, u.CountryId, 0, u.Xp, u.Club, 0, u.FbId, 0, 0, 0, 0 };
		}

		// sitStructure: sit, name, chips, avatar, balance, userId, countryId, vip, xp, club, headsUpWins, fbId,
		// clubMembers, clubRank, clubLevel, clubConsec, sitOut, rebuy
		public IEnumerable<object> StructureFields()
		{
			for (int i = 0; i < Seats.Length; i++)
			{
				Seat s = Seats[i];
				if (s == null) continue;
				ServerUser u = s.User;
				foreach (object o in new object[] { i, u.Name, s.Chips, string.Empty, u.Balance, u.Id, u.CountryId, 0, u.Xp, u.Club, 0,
					u.FbId, 0, 0, 0, 0, s.SitOut ? 1 : 0, s.Rebuy ? 1 : 0 }) yield return o;
			}
		}

		// Lines of rooms.txt: a room string (15 fields), then "+ sit,userId,name,chips,balance,countryId,xp,club,fbId"
		// for each player seated there.
		public static List<ServerRoom> Load(string path, List<ServerUser> seated)
		{
			List<ServerRoom> rooms = new List<ServerRoom>();
			foreach (string raw in File.ReadAllLines(path))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				if (line.StartsWith("+"))
				{
					string[] p = line.Substring(1).Split(',').Select(x => x.Trim()).ToArray();
					ServerRoom room = rooms.Last();
					ServerUser u = new ServerUser { Id = int.Parse(p[1]), Name = p[2], OwnBalance = Num(p[4]), CountryId = p[5],
						Xp = Num(p[6]), Club = p[7], FbId = p[8], Room = room };
					room.Seats[int.Parse(p[0])] = new Seat { User = u, Chips = Num(p[3]) };
					room.Users.Add(u);
					seated.Add(u);
					continue;
				}
				string[] f = line.Split(',').Select(x => x.Trim()).ToArray();
				if (f.Length < 15) throw new FormatException(path + ": a room needs 15 fields: " + line);
				rooms.Add(new ServerRoom { Id = int.Parse(f[1]), Name = f[0], Fields = f, Seats = new Seat[int.Parse(f[11])] });
			}
			return rooms;
		}

		public static double Num(string s)
		{
			return double.Parse(s, CultureInfo.InvariantCulture);
		}
	}
}
