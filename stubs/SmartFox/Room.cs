// Stands in for SmartFoxClientAPI.Data.Room: a room the client knows from the server's room list, with its users
// (filled for the room the client is in).
using System.Collections;

namespace SmartFoxClientAPI.Data
{
	public class Room
	{
		private readonly int _id;
		private readonly string _name;
		private readonly Hashtable _users = new Hashtable();

		public Room(int id, string name)
		{
			_id = id;
			_name = name;
		}

		public int GetId()
		{
			return _id;
		}

		public string GetName()
		{
			return _name;
		}

		public Hashtable GetUserList()
		{
			return _users;
		}
	}
}
