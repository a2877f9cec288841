/*
 * Runs the card-table screen for the table stored in GameParams. Start fills the labels and chat
 * from the table's room data, then subscribes handlers to the table, options, timer, profile and
 * notification events, and OnDestroy removes them. Table events show or hide the buy-in,
 * auto-option, game-option, gift and profile panels, and many handlers end in OnSetDefaultUI to
 * return to the idle layout. Sitting, acting, sitting out and standing are sent as "gameRoom"
 * extension messages over SmartFox, and only while connected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameRoomScene : BasicScene
{
	public TableView				tableView;
	public UILabel 					tableNameLabel;
	public UILabel 					blindsLabel;
	public UILabel 					minBuyinLabel;
	public UILabel 					maxBuyinLabel;
	public UIButton					standUpButton;
	public UICheckbox				sitOutCbx;
	public GameObject				tableInfoBar;
	public GameOptionsView			gameOptions;
	public AutoOptionsView			autoOptions;
	public ChatBar 					chatBar;
	public UIButton 				chatButton;
	public BadgeView				badgeView;
	public TurnTimerView			turnTimer;
	public UITexture				floorTex;
	public UIPanel					backgroundPanel;
	public UIPanel					chatPanel;
	public UIPanel					rewardsPanel;
	public UIPanel					turnTimerPanel;
	public UIPanel					uiPanel;
	public BuyinPanel				buyinPanel;
	public ProfilePanel				profilePanel;
	public GiftOfferPanel			giftOfferPanel;
	
	private TableData				_tableData;
	/// <summary>
	/// OnActivateSitOut sends nothing while this is false; OnPlayerStatusUpdate clears it while it
	/// sets sitOutCbx, then leaves it true only if the local player is seated.
	/// </summary>
	private bool					_sitOutNotificationAllowed;
	
	private void OnEnable()
	{
		if (backgroundPanel != null) NGUITools.SetActive(backgroundPanel.gameObject, true);
		if (chatPanel != null) NGUITools.SetActive(chatPanel.gameObject, true);
		if (rewardsPanel != null) NGUITools.SetActive(rewardsPanel.gameObject, true);
		if (turnTimerPanel != null) {
			NGUITools.SetActive(turnTimerPanel.gameObject, true);
			// The timer panel is switched on but the timer view inside it starts hidden.
			if (turnTimer != null) NGUITools.SetActive(turnTimer.gameObject, false);
		}
		if (uiPanel != null) NGUITools.SetActive(uiPanel.gameObject, true);
	}
	
	protected override void Start()
	{
		GameParams.Instance.CurrentSceneName = "Table";
		
		string suffix = GameParams.Instance.resolutionSuffix;
		if (floorTex != null) {
			// The texture path gets the resolution suffix, so suffix "X" loads "Textures/carpet" +
			// "X"; if nothing loads, floorTex keeps its current material.
			Texture2D tex = (Texture2D)Resources.Load("Textures/carpet" + suffix, typeof(Texture2D));
			if (tex != null) {
				floorTex.material = new Material(Shader.Find("Unlit/Transparent Colored"));
				floorTex.material.mainTexture = tex;
			}
		}
		
		base.Start();
		
		_tableData = GameParams.Instance.CurrentTable;
		if (_tableData != null) {
			
			if (_tableData.RoomData != null) {
				RoomData roomData = _tableData.RoomData;
				
				if (tableView != null) {
					tableView.Data = _tableData;
					
					tableView.onClickSit += OnClickSit;
				}
				
				if (tableNameLabel != null) tableNameLabel.text = roomData.Name;
				if (blindsLabel != null) blindsLabel.text = roomData.FormatedStakes();
				if (minBuyinLabel != null) minBuyinLabel.text = roomData.FormatedMinBuyIn();
				if (maxBuyinLabel != null) maxBuyinLabel.text = roomData.FormatedMaxBuyIn();
				
				// Each Start builds a new ChatData keyed by the room id and puts it on the table,
				// replacing any earlier one.
				_tableData.ChatData = new ChatData(roomData.Id);
				if (chatBar != null) chatBar.Data = _tableData.ChatData;
			}
			
			// Stays hidden until OnPlayerStatusUpdate reports a seated local player.
			if (standUpButton != null) NGUITools.SetActive(standUpButton.gameObject, false);
			
			_tableData.onPlayerStatusUpdate += OnPlayerStatusUpdate;
			_tableData.onMarkTurn += OnMarkTurn;
			_tableData.onSetGameOptions += OnSetGameOptions;
			_tableData.onSendGameAction += OnSendGameAction;
			_tableData.onGetGiftOffer += OnGetGiftOffer;
			_tableData.onPlayerRefuseGift += OnPlayerRefuseGift;
			_tableData.onSitIsTaken += OnSitIsTaken;
			_tableData.onClearTable += OnSetDefaultUI; 
			
			// A table that is already synchronized is applied at once; otherwise the first
			// onUpdate applies it. OnDestroy removes onUpdate in both cases.
			if (_tableData.IsSyncronyzed) {
				OnUpdateRoom();
			} else {
				_tableData.onUpdate += OnUpdateRoom;
			}
		}
		
		if (profilePanel != null) {
			profilePanel.onFBConnectAlert += ShowFBConnectPanel;
		}
		
		if (gameOptions != null) {
			gameOptions.onSendGameAction += OnSendGameAction;
		}
		
		if (turnTimer != null) {
			turnTimer.onComplete += OnCompleteTurnTimer;
		}
		
		if (badgeView != null) {
			OnUpdateNotifications();
			
			// This subscription is made only when badgeView exists, but OnDestroy removes it
			// either way, and removing a handler that was never added does nothing.
			GameParams.Instance.onUpdateNotifications += OnUpdateNotifications;
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		GameParams.Instance.onUpdateNotifications -= OnUpdateNotifications;
		
		if (profilePanel != null) {
			profilePanel.onFBConnectAlert -= ShowFBConnectPanel;
		}
		
		if (gameOptions != null) {
			gameOptions.onSendGameAction -= OnSendGameAction;
		}
		
		if (turnTimer != null) {
			turnTimer.onComplete -= OnCompleteTurnTimer;
		}
		
		if (_tableData != null) {
			_tableData.onClearTable -= OnSetDefaultUI; 
			_tableData.onPlayerStatusUpdate -= OnPlayerStatusUpdate;
			_tableData.onMarkTurn -= OnMarkTurn;
			_tableData.onSetGameOptions -= OnSetGameOptions;
			_tableData.onSendGameAction -= OnSendGameAction;
			_tableData.onGetGiftOffer -= OnGetGiftOffer;
			_tableData.onPlayerRefuseGift -= OnPlayerRefuseGift;
			_tableData.onSitIsTaken -= OnSitIsTaken;
			_tableData.onUpdate -= OnUpdateRoom;
			_tableData = null;
		}
		
		if (tableView != null) {
			tableView.onClickSit -= OnClickSit;
		}
	}
	
	private void OnUpdateNotifications()
	{
		if (badgeView != null) {
			// The badge shows only while at least one free-chips notification exists.
			NGUITools.SetActive(badgeView.gameObject, GameParams.Instance.FreeChipsNotifications.Count > 0);
		}
	}
	
	/// <summary>
	/// Resets to the idle layout: hides auto options and any open game options, shows the info bar,
	/// and shows the chat button only when the local player is seated.
	/// </summary>
	private void OnSetDefaultUI()
	{
		PlayerData player = _tableData.MyPlayer();
		
		if (autoOptions != null) {
			NGUITools.SetActive(autoOptions.gameObject, false);
		}
		
		if (gameOptions != null && NGUITools.GetActive(gameOptions.gameObject)) {
			gameOptions.Hide();
		}
		
		if (tableInfoBar != null) {
			NGUITools.SetActive (tableInfoBar, true);
		}
		
		if (chatButton != null) {
			NGUITools.SetActive(chatButton.gameObject, player != null);
		}
	}
	
	private void OnUpdateRoom()
	{
		// Auto-play is used once. The flag is cleared after the seat request, so later updates
		// take the status path.
		if (GameParams.Instance.IsAutoPlay) {
			TakeAnyFreeSit();
			
			GameParams.Instance.IsAutoPlay = false;
		} else if (_tableData != null) {
			OnPlayerStatusUpdate(_tableData.MyPlayer());
		}
	}
	
	private void OnPlayerStatusUpdate(PlayerData player)
	{
		if (standUpButton != null) {
			NGUITools.SetActive(standUpButton.gameObject, player != null);
		}
		
		if (sitOutCbx != null) {
			// Clearing the flag first means that setting isChecked below sends no sit-out message.
			_sitOutNotificationAllowed = false;
			NGUITools.SetActive(sitOutCbx.gameObject, player != null);
			sitOutCbx.isChecked = (player != null)? player.IsSitOut : false;
			_sitOutNotificationAllowed = player != null;
		}
		
		OnSetDefaultUI();
	}
	
	private void OnMarkTurn(int sitNum)
	{
		PlayerData player = _tableData.MyPlayer();
		
		if (player == null) return;
		
		if (player.IsSitOut) return;
		
		// Auto options show only when another seat's turn is marked, the local player holds cards,
		// the room type is not "Bingo" and the table allows them. For example, a player in seat 3
		// with cards, with the turn marked on seat 5, sees auto options and loses the info bar.
		if (player.Sit != sitNum && player.Cards.Count > 0 && _tableData.RoomData.Type != "Bingo" && _tableData.AutoOptionsAllowed) {
			if (autoOptions != null) {
				NGUITools.SetActive(autoOptions.gameObject, true);
				autoOptions.MyPlayer = player;
			}
			
			if (tableInfoBar != null) {
				NGUITools.SetActive (tableInfoBar, false);
			}
			
			if (gameOptions != null && NGUITools.GetActive (gameOptions.gameObject)) {
				gameOptions.Hide();
			}
		}
	}
	
	private void OnCompleteTurnTimer()
	{
		if (gameOptions != null && NGUITools.GetActive(gameOptions.gameObject)) {
			gameOptions.Hide();
		}
	}
	
	private void OnSetGameOptions(IDictionary<int, GameOptionData> options)
	{
		if (_tableData == null || options == null) return;
		
		PlayerData player = _tableData.MyPlayer();
		
		if (player == null) return;
		
		if (autoOptions != null) {
			NGUITools.SetActive(autoOptions.gameObject, false);	
		}
		
		// A single option is read as a rebuy or a buy-chips prompt. If it is neither, only the
		// info bar is shown. Two or more options open the options panel and hide the chat.
		if (options.Count == 1) {
			if (tableInfoBar != null) {
				NGUITools.SetActive (tableInfoBar, true);
			}
			
			if (options.ContainsKey(GameConfig.GA_OPTION_REBUY)) {
				if (buyinPanel != null) {
					buyinPanel.ActionType = "rebuy";
					buyinPanel.Data = _tableData.RoomData;
					// The rebuy keeps the player's current seat.
					buyinPanel.SitNumber = player.Sit;
					NGUITools.SetActive(buyinPanel.gameObject, true);
				}
			} else if (options.ContainsKey(GameConfig.GA_OPTION_BUY_CHIPS)) {
				ShowLowBalancePanel();
			}
		} else {
			if (chatButton != null) {
				NGUITools.SetActive(chatButton.gameObject, false);
			}
			
			if (tableInfoBar != null) {
				NGUITools.SetActive(tableInfoBar, false);
			}
			
			if (gameOptions != null) {
				NGUITools.SetActive(gameOptions.gameObject, true);
				gameOptions.Options = options;
			}
			
			if (chatBar != null) chatBar.Hide();
		}
	}
	
	private void OnSendGameAction(string action, double chips)
	{
		if (_tableData != null) {
			PlayerData player = _tableData.MyPlayer();
			if (player != null) {
				// Any action sent resets the player's queued auto options to a new five-slot
				// array.
				player.AutoOptions = new string[5];
				
				// The player is marked all-in for action "a", or when an amount is given (not -1)
				// that leaves less than one chip. For example, 100 chips and a bet of 99.5 leave
				// 0.5, so the player is all-in.
				if (action == "a" || (chips != -1 && player.Chips - chips < 1)) {
					player.IsAllIn = true;
				}
			}
		}
		
		// While disconnected, the local all-in flag and the UI reset still happen, but no action
		// reaches the server.
		if (SmartFox.Connection != null && SmartFox.Connection.IsConnected()) {
			Hashtable data = new Hashtable();
			data.Add ("_cmd", "act");
			data.Add ("action", action);
			data.Add ("chips", chips);
			SmartFox.Connection.SendXtMessage("gameRoom", "act", data, "xml");
		}
		
		OnSetDefaultUI();
	}
	
	private void OnClickFreeChips()
	{
		// "GameRoom" is added to the navigation path before the FreeChips level loads.
		GameParams.Instance.NavigationPath.Add("GameRoom");
		Application.LoadLevel("FreeChips");
	}
	
	private void OnClickBuyChips()
	{
		OnShowBuyChips();
	}
	
	private void OnClickSit(SitView sit)
	{
		if (sit == null) return;
		
		// An empty seat opens the buy-in only for a player who is not yet seated. An occupied seat
		// opens that player's profile.
		if (sit.Data == null) {
			if (_tableData.MyPlayer() != null) return;
			
			if (buyinPanel != null) {
				buyinPanel.ActionType = "sit";
				buyinPanel.Data = _tableData.RoomData;
				buyinPanel.SitNumber = sit.sitNumber;
				NGUITools.SetActive(buyinPanel.gameObject, true);
			}
		} else {
			if (profilePanel != null) {
				PlayerData player = _tableData.MyPlayer();
				// -1 tells the profile panel that the local player has no seat.
				profilePanel.MySitNum = (player != null) ? player.Sit : -1;
				profilePanel.Player = sit.Data;
				NGUITools.SetActive(profilePanel.gameObject, true);
			}
		}
	}
	
	private void OnActivateSitOut(bool status)
	{
		if (!_sitOutNotificationAllowed) return;
		
		if (_tableData == null) return;
		
		PlayerData player = _tableData.MyPlayer();
		
		if (player != null && SmartFox.Connection != null && SmartFox.Connection.IsConnected()) {
			Hashtable data = new Hashtable();
			data.Add ("_cmd", "sitout");
			// The checkbox state is sent as 1 for sitting out and 0 for returning.
			data.Add ("st", (status)? 1 : 0);
			SmartFox.Connection.SendXtMessage("gameRoom", "sitout", data, "xml");
		}
	}
	
	private void TakeAnyFreeSit()
	{
		UserData userData = UserList.Instance.MyProfile;
		
		int sitNum = _tableData.GetFreeSitNum();
		if (sitNum != -1) {
			if (SmartFox.Connection != null && SmartFox.Connection.IsConnected()) {
				Hashtable data = new Hashtable();
				data.Add ("_cmd", "sit");
				// The buy-in is the room maximum if the user's points cover it, and the minimum
				// otherwise. For example, with a maximum of 2000, a minimum of 200 and 1500
				// points, 200 is sent. The minimum is sent even when the points are below it.
				data.Add ("buyIn", (userData.Points >= _tableData.RoomData.MaxBuyIn)? _tableData.RoomData.MaxBuyIn : _tableData.RoomData.MinBuyIn);
				data.Add ("sitNo", sitNum);
				SmartFox.Connection.SendXtMessage("gameRoom", "sit", data, "xml");
			}
		} else {
			// GetFreeSitNum gives -1 when no seat is free.
			OnAdminMessage("All seats are taken!");
		}
	}
	
	private void OnSitIsTaken(int sitNum)
	{
		// The seat number is not used. The player just sees a message and picks again.
		OnAdminMessage("Sorry, that seat has just been taken, please choose another.");
	}
	
	private void OnGetGiftOffer(GiftOfferData offer)
	{
		if (offer == null) return;
		
		if (giftOfferPanel != null) {
			NGUITools.SetActive(giftOfferPanel.gameObject, true);
			giftOfferPanel.Data = offer;
		}
	}
	
	private void OnPlayerRefuseGift(int userId)
	{
		OnAdminMessage("Your gift is refused.");
	}
	
	private void OnClickChat()
	{
		if (chatBar != null) {
			if (chatBar.IsHidden()) chatBar.Show();
			else chatBar.Hide();
		}
	}
	
	private void OnClickStandUp()
	{
		if (_tableData == null) return;
		
		PlayerData player = _tableData.MyPlayer();
		
		if (player != null) {
			// An all-in player cannot stand. The error sound plays and no request is sent.
			if (player.IsAllIn) {
				if (tableView != null && tableView.audio && tableView.errorSound != null) {
					tableView.audio.PlayOneShot(tableView.errorSound);
				}
				return;
			}
			
			if (SmartFox.Connection != null && SmartFox.Connection.IsConnected()) {
				Hashtable data = new Hashtable();
				data.Add ("_cmd", "standReq");
				data.Add ("sit", player.Sit);
				SmartFox.Connection.SendXtMessage("gameRoom", "standReq", data, "xml");
			}
		}
	}

	protected override void OnClickBack()
	{
		if (_tableData != null) {
			PlayerData player = _tableData.MyPlayer();
			// Leaving is blocked for an all-in player, as standing up is.
			if (player != null && player.IsAllIn) {
				if (tableView != null && tableView.audio && tableView.errorSound != null) {
					tableView.audio.PlayOneShot(tableView.errorSound);
				}
				
				return;
			}
		}
		
		if (SmartFox.Connection != null && SmartFox.Connection.IsConnected()) {
			// Rejoins the lobby room before the base back navigation. Navigation still happens
			// when disconnected, but without the room change.
			SmartFox.Connection.JoinRoom(SFSController.Instance.LobbyRoomId);
		}
		
		base.OnClickBack();
	}
}
