// Stand-in for the web back end's player records (the real back end is a PHP service that can't be had).
// The back end stand-in keeps them; the game-server stand-in reads them to accept a login.
using System;
using System.Collections.Generic;

namespace BackendStandIn
{
	public class Player
	{
		public string Id;          // player_id
		public string Name;
		public string DeviceId;    // guests
		public string FbId;        // Facebook users
		public string Hash;        // userHash handed to the client, checked at the game server's login
		public long Chips;
		public int Level = 1;
		public List<string> Buddies = new List<string>();
		public string CountryId = "840";           // numeric country code (the game's "cid")
		public string Country = "United States";
		public int ServerId = -1;                   // GameServers Id the player is logged in to, -1 offline
		public DateTime LastBonus = DateTime.MinValue;  // daily bonus: last one given
		public int ConsecDays;                      // daily bonus: consecutive days so far
	}
}
