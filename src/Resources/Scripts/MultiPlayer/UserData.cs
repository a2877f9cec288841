/*
 * Holds one player's profile: ids, name, points, experience, level, VIP flag, club, country,
 * achievements, stats and bonus cards. It is filled from server SFSObjects, through
 * DeserializeMyData for the own profile or DeserializeUserData for any player. Both methods derive
 * the level from experience, mark the object synchronized and raise onUpdate once at the end. The
 * Points setter also raises onUpdate, so listeners can refresh on balance changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using SmartFoxClientAPI.Data;

public class UserData : IDestroyable
{
    public delegate void OnUpdateDelegate();

    private double _points;
    private int _level;
    private int _xp;
    private bool _isVIP;
    private bool _isSyncronized;
    /// <summary>
    /// -1 marks an object not yet tied to a server id. The int constructor and both deserializers
    /// overwrite it.
    /// </summary>
    private int _userId = -1;
    private string _name = "Player";
    private string _shortName = "Player";
    private string _avatar = string.Empty;
    private string _rewardPoints = string.Empty;
    private string _loyalPoints = string.Empty;
    private string _clubName = string.Empty;
    private string _consecDays = string.Empty;
    private string _countryId = string.Empty;
    private string _country = string.Empty;
    private string _fbID = string.Empty;

    private IList<CardData> _bonusCards = new List<CardData>();
    private IList<int> _achievs = new List<int>();
    private IDictionary<int, string> _stats = new Dictionary<int, string>();

    private bool _isFBUser = true;

    public IDictionary<int, string> Stats
    {
        get { return _stats; }
    }

    public IList<int> Achievs
    {
        get { return _achievs; }
    }

    public string FbID
    {
        get { return _fbID; }
        set { _fbID = value; }
    }

    public string ConsecDays
    {
        get { return _consecDays; }
    }

    public string CountryId
    {
        get { return _countryId; }
    }

    public bool IsSyncronized
    {
        get { return _isSyncronized; }
    }

    public string Avatar
    {
        get
        {
            double avatarId = 0;
            double.TryParse(_fbID, out avatarId);
            // Empty when there is no id or the id parses to 5e14 or more. A non-numeric id parses
            // as 0 and still produces a URL.
            return (string.IsNullOrEmpty(_fbID) || avatarId >= 5e14) ? string.Empty : "http://graph.facebook.com/" + _fbID + "/picture";
        }
    }

    public string AvatarLarge
    {
        get 
        {
            string url = Avatar;
            // Appends the large-size query to the Avatar URL, and stays empty when Avatar is
            // empty.
            return string.IsNullOrEmpty(url) ? string.Empty : url + "?type=large"; 
        }
    }

    public string ClubName
    {
        get { return _clubName; }
    }

    public bool IsVIP
    {
        get { return _isVIP; }
    }

    public int Level
    {
        get { return _level; }
    }

    public string Name
    {
        get { return _name; }
        set
        {
            _name = value;
            // Keeps the first space-separated word, so "Ann Lee" gives "Ann". A null or empty name
            // gives an empty short name.
            _shortName = (string.IsNullOrEmpty(_name)) ? string.Empty : _name.Split(' ')[0];
        }
    }

    public string ShortName
    {
        get { return _shortName; }
    }

    public double Points
    {
        get { return _points; }
        set
        {
            // Unlike the Xp setter, setting Points notifies listeners immediately.
            _points = value;
            if (onUpdate != null)
                onUpdate();
        }
    }

    public int UserId
    {
        get { return _userId; }
    }

    public int Xp
    {
        get { return _xp; }
        set { _xp = value; }
    }

    public string Country
    {
        get { return _country; }
    }

    public string LoyalPoints
    {
        get { return _loyalPoints; }
    }

    public string RewardPoints
    {
        get { return _rewardPoints; }
    }

    public IList<CardData> BonusCards
    {
        get { return _bonusCards; }
    }

    public bool IsFBUser
    {
        get { return _isFBUser; }
        set { _isFBUser = value; }
    }

    //=================================================Constructor method
    public UserData()
    {
    }

    public UserData(int userId)
        : this()
    {
        _userId = userId;
    }

    public UserData(SFSObject data)
        : this()
    {
        DeserializeUserData(data);
    }

    //=================================================Events
    public event OnUpdateDelegate onUpdate;

    //=================================================Methods
    public void DeserializeMyData(SFSObject data)
    {
        if (data == null)
            return;

        _userId = (int)data.GetNumber("myuid");
        // Goes through the Name setter so the short name is derived too. The other fields are
        // written directly, so onUpdate fires only once, at the end.
        Name = data.GetString("name");
        _avatar = data.GetString("av");
        _points = data.GetNumber("points");
        // Experience comes from the fans value, and the level below is computed from it.
        _xp = (int)data.GetNumber("fans");
        _rewardPoints = data.GetString("rpts");
        _loyalPoints = data.GetString("lpts");
        // Only the exact string "1" counts as VIP.
        _isVIP = data.GetString("vip") == "1";
        _clubName = data.GetString("club");
        _countryId = data.GetString("cid");
        _consecDays = data.GetString("consec");
        // Also writes the global jackpot into the shared GameParams, which is a side effect
        // outside this object.
        GameParams.Instance.GlobalJackpot = data.GetNumber("gj");
        DeserializeBonusCards(data.GetString("bh"));

        _level = GameConfig.GetLevelIdxByXP(_xp);
        _isSyncronized = true;
        if (onUpdate != null)
            onUpdate();
    }

    public void DeserializeUserData(SFSObject data)
    {
        if (data == null)
            return;

        // Without a player object the method returns before changing anything and raises no
        // onUpdate.
        if (data.Get("player") == null)
            return;

        SFSObject pData = data.GetObj("player");
        _userId = (int)pData.GetNumber("id");
        Name = pData.GetString("n");

        _points = double.Parse(pData.GetString("b"), CultureInfo.InvariantCulture);
        _countryId = pData.GetString("cid");
        _country = pData.GetString("c");
        _isVIP = pData.GetString("vip") == "1";
        _clubName = pData.GetString("club");
        _avatar = pData.GetString("p");
        _fbID = pData.GetString("fbid");
        _consecDays = pData.GetString("consec");
        // Parsed as a double and truncated, so "12.9" gives 12 experience.
        _xp = (int)(double.Parse(pData.GetString("pr"), CultureInfo.InvariantCulture));
        
        // Achievements are replaced, not merged, and "3,,7," yields 3 and 7 because empty pieces
        // are skipped. A non-numeric piece makes int.Parse throw after the list was cleared.
        string[] achievIds = pData.GetString("myachi").Split(',');
        _achievs.Clear();
        for (int i = 0; i < achievIds.Length; ++i)
        {
            if (string.IsNullOrEmpty(achievIds[i]))
                continue;
            
            _achievs.Add(int.Parse(achievIds[i]));
        }

        // Stats are merged: keys in this payload overwrite or add entries, and keys absent from it
        // keep their earlier values.
        if (data.Get("stats") != null)
        {
            SFSObject sObj = data.GetObj("stats");
            ICollection keys = sObj.Keys();
            foreach (object key in keys)
            {
                int idx = int.Parse(key.ToString());
                string val = sObj.GetString(key.ToString());
                if (_stats.ContainsKey(idx))
                    _stats[idx] = val;
                else
                    _stats.Add(idx, val);
            }
        }

        _level = GameConfig.GetLevelIdxByXP(_xp);
        _isSyncronized = true;
        if (onUpdate != null)
            onUpdate();
    }

    /// <summary>
    /// Same add-or-replace rule as the stats merge. After Destroy the dictionary is null and this
    /// throws.
    /// </summary>
    public void UpdateStats(int idx, string val)
    {
        if (_stats.ContainsKey(idx))
            _stats[idx] = val;
        else
            _stats.Add(idx, val);
    }

    public void DeserializeBonusCards(string data)
    {
        // The list is cleared first, so a null or empty string leaves no bonus cards.
        _bonusCards.Clear();
        
        if (string.IsNullOrEmpty(data))
            return;

        string[] cardCodes = data.Split(',');
        for (int i = 0; i < cardCodes.Length; ++i)
        {
            if (string.IsNullOrEmpty(cardCodes[i]))
                continue;

            CardData cData = new CardData();
            cData.DeserializeBonusCard(cardCodes[i]);
            // Each code is parsed by CardData and kept only if it reports itself valid.
            if(cData.IsValid())
                _bonusCards.Add(cData);
        }
    }

    public void Destroy()
    {
        _achievs = null;
        _stats = null;
    }
}
