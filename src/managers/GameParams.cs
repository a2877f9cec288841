/*
 * Keeps session, user, server, payment-package and preference state in one object that survives
 * level loads. The Instance getter creates this object on first use and loads saved preferences at
 * once. Server and package lists are rebuilt from XML, with one entry per element child, keyed by
 * the parsed id. Preferences are mirrored in memory and in PlayerPrefs, with ints and strings
 * stored separately. Free-chips notifications are kept as a list of type codes, and
 * onUpdateNotifications fires after each addition and after any removal that removed something.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class GameParams : MonoBehaviour
{
	public delegate void OnUpdateNotificationsDelegate();
	public event OnUpdateNotificationsDelegate onUpdateNotifications;

	/// <summary>
	/// These display strings are also the stored defaults for room_sits and room_hide, so the first
	/// entry of each is what a fresh install starts with.
	/// </summary>
	public static readonly IList<string> sitsNumItems = new List<string> { "All seats", "9 seats", "6 seats" };
	public static readonly IList<string> hideRoomsItems = new List<string> { "Show All", "Hide Empty", "Hide Full" };

	private static GameParams _instance = null;

	public float pixelSize = 1.0f;
	public string resolutionSuffix = string.Empty;

	private string _currentSceneName = string.Empty;
	/// <summary>
	/// NavigationPath hands out this live list, so callers change it in place.
	/// </summary>
	private List<string> _navigationPath = new List<string>();
	private bool _isAutoPlay = false;
	private bool _isSwappingLogin = false;
	private bool _isDailyBonusChecked = false;

	private int _currentServerId = -1;
	private int _currentGameRoomId = -1;
	private TableData _currentTable = null;
	private IDictionary<int, ServerData> _serverList = new Dictionary<int, ServerData>();
	private IDictionary<int, ServerData> _buddyServerList = new Dictionary<int, ServerData>();

	private JackpotWinnerData _lastJackpot = null;
	private double _globalJackpot;
	private double _scratchPrize;
	/// <summary>
	/// The ticket time starts at the moment the object is created.
	/// </summary>
	private DateTime _scratchTicketTime = DateTime.Now;
	private DailyBonusData _dailyBonus = null;
	private IDictionary<string, ChipsPackageData> _chipsPackageList = new Dictionary<string, ChipsPackageData>();

	private string _userId = string.Empty;
	private string _userName = string.Empty;
	private string _userHash = string.Empty;
	private string _dbId = string.Empty;
	private string _googlePlayPublicKey = string.Empty;

	private IDictionary<string, object> _preferences;
	private List<int> _freeChipsNotifications = new List<int>();

	public static GameParams Instance
	{
		get
		{
			if (_instance == null)
			{
				// DontDestroyOnLoad keeps the object across level loads. Init runs only after
				// _instance is set, so preference loading already sees the instance.
				GameObject go = new GameObject("_GameParams");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<GameParams>();
				_instance.Init();
			}
			return _instance;
		}
	}

	private void Init()
	{
		LoadPreferences();
	}

	private void OnDestroy()
	{
		// Assigning null goes through the setter, which destroys the table still held.
		CurrentTable = null;
		if (_instance == this)
		{
			_instance = null;
		}
	}

	// Session
	public string CurrentSceneName
	{
		get { return _currentSceneName; }
		set { _currentSceneName = value; }
	}
	public List<string> NavigationPath
	{
		get { return _navigationPath; }
	}
	public bool IsAutoPlay
	{
		get { return _isAutoPlay; }
		set { _isAutoPlay = value; }
	}
	public bool IsSwappingLogin
	{
		get { return _isSwappingLogin; }
		set { _isSwappingLogin = value; }
	}
	public bool IsDailyBonusChecked
	{
		get { return _isDailyBonusChecked; }
		set { _isDailyBonusChecked = value; }
	}
	public int CurrentServerId
	{
		get { return _currentServerId; }
		set { _currentServerId = value; }
	}
	public int CurrentGameRoomId
	{
		get { return _currentGameRoomId; }
		set { _currentGameRoomId = value; }
	}
	public TableData CurrentTable
	{
		get { return _currentTable; }
		set
		{
			// The old table is destroyed only when a different one replaces it. Assigning the same
			// object again keeps it alive.
			if (_currentTable != null && _currentTable != value) _currentTable.Destroy();
			_currentTable = value;
		}
	}
	public JackpotWinnerData LastJackpot
	{
		get { return _lastJackpot; }
		set { _lastJackpot = value; }
	}
	public double GlobalJackpot
	{
		get { return _globalJackpot; }
		set { _globalJackpot = value; }
	}
	public double ScratchPrize
	{
		get { return _scratchPrize; }
		set { _scratchPrize = value; }
	}
	public DateTime ScratchTicketTime
	{
		get { return _scratchTicketTime; }
		set { _scratchTicketTime = value; }
	}
	public DailyBonusData DailyBonus
	{
		get { return _dailyBonus; }
		set { _dailyBonus = value; }
	}

	// User
	public string UserId
	{
		get { return _userId; }
		set { _userId = value; }
	}
	public string UserName
	{
		get { return _userName; }
		set { _userName = value; }
	}
	public string UserHash
	{
		get { return _userHash; }
		set { _userHash = value; }
	}
	public string DbId
	{
		get { return _dbId; }
		set { _dbId = value; }
	}
	public string GooglePlayPublicKey
	{
		get { return _googlePlayPublicKey; }
		set { _googlePlayPublicKey = value; }
	}

	// Servers
	public IDictionary<int, ServerData> ServerList
	{
		get { return _serverList; }
	}

	public void DeserializeServersData(XmlNode data)
	{
		DeserializeServers(data, _serverList);
	}

	// the servers buddies can be on
	public void DeserializeBuddyServers(XmlNode data)
	{
		DeserializeServers(data, _buddyServerList);
	}

	private void DeserializeServers(XmlNode data, IDictionary<int, ServerData> list)
	{
		// Clearing first makes each call replace the whole list. A later element whose id was
		// already seen overwrites the earlier entry.
		list.Clear();
		foreach (XmlNode node in data.ChildNodes)
		{
			// This skips comment, text and whitespace nodes, so only elements are parsed.
			if (node.NodeType != XmlNodeType.Element) continue;

			ServerData server = new ServerData(node);
			list[server.Id] = server;
		}
	}

	public ServerData GetCurrentServer()
	{
		// Returns null while no server is chosen (id -1) or when the id is missing from the list.
		return _serverList.ContainsKey(_currentServerId) ? _serverList[_currentServerId] : null;
	}

	public ServerData GetRandomServer()
	{
		if (_serverList.Count == 0) return null;

		List<ServerData> servers = new List<ServerData>(_serverList.Values);
		// The int overload of Range excludes the upper bound. For example, with 3 servers the
		// index is 0, 1 or 2.
		return servers[UnityEngine.Random.Range(0, servers.Count)];
	}

	public ServerData GetBuddyServerById(int serverId)
	{
		// The buddy list is searched first, then the main list. The result is null when neither
		// list has the id.
		if (_buddyServerList.ContainsKey(serverId)) return _buddyServerList[serverId];
		return _serverList.ContainsKey(serverId) ? _serverList[serverId] : null;
	}

	// Payment packages
	public IDictionary<string, ChipsPackageData> ChipsPackageList
	{
		get { return _chipsPackageList; }
	}

	public void DeserializePaymentPackages(XmlNode data)
	{
		// This uses the same rebuild as the server lists, but keyed by the package's string id.
		_chipsPackageList.Clear();
		foreach (XmlNode node in data.ChildNodes)
		{
			if (node.NodeType != XmlNodeType.Element) continue;

			ChipsPackageData package = new ChipsPackageData(node);
			_chipsPackageList[package.Id] = package;
		}
	}

	// Preferences
	private void LoadPreferences()
	{
		// Each default's runtime type chooses the accessor: ints are read with GetInt, and every
		// other value is cast to string and read with GetString. Every default here must therefore
		// be an int or a string.
		IDictionary<string, object> defaults = new Dictionary<string, object>() {
			{ "user_name", string.Empty }, { "user_fb_id", string.Empty }, { "is_fb_user", "0" },
			{ "device_id", SystemInfo.deviceUniqueIdentifier },
			{ "room_speed", GameConfig.ROOM_SPEED_NORMAL }, { "game_type", GameConfig.GAME_TYPE_CHALLENGE },
			{ "room_type", GameConfig.ROOM_TYPE_ALL }, { "room_sits", sitsNumItems[0] }, { "room_hide", hideRoomsItems[0] },
			{ "lobby_view", "list" }, { "sort_column", 0 }, { "sort_dir", 0 },
			{ "sounds", "1" }, { "vibration", "1" }
		};

		_preferences = new Dictionary<string, object>();
		foreach (KeyValuePair<string, object> pair in defaults)
		{
			if (pair.Value is int)
			{
				_preferences[pair.Key] = PlayerPrefs.GetInt(pair.Key, (int)pair.Value);
			}
			else
			{
				_preferences[pair.Key] = PlayerPrefs.GetString(pair.Key, (string)pair.Value);
			}
		}
	}

	public object GetPreference(string key)
	{
		object value;
		// Unknown or null keys yield an empty string instead of throwing, so callers that call
		// ToString get "".
		if (key != null && _preferences.TryGetValue(key, out value))
		{
			return value;
		}
		return string.Empty;
	}

	public void SetPreference(string key, object value)
	{
		// Only ints keep their type. Any other value, null included, is stored and cached as its
		// string form; for example, a float 1.5 comes back as the string "1.5".
		if (value is int)
		{
			PlayerPrefs.SetInt(key, (int)value);
		}
		else
		{
			value = value == null ? string.Empty : value.ToString();
			PlayerPrefs.SetString(key, (string)value);
		}
		_preferences[key] = value;
		// Save writes each change to disk at once instead of waiting for the application to quit.
		PlayerPrefs.Save();
	}

	public bool IsFBUser()
	{
		// The value's string form is compared, so both a stored "1" and an int 1 count as set.
		return GetPreference("is_fb_user").ToString() == "1";
	}

	// Free chips notifications (1 - scratch ticket, 2 - bonus card)
	public IList<int> FreeChipsNotifications
	{
		get { return _freeChipsNotifications; }
	}

	public void AddNotification(int type)
	{
		// Duplicates are allowed, and each addition fires the event once.
		_freeChipsNotifications.Add(type);
		if (onUpdateNotifications != null) onUpdateNotifications();
	}

	public void RemoveNotificationsByType(int type)
	{
		// RemoveAll drops every entry of the type, and the event fires only if something was
		// removed. For example, [1, 2, 1] with type 1 leaves [2] and fires once.
		if (_freeChipsNotifications.RemoveAll(delegate(int t) { return t == type; }) > 0 && onUpdateNotifications != null)
		{
			onUpdateNotifications();
		}
	}

	public void RemoveNotificationsByType(UIAlert.UIAlertType type)
	{
		// The enum passes through its int value, so UAT_INBOX_DELETE_SENT_GIFT removes entries of
		// type 0.
		RemoveNotificationsByType((int)type);
	}
}
