// Stands in for SmartFoxClientAPI.Data.User: a user of the zone, known to the client by id and name.
namespace SmartFoxClientAPI.Data
{
	public class User
	{
		private readonly int _id;
		private readonly string _name;

		public User(int id, string name)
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
	}
}
