// Stand-in for the back end's game server table (the SmartFoxServer machines the real back end lists).
namespace BackendStandIn
{
	public class GameServerEntry
	{
		public int Id;
		public string Name;
		public string Ip = "127.0.0.1";
		public int Port;

		public GameServerEntry(int id, string name, int port)
		{
			Id = id;
			Name = name;
			Port = port;
		}
	}
}
