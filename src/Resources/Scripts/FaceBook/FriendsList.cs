/*
 * Keeps one FriendsList component on a GameObject that survives scene loads, holding friends keyed
 * by user id. Instance creates the object and runs Init on first access, and Friends is usable
 * only after that. DeserializeXML replaces the whole contents on every call.
 */
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using SmartFoxClientAPI.Util;

public class FriendsList : MonoBehaviour
{
    private static FriendsList _instance;

    private IDictionary<string, FriendData> _friends;

    //=================================================Properties
    public IDictionary<string, FriendData> Friends
    {
        get { return _friends; }
    }

    public static FriendsList Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("_FriendsList");
                DontDestroyOnLoad(go);

                _instance = go.AddComponent<FriendsList>();
                // Init allocates the dictionary, and until it runs Friends is null.
                _instance.Init();
            }

            return _instance;
        }
    }

    //=================================================Constructor method
    private void Init()
    {
        _friends = new Dictionary<string, FriendData>();
    }

    //=================================================MonoBehaviour Methods
    private void OnEnable()
    {
        // Claims the static slot only when it is empty, so the first enabled component stays the
        // instance.
        if (_instance == null)
            _instance = this;
    }

    private void OnDestroy()
    {
        _friends = null;

        // Clears the slot only if it holds this component, which lets the next Instance access
        // build a fresh one.
        if (_instance == this) _instance = null;
    }

    //=================================================Methods
    public void DeserializeXML(XmlNode data)
    {
        if (data == null)
            return;

        _friends.Clear();

        XmlNodeList friendsDatas = XmlUtil.GetNodeList(data, "./allFriend");
        int count = friendsDatas.Count;
        for (int i = 0; i < count; ++i)
        {
            FriendData friendData = new FriendData(friendsDatas[i]);
            // A second allFriend entry with the same UserId makes Add throw, and the entries read
            // before it stay in place.
            _friends.Add(friendData.UserId, friendData);
        }
    }
}
