// Stand-in for the web back end's player records (the real back end is a PHP service that can't be had).
// The back end stand-in keeps them; the game-server stand-in reads them to accept a login.
using System.Collections.Generic;

namespace BackendStandIn
{
	public class Player
	{
		public string Id;          // player_id
		public int DbId;
		public string Name;
		public string DeviceId;    // guests
		public string FbId;        // Facebook users
		public string Hash;        // userHash handed to the client, checked at the game server's login
		public long Chips;
		public int Level = 1;
		public List<string> Buddies = new List<string>();
	}
}
