// Stands in for SmartFoxClientAPI's SFSEvent (SmartFoxServer 1.x .NET client): the static delegate fields the client
// raises (at once, or from ProcessEventQueue in queue mode) and that the game also calls itself (onAdminMessage).
using System.Collections;
using SmartFoxClientAPI.Data;

namespace SmartFoxClientAPI
{
	public class SFSEvent
	{
		public delegate void OnConnectionDelegate(bool success, string error);
		public delegate void OnConnectionLostDelegate();
		public delegate void OnLoginDelegate(bool success, string name, string error);
		public delegate void OnRoomListUpdateDelegate(Hashtable roomList);
		public delegate void OnDebugMessageDelegate(string message);
		public delegate void OnExtensionResponseDelegate(object dataObj, string type);
		public delegate void OnJoinRoomDelegate(Room room);
		public delegate void OnUserEnterRoomDelegate(int roomId, User user);
		public delegate void OnUserLeaveRoomDelegate(int roomId, int userId, string userName);
		public delegate void OnAdminMessageDelegate(string message);
		public delegate void OnObjectReceivedDelegate(SFSObject obj, User sender);
		public delegate void OnPublicMessageDelegate(string message, User sender, int roomId);

		public static OnConnectionDelegate onConnection;
		public static OnConnectionLostDelegate onConnectionLost;
		public static OnLoginDelegate onLogin;
		public static OnRoomListUpdateDelegate onRoomListUpdate;
		public static OnDebugMessageDelegate onDebugMessage;
		public static OnExtensionResponseDelegate onExtensionResponse;
		public static OnJoinRoomDelegate onJoinRoom;
		public static OnUserEnterRoomDelegate onUserEnterRoom;
		public static OnUserLeaveRoomDelegate onUserLeaveRoom;
		public static OnAdminMessageDelegate onAdminMessage;
		public static OnObjectReceivedDelegate onObjectReceived;
		public static OnPublicMessageDelegate onPublicMessage;
	}
}
