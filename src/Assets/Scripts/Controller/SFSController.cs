/*
 * Manages one persistent SmartFox client connection for the game and turns server events into C#
 * events and shared game state. Instance lazily creates the controller, and Init loads the server
 * settings from the sfs-config resource. Init then creates or reuses the client in queue mode and
 * subscribes to the static SFSEvent events, and FixedUpdate drains the queued events on Unity's
 * main loop. A session runs Connect, then OnConnection, Login, a "logOK" extension response, the
 * room list request, OnRoomList's AutoJoin and finally OnJoinRoom. OnJoinRoom either requests the
 * profile for the lobby or loads the game scene. Outgoing requests go through SendGameMessage and
 * SendLobbyMessage, which drop the message when there is no live connection.
 */
using UnityEngine;
using System.Collections;
using SmartFoxClientAPI;
using SmartFoxClientAPI.Data;
using System.Xml;
using SmartFoxClientAPI.Util;
using System.Collections.Generic;
using System;

/// <summary>
/// Reach it through Instance rather than adding it to a scene, because only Instance runs Init,
/// which loads the config and creates the client.
/// </summary>
public class SFSController : MonoBehaviour {
    // command constants
    public const string CMD_LOGIN_SUCCESS = "logOK";
    public const string CMD_LOGIN_FAILED = "logKO";
    public const string CMD_SERVER_ERROR = "err";
    public const string CMD_SET_PROFILE = "sp";
    public const string CMD_ON_SET_PROFILE = "onSetProfile";
    public const string CMD_GET_PROFILE = "pi";
    public const string CMD_ON_GET_PROFILE = "gp";
    public const string CMD_DISPLAY_ROOM_LIST = "displayRoomList";
    public const string CMD_GET_ROOM_INFO = "getRoomInfo";
    public const string CMD_PLAYERS_NUM_UPDATE = "nopc";
    public const string CMD_USER_HAS_GONE = "userGone";
    public const string CMD_ROOM_INFO = "roomInfo";
    public const string CMD_SIT_STRUCTURE = "sitStructure";
    public const string CMD_TAKE_SIT = "sit";
    public const string CMD_SIT_OUT = "sitout";
    public const string CMD_ON_SIT_OUT = "onsitout";
    public const string CMD_STAND_UP = "standReq";
    public const string CMD_SIT_JOINED = "sitJoined";
    public const string CMD_POINTS_UPDATE = "pointsUpdate";
    public const string CMD_SIT_TAKEN = "sitTaken";
    public const string CMD_USER_LOST = "userLost";
    public const string CMD_REBUY = "rebuy";
    public const string CMD_GA_CLEAR = "clear";
    public const string CMD_GA_TURN_CHANGED = "turnChanged";
    public const string CMD_GA_DEAL_HOLES = "dealHoles";
    public const string CMD_GA_POST_BLIND = "postBlind";
    public const string CMD_GA_MARK_TURN = "markTurn";
    public const string CMD_GA_FOLD = "fold";
    public const string CMD_GA_CALL = "call";
    public const string CMD_GA_RAISE = "raise";
    public const string CMD_GA_ALLIN = "allin";
    public const string CMD_GA_ALLIN_WAR = "allinwar";
    public const string CMD_GA_MAKE_POT = "makePot";
    public const string CMD_GA_FLOP = "flop";
    public const string CMD_GA_STREET = "street";
    public const string CMD_GA_RIVER = "river";
    public const string CMD_GA_WINNERS = "winners";
    public const string CMD_GA_DEFAULT_WINNER = "defaultWinner";
    public const string CMD_T_CARDS = "tCards";
    public const string CMD_GA_RAISE_OPTION = "raiseOption";
    public const string CMD_GA_CALL_OPTION = "callOption";
    public const string CMD_GA_REBUY_OPTION = "userRebuyOption";
    public const string CMD_GA_ACT = "act";
    public const string CMD_ON_JACKPOT_WON = "jackpotWon";
    public const string CMD_ON_UNLOCK_ACHIEVEMENT = "ua";
    public const string CMD_ON_XP_UP = "up";
    public const string CMD_ON_LEVEL_UP = "lup";
    public const string CMD_ON_LOTTERY = "lottery";
    public const string CMD_ON_TICKET = "onTicket";
    public const string CMD_ON_TICKET_UPDATE = "onTicketUpdate";
    public const string CMD_CASH_OUT = "cashOut";
    public const string CMD_ON_CASH_OUT = "onCashout";
    public const string CMD_ON_BONUS_CARD = "onBonusCard";
    public const string CMD_DROP_BONUS_CARD = "dropCard";
    public const string CMD_GET_GIFTS = "gifts";
    public const string CMD_ON_GET_GIFTS = "allGifts";
    public const string CMD_GIFT_OFFER = "gift";
    public const string CMD_REFUSE_GIFT = "refuse";
    public const string CMD_GOT_GIFT = "gotGift";
    public const string CMD_ON_GIFT_ACCEPTED = "accepted";
    public const string CMD_PAY_FOR_GIFT = "bd";
    public const string CMD_GET_TOP_PLAYERS = "npl";
    public const string CMD_ON_TOP_PLAYERS = "topPl";

    public const string CMD_GET_BUDDY_ROOM = "br";
    public const string CMD_ON_BUDDY_ROOM = "friendsroom";

    private const bool _debug = false;

    public delegate void OnLoginStatusDelegate( bool state, string error );
    public delegate void OnConnectionDelegate(bool success, string error);
    public delegate void OnJackpotWonDelegate(JackpotWinnerData data);
    public delegate void OnLotteryDelegate(LotteryData data);
    public delegate void OnScratchTicketDelegate(double prize);
    public delegate void OnNewBonusCardDelegate(CardData card, bool awarded);
    public delegate void OnCashOutDelegate(double reward);

    /// <summary>
    /// Every event is checked for null before it is raised, so having no subscribers is fine.
    /// Because the client runs in queue mode, handlers fire from ProcessEventQueue inside
    /// FixedUpdate.
    /// </summary>
    public event OnLoginStatusDelegate onLoginStatus;
    public event OnConnectionDelegate onConnection;
    public event OnJackpotWonDelegate onJackpotWon;
    public event OnLotteryDelegate onLottery;
    public event OnScratchTicketDelegate onScratchTicket;
    public event OnNewBonusCardDelegate onNewBonusCard;
    public event OnCashOutDelegate onCashOut;

    /// <summary>
    /// Set by the first Instance access and cleared in OnDestroy, but only when the destroyed
    /// component is this same one.
    /// </summary>
    private static SFSController _instance;
    
    /// <summary>
    /// Stays null if the constructor threw, so every public method checks for null first.
    /// OnConnectionLost replaces it with a new client.
    /// </summary>
    private SmartFoxClient _smartFox;
    private string _serverIP;
    private int _serverPort;
    private string _defaultZone;
    private string _xtName;
    /// <summary>
    /// -1 means the lobby has not been joined since the last successful login. OnJoinRoom uses this
    /// to send the profile request once per login.
    /// </summary>
    private int _lobbyRoomId = -1;
    /// <summary>
    /// A snapshot taken from the login success response; nothing else in this class updates it.
    /// </summary>
    private int _usersOnline;

    public int LobbyRoomId {
        get { return _lobbyRoomId; }
    }
    
    public int UsersOnline {
        get { return _usersOnline; }
    }

    /// <summary>
    /// The GameObject is marked DontDestroyOnLoad, so the controller and its connection survive
    /// scene changes such as OnJoinRoom's load of "GameRoom".
    /// </summary>
    public static SFSController Instance {
        get { 
            if(_instance == null) {
                GameObject controllerObject = new GameObject("_SFSController");
                DontDestroyOnLoad(controllerObject);
                _instance = controllerObject.AddComponent<SFSController>();
                _instance.Init();
            }
            
            return _instance;
        }
    }
    
    /// <summary>
    /// runInBackground keeps FixedUpdate running when the app loses focus, so the event queue keeps
    /// draining and the connection is serviced. If SmartFox.Connection was already set by an
    /// earlier OnConnection, that client is reused instead of a new one.
    /// </summary>
    private void Init() {
        Application.runInBackground = true;
        LoadConfig();
        
        if (SmartFox.IsInitialized()) {
            _smartFox = SmartFox.Connection;
        } else {
            if (Application.platform == RuntimePlatform.WindowsWebPlayer ||
                Application.platform == RuntimePlatform.OSXWebPlayer ||
                Application.platform == RuntimePlatform.OSXEditor) {
                // Web player sockets need a socket policy from the host first, so it is fetched
                // from the configured ip and port before any Connect.
                Security.PrefetchSocketPolicy(_serverIP, _serverPort);
            }

            try {
                _smartFox = new SmartFoxClient(false);
                // In queue mode, events wait until ProcessEventQueue is called, which keeps all
                // handlers on Unity's main thread.
                _smartFox.runInQueueMode = true;                
            } catch (Exception ex) {
                Debug.Log("SFSController::Init: " + ex.ToString());
            }
        }

        // Handlers are registered even when client creation failed, so a later OnConnectionLost
        // can still rebuild the client.
        RegisterSFSCallbacks();
    }
    
    /// <summary>
    /// A TextAsset named sfs-config must sit in a Resources folder, because its text is read
    /// without a null check. The root element is SmartFoxConfig, with ip, port, zone and xtName
    /// children.
    /// </summary>
    private void LoadConfig() {
        string configFile =  "sfs-config"; 
        
        TextAsset textFile = (TextAsset)Resources.Load(configFile);

        XmlDocument xml = new XmlDocument();
        xml.LoadXml(textFile.text);

        XmlNode cfgNode = xml.SelectSingleNode("./SmartFoxConfig");

        _serverIP       = XmlUtil.GetString(cfgNode, "./ip");
        _serverPort     = XmlUtil.GetInt(cfgNode, "./port");
        _defaultZone    = XmlUtil.GetString(cfgNode, "./zone");
        _xtName = XmlUtil.GetString(cfgNode, "./xtName");
    }
    
    /// <summary>
    /// Any event is handled at most one fixed timestep after the client receives it.
    /// </summary>
    private void FixedUpdate() {
        if (_smartFox != null) {
            _smartFox.ProcessEventQueue();
        }
    }
    
    /// <summary>
    /// Handlers come off first because SFSEvent's events are static and would otherwise keep
    /// calling into this destroyed object. Clearing SmartFox.Connection stops a later Init from
    /// reusing the disconnected client.
    /// </summary>
    void OnDestroy() {
        UnregisterSFSCallbacks();
        
        if (_smartFox != null) {
            if (_smartFox.IsConnected()) {
                _smartFox.Disconnect();
            }
           
            _smartFox = null;
        }

        SmartFox.Connection = null;

        if (_instance == this) {
            _instance = null;
        }
    }
    
    /// <summary>
    /// Does nothing when already connected or when the client is missing. The result arrives later
    /// through OnConnection.
    /// </summary>
    public void Connect() {
        if (_smartFox != null && !_smartFox.IsConnected()) {
            _smartFox.Connect(_serverIP, _serverPort);
        }
    }

    /// <summary>
    /// A null server falls back to the ip and port from sfs-config.
    /// </summary>
    public void Connect(ServerData server) {
        if (server == null) {
            Connect();
            return;
        }

        if(_smartFox != null && !_smartFox.IsConnected()) {
            _smartFox.Connect(server.Ip, server.Port);   
        }
    }
    
    public void CloseConnection() {
        if (_smartFox != null && _smartFox.IsConnected()) {
            _smartFox.Disconnect();
        }
    }
    
    public bool IsConnected() {
        return _smartFox == null ? false : _smartFox.IsConnected();
    }
    
    public Room GetRoom(int roomId) {
        return _smartFox == null ? null : _smartFox.GetRoom(roomId);
    }
    
    /// <summary>
    /// The password joins three GameParams values with '&amp;', so UserId "42", UserHash "ab" and
    /// DbId "7" give "42&amp;ab&amp;7". The outcome comes back as a "logOK" or "logKO" extension
    /// response, not through OnLogin.
    /// </summary>
    public void Login() {       
        string userName = GameParams.Instance.UserName;

        string userId = GameParams.Instance.UserId;
        string userHash = GameParams.Instance.UserHash;
        string dbId = GameParams.Instance.DbId;
        string password = userId + "&" + userHash + "&" + dbId;

        if (_smartFox != null && _smartFox.IsConnected()) {
            _smartFox.Login(_defaultZone, userName, password);
        }
    }
    
    public void LeaveRoom(int roomId) {
        if(_smartFox != null && _smartFox.IsConnected()) {
            _smartFox.LeaveRoom(roomId);
        }
    }
    
    /// <summary>
    /// Always targets the extension named "farkleGame" with JSON encoding, while SendLobbyMessage
    /// uses xtName from the config.
    /// </summary>
    public void SendGameMessage(string cmd, ICollection paramObj) {
        if (_smartFox != null && _smartFox.IsConnected()) {
            _smartFox.SendXtMessage("farkleGame", cmd, paramObj, "json");
        }
    }
    
    public void SendLobbyMessage(string cmd, ICollection paramObj) {
        if(_smartFox != null && _smartFox.IsConnected()) {
            _smartFox.SendXtMessage(_xtName, cmd, paramObj, "json");
        }
    }
    
    /// <summary>
    /// These must stay paired with UnregisterSFSCallbacks: the SFSEvent events are static, so
    /// registering twice would run every handler twice.
    /// </summary>
    private void RegisterSFSCallbacks() {
        SFSEvent.onConnection += OnConnection;
        SFSEvent.onConnectionLost += OnConnectionLost;
        SFSEvent.onLogin += OnLogin;
        SFSEvent.onRoomListUpdate += OnRoomList;
        SFSEvent.onDebugMessage += OnDebugMessage;
        SFSEvent.onExtensionResponse += OnExtensionResponse;
        SFSEvent.onJoinRoom += OnJoinRoom;
        SFSEvent.onUserEnterRoom += OnUserEnterRoom;
        SFSEvent.onUserLeaveRoom += OnUserLeaveRoom;
    }
    
    private void UnregisterSFSCallbacks() {
        SFSEvent.onConnection -= OnConnection;
        SFSEvent.onConnectionLost -= OnConnectionLost;
        SFSEvent.onLogin -= OnLogin;
        SFSEvent.onRoomListUpdate -= OnRoomList;
        SFSEvent.onDebugMessage -= OnDebugMessage;
        SFSEvent.onExtensionResponse -= OnExtensionResponse;
        SFSEvent.onJoinRoom -= OnJoinRoom;
        SFSEvent.onUserEnterRoom -= OnUserEnterRoom;
        SFSEvent.onUserLeaveRoom -= OnUserLeaveRoom;
    }
    
    private void OnUserEnterRoom(int roomId, User user) {
    }
    
    private void OnUserLeaveRoom(int roomId, int userId, string userName) {
    }
    
    /// <summary>
    /// A successful connection publishes the client as SmartFox.Connection, which
    /// SendProfileRequest and a later Init rely on. A failure is reported through onAdminMessage
    /// with the host and port before subscribers are told.
    /// </summary>
    private void OnConnection(bool success, string error) {
        string ipStr = _smartFox == null ? string.Empty : " ip=" + _smartFox.ipAddress + ":" + _smartFox.port;
        if (success) {
            SmartFox.Connection = _smartFox;
        } else {
            SFSEvent.onAdminMessage("Connect is failed to " + ipStr + "\n" + error);
        }
        
        if (onConnection != null) {
            onConnection(success, error);
        }
    }

    /// <summary>
    /// The old client is disposed and replaced with a fresh one, so Connect can be called again.
    /// This method does not reconnect and does not raise onConnection. Unregistering and then
    /// registering keeps exactly one subscription per handler.
    /// </summary>
    private void OnConnectionLost() {
        UnregisterSFSCallbacks();

        if (_smartFox != null) {
            _smartFox.Dispose();
            _smartFox = null;
        }

        SmartFox.Connection = null;
        
        try {
            _smartFox = new SmartFoxClient(false);
            _smartFox.runInQueueMode = true;
        } catch (Exception ex) {
            Debug.Log("SFSController::OnConnectionLost: " + ex.ToString());
        }
        
        RegisterSFSCallbacks();
    }
    
    private void OnDebugMessage(string message) {
        Debug.Log("[SFS DEBUG] " + message);
    }
    
    /// <summary>
    /// Branches on the response encoding: str responses are split on '%', and xml responses arrive
    /// as an SFSObject read by its "_cmd" field.
    /// </summary>
    private void OnExtensionResponse(object data, string type) {
        if (type == "json") {
        } else if (type == "str") {
            string strData = (string)data;
            // For "friendsroom%a%15", split[2] is "15", so room 15 is joined. A value of -1 shows
            // a lobby message instead, and a non-numeric value makes int.Parse throw.
            string[] split = strData.Split(new char[] { '%' });
            string cmd = split[0];
            switch(cmd) {
            case CMD_ON_BUDDY_ROOM:
                if(split.Length > 2) {
                    int roomId = int.Parse(split[2]);
                    if(roomId == -1) {
                        SFSEvent.onAdminMessage("Your friend is in the lobby.");
                        return;
                    }

                    if(_smartFox != null && _smartFox.IsConnected()) {
                        _smartFox.JoinRoom(roomId);
                    }
                }
                break;
            }
        } else if (type == "xml") {
            // The profile is read once for all xml cases. The bonus card steps skip it when it is
            // null.
            UserData myProfile = UserList.Instance.MyProfile;
            
            string bonusCardsData = string.Empty;
            SFSObject serverResponse = (SFSObject)data;
            string cmd = serverResponse.GetString("_cmd");
            switch(cmd) {
            case CMD_LOGIN_SUCCESS:
                // Resetting the lobby id makes the next lobby join send the profile request.
                // Requesting the room list leads to OnRoomList and AutoJoin.
                _usersOnline = (int)serverResponse.GetNumber("usersOnline");
                _lobbyRoomId = -1;
                if (_smartFox != null && _smartFox.IsConnected()) {
                    _smartFox.GetRoomList();
                }
                GameParams.Instance.ScratchTicketTime = DateTime.Now;
                
                if (onLoginStatus != null) {
                    onLoginStatus(true, string.Empty);
                }
                break;
            case CMD_LOGIN_FAILED:
                if (onLoginStatus != null) {
                    // The error text comes from the field whose key is CMD_SERVER_ERROR.
                    onLoginStatus(false, serverResponse.GetString(CMD_SERVER_ERROR));
                }
                break;
            case CMD_ON_JACKPOT_WON:
                if(onJackpotWon != null) {
                    onJackpotWon(new JackpotWinnerData(serverResponse));
                }
                break;
            case CMD_ON_LEVEL_UP:
                break;
            case CMD_ON_LOTTERY:
                if(onLottery != null) {
                    onLottery(new LotteryData(serverResponse));
                }
                break;
            case CMD_ON_TICKET:
                // The prize is stored in GameParams and a notification is added before subscribers
                // are told.
                double prize = serverResponse.GetNumber("tik");
                GameParams.Instance.ScratchPrize = prize;
                GameParams.Instance.AddNotification(1);

                if(onScratchTicket != null) {
                    onScratchTicket(prize);
                }
                break;
            case CMD_ON_BONUS_CARD:
                // The profile's bonus card collection is rebuilt from the "nh" string. "aw" is
                // cast to int, so 1.0 counts as awarded. A notification is added only when the
                // card was awarded, and the event fires only for a card that parses as valid.
                bonusCardsData = serverResponse.GetString("nh");
                if(myProfile != null) {
                    myProfile.DeserializeBonusCards(bonusCardsData);
                }

                bool awarded = (int)serverResponse.GetNumber("aw") == 1;
                CardData card = new CardData();
                card.DeserializeBonusCard(serverResponse.GetString("cS"));

                if( awarded ) {
                    GameParams.Instance.AddNotification(2);
                }

                if(card.IsValid() && onNewBonusCard != null) {
                    onNewBonusCard(card, awarded);
                }
                break;
            case CMD_ON_CASH_OUT:
                // Refreshes the profile's bonus cards the same way as the bonus card case, then
                // reports the "chips" amount.
                bonusCardsData = serverResponse.GetString("nh");

                if( myProfile != null ) {
                    myProfile.DeserializeBonusCards(bonusCardsData);
                }

                double reward = serverResponse.GetNumber("chips");

                if( onCashOut != null ) {
                    onCashOut(reward);
                }

                break;
            }
        }
    }
    
    private void OnLogin(bool success, string name, string error) {
    }

    /// <summary>
    /// A room named "Saloon" is treated as the lobby, and only the first lobby join after login
    /// sends the profile request. Any other room becomes the current game room. When RoomList has
    /// no cached entry for it, CurrentTable keeps its previous value.
    /// </summary>
    private void OnJoinRoom(Room room) {
        if(room.GetName() == "Saloon") {
            if (_lobbyRoomId == -1) {
                SendProfileRequest();
            }
            _lobbyRoomId = room.GetId();
        } else {
            int roomId = room.GetId();

            GameParams.Instance.CurrentGameRoomId = roomId;

            if (RoomList.Instance.Rooms.ContainsKey(roomId)) {
                GameParams.Instance.CurrentTable = new TableData(RoomList.Instance.Rooms[roomId]);
            }

            Application.LoadLevel("GameRoom");
        }
    }
    
    /// <summary>
    /// The list contents are ignored; AutoJoin asks the server for its default room, and any
    /// exception is logged rather than rethrown.
    /// </summary>
    private void OnRoomList(Hashtable roomList) {
        try{
            if (_smartFox != null && _smartFox.IsConnected()) {
                _smartFox.AutoJoin();
            }
        } catch(Exception ex) {
            Debug.Log("Room list error: " + ex.Message + " " + ex.StackTrace);
        }
    }

    /// <summary>
    /// Uses SmartFox.Connection, set in OnConnection, rather than _smartFox. The request goes to
    /// the "texasLogin" extension in xml format with three zero-valued parameters.
    /// </summary>
    private void SendProfileRequest() {
        Hashtable param = new Hashtable();
        param.Add("members", 0);
        param.Add("rank", 0);
        param.Add("multi", 0);
        if(SmartFox.Connection != null && SmartFox.Connection.IsConnected()) {
            SmartFox.Connection.SendXtMessage("texasLogin", CMD_SET_PROFILE, param, "xml");
        }
    }
}
