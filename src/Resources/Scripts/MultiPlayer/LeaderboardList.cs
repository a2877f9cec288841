/*
 * Caches three leaderboards (friends, world and country) on one persistent singleton, each as a
 * dictionary from rank to LeaderboardData. GetList sends a request the first time a type is asked
 * for and returns an empty dictionary at once. That same dictionary is filled later, by
 * DeserializeWorldTopPlayers on a topPl response or by DeserializeTopPlayers from XML, and
 * onUpdate then reports the changed type.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SmartFoxClientAPI;
using SmartFoxClientAPI.Data;
using SmartFoxClientAPI.Util;

public class LeaderboardList : MonoBehaviour
{
    public const int TYPE_FRIENDS = 0;
    public const int TYPE_WORLD = 1;
    public const int TYPE_COUNTRY = 2;

    public delegate void OnUpdateDelegate(int type);

    private static LeaderboardList _instance;

    /// <summary>
    /// The outer key is a TYPE_ constant and the inner key is the 1-based rank.
    /// </summary>
    private IDictionary<int, IDictionary<int, LeaderboardData>> _lists = new Dictionary<int, IDictionary<int, LeaderboardData>>();

    //=================================================Properties
    public static LeaderboardList Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("_LeaderboardList");
                DontDestroyOnLoad(go);

                _instance = go.AddComponent<LeaderboardList>();
                _instance.Init();
            }

            return _instance;
        }
    }

    //=================================================Events
    public event OnUpdateDelegate onUpdate;

    //=================================================Constructor method
    private void Init()
    {
        // OnDestroy removes this handler from the static SmartFox event.
        SFSEvent.onExtensionResponse += OnExtensionResponse;
    }

    public IDictionary<int, LeaderboardData> GetList(int type)
    {
        // The entry is added before the request goes out, so later calls return the cached
        // dictionary without resending. With no connection nothing is created and null is
        // returned, so a later call can try again.
        if (type == TYPE_WORLD)
        {
            if (!_lists.ContainsKey(type) && SmartFox.Connection != null)
            {
                _lists.Add(TYPE_WORLD, new Dictionary<int, LeaderboardData>());

                Hashtable parameters = new Hashtable();
                parameters.Add("_cmd", "npl");
                // Requests ranks 1 through 50.
                parameters.Add("min", 1);
                parameters.Add("max", 50);
                SmartFox.Connection.SendXtMessage("texasLogin", "npl", parameters, "xml");
            }
        }
        else if (type == TYPE_COUNTRY)
            {
            if (!_lists.ContainsKey(type))
            {
                UserData uData = UserList.Instance.MyProfile;
                // Without a loaded own profile there is no country id, so nothing is requested and
                // null is returned.
                if (uData != null)
                {
                    _lists.Add(TYPE_COUNTRY, new Dictionary<int, LeaderboardData>());
                    BackendController.Instance.SendLeaderboardCountryTopRequest(uData.CountryId);
                }
            }
        }
        else if (type == TYPE_FRIENDS)
        {
            if (!_lists.ContainsKey(type))
            {
                _lists.Add(TYPE_FRIENDS, new Dictionary<int, LeaderboardData>());

                BackendController.Instance.SendLeaderboardFriendsTopRequest();
            }
        }
        else
        {
            return null;
        }

        return _lists.ContainsKey(type) ? _lists[type] : null;
    }

    private void OnExtensionResponse(object data, string type)
    {
        // Only xml-typed responses are handled. A topPl response without a db object is ignored.
        if (type == "xml")
        {
            SFSObject dataObj = (SFSObject)data;
            string cmd = dataObj.GetString("_cmd");

            switch (cmd)
            {
                case "topPl":
                    if (dataObj.GetObj("db") != null)
                        DeserializeWorldTopPlayers(dataObj.GetObj("db"));
                    break;
            }
        }
    }

    public void DeserializeWorldTopPlayers(SFSObject data)
    {
        if(data == null)
            return;

        // Requires GetList(TYPE_WORLD) to have created the entry, otherwise the indexer throws.
        // Clearing reuses the dictionary already handed out, so callers holding it see the new
        // rows.
        _lists[TYPE_WORLD].Clear();

        ICollection keys = data.Keys();
        foreach (object key in keys)
        {
            string tmpKey = key.ToString();
            SFSObject pData = data.GetObj(tmpKey);
            LeaderboardData lData = new LeaderboardData(pData);
            // Server keys are 0-based indexes, so key "0" becomes rank 1.
            int dataKey = int.Parse(tmpKey) + 1;
            lData.Range = dataKey;
            _lists[TYPE_WORLD].Add(dataKey, lData);
        }

        if (onUpdate != null)
            onUpdate(TYPE_WORLD);
    }

    public void DeserializeTopPlayers(XmlNode data, int type)
    {
        // Only types already created by GetList are filled. Rows are added without clearing, so
        // this relies on an empty dictionary, and a rank already present makes Add throw.
        if (data == null || !_lists.ContainsKey(type))
            return;

        XmlNodeList playersDatas = XmlUtil.GetNodeList(data, "./item");
        int count = playersDatas.Count;
        for (int i = 0; i < count; ++i)
        {
            LeaderboardData lData = new LeaderboardData(playersDatas[i]);
            // The item's position sets its rank, so the third item gets rank 3.
            int dataKey = i + 1;
            lData.Range = dataKey;
            _lists[type].Add(dataKey, lData);
        }

        if (onUpdate != null)
            onUpdate(type);
    }

    private void OnEnable()
    {
        if (_instance == null)
            _instance = this;
    }

    private void OnDestroy()
    {
        SFSEvent.onExtensionResponse -= OnExtensionResponse;
        _lists = null;

        if (_instance == this)
            _instance = null;
    }
}
