/*
 * Keeps a persistent singleton registry of UserData by user id, along with the local player's own
 * profile. It listens to SmartFox extension responses. An onSetProfile response builds a new own
 * profile and fires onSetMyProfile, while a gp response updates or creates the matching user in
 * place. GetUserData returns entries by id and creates empty placeholders for unknown positive
 * ids.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using SmartFoxClientAPI;
using SmartFoxClientAPI.Data;

public class UserList : MonoBehaviour
{
    public delegate void OnSetMyProfileDelegate(UserData user);

    private static UserList _instance;

    private UserData _myProfile;
    private Dictionary<int, UserData> _users;

    //=================================================Properties
    public UserData MyProfile
    {
        get { return _myProfile; }
    }

    public Dictionary<int, UserData> Users
    {
        get { return _users; }
    }

    public static UserList Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("_UserList");
                DontDestroyOnLoad(go);

                _instance = go.AddComponent<UserList>();
                _instance.Init();
            }

            return _instance;
        }
    }

    //=================================================Events
    public event OnSetMyProfileDelegate onSetMyProfile;

    //=================================================Constructor method
    private void Init()
    {
        _users = new Dictionary<int, UserData>();
        SFSEvent.onExtensionResponse += OnExtensionResponse;
    }

    //=================================================Methods
    private void OnExtensionResponse(object data, string type)
    {
        if (type == "xml")
        {
            SFSObject dataObj = (SFSObject)data;
            string cmd = dataObj.GetString("_cmd");

            switch (cmd)
            {
                case "onSetProfile":
                    // Every onSetProfile response builds a new profile object. The dictionary
                    // entry for its id is overwritten, so the entry and MyProfile point to the
                    // same instance.
                    _myProfile = new UserData();
                    _myProfile.DeserializeMyData(dataObj);
                    if (_users.ContainsKey(_myProfile.UserId))
                        _users[_myProfile.UserId] = _myProfile;
                    else
                        _users.Add(_myProfile.UserId, _myProfile);

                    // FbID is not read from this payload, so it is copied from GameParams before
                    // listeners are told. Handlers of onSetMyProfile can then read Avatar.
                    if (GameParams.Instance.IsFBUser())
                        _myProfile.FbID = GameParams.Instance.UserId;

                    if (onSetMyProfile != null)
                        onSetMyProfile(_myProfile);
                    break;
                case "gp":
                    if (dataObj.Get("player") != null)
                    {
                        SFSObject pObj = dataObj.GetObj("player");
                        if (pObj.Get("id") != null)
                        {
                            int uid = (int)pObj.GetNumber("id");
                            if (!_users.ContainsKey(uid))
                                _users.Add(uid, new UserData(uid));
                            // The whole response is passed because DeserializeUserData reads both
                            // player and stats from its top level. Existing objects are updated in
                            // place, so any held references see the change.
                            _users[uid].DeserializeUserData(dataObj);
                        }
                    }
                    break;
            }
        }
    }

    public UserData GetUserData(int userId)
    {
        // Ids of zero or less give null. Any positive id always returns an entry, which is an
        // unsynchronized placeholder when the id is unknown.
        if (userId <= 0)
            return null;

        if (!_users.ContainsKey(userId))
            _users.Add(userId, new UserData(userId));

        return _users[userId];
    }

    public UserData GetUserData(string FbId)
    {
        // A linear scan that returns the first match. Placeholders have an empty FbID, so
        // searching for an empty string can return one of them.
        foreach (var c in _users)
        {
            if (c.Value.FbID == FbId)
                return c.Value;
        }

        return null;
    }

    private void OnEnable()
    {
        if (_instance == null)
            _instance = this;
    }

    private void OnDestroy()
    {
        SFSEvent.onExtensionResponse -= OnExtensionResponse;
        _users = null;

        if (_instance == this) _instance = null;
    }
}
