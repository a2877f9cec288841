// Stands in for SmartFoxClientAPI's SFSEvent (SmartFoxServer 1.x .NET client): the static delegate fields the client
// raises (at once, or from ProcessEventQueue in queue mode) and that the game also calls itself (onAdminMessage).
using System;
using System.Collections;
using SmartFoxClientAPI.Data;

namespace SmartFoxClientAPI
{
	public class SFSEvent
	{
		public delegate void OnExtensionResponseDelegate(object dataObj, string type);

		public static Action<bool, string> onConnection;
		public static Action onConnectionLost;
		public static Action<bool, string, string> onLogin;
		public static Action<Hashtable> onRoomListUpdate;
		public static Action<string> onDebugMessage;
		public static OnExtensionResponseDelegate onExtensionResponse;
		public static Action<Room> onJoinRoom;
		public static Action<int, User> onUserEnterRoom;
		public static Action<int, int, string> onUserLeaveRoom;
		public static Action<string> onAdminMessage;
		public static Action<SFSObject, User> onObjectReceived;
		public static Action<string, User, int> onPublicMessage;
	}
}
