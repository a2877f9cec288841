// Stands in for SmartFoxClientAPI.SmartFoxClient (the SmartFoxServer 1.x .NET client). It talks in-process to the
// game-server stand-in (SmartFoxStandIn.GameServer) running at the address it connects to; no socket is opened.
// It keeps the room list and the users of the room it is in; in queue mode events wait for ProcessEventQueue.
using System;
using System.Collections;
using System.Collections.Generic;
using SmartFoxClientAPI.Data;
using SmartFoxStandIn;

namespace SmartFoxClientAPI
{
	public class SmartFoxClient
	{
		public string ipAddress;
		public int port;
		public bool runInQueueMode;

		private readonly Queue<Action> _queue = new Queue<Action>();
		private GameServer _server;
		private Hashtable _rooms = new Hashtable();

		// the debug flag is always off in the game: no onDebugMessage
		public SmartFoxClient(bool debug)
		{
		}

		public bool IsConnected()
		{
			return _server != null;
		}

		public void Connect(string ip, int port)
		{
			ipAddress = ip;
			this.port = port;
			_server = GameServer.Find(ip, port);
			if (_server == null)
			{
				Post(() => SFSEvent.onConnection?.Invoke(false, "Connection refused: no server listens at " + ip + ":" + port));
				return;
			}
			_server.Accept(this);
			Post(() => SFSEvent.onConnection?.Invoke(true, string.Empty));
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
			_queue.Clear();
		}

		public void ProcessEventQueue()
		{
			while (_queue.Count > 0) _queue.Dequeue()();
		}

		public void Login(string zone, string name, string password)
		{
			// The name argument is ignored; the real client sends it along with the zone and
			// password.
			if (_server != null) _server.Login(this, zone, password);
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
			// xtName and type are ignored, so every request goes straight to the in-process
			// server; the real client routes it to the named extension in the given protocol.
			if (_server != null) _server.Request(this, cmd, paramObj == null ? new SFSObject() : (SFSObject)SFSObject.Wire(paramObj));
		}

		public void SendPublicMessage(string message, int roomId)
		{
			if (_server != null) _server.PublicMessage(this, message, roomId);
		}

		public void SendObjectToGroup(SFSObject obj, ArrayList userList)
		{
			if (_server != null) _server.ObjectToGroup(this, obj, userList);
		}

		// ---- what the server delivers (the model is updated on arrival, the event is raised in order) ----

		internal void ReceiveRoomList(Hashtable rooms)
		{
			_rooms = rooms;
			Post(() => SFSEvent.onRoomListUpdate?.Invoke(rooms));
		}

		internal void ReceiveJoin(int roomId, IEnumerable<int> userIds)
		{
			Room room = GetRoom(roomId);
			foreach (int id in userIds) room.GetUserList()[id] = new User(id, null);
			Post(() => SFSEvent.onJoinRoom?.Invoke(room));
		}

		internal void ReceiveLeave(int roomId)
		{
			GetRoom(roomId).GetUserList().Clear();
		}

		internal void ReceiveUserEnter(int roomId, int userId)
		{
			User user = new User(userId, null);
			GetRoom(roomId).GetUserList()[userId] = user;
			Post(() => SFSEvent.onUserEnterRoom?.Invoke(roomId, user));
		}

		internal void ReceiveUserLeave(int roomId, int userId, string userName)
		{
			GetRoom(roomId).GetUserList().Remove(userId);
			Post(() => SFSEvent.onUserLeaveRoom?.Invoke(roomId, userId, userName));
		}

		internal void ReceiveExtension(object data, string type)
		{
			Post(() => SFSEvent.onExtensionResponse?.Invoke(data, type));
		}

		internal void ReceiveAdmin(string message)
		{
			Post(() => SFSEvent.onAdminMessage?.Invoke(message));
		}

		internal void ReceivePublicMessage(string message, int senderId, int roomId)
		{
			Post(() => SFSEvent.onPublicMessage?.Invoke(message, new User(senderId, null), roomId));
		}

		internal void ReceiveObject(SFSObject obj, int senderId)
		{
			Post(() => SFSEvent.onObjectReceived?.Invoke(obj, new User(senderId, null)));
		}

		internal void Lost()
		{
			_server = null;
			_rooms = new Hashtable();
			Post(() => SFSEvent.onConnectionLost?.Invoke());
		}

		private void Post(Action raise)
		{
			if (runInQueueMode) _queue.Enqueue(raise);
			else raise();
		}
	}
}
