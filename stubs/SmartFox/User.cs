// Stands in for SmartFoxClientAPI.Data.User: a user of the zone, known to the client by id (the game reads no name).
namespace SmartFoxClientAPI.Data
{
	public class User
	{
		private readonly int _id;

		public User(int id, string name)
		{
			_id = id;
		}

		public int GetId()
		{
			return _id;
		}
	}
}
