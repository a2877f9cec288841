// Stands in for the game's SmartFoxServer (zone, rooms, users and the poker extension), in-process. It listens at an
// ip and port for SmartFoxClient (stand-in) connections, keeps the lobby "Saloon" and the game rooms of rooms.txt
// with their seated players, logs players in against the back end stand-in, and answers the game's requests
// (GameServer.Requests.cs). It deals no cards: the Push* calls send what a real server would start by itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using BackendStandIn;
using SmartFoxClientAPI;
using SmartFoxClientAPI.Data;

namespace SmartFoxStandIn
{
	public partial class GameServer
	{
		private static readonly string DataFolder = Path.Combine(AppContext.BaseDirectory, "SmartFox");

		private static readonly List<GameServer> _running = new List<GameServer>();

		private readonly string _ip;
		private readonly int _port;
		private readonly string _zone;
		private readonly List<ServerRoom> _rooms;
		private readonly ServerRoom _lobby;
		private readonly List<ServerUser> _users = new List<ServerUser>();    // logged-in and seated by rooms.txt
		private readonly Dictionary<SmartFoxClient, ServerUser> _connections = new Dictionary<SmartFoxClient, ServerUser>();
		private readonly List<string[]> _gifts = new List<string[]>();        // category, id, name, price, bonus, icon
		private double _jackpot;
		private int _nextUserId = 1;

		// experience at which each level starts (the game's GameConfig.xpLevels): a player's Level gives the xp
		private static readonly double[] _levelXp = { -1, 0, 500, 1000, 2000, 4000, 7000, 10000, 15000, 20000, 27000, 34000, 42000,
			50000, 60000, 70000, 85000, 100000, 115000, 130000, 145000, 160000, 180000, 200000, 230000, 270000, 320000, 370000,
			430000, 500000 };

		private GameServer(string ip, int port, string zone)
		{
			_ip = ip;
			_port = port;
			_zone = zone;
			_rooms = ServerRoom.Load(Path.Combine(DataFolder, "rooms.txt"), _users);
			_lobby = new ServerRoom { Id = 1, Name = "Saloon", IsLobby = true };
			_rooms.Insert(0, _lobby);
			foreach (string line in File.ReadAllLines(Path.Combine(DataFolder, "gifts.txt")))
			{
				if (line.Trim().Length > 0 && !line.StartsWith("#")) _gifts.Add(line.Split(',').Select(x => x.Trim()).ToArray());
			}
		}

		public static void Start(string ip, int port, string zone)
		{
			if (Find(ip, port) == null) _running.Add(new GameServer(ip, port, zone));
		}

		public static GameServer Current
		{
			get { return _running.LastOrDefault(s => s._connections.Count > 0); }
		}

		public static void StopAll()
		{
			foreach (GameServer server in _running) server.LoseConnection();
			_running.Clear();
		}

		internal static GameServer Find(string ip, int port)
		{
			return _running.FirstOrDefault(s => s._port == port && s._ip == ip);
		}

		// ---- what the host (or a test) makes the server send by itself ----

		public void PushAdmin(string text)
		{
			foreach (SmartFoxClient c in _connections.Keys.ToList()) c.ReceiveAdmin(text);
		}

		public void PushStr(string raw)
		{
			NoteStr(raw.Split('%'));
			foreach (SmartFoxClient c in _connections.Keys.ToList()) c.ReceiveExtension(raw, "str");
		}

		public void PushXml(string json)
		{
			SFSObject obj = (SFSObject)FromJson(JsonDocument.Parse(json).RootElement);
			NoteXml(obj);
			foreach (SmartFoxClient c in _connections.Keys.ToList()) c.ReceiveExtension(obj.Copy(), "xml");
		}

		public void PushObject(int fromUserId, string json)
		{
			SFSObject obj = (SFSObject)FromJson(JsonDocument.Parse(json).RootElement);
			foreach (KeyValuePair<SmartFoxClient, ServerUser> c in _connections.ToList())
			{
				if (c.Value == null || c.Value.Id != fromUserId) c.Key.ReceiveObject(obj.Copy(), fromUserId);
			}
		}

		// a public message of another user, to the room that user is in
		public void PushPublic(int fromUserId, string text)
		{
			ServerUser from = _users.FirstOrDefault(u => u.Id == fromUserId);
			if (from == null || from.Room == null) return;
			foreach (ServerUser u in from.Room.Users) if (u.Client != null) u.Client.ReceivePublicMessage(text, from.Id, from.Room.Id);
		}

		public void LoseConnection()
		{
			foreach (SmartFoxClient c in _connections.Keys.ToList())
			{
				Drop(c);
				c.Lost();
			}
		}

		// ---- connections, login, rooms ----

		internal void Accept(SmartFoxClient client)
		{
			_connections[client] = null;
		}

		internal void Drop(SmartFoxClient client)
		{
			ServerUser user;
			if (!_connections.TryGetValue(client, out user)) return;
			_connections.Remove(client);
			if (user == null) return;
			user.Client = null;
			LeaveRoom(user);
			_users.Remove(user);
			if (user.Player.ServerId == EntryId()) user.Player.ServerId = -1;
		}

		// the password is userId&hash&dbId
		internal void Login(SmartFoxClient client, string zone, string password)
		{
			string error = null;
			string[] parts = password.Split('&');
			Player player = null;
			if (zone != _zone) error = "Zone " + zone + " does not exist";
			else if ((player = BackendServer.FindPlayer(parts[0], parts[1])) == null) error = "Unknown player or wrong hash";
			if (error != null)
			{
				SFSObject ko = new SFSObject();
				ko.Put("_cmd", "logKO");
				ko.Put("err", error);
				client.ReceiveExtension(ko, "xml");
				return;
			}
			ServerUser user = new ServerUser { Id = _nextUserId++, Name = player.Name, Player = player, Client = client,
				FbId = player.FbId ?? string.Empty, CountryId = player.CountryId, Country = player.Country,
				ConsecDays = player.ConsecDays, Xp = _levelXp[player.Level] };
			_connections[client] = user;
			_users.Add(user);
			player.ServerId = EntryId();
			SFSObject ok = new SFSObject();
			ok.Put("_cmd", "logOK");
			ok.PutNumber("usersOnline", _users.Count);
			Send(user, ok);
		}

		internal void SendRoomList(SmartFoxClient client)
		{
			Hashtable rooms = new Hashtable();
			foreach (ServerRoom r in _rooms) rooms[r.Id] = new Room(r.Id, r.Name);
			client.ReceiveRoomList(rooms);
		}

		internal void Join(SmartFoxClient client, string name, int roomId)
		{
			ServerUser user = User(client);
			if (user == null) return;
			ServerRoom room = name != null ? _rooms.FirstOrDefault(r => r.Name == name)
				: roomId >= 0 ? _rooms.FirstOrDefault(r => r.Id == roomId) : _lobby;
			if (room == null || room == user.Room) return;
			LeaveRoom(user);
			foreach (ServerUser other in room.Users) if (other.Client != null) other.Client.ReceiveUserEnter(room.Id, user.Id);
			room.Users.Add(user);
			user.Room = room;
			client.ReceiveJoin(room.Id, room.Users.Select(u => u.Id));
			if (!room.IsLobby) Str(user, "sitStructure", room.Id, room.StructureFields().ToArray());
		}

		internal void Leave(SmartFoxClient client, int roomId)
		{
			ServerUser user = User(client);
			if (user != null && user.Room != null && user.Room.Id == roomId) LeaveRoom(user);
		}

		private void LeaveRoom(ServerUser user)
		{
			ServerRoom room = user.Room;
			if (room == null) return;
			int sit = room.SeatOf(user);
			if (sit >= 0) Stand(user, room, sit);
			room.Users.Remove(user);
			user.Room = null;
			if (user.Client != null) user.Client.ReceiveLeave(room.Id);
			foreach (ServerUser other in room.Users) if (other.Client != null) other.Client.ReceiveUserLeave(room.Id, user.Id, user.Name);
		}

		internal void PublicMessage(SmartFoxClient client, string message, int roomId)
		{
			ServerUser user = User(client);
			if (user == null || user.Room == null || user.Room.Id != roomId) return;
			foreach (ServerUser u in user.Room.Users) if (u.Client != null) u.Client.ReceivePublicMessage(message, user.Id, roomId);
		}

		internal void ObjectToGroup(SmartFoxClient client, SFSObject obj, ArrayList userIds)
		{
			ServerUser user = User(client);
			if (user == null) return;
			foreach (object id in userIds)
			{
				int uid = Convert.ToInt32(id, CultureInfo.InvariantCulture);
				foreach (ServerUser u in _users) if (u.Id == uid && u.Client != null) u.Client.ReceiveObject(obj.Copy(), user.Id);
			}
		}

		// the back end's id of this server (it lists buddies online with it)
		private int EntryId()
		{
			GameServerEntry entry = BackendServer.GameServers.FirstOrDefault(e => e.Port == _port && e.Ip == _ip);
			return entry != null ? entry.Id : -1;
		}

		// ---- sending ----

		private ServerUser User(SmartFoxClient client)
		{
			ServerUser user;
			return _connections.TryGetValue(client, out user) ? user : null;
		}

		private static void Send(ServerUser user, SFSObject obj)
		{
			if (user.Client != null) user.Client.ReceiveExtension(obj.Copy(), "xml");
		}

		// str response: cmd%roomId%field%...%
		private static void Str(ServerUser user, string cmd, int roomId, params object[] fields)
		{
			if (user.Client == null) return;
			string s = cmd + "%" + roomId + "%";
			foreach (object f in fields) s += Text(f) + "%";
			user.Client.ReceiveExtension(s, "str");
		}

		private static void ToRoom(ServerRoom room, string cmd, params object[] fields)
		{
			foreach (ServerUser u in room.Users.ToList()) Str(u, cmd, room.Id, fields);
		}

		private static string Text(object v)
		{
			if (v is double d) return d.ToString("0.##", CultureInfo.InvariantCulture);
			return Convert.ToString(v, CultureInfo.InvariantCulture);
		}

		private static object FromJson(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					SFSObject obj = new SFSObject();
					foreach (JsonProperty p in e.EnumerateObject()) obj.Put(p.Name, FromJson(p.Value));
					return obj;
				case JsonValueKind.Array:
					SFSObject list = new SFSObject();
					int i = 0;
					foreach (JsonElement x in e.EnumerateArray()) list.Put((i++).ToString(), FromJson(x));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
