/*
 * Describes one buddy: id, name, online flag and server id. It is filled from a player XML node or
 * copied from a UserData, and its display helpers turn the online flag into text and resolve the
 * server id to a name through GameParams.
 */
using System.Xml;
using UnityEngine;
using SmartFoxClientAPI.Util;

public class BuddyData : IDestroyable, IXMLDeserializable
{
    private string _userId;
    private string _firstName;
    private string _avatar;
    private bool _isOnline;
    private int _serverId;

    //=================================================Properties
    public string Avatar
    {
        // Built from the user id as a Facebook Graph picture address, so it always follows UserId.
        get { return "http://graph.facebook.com/" + _userId + "/picture"; }
    }

    public string FirstName
    {
        get { return _firstName; }
    }

    public bool IsOnline
    {
        get { return _isOnline; }
        set { _isOnline = value; }
    }

    public int ServerId
    {
        get { return _serverId; }
        set { _serverId = value; }
    }

    public string UserId
    {
        get { return _userId; }
    }

    //=================================================Constructor method
    public BuddyData()
    {
    }

    public BuddyData(XmlNode data)
        : this()
    {
        DeserializeXML(data);
    }

    public BuddyData(UserData data)
        : this()
    {
        // Only id, name and avatar are copied; IsOnline stays false and ServerId stays 0 until
        // they are set.
        if (data == null)
            return;

        _userId = data.FbID;
        _firstName = data.Name;
        _avatar = data.Avatar;
    }

    //=================================================Methods
    public string FormattedStatus()
    {
        return _isOnline ? "Online" : "Offline";
    }

    public string ServerName()
    {
        ServerData sData = GameParams.Instance.GetBuddyServerById(_serverId);
        return (sData == null) ? "Unknown" : sData.Name;
    }

    public void DeserializeXML(XmlNode data)
    {
        if (data == null)
            return;

        _userId = XmlUtil.GetString(data, "./player_id");
        _firstName = XmlUtil.GetString(data, "./username");
        _avatar = XmlUtil.GetString(data, "./pic");
        // Only the exact text "1" counts as online; values such as "true" give false.
        _isOnline = XmlUtil.GetString(data, "./online") == "1";
        // int.Parse throws if the serverId text is not a valid integer, and the fields read above
        // stay set.
        _serverId = int.Parse(XmlUtil.GetString(data, "./serverId"));
    }

    public void Destroy()
    {
    }
}
