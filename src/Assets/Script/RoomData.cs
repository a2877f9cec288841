/*
 * Describes one lobby room: its stakes, buy-in limits, capacity and speed, plus the players seated
 * in it. Deserialize fills the fixed attributes from a comma-separated record. DeserializeRoomInfo
 * later rebuilds the seat-keyed player dictionary from a split server message, records the time
 * and raises onUpdate. The Formated methods turn stored numbers into display text. PlayersCount
 * lets a live count be pushed in separately with its own event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class RoomData : IDestroyable {
	
	public delegate void OnUpdateDelegate();
	public delegate void OnPlayersCountUpdateDelegate(int count);
	
	public event OnUpdateDelegate onUpdate;
	public event OnPlayersCountUpdateDelegate onPlayersCountUpdate;
	
	/// <summary>
	/// -1 marks a room whose record has not been parsed.
	/// </summary>
	private int _id = -1;
	private string _name = "Room";
	private int _usersCount;
	private int _maxUsers;
	private int _playersCount;
	private string _type = "Unknown";
	private int _maxPlayers;
	private double _smallBlind;
	private double _bigBlind;
	private double _minBuyIn;
	private double _maxBuyIn;
	private int _fastRoom;
	
	private double _lastUpdateTime;
	
	/// <summary>
	/// Players keyed by seat number; a later player with the same seat replaces the earlier one.
	/// </summary>
	private IDictionary<int, PlayerData> _players = new Dictionary<int, PlayerData>();
	
	public RoomData() {
		
	}
	
	public RoomData(string data):this() {
		Deserialize(data);
	}
	
	public double LastUpdateTime { get { return _lastUpdateTime; } }
	
	public IDictionary<int, PlayerData> Players { get { return _players; } }
	
	public double BigBlind { get { return _bigBlind; } }
	
	public int FastRoom { get { return _fastRoom; } }
	
	public int Id { get { return _id; } }
	
	public double MaxBuyIn { get { return _maxBuyIn; } }
	
	public double MinBuyIn { get { return _minBuyIn; } }
	
	public int MaxPlayers { get { return _maxPlayers; } }
	
	public int MaxUsers { get { return _maxUsers; } }
	
	public string Name { get { return _name; } }
	
	public int PlayersCount {
		get { return _playersCount; }
		set {
			_playersCount = value;
			// Raised on every write through this setter; DeserializeRoomInfo writes the field
			// directly and raises onUpdate instead.
			if(onPlayersCountUpdate != null) onPlayersCountUpdate(_playersCount);
		}
	}
	
	public double SmallBlind { get { return _smallBlind; } }
		
	public string Type { get { return _type; } }
	
	public int UsersCount { get { return _usersCount; } }
	
	public string FormatedStakes() {
		return "$" + Utility.NumberFormatRound(_smallBlind) + " / $" + Utility.NumberFormatRound(_bigBlind);
	}
	
	public string FormatedMaxBuyIn() {
		return "$" + Utility.NumberFormatRound(_maxBuyIn);
	}
	
	public string FormatedMinBuyIn() {
		return "$" + Utility.NumberFormatRound(_minBuyIn);
	}
	
	public string FormatedPlayers() {
		return _playersCount.ToString() + " / " + _maxPlayers.ToString();
	}
	
	public string FormatedSpeed() {
		// Any speed value other than GameConfig.ROOM_SPEED_FAST reads as Normal.
		return _fastRoom == GameConfig.ROOM_SPEED_FAST ? "Fast" : "Normal";
	}
	
	/*
		Set room data from a comma separated string
	 */
	public void Deserialize(string data) {
		// Null or empty data keeps the default values.
		if(string.IsNullOrEmpty(data)) return;
		
		string[] attributes = data.Split(',');
		
		// Fewer than 15 parts throws. Indices 8, 9, 12 and 13 must be present but are not read,
		// and int.Parse and double.Parse throw on malformed numbers.
		if(attributes.Length < 15) throw new Exception("Incorrect number of attributes in Room data!");
		
		_name = attributes[0];
		_id = int.Parse(attributes[1]);
		_usersCount = int.Parse(attributes[2]);
		_maxUsers = int.Parse(attributes[3]);
		_playersCount = int.Parse(attributes[4]);
		_smallBlind = double.Parse(attributes[5], CultureInfo.InvariantCulture);
		_bigBlind = double.Parse(attributes[6], CultureInfo.InvariantCulture);
		_type = attributes[7];
		_maxBuyIn = double.Parse(attributes[10], CultureInfo.InvariantCulture);
		_maxPlayers = int.Parse(attributes[11]);
		// An empty speed field becomes 0 instead of throwing.
		_fastRoom = string.IsNullOrEmpty(attributes[14]) ? 0 : int.Parse(attributes[14]);
		
		// The minimum buy-in is derived, not read: a big blind of 2 gives 20.
		_minBuyIn = _bigBlind * 10;
	}
	
	/*
		Set room data
	 */
	public void DeserializeRoomInfo(string[] fields) {
		// Fewer than three elements is ignored. Indices 0 to 2 hold the header, and each player is
		// a block of six starting at index 3.
		if(fields == null || fields.Length < 3) return;
		
		_lastUpdateTime = Utility.ConvertToUnixSeconds(DateTime.Now);
		
		_players.Clear();
		
		int size = 6;
		string[] f;
		
		// Example: 15 elements give blocks 3-8 and 9-14, so two players are read; at i=14 fewer
		// than six elements remain and the loop stops.
		for(int i = 2; i < fields.Length;) {
			if(fields.Length < i+size) break;
			
			f = new string[size];
			Array.Copy(fields, i+1, f, 0, size);
			
			PlayerData p = new PlayerData();
			
			// Each block uses the six-field PlayerData layout: name, chips, avatar, sit, user id,
			// balance.
			p.SetData(f);
			p.IsFastTable = (_fastRoom == GameConfig.ROOM_SPEED_FAST);
			
			if(!_players.ContainsKey(p.Sit)) _players.Add(p.Sit, p);
			else _players[p.Sit] = p;
			
			i += size;
		}
		
		// Set through the field, so onPlayersCountUpdate is not raised; onUpdate covers the
		// refresh.
		_playersCount = _players.Count;
		
		if(onUpdate != null) onUpdate();
	}

	public void Destroy() {
		// Players returns null afterwards.
		_players = null;
	}
}
