using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using SmartFoxClientAPI;
using SmartFoxClientAPI.Data;

/*
    Manages the list of rooms in the lobby
    There can only be one instance of RoomList at any given time
*/
public class RoomList : MonoBehaviour {

    public delegate void OnUpdateDelegate();
    
    private static RoomList _instance = null;

    public event OnUpdateDelegate onUpdate;

    //Texas room containter
    private Dictionary<int, RoomData> _rooms;
    //Last update time
    private double _lastUpdateTime;

    public Dictionary<int, RoomData> Rooms {
        get { return _rooms; }
    }

    /*
        Returns last update time
        
        *To get correct time just call Utility.ConvertToUnixSeconds(DateTime time)
     */
    public double LastUpdateTime
    {
        get { return _lastUpdateTime; }
    }

    /*
        Returns the only instance of RoomList, if the game object is not yet created, it will be created from this property
     */
    public static RoomList Instance
    {
        get
        {
            if(_instance == null) {
                // Kept across scene loads so the list and its server subscription survive.
                GameObject go = new GameObject("_RoomList");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<RoomList>();
                _instance.Init();
            }
            
            return _instance;
        }
    }

    /*
        Sets delegate for extention response
     */
    private void Init()
    {
        _rooms = new Dictionary<int,RoomData>();
        // The event is static, so this handler stays attached until OnDestroy removes it.
        SFSEvent.onExtensionResponse += new SFSEvent.OnExtensionResponseDelegate(OnExtensionResponse);
    }

    /*
        Request room list
    */
    public void Refresh()
    {
		// Does nothing when disconnected; the reply arrives later as displayRoomList.
		if(SmartFox.Connection != null && SmartFox.Connection.IsConnected()) {
            SmartFox.Connection.SendXtMessage("texasLogin", "displayRoomList", null, "xml");
        }
	}

    public void DeserializeRooms(SFSObject data) {
        if(data == null) return;

        // Rebuilt from scratch and keyed by each room's own Id, so a duplicate Id makes Add throw;
        // a room that fails to parse also throws, leaving only rooms added before it.
        _rooms.Clear();

        ICollection keys = data.Keys();

        foreach(object _k in keys) {
            string key = _k.ToString();
            string room = data.GetString(key);

            RoomData r = new RoomData(room);

            if(r.Type == "Tournament") continue;

            _rooms.Add(r.Id, r);
        }

        _lastUpdateTime = Utility.ConvertToUnixSeconds(DateTime.Now);
    }
	
	/*
	    Extension reponse handler
	 */
    private void OnExtensionResponse(object param, string type)
    {
        if (type == "str")
        {
            string data = (string)param;
            string[] fields = data.Split('%'); //splits the string by '%'

            //we expect to have at least three items, the first one is a command (command == field[0])
			if (fields.Length < 3)
                return;

            int roomId = -1;

            switch (fields[0])
            {
                case "nopc":
                    // nopc carries the room ID at 1 and the count at 2; roomInfo carries the ID at
                    // 2. Rooms not in the list are ignored.
                    roomId = int.Parse(fields[1]);

                    if (_rooms.ContainsKey(roomId) && _rooms[roomId] != null)
                        _rooms[roomId].PlayersCount = int.Parse(fields[2]);
                    break;
                case "roomInfo":
                    roomId = int.Parse(fields[2]);

                    if (_rooms.ContainsKey(roomId) && _rooms[roomId] != null)
                        _rooms[roomId].DeserializeRoomInfo(fields);
                    break;
                case "pointsUpdate":
                    UserData user = UserList.Instance.MyProfile;
                    
                    if(user != null) {
                    	user.Points = double.Parse(fields[2], CultureInfo.InvariantCulture);
                    }
                    
                    break;
            }
        }
        else if (type == "xml") {
            SFSObject obj = (SFSObject)param;
            string cmd = obj.GetString("_cmd");

            switch (cmd) {
                case "displayRoomList":
                    if(obj.Get("rooms") != null) {  
                        DeserializeRooms(obj.GetObj("rooms"));
                        if(onUpdate != null) onUpdate();
                    }
                    break;
            }
        }
    }

	/*
	    Personalized call for room information
	 */
    public void RequestRoomInfo(int roomId)
    {
        if(roomId < 0) return;

        if(SmartFox.Connection != null && SmartFox.Connection.IsConnected())
        {
            //equillevant to the Action Script's IEventObject (Hashtable)
            Hashtable param = new Hashtable();
            param.Add("id", roomId);
            //let the server know that we want to retrieve the room info
            SmartFox.Connection.SendXtMessage("texasLogin", "getRoomInfo", param, "xml");
        }
        
    }

	/// <summary>
	/// Only the Instance getter calls Init, so a RoomList created any other way has no room
	/// dictionary and no subscription.
	/// </summary>
	private void OnEnable() {
		if(_instance == null) _instance = this;
    }

    private void OnDestroy()
    {
        // A new delegate for the same method and target compares equal, so this removes the one
        // added in Init.
        SFSEvent.onExtensionResponse -= new SFSEvent.OnExtensionResponseDelegate(OnExtensionResponse);
        _rooms = null;
		
		// Clears the static slot only if it points at this component, so a newer instance is kept.
		if(_instance == this) _instance = null;
    }
}
