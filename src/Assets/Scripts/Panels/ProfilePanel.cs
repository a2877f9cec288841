/*
 * Shows one player's profile. A caller sets Player (and MySitNum), and when the panel finishes
 * transitioning in, UpdateView fills the labels, buddy buttons and three tabs from that player's
 * UserData. If that data isn't synchronized, GetUserProfile sends a "pi" extension request and
 * subscribes to the user's onUpdate, and OnDataUpdate redraws once the reply lands. Disabling the
 * panel resets every label, hides the current tab and drops the subscription and the player, so
 * each opening starts clean.
 */
using System;
using System.Collections;
using UnityEngine;
using SmartFoxClientAPI;
using SmartFoxClientAPI.Data;

public class ProfilePanel : BasicPanel {
	public delegate void OnFBConnectAlertDelegate(string message);
	public event OnFBConnectAlertDelegate onFBConnectAlert = null;
	
	public UIButton closeButton;
	public Avatar avatar;
	public UILabel nameLabel;
	public UILabel balanceLabel;
	public UILabel levelLabel;
	public UILabel levelNameLabel;
	public UILabel clubNameLabel;
	public UISlider levelProgressBar;
	public GiftsTab giftsTab;
	public AchievementTab achievTab;
	public ExperienceTab expTab;
	public UICheckbox giftsTabButton;
	public UICheckbox achievTabButton;
	public UICheckbox expTabButton;
	public UIButton addBuddyButton;
	public UIButton removeBuddyButton;
	
	private PlayerData _player = null;
	/// <summary>
	/// The tab last activated through OnActivateTab, defaulting to the gifts tab from Start; it is
	/// shown again on transition in and hidden on disable.
	/// </summary>
	private GameObject _selectedTab = null;
	/// <summary>
	/// Handed to the gifts tab, where -1 means the viewer has no seat and may not buy gifts.
	/// </summary>
	private int _mySitNum = -1;


	
	public PlayerData Player
	{
		get{ return _player;}
		set
		{
			_player = value;
		}
	}

	public int MySitNum
	{
		set { _mySitNum = value; }
		get { return _mySitNum;}
	}

	protected override void OnFinishedTransitionIn(UITweener tween)
	{
		base.OnFinishedTransitionIn(tween);
		if (_selectedTab != null)
			NGUITools.SetActive(_selectedTab, true);

		UpdateView();


	}
	
	protected override void Start(){
		if (giftsTab != null)
		{
			_selectedTab = giftsTab.gameObject;
			// Lets a gift purchase close this whole panel; the handler is removed again in
			// OnDestroy.
			giftsTab.onClosePanel += OnClickClose;
		}
	}

	void OnDisable()
	{
		ResetData();
		if (_selectedTab != null)
			NGUITools.SetActive(_selectedTab, false);

		if (_player != null)
		{
			// A profile request may still be pending, so the handler is dropped before _player is
			// cleared.
			UserData userToFollow = UserList.Instance.GetUserData(_player.UserId);
			if (userToFollow != null)
				userToFollow.onUpdate -= this.OnDataUpdate;

			_player = null;
		}
	}
	
	void OnDestroy()
	{
		if (giftsTab != null)
			giftsTab.onClosePanel -= OnClickClose;
		
		_selectedTab = null;
	}

	private void ResetData()
	{
		if (levelNameLabel != null)
			levelNameLabel.text = string.Empty;

		if (levelProgressBar != null)
			levelProgressBar.sliderValue = 0;

		if (nameLabel != null)
			nameLabel.text = "Name: ";
		
		if (avatar != null)
			avatar.imageURL = string.Empty;
		
		if (balanceLabel != null)
			balanceLabel.text = "Chips: $0";

		if (clubNameLabel != null)
			clubNameLabel.text = "Club: [333333][No Club]";
		
		if (levelLabel != null)
			levelLabel.text = string.Empty;
		
		if (achievTab != null)
			achievTab.Data = null;
		
		if (expTab != null)
			expTab.Data = null;
	}

	private void UpdateView()
	{
		if (_player == null)
			return;
		
		UserData userToView = UserList.Instance.GetUserData(_player.UserId);
		if (userToView == null)
		{
			// The user is no longer in UserList, so the panel closes instead of drawing.
			OnClose(this);
			return;
		}

		// Unsynchronized data gets a server request first, and drawing resumes from OnDataUpdate;
		// until then the labels keep their reset text.
		if (!userToView.IsSyncronized)
		{
			GetUserProfile(userToView);
			return;
		}

		UserData me = UserList.Instance.MyProfile;
		// Identity is compared by FbID, so your own profile shows neither buddy button.
		if (me != null && me.FbID == userToView.FbID) 
		{
			// if player is me, not show buttons
			if (addBuddyButton != null) 
				NGUITools.SetActive(addBuddyButton.gameObject, false);

			if (removeBuddyButton != null)
				NGUITools.SetActive(removeBuddyButton.gameObject, false);
		}
		else
		{
			bool isBuddy = BuddyList.Instance.IsMyBuddy(userToView.FbID);
			if (addBuddyButton != null)
				NGUITools.SetActive(addBuddyButton.gameObject, !isBuddy);

			if (removeBuddyButton != null)
				NGUITools.SetActive(removeBuddyButton.gameObject, isBuddy);
		}
	
		// update tabs views
		if (giftsTab != null)
		{
			giftsTab.Data = userToView;
			giftsTab.MySitNum = _mySitNum;
			giftsTab.ForUserId = Player.UserId;
		}

		if (achievTab != null)
			achievTab.Data = userToView;

		if (expTab != null)
			expTab.Data = userToView;

		if (nameLabel != null) 
			nameLabel.text = "Name: " + userToView.Name;
		
		if (avatar != null)
			avatar.imageURL = userToView.AvatarLarge;
		
		if (balanceLabel != null)
			balanceLabel.text = "Chips: $" + Utility.NumberFormatRound(userToView.Points);
		
		// club
		if (clubNameLabel != null)
		{
			clubNameLabel.text = string.Format("Club: [{0}][{1}]", Utility.ColorToHex(_player.GetClubColor()), userToView.ClubName);
		}
		
		// level
		int level = userToView.Level;
		if (levelLabel != null)
			levelLabel.text = level.ToString();
		
		// Progress is Xp over the next level's threshold: level 3 with xpLevels[4].Key = 1000 and
		// Xp 250 gives 0.25. Without an entry past the current level, the name is blanked and the
		// bar reads 0.
		if (level + 1 < GameConfig.xpLevels.Count)
		{
			if (levelNameLabel != null)
				levelNameLabel.text = GameConfig.xpLevels[level].Value;
			
			if (levelProgressBar != null)
				levelProgressBar.sliderValue = ((float)userToView.Xp / GameConfig.xpLevels[level+1].Key);
		}
		else
		{
			if (levelNameLabel != null)
				levelNameLabel.text = string.Empty;
			
			if (levelProgressBar != null)
				levelProgressBar.sliderValue = 0f;
		}
	}

	private void GetUserProfile(UserData user)
	{
		// While disconnected nothing is sent and no handler is attached, so the panel keeps its
		// reset values.
		if (user != null && SmartFox.Connection != null && SmartFox.Connection.IsConnected())
		{
			// Subscribing before sending means the reply's update can't arrive unobserved.
			user.onUpdate +=this.OnDataUpdate;
			
			Hashtable param = new Hashtable();
			param.Add("_cmd", "pi");
			param.Add("userid", user.UserId);
			
			SmartFox.Connection.SendXtMessage("texasLogin", "pi", param, "xml");
		}
	}
	
	private void OnDataUpdate()
	{
		// The handler detaches itself first; if UpdateView still finds the data unsynchronized it
		// resubscribes, so only one subscription is ever active.
		if (_player != null)
		{	
			UserData userToFollow = UserList.Instance.GetUserData(_player.UserId);
			if (userToFollow != null)
				userToFollow.onUpdate -= this.OnDataUpdate;
		}
		
		UpdateView();
	}


	private void OnActivateTab(bool status)
	{
		// UICheckbox.current tells which tab checkbox fired; true shows and remembers that tab,
		// false only hides it.
		if (UICheckbox.current == null)
			return;
		
		// GiftsTab
		if (giftsTabButton != null && UICheckbox.current.Equals(giftsTabButton))
		{
			if (giftsTab != null)
			{
				NGUITools.SetActive(giftsTab.gameObject, status);
				if (status)
					_selectedTab = giftsTab.gameObject;
			}
		}
		else if (achievTabButton != null && UICheckbox.current.Equals(achievTabButton))
		{
			if (achievTab != null)
			{
				NGUITools.SetActive(achievTab.gameObject, status);
				if (status)
					_selectedTab = achievTab.gameObject;
			}
		}
		else if (expTabButton != null && UICheckbox.current.Equals(expTabButton))
		{
			if (expTab != null)
			{
				NGUITools.SetActive(expTab.gameObject, status);
				if (status)
					_selectedTab = expTab.gameObject;
			}
		}
	}
	
	private void OnClickBuddy()
	{
		if (_player == null)
			return;
		
		UserData userToView = UserList.Instance.GetUserData(_player.UserId);
		if (userToView == null)
			return;
	
		// Only Facebook users may change buddies; others get the alert through onFBConnectAlert.
		if (!GameParams.Instance.IsFBUser())
		{
			if (onFBConnectAlert != null)
				onFBConnectAlert.Invoke("If you wish to add buddy, you must connect with Facebook!");	
			
			return;
		}
		
		// hide both options
		if (addBuddyButton != null)
			NGUITools.SetActive(addBuddyButton.gameObject, false);
		
		if (removeBuddyButton != null)
			NGUITools.SetActive(removeBuddyButton.gameObject, false);
		
		// check is buddy ?
		bool isBuddy = BuddyList.Instance.IsMyBuddy(userToView.FbID);
		
		// send request
		BackendController.Instance.onModifyBuddyResponse += this.OnModifyBuddyResponse;
		BackendController.Instance.SendMoifyBuddyRequest(userToView.FbID, isBuddy ? "delete" : "add");
	}
	
	private void OnModifyBuddyResponse(int result)
	{
		// Detaching at once handles each response a single time; the result code isn't read, and
		// the buttons are rebuilt from BuddyList.
		BackendController.Instance.onModifyBuddyResponse -= this.OnModifyBuddyResponse;
		
		// check player again
		if (_player == null)
			return;
		
		UserData userToView = UserList.Instance.GetUserData(_player.UserId);
		if (userToView == null)
			return;
		
		// show needed one (a failed request leaves the buddy list as it was, so the user can try again)
		bool isBuddy = BuddyList.Instance.IsMyBuddy(userToView.FbID);

		if (addBuddyButton != null)
			NGUITools.SetActive(addBuddyButton.gameObject, !isBuddy);
		
		if (removeBuddyButton != null)
			NGUITools.SetActive(removeBuddyButton.gameObject, isBuddy);
	}
	
	private void OnClickClose()
	{
		OnClose(this);
	}
	
	

	
	
}
