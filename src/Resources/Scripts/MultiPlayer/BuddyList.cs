/*
 * Keeps the player's buddies in a dictionary keyed by user id, inside one persistent component
 * that is created on first access to Instance. Refresh asks the backend for the list at most once
 * every 30 seconds, and DeserializeXML replaces the whole list from an XML node. AddBuddy and
 * RemoveBuddy edit single entries, and changes raise onUpdate so listeners can redraw.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using SmartFoxClientAPI;
using SmartFoxClientAPI.Data;
using SmartFoxClientAPI.Util;

public class BuddyList : MonoBehaviour
{
    public delegate void OnUpdateDelegate();

    private static BuddyList _instance;

    private IDictionary<string, BuddyData> _buddies;
    private double _lastUpdateTime;

    //=================================================Properties
    public IDictionary<string, BuddyData> Buddies
    {
        get { return _buddies; }
    }

    public static BuddyList Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("_BuddyList");
                // The object survives scene loads, and Init must run before any member touches
                // _buddies.
                DontDestroyOnLoad(go);

                _instance = go.AddComponent<BuddyList>();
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
        _buddies = new Dictionary<string, BuddyData>();
    }

    //=================================================MonoBehaviour Methods
    private void OnEnable()
    {
        if (_instance == null)
            _instance = this;
    }

    private void OnDestroy()
    {
        // Clearing _instance lets the next Instance access build a fresh object and dictionary.
        _buddies = null;

        if (_instance == this) _instance = null;
    }

    //=================================================Methods
    public void Refresh()
    {
        double curTime = Utility.ConvertToUnixSeconds(DateTime.Now);
        // Throttle example: after a request at 100 s, a call at 120 s returns early and a call at
        // 131 s sends again.
        if (curTime - _lastUpdateTime < 30)
            return;

        _lastUpdateTime = curTime;
        BackendController.Instance.SendBuddyListRequest();
    }

    public void DeserializeXML(XmlNode data)
    {
        if (data == null)
            return;

        _buddies.Clear();

        XmlNodeList buddiesDatas = XmlUtil.GetNodeList(data, "./onlineBuddy");
        int count = buddiesDatas.Count;
        for (int i = 0; i < count; ++i)
        {
            BuddyData bData = new BuddyData(buddiesDatas[i]);
            // Notification is held back for each buddy, so listeners get a single onUpdate after
            // the whole list is rebuilt.
            AddBuddy(bData, false);
        }

        // A received list counts as a fresh update, so a Refresh within the next 30 seconds is
        // skipped.
        _lastUpdateTime = Utility.ConvertToUnixSeconds(DateTime.Now);

        if (onUpdate != null)
            onUpdate();
    }

    public bool IsMyBuddy(string fbID)
    {
        return _buddies.ContainsKey(fbID);
    }

    public void AddBuddy(BuddyData data)
    {
        AddBuddy(data, true);
    }

    public void AddBuddy(BuddyData data, bool sendNotification)
    {
        if (data == null)
            return;

        // A buddy already stored under the same id is replaced, not duplicated.
        if (!_buddies.ContainsKey(data.UserId))
            _buddies.Add(data.UserId, data);
        else
            _buddies[data.UserId] = data;

        if (sendNotification && onUpdate != null)
            onUpdate();
    }

    public void RemoveBuddy(string fbID)
    {
        if (_buddies.ContainsKey(fbID))
            _buddies.Remove(fbID);

        // Listeners are notified even when the id was not in the list.
        if (onUpdate != null)
            onUpdate();
    }

}
