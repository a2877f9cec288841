/*
 * Holds one poker player's profile and table state, filled from server text fields and watched by
 * listeners through events. SetData reads one of three positional layouts chosen by array length,
 * or six separate strings, and writes most fields directly before raising onUpdate once. Property
 * setters such as Chips, LastAction and IsActive raise their own narrower events instead. SetCards
 * rebuilds the hand either as default cards or from type/value pairs. Destroy drops the card list
 * and the auto options.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;


public class PlayerData : IDestroyable {

	
	public delegate void OnUpdateDelegate();
	public delegate void OnLastActionDelegate(string action);
	public delegate void OnUpdateChipsDelegate(double chips);
	public delegate void OnActiveStatusDelegate(bool status);
	
	/// <summary>
	/// onUpdate fires after a full SetData. onLastAction fires on every LastAction write, including
	/// the ones IsRebuy and IsSitOut make. onUpdateChips fires on every Chips write. onActiveStatus
	/// fires only when IsActive actually changes.
	/// </summary>
	public event OnUpdateDelegate onUpdate;
	public event OnLastActionDelegate onLastAction;
	public event OnUpdateChipsDelegate onUpdateChips;
	public event OnActiveStatusDelegate onActiveStatus;
	
	/// <summary>
	/// -1 for user id and seat means the value has not been received; a parse that fails keeps the
	/// previous value.
	/// </summary>
	private int _userId = -1;
	private double _chips;
	private double _balance;
	private string _name = "Player";
	private string _avatar = string.Empty;
	private int _sit = -1;
	private int _countryId;
	private bool _isVIP;
	private double _xp;
	private string _clubName = "No Club";
	private int _headsUpWins;
	private string _fbID = string.Empty;
	private int _clubMemebersCount;
	private int _clubRank;
	private int _clubLevel;
	private int _clubConsec;
	private string _shortName = string.Empty;
	private bool _isSitOut;
	private bool _isRebuy;
	private bool _isFastTable;
	private bool _isActive;
	private bool _isAllIn;
	private double _betAmount;
	/// <summary>
	/// Five slots, all null at start; this class only hands the array out or replaces it through
	/// AutoOptions.
	/// </summary>
	private string[] _autoOptions = new string[5];
	private IList<CardData> _cards = new List<CardData>();
	private string _lastAction = string.Empty;
	
	public PlayerData() {
		
	}
	
	public string ShortName { get { return _shortName; } }
	
	public bool IsFastTable {
		get { return _isFastTable; }
		set { _isFastTable = value; }
	}
	
	public bool IsActive {
		get { return _isActive; }
		set {
			// Equal values return early so listeners see only real transitions.
			if(_isActive == value)
				return;
			
			_isActive = value;
			
			if(onActiveStatus != null) onActiveStatus(_isActive);
		}
	}
	
	public bool IsAllIn {
		get { return _isAllIn; }
		set { _isAllIn = value; }
	}
	
	public string[] AutoOptions {
		get { return _autoOptions; }
		set { _autoOptions = value; }
	}
	
	public double BetAmount {
		get { return _betAmount; }
		set { _betAmount = value; }
	}
	
	public string LastAction {
		get { return _lastAction; }
		set {
			_lastAction = value;
			// Raised on every write, even when the text is unchanged.
			if(onLastAction != null) onLastAction(_lastAction);
		}
	}
	
	public IList<CardData> Cards { get { return _cards; } }
	
	public int ClubConsec { get { return _clubConsec; } }
	
	public int ClubLevel { get { return _clubLevel; } }
	
	public int ClubMemebersCount { get { return _clubMemebersCount; } }
	
	public string ClubName { get { return _clubName; } }
	
	public int ClubRank { get { return _clubRank; } }
	
	public string FbID { get { return _fbID; } }
	
	public int HeadsUpWins { get { return _headsUpWins; } }
	
	public bool IsRebuy {
		get { return _isRebuy; }
		set {
			bool old = _isRebuy;
			_isRebuy = value;
			// Only a real change touches LastAction: turning rebuy on shows "RE-BUY", and turning
			// it off clears the text, which also raises onLastAction.
			if(old != value) LastAction = (value ? "RE-BUY" : string.Empty);
		}
	}
	
	public bool IsSitOut {
		get { return _isSitOut; }
		set {
			bool old = _isSitOut;
			_isSitOut = value;
			// Same pattern as IsRebuy, with "SIT-OUT" as the shown action.
			if(old != value) LastAction = (value ? "SIT-OUT" : string.Empty);
		}
	}
	
	public double Xp {
		get { return _xp; }
		set { _xp = value; }
	}
	
	public bool IsVIP { get { return _isVIP; } }
	
	public int CountryId { get { return _countryId; } }
	
	public string Avatar {
		get {
			// A non-empty _fbID takes precedence and yields a Facebook Graph profile-picture URL;
			// otherwise the avatar string stored by SetData is returned as is.
			return !string.IsNullOrEmpty(_fbID) ? "http://graph.facebook.com/" + _fbID + "/picture?type=normal" : _avatar;
		}
	}
	
	public double Balance { get { return _balance; } }
	
	public double Chips {
		get {
			return _chips;
		}
		set {
			_chips = value;
			
			// SetData assigns _chips directly, so this event fires only for writes through the
			// property.
			if(onUpdateChips != null) onUpdateChips(_chips);
		}
	}
	
	public string Name {
		get {
			return _name;
		}
		set {
			_name = value;
			
			// A null or empty name clears ShortName instead of splitting.
			if(string.IsNullOrEmpty(_name)) {
				_shortName = string.Empty;
				return;
			}
			
			// ShortName is the text before the first space, e.g. "John Smith" gives "John"; a name
			// that starts with a space gives an empty ShortName.
			_shortName = _name.Split(' ')[0].ToString();
		}
	}
	
	public int Sit { get { return _sit; } }
	
	public int UserId { get { return _userId; } }
	
	public string FormattedChips() {
		return "$" + Utility.NumberFormatRound(_chips);
	}
	
	/*
		Set player's data using text strings as parameters
	 */
	public void SetData(string name, string chips, string avatar, string sit, string userId, string balance) {
		// Numeric strings are parsed with the invariant culture, and a failed parse leaves the old
		// value. Sit goes through double and is truncated, so "3.0" gives seat 3 and "2.7" gives
		// 2.
		int intValue = 0;
		double doubleValue = 0;
		
		// Name goes through its setter so ShortName is recomputed; the other values bypass their
		// setters, so only onUpdate is raised.
		Name = name;
		if(double.TryParse(chips, NumberStyles.Any, CultureInfo.InvariantCulture, out doubleValue)) _chips = doubleValue;
		_avatar = avatar;
		if(double.TryParse(sit, NumberStyles.Any, CultureInfo.InvariantCulture, out doubleValue)) _sit = (int)doubleValue;
		if(int.TryParse(userId, out intValue)) _userId = intValue;
		if(double.TryParse(balance, NumberStyles.Any, CultureInfo.InvariantCulture, out doubleValue)) _balance = doubleValue;
		
		if(onUpdate != null) onUpdate();
	}
	
	/*
		Set player's data using array of text strings as parameter
		
		Array format:
		
		if fields.Length == 6:
		field[0] -> Name	<----
		field[1] -> Chips	<----
		field[2] -> Avatar	<----
		field[3] -> Sit		<----
		field[4] -> User ID	<----
		field[5] -> Balance	<----
		
		if fields.Length == 16:
		field[0] -> Name			<----
		field[1] -> User ID			<----
		field[2] -> Chips			<----
		field[3] -> Sit				<----
		field[4] -> Avatar			<----
		field[5] -> Balance			<----
		field[6] -> Country ID		<----
		field[7] -> Is VIP			<----
		field[8] -> XP				<----
		field[9] -> Club Name		<----
		field[10] -> Heads Up Wins	<----
		field[11] -> FB ID			<----
		field[12] -> Members Count	<----
		field[13] -> Club Rank		<----
		field[14] -> Club Level		<----
		field[15] -> Club Consec	<----
		
		if fields.Length == 18:
		field[0] -> Sit				<----
		field[1] -> Name			<----
		field[2] -> Chips			<----
		field[3] -> Avatar			<----
		field[4] -> Balance			<----
		field[5] -> User ID			<----
		field[6] -> Country ID		<----
		field[7] -> Is VIP			<----
		field[8] -> XP				<----
		field[9] -> Club Name		<----
		field[10] -> Heads Up Wins	<----
		field[11] -> FB ID			<----
		field[12] -> Members Count	<----
		field[13] -> Club Rank		<----
		field[14] -> Club Level		<----
		field[15] -> Club Consec	<----
		field[16] -> Is Sit Out	<----
		field[17] -> Is Rebuy	<----
	 */
	public void SetData(string[] fields) {
		// The layout is chosen only by array length (6, 16 or 18 elements). Any other length, like
		// null, changes nothing and raises no event.
		if(fields == null) return;
		int intValue = 0;
		double doubleValue = 0;
		
		// The six-field layout matches the one RoomData passes for each seated player.
		if(fields.Length == 6) {
			Name = fields[0].ToString();
	    	if(double.TryParse(fields[1], NumberStyles.Any, CultureInfo.InvariantCulture, out doubleValue)) _chips = doubleValue;
	    	_avatar = fields[2].ToString();
	    	if(double.TryParse(fields[3], NumberStyles.Any, CultureInfo.InvariantCulture, out doubleValue)) _sit = (int)doubleValue;
	    	if(int.TryParse(fields[4], out intValue)) _userId = intValue;
	    	if(double.TryParse(fields[5], NumberStyles.Any, CultureInfo.InvariantCulture, out doubleValue)) _balance = doubleValue;
		} else if(fields.Length == 16) {
			Name = fields[0].ToString();
			if(int.TryParse(fields[1], out intValue)) _userId = intValue;
			if(double.TryParse(fields[2], NumberStyles.Any, CultureInfo.InvariantCulture, out doubleValue)) _chips = doubleValue;
			if(double.TryParse(fields[3], NumberStyles.Any, CultureInfo.InvariantCulture, out doubleValue)) _sit = (int)doubleValue;
			_avatar = fields[4].ToString();
			if(double.TryParse(fields[5], NumberStyles.Any, CultureInfo.InvariantCulture, out doubleValue)) _balance = doubleValue;
			if(int.TryParse(fields[6], out intValue)) _countryId = intValue;
			// Only the value 1 makes the player VIP; any other integer clears it.
			if(int.TryParse(fields[7], out intValue)) _isVIP = (intValue == 1);
			if(double.TryParse(fields[8], NumberStyles.Any, CultureInfo.InvariantCulture, out doubleValue)) _xp = doubleValue;
			_clubName = fields[9].ToString();
			// Counts may arrive with decimals and are truncated to int.
			if(double.TryParse(fields[10], NumberStyles.Any, CultureInfo.InvariantCulture, out doubleValue)) _headsUpWins = (int)doubleValue;
			_fbID = fields[11].ToString();
			if(double.TryParse(fields[12], NumberStyles.Any, CultureInfo.InvariantCulture, out doubleValue)) _clubMemebersCount = (int)doubleValue;
			if(double.TryParse(fields[13], NumberStyles.Any, CultureInfo.InvariantCulture, out doubleValue)) _clubRank = (int)doubleValue;
			if(double.TryParse(fields[14], NumberStyles.Any, CultureInfo.InvariantCulture, out doubleValue)) _clubLevel = (int)doubleValue;
			if(int.TryParse(fields[15], out intValue)) _clubConsec = intValue;
		} else if(fields.Length == 18) {
			// The 18-field layout starts with the seat and moves user id to index 5, unlike the
			// 16-field one.
			if(double.TryParse(fields[0], NumberStyles.Any, CultureInfo.InvariantCulture, out doubleValue)) _sit = (int)doubleValue;
			Name = fields[1].ToString();
			if(double.TryParse(fields[2], NumberStyles.Any, CultureInfo.InvariantCulture, out doubleValue)) _chips = doubleValue;
			_avatar = fields[3].ToString();
			if(double.TryParse(fields[4], NumberStyles.Any, CultureInfo.InvariantCulture, out doubleValue)) _balance = doubleValue;
			if(int.TryParse(fields[5], out intValue)) _userId = intValue;
			
			if(int.TryParse(fields[6], out intValue)) _countryId = intValue;
			if(int.TryParse(fields[7], out intValue)) _isVIP = (intValue == 1);
			if(double.TryParse(fields[8], NumberStyles.Any, CultureInfo.InvariantCulture, out doubleValue)) _xp = doubleValue;
			_clubName = fields[9].ToString();
			if(double.TryParse(fields[10], NumberStyles.Any, CultureInfo.InvariantCulture, out doubleValue)) _headsUpWins = (int)doubleValue;
			_fbID = fields[11].ToString();
			if(double.TryParse(fields[12], NumberStyles.Any, CultureInfo.InvariantCulture, out doubleValue)) _clubMemebersCount = (int)doubleValue;
			if(double.TryParse(fields[13], NumberStyles.Any, CultureInfo.InvariantCulture, out doubleValue)) _clubRank = (int)doubleValue;
			if(double.TryParse(fields[14], NumberStyles.Any, CultureInfo.InvariantCulture, out doubleValue)) _clubLevel = (int)doubleValue;
			if(int.TryParse(fields[15], out intValue)) _clubConsec = intValue;
			// Unlike the earlier fields, these two go through their setters, so a change also
			// updates LastAction and raises onLastAction before onUpdate.
			if(int.TryParse(fields[16], out intValue)) IsSitOut = (intValue == 1);
			if(int.TryParse(fields[17], out intValue)) IsRebuy = (intValue == 1);
		} else
			return;
		
		// Raised once, after every field of a recognised layout has been applied.
		if(onUpdate != null) onUpdate();
	}
	
	/*
		Set player's cards using quantity
	 */
	public void SetCards(int quantity) {
		// A zero or negative quantity leaves an empty hand.
		_cards.Clear();
		
		for(int i = 0; i < quantity; i++)
			_cards.Add(new CardData());
	}
	
	/*
		Set player's cards using array of text strings as parameter
	 */
	public void SetCards(string[] fields) {
		if(fields == null) return;
		
		_cards.Clear();
		
		// Elements come in pairs of type then value; with five elements the last one is ignored.
		int size = 2;
		
		for(int i = 0; i < fields.Length;) {
			if(fields.Length < i+size) break;
			
			int value = 0;
			int type = 0;
			
			// Example: {"1","12","3","5"} adds CardData(12, 1) and CardData(5, 3). A pair that
			// fails to parse is skipped, but the index still advances by two.
			if(int.TryParse(fields[i+1], out value) && int.TryParse(fields[i], out type))
				_cards.Add(new CardData(value, type));
			
			i += size;
		}
	}
	
	public Color GetClubColor() {
		// The colour is looked up by club level in GameConfig; levels without an entry get a fixed
		// hex colour.
		if(GameConfig.clubLevelColors.ContainsKey(_clubLevel)) return GameConfig.clubLevelColors[_clubLevel];
		else return Utility.HexToColor("333333");
	}
	
	public void Destroy() {
		// Cards and AutoOptions return null after this, so callers must not use them afterwards.
		_cards = null;
		_autoOptions = null;
	}
}
