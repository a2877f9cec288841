/*
 * Holds one leaderboard row: player id, name, avatar, country, points and a rank. A row can be
 * filled from a server SFSObject, from an XML node or by copying a UserData. LeaderboardList sets
 * Range, and the display helpers format points and rank.
 */
using System;
using System.Xml;
using System.Globalization;
using SmartFoxClientAPI.Data;
using SmartFoxClientAPI.Util;

public class LeaderboardData : IDestroyable
{
    private double _points;
    private int _range;
    private bool _isLocalUser;
    private string _id = string.Empty;
    private string _userName = string.Empty;
    private string _avatar = string.Empty;
    private string _countryId = string.Empty;

    //=================================================Properties
    public bool IsLocalUser
    {
        get { return _isLocalUser; }
        set { _isLocalUser = value; }
    }

    public int Range
    {
        get { return _range; }
        set { _range = value; }
    }

    public string Avatar
    {
        get
        {
            double avatarId = 0;
            double.TryParse(_id, out avatarId);
            // Built from _id, not from the stored pic value. An id that parses to 5e14 or more
            // gives an empty string, while a non-numeric id parses as 0 and still yields a URL.
            return (avatarId >= 5e14) ? string.Empty : "http://graph.facebook.com/" + _id + "/picture";
        }
    }

    public string CountryId
    {
        get { return _countryId; }
    }

    public string Id
    {
        get { return _id; }
    }

    public double Points
    {
        get { return _points; }
    }

    public string UserName
    {
        get { return _userName; }
    }

    //=================================================Constructor method
    public LeaderboardData()
    {
    }

    public LeaderboardData(SFSObject data)
        : this()
    {
        DeserializeData(data);
    }

    public LeaderboardData(XmlNode data)
        : this()
    {
        DeserializeXML(data);
    }

    public LeaderboardData(UserData data)
        : this()
    {
        // A null source leaves every field at its default: empty strings and zero points.
        if (data != null)
        {
            _userName = data.Name;
            _points = data.Points;
            _avatar = data.Avatar;
            _countryId = data.CountryId;
            _id = data.FbID;
        }
    }

    //=================================================Methods
    public void DeserializeData(SFSObject data)
    {
        if (data == null)
            return;

        _id = data.GetString("id");
        _userName = data.GetString("username");
        _avatar = data.GetString("pic");
        // Invariant culture reads "1234.5" as 1234.5 on any device locale. A missing or
        // non-numeric value makes double.Parse throw after id, name and pic are already set.
        _points = double.Parse(data.GetString("points"), CultureInfo.InvariantCulture);
        _countryId = data.GetString("cid");
    }

    public void DeserializeXML(XmlNode data)
    {
        if (data == null)
            return;

        _id = XmlUtil.GetString(data, "./player_id");
        _userName = XmlUtil.GetString(data, "./username");
        _avatar = XmlUtil.GetString(data, "./pic");
        // Same parsing rule as DeserializeData. The id here comes from the player_id element.
        _points = double.Parse(XmlUtil.GetString(data, "./points"), CultureInfo.InvariantCulture);
        _countryId = XmlUtil.GetString(data, "./countryId");
    }

    public string FormatedPoints()
    {
        return "$" + Utility.NumberFormatRound(_points);
    }

    public string FormatedRange()
    {
        // The local user's row shows no rank, and other rows get "#" and the number, so Range 3
        // gives "#3".
        return _isLocalUser ? string.Empty : "#" + _range;
    }

    public void Destroy()
    {
    }
}
