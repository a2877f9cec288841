// Stands in for SmartFoxClientAPI.SmartFoxClient (the SmartFoxServer 1.x .NET client). It talks in-process to the
// game-server stand-in (SmartFoxStandIn.GameServer) running at the address it connects to; no socket is opened.
// It keeps the room list and the users of the room it is in; in queue mode events wait for ProcessEventQueue.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using SmartFoxClientAPI.Data;
using SmartFoxStandIn;

namespace SmartFoxClientAPI
{
	public class SmartFoxClient
	{
		public string ipAddress;
		public int port;
		public bool runInQueueMode;

		private readonly bool _debug;
		private readonly Queue<Action> _queue = new Queue<Action>();
		private GameServer _server;
		private Hashtable _rooms = new Hashtable();
		private int _activeRoomId = -1;
		private bool _disposed;

		public SmartFoxClient(bool debug)
		{
			_debug = debug;
		}

		public bool IsConnected()
		{
			return _server != null;
		}

		public void Connect(string ip, int port)
		{
			if (_disposed || IsConnected()) return;
			ipAddress = ip;
			this.port = port;
			_server = GameServer.Find(ip, port);
			if (_server == null)
			{
				Post(() => Raise(SFSEvent.onConnection, false, "Connection refused: no server listens at " + ip + ":" + port));
				return;
			}
			_server.Accept(this);
			Debug("connected to " + ip + ":" + port);
			Post(() => Raise(SFSEvent.onConnection, true, string.Empty));
		}

		public void Disconnect()
		{
			if (_server == null) return;
			_server.Drop(this);
			Lost();
		}

		public void Dispose()
		{
			if (_server != null) _server.Drop(this);
			_server = null;
			_disposed = true;
			_queue.Clear();
		}

		public void ProcessEventQueue()
		{
			while (_queue.Count > 0 && !_disposed) _queue.Dequeue()();
		}

		public void Login(string zone, string name, string password)
		{
			if (_server != null) _server.Login(this, zone, name, password);
		}

		public void GetRoomList()
		{
			if (_server != null) _server.SendRoomList(this);
		}

		public void AutoJoin()
		{
			if (_server != null) _server.Join(this, null, -1);
		}

		public void JoinRoom(int roomId)
		{
			if (_server != null) _server.Join(this, null, roomId);
		}

		public void JoinRoom(string name)
		{
			if (_server != null) _server.Join(this, name, -1);
		}

		public void LeaveRoom(int roomId)
		{
			if (_server != null) _server.Leave(this, roomId);
		}

		public Room GetRoom(int roomId)
		{
			return (Room)_rooms[roomId];
		}

		public void SendXtMessage(string xtName, string cmd, ICollection paramObj, string type)
		{
			if (_server == null) return;
			Debug("xt " + xtName + "." + cmd + " (" + type + ")");
			_server.Request(this, cmd, paramObj == null ? new SFSObject() : (SFSObject)SFSObject.Wire(paramObj));
		}

		public void SendPublicMessage(string message, int roomId)
		{
			if (_server != null) _server.PublicMessage(this, message, roomId);
		}

		public void SendObjectToGroup(SFSObject obj, ArrayList userList)
		{
			if (_server != null && obj != null && userList != null) _server.ObjectToGroup(this, obj.Copy(), userList);
		}

		// ---- what the server delivers (the model is updated on arrival, the event is raised in order) ----

		internal void ReceiveRoomList(IList<KeyValuePair<int, string>> rooms)
		{
			Hashtable list = new Hashtable();
			foreach (KeyValuePair<int, string> r in rooms)
			{
				Room known = GetRoom(r.Key);
				list[r.Key] = (known != null && known.GetName() == r.Value) ? known : new Room(r.Key, r.Value);
			}
			_rooms = list;
			Post(() => Raise(SFSEvent.onRoomListUpdate, list));
		}

		internal void ReceiveJoin(int roomId, string name, IList<User> users)
		{
			Room old = GetRoom(_activeRoomId);
			if (old != null) old.GetUserList().Clear();
			Room room = GetRoom(roomId);
			if (room == null)
			{
				room = new Room(roomId, name);
				_rooms[roomId] = room;
			}
			room.GetUserList().Clear();
			foreach (User u in users) room.GetUserList()[u.GetId()] = u;
			_activeRoomId = roomId;
			Post(() => Raise(SFSEvent.onJoinRoom, room));
		}

		internal void ReceiveLeave(int roomId)
		{
			Room room = GetRoom(roomId);
			if (room != null) room.GetUserList().Clear();
			if (_activeRoomId == roomId) _activeRoomId = -1;
		}

		internal void ReceiveUserEnter(int roomId, User user)
		{
			Room room = GetRoom(roomId);
			if (room != null) room.GetUserList()[user.GetId()] = user;
			Post(() => Raise(SFSEvent.onUserEnterRoom, roomId, user));
		}

		internal void ReceiveUserLeave(int roomId, int userId, string userName)
		{
			Room room = GetRoom(roomId);
			if (room != null) room.GetUserList().Remove(userId);
			Post(() => Raise(SFSEvent.onUserLeaveRoom, roomId, userId, userName));
		}

		internal void ReceiveExtension(object data, string type)
		{
			Debug("extension response (" + type + "): " + (data is string ? data : ((SFSObject)data).GetString("_cmd")));
			Post(() => Raise(SFSEvent.onExtensionResponse, data, type));
		}

		internal void ReceiveAdmin(string message)
		{
			Post(() => Raise(SFSEvent.onAdminMessage, message));
		}

		internal void ReceivePublicMessage(string message, int senderId, string senderName, int roomId)
		{
			User sender = KnownUser(roomId, senderId, senderName);
			Post(() => Raise(SFSEvent.onPublicMessage, message, sender, roomId));
		}

		internal void ReceiveObject(SFSObject obj, int senderId, string senderName)
		{
			User sender = KnownUser(_activeRoomId, senderId, senderName);
			Post(() => Raise(SFSEvent.onObjectReceived, obj, sender));
		}

		internal void Lost()
		{
			_server = null;
			_activeRoomId = -1;
			_rooms = new Hashtable();
			Post(() => Raise(SFSEvent.onConnectionLost));
		}

		private User KnownUser(int roomId, int id, string name)
		{
			Room room = GetRoom(roomId);
			User user = room == null ? null : (User)room.GetUserList()[id];
			return user ?? new User(id, name);
		}

		private void Debug(string message)
		{
			if (_debug) Post(() => Raise(SFSEvent.onDebugMessage, "[SFS] " + message));
		}

		private void Post(Action raise)
		{
			if (_disposed) return;
			if (runInQueueMode) _queue.Enqueue(raise);
			else raise();
		}

		private static void Raise(Delegate handlers, params object[] args)
		{
			if (handlers == null) return;
			try
			{
				handlers.DynamicInvoke(args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}
}
