/*
 * Runs the main lobby screen. On start it lays out the chip package strip and the bottom bar for
 * the current screen width, shows the server name and player count, and refreshes the room and
 * buddy lists. It shows the daily bonus panel and schedules a reminder, and fills the package
 * views once the store has synced. Play now is a chain of callbacks: a room list refresh leads to
 * OnRoomsListUpdated, which collects candidate rooms; PickUpRoomToPlay requests info for one at
 * random; OnRoomDataUpdated then joins that room or retries with the next candidate. Subscriptions
 * on the singletons and the leaderboard panel are removed in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainLobbyScene : BasicScene {
	public UITexture dealerTexture;
	public UIButton playNowButton;
	public UIButton tablesButton;
	public UIButton freeChipsButton;
	public UILabel currentServerLabel;
	public UILabel playersOnlineLabel;
	public BadgeView badgeView;
	
	public UIDraggablePanel gridPanel;
	public UIGrid grid;
	public List<ChipsPackageView> chipsPackages;
	public GameObject chipsPackagesContainer;

	public UIPanel backgroundPanel;
	public GameObject settingsButton;
	public GameObject inviteButton;
	public GameObject friendsShortButton;
	public GameObject friendsLongButton;
	public GameObject userView;
	public GameObject balanceView;
	public GameObject settingsPanelTip;
	public GameObject friendsPanelTip;
	
	public DailyBonusPanel dailyBonusPanel;
	public LeaderboardPanel lbPanel;
	public OnlineFriendsPanel friendsPanel;
	public ServerListPanel serversPanel;
	public SettingsPanel settingsPanel;
	
	/// <summary>
	/// Room waiting for its info response during play now; it is non-null only between
	/// PickUpRoomToPlay and OnRoomDataUpdated, which is why OnDestroy unsubscribes from it.
	/// </summary>
	private RoomData _roomToPlayNow = null;
	/// <summary>
	/// Candidates left over from the last room list scan; each tried room is removed, so a retry
	/// never picks the same room twice.
	/// </summary>
	private IList<RoomData> _suitableRooms = new List<RoomData>();
	
	// Overrides ============================================================
	private void OnEnable() {
		// Re-shows the background panel every time this object is enabled.
		if (backgroundPanel != null) {
			NGUITools.SetActive(backgroundPanel.gameObject, true);
		}
	}
	
	protected override void Start() {
		base.Start();
		
		GameParams.Instance.CurrentSceneName = "Lobby";
		
		InitLogo();
		
		ResizeButtonsList();
		ResizeBottomUI();
		
		ServerData currentServerData = GameParams.Instance.GetCurrentServer();
		if (currentServerLabel != null && currentServerData != null) {
			currentServerLabel.text = currentServerData.Name;
		}
		
		if (playersOnlineLabel != null) {
			// The shown count is UsersOnline times 12, e.g. 150 online gives 1800 before
			// formatting.
			playersOnlineLabel.text = Utility.NumberFormat(SFSController.Instance.UsersOnline * 12) + " Players Online";
		}
		
		RoomList.Instance.Refresh();
		if (GameParams.Instance.IsFBUser()) {
			BuddyList.Instance.Refresh();
		}

		if (lbPanel != null) {
			lbPanel.onFBConnectAlert += this.ShowFBConnectPanel;
		}

		// The flag lives on the GameParams singleton, but it is set only when DailyBonus is
		// present, so a missing bonus means the check runs again on the next Start.
		if (!GameParams.Instance.IsDailyBonusChecked) {
			DailyBonusData dailyBonus = GameParams.Instance.DailyBonus;
			if (dailyBonus != null) {
				ClearAllNotifications();
				
				// When no bonus is available yet, a local Android reminder is scheduled; TimeLeft
				// is multiplied by 60 for the delay, e.g. 30 becomes 1800.
				if (!dailyBonus.IsBonus) {
					string[] randomMessages = new string[]{
						"you can't win if you don't play!",
						"your bonus is waiting for you to collect!",
						"your friends and buddies are playing poker right now!",
						"join your friends and buddies now!",
						"don't be scared, go take your seat back!",
						"get a chip packages and play like a PRO!",
						"get a chip package and get back in the game!",
						"go and get your chips back!"
					};
					// The int overload of Random.Range excludes its upper bound, so the index
					// stays within the eight messages.
					int messageIndex = UnityEngine.Random.Range(0, randomMessages.Length);
					
					UserData me = UserList.Instance.MyProfile;
					if (me != null) {
						string message = me.Name + ", " + randomMessages[messageIndex];
						EtceteraAndroid.scheduleNotification(dailyBonus.TimeLeft * 60, "Daily Bonus", message, message, string.Empty, -1);
					}
				}
				
				if (dailyBonusPanel != null) {
					NGUITools.SetActive(dailyBonusPanel.gameObject, true);
				}
				GameParams.Instance.IsDailyBonusChecked = true;
			}
		}
		
		if (badgeView != null) {
			// Called once to show the current badge state, then again on every notification
			// update.
			OnUpdateNotifications();
			GameParams.Instance.onUpdateNotifications += this.OnUpdateNotifications;
		}

		// If the store has already synced, the views fill now; otherwise they fill when
		// onSyncronized fires after the product list request.
		if (StoreController.Instance.IsSyncronized) {
			OnUpdateChipsPackages();
		} else {
			StoreController.Instance.onSyncronized += this.OnUpdateChipsPackages;
			StoreController.Instance.RequestProductList();
		}
		
		// _prevSceneName comes from the base scene; the promotion shows only when returning from a
		// table and only if it has not been shown already.
		if (_prevSceneName == "Table" && !PromotionController.Instance.IsShown) {
			OnShowPromotionPanel();
		}
	}
	
	private void InitLogo() {
		if (dealerTexture != null) {
			string resolutionSuffix = GameParams.Instance.resolutionSuffix;
			// The texture path depends on the resolution suffix; if loading fails, the texture
			// keeps its existing material.
			Texture2D dealerImage = (Texture2D)Resources.Load("Textures/lobby-bg" + resolutionSuffix, typeof(Texture2D));
			if (dealerImage != null) {
				dealerTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
				dealerTexture.material.mainTexture = dealerImage;
			}
		}
	}
	
	protected override void OnDestroy() {
		_suitableRooms = null;
		
		if (lbPanel != null) {
			lbPanel.onFBConnectAlert -= this.ShowFBConnectPanel;
		}
		
		if (_roomToPlayNow != null) {
			_roomToPlayNow.onUpdate -= this.OnRoomDataUpdated;
			_roomToPlayNow = null;
		}
		RoomList.Instance.onUpdate -= this.OnRoomsListUpdated;
		
		GameParams.Instance.onUpdateNotifications -= this.OnUpdateNotifications;
		StoreController.Instance.onSyncronized -= this.OnUpdateChipsPackages;
		
		EtceteraAndroidManager.notificationReceivedEvent -= this.OnNotificationReceived;
		
		base.OnDestroy();
	}
	
	/// <summary>
	/// Does nothing; ClearAllNotifications subscribes it and OnDestroy removes it.
	/// </summary>
	private void OnNotificationReceived(string obj) {}

	private void ClearAllNotifications() {
        EtceteraAndroidManager.notificationReceivedEvent += this.OnNotificationReceived;
		EtceteraAndroid.checkForNotifications();
	}
	
	// Self ============================================================
	private void ResizeButtonsList() {
		if (grid == null || gridPanel == null) {
			return;
		}
		
		// Screen width in UI units, e.g. 1280 pixels at pixelSize 1 gives 1280.
		int screenWidth = Mathf.RoundToInt(Screen.width * GameParams.Instance.pixelSize);
		Vector3 pos;
		if (playNowButton != null) {
			pos = playNowButton.gameObject.transform.localPosition;
			// Integer division runs before rounding: 1280 / 3 is 426, so play now sits at x -416
			// and free chips at 416.
			pos.x = -Mathf.Round(screenWidth / 3) + 10;
			playNowButton.gameObject.transform.localPosition = pos;
		}
		if (freeChipsButton != null) {
			pos = freeChipsButton.gameObject.transform.localPosition;
			pos.x = Mathf.Round(screenWidth / 3) - 10;
			freeChipsButton.gameObject.transform.localPosition = pos;
		}
		
		// chipsPackages must not be empty, since its count is a divisor. For 1280 and three views,
		// (1270)/3 is 423, so the views land at -423, 0 and 423.
		float cellWidth = -Mathf.Round((screenWidth - 10) / chipsPackages.Count);
		for(int i=0; i<chipsPackages.Count; i++) {
			if (chipsPackages[i] == null) {
				continue;
			}
			pos = chipsPackages[i].gameObject.transform.localPosition;
			pos.x = cellWidth + i * Mathf.Round((screenWidth - 10) / chipsPackages.Count);
			chipsPackages[i].gameObject.transform.localPosition = pos;			
		}
		if (chipsPackagesContainer != null) {
			pos = chipsPackagesContainer.transform.localPosition;
			pos.x = screenWidth;
			chipsPackagesContainer.transform.localPosition = pos;
		}
		
		// The cell width and the clip width both equal the screen width, so the draggable panel
		// shows one cell at a time.
		grid.cellWidth = screenWidth;
		grid.Reposition();
		
		UIPanel panel = gridPanel.gameObject.GetComponent<UIPanel>();
		if (panel != null) {
			Vector4 clipRange = panel.clipRange;
			clipRange.z = Mathf.Round(Screen.width * GameParams.Instance.pixelSize);
			panel.clipRange = clipRange;
		}
	}
	
	private void ResizeBottomUI() {
		float pixelSize = GameParams.Instance.pixelSize;
		// Bottom bar row: 70 units above the bottom edge of the screen.
		Vector3 pos = new Vector3(0, Mathf.RoundToInt(-Screen.height * 0.5f * pixelSize + 70), 0);
		
		// Below 1190 units the short friends button is used; exactly one of the two stays active.
		bool isShortButton = (Screen.width * pixelSize) < 1190;
		GameObject friendsButton = isShortButton ? friendsShortButton : friendsLongButton;
		if (friendsShortButton != null) {
			NGUITools.SetActive(friendsShortButton, isShortButton);
		}
		if (friendsLongButton != null) {
			NGUITools.SetActive(friendsLongButton, !isShortButton);
		}
		
		GameObject[] controls = new GameObject[]{
			userView,
			balanceView,
			friendsButton,
			inviteButton,
			settingsButton
		};
		// Widths line up with controls by index; index 2 is the chosen friends button and is
		// filled in just below.
		int[] sizes = new int[]{
			240,
			360,
			0,
			130,
			100
		};
		sizes[2] = isShortButton ? 120 : 300;
		int ctrlWidth = 0;
		foreach(int size in sizes) {
			ctrlWidth += size;
		}
		// Spare width is split into equal gaps, one per control. At 1280 with the short button,
		// the widths sum to 950, so the gap is (1280-950-10)/5 = 64.
		int diff = Mathf.FloorToInt((Screen.width * pixelSize - ctrlWidth - 10) / sizes.Length);
		
		// Starts at the left edge plus a 5 unit margin and half a gap. Each control is centred by
		// adding half its width, then the other half plus a gap. At pixelSize 1: -640+5+32 = -603,
		// so userView's centre is at -483.
		pos.x = Mathf.FloorToInt(-Screen.width * 0.5f * pixelSize + 5 / pixelSize + diff * 0.5f);
		for(int i=0; i<controls.Length; i++) {
			int halfWidth = Mathf.RoundToInt(sizes[i] * 0.5f);
			pos.x += halfWidth;
			if (controls[i] != null) {
				controls[i].transform.localPosition = pos;
			}
			pos.x += halfWidth + diff;
		}
		
		// Tips are moved to the same x as the buttons they belong to.
		if (settingsButton != null && settingsPanelTip != null) {
			pos = settingsPanelTip.transform.localPosition;
			if (settingsButton != null) {
				pos.x = settingsButton.transform.localPosition.x;
			}
			settingsPanelTip.transform.localPosition = pos;
		}
		if (friendsButton != null && friendsPanelTip != null) {
			pos = friendsPanelTip.transform.localPosition;
			if (friendsButton != null) {
				pos.x = friendsButton.transform.localPosition.x;
			}
			friendsPanelTip.transform.localPosition = pos;
		}
	}
	
	// Custom ============================================================
	private void OnUpdateChipsPackages() {
		// Without payment support, the views and their container stay as they are.
		if (!StoreController.Instance.CanMakePayments()) {
			return;
		}
		
		// Only packages whose Id is in this list are shown.
		IList<string> priceIdList = new List<string>(){
		    "1009",
			"1011",
			"1013"
		};
		List<ChipsPackageData> cpList = new List<ChipsPackageData>();
		IDictionary<string, ChipsPackageData> list = GameParams.Instance.ChipsPackageList;
		int displayCounter = 0;

		// displayCounter counts accepted packages and stops the scan once every view slot is
		// taken. Packages without a store product or with an unlisted Id are skipped.
		foreach (KeyValuePair<string, ChipsPackageData> item in list) {
			if (displayCounter >= chipsPackages.Count) {
				break;
			}
			if (chipsPackages[ displayCounter ] == null) {
				continue;
			}
			if (item.Value.StoreProduct == null) {
				continue;
			}
			if (priceIdList.IndexOf(item.Value.Id) == -1) {
				continue;
			}
			
			cpList.Add(item.Value);
			displayCounter++;
		}
		
		if (cpList.Count > 0 && chipsPackagesContainer != null) {
			// Sorted by chip amount in ascending order, so the first view gets the smallest
			// package.
			cpList.Sort(delegate(ChipsPackageData p1, ChipsPackageData p2) { return p1.Chips.CompareTo(p2.Chips); });
			
			for(displayCounter = 0; displayCounter < cpList.Count; displayCounter++) {
				NGUITools.SetActive(chipsPackages[ displayCounter ].gameObject, true);
				chipsPackages[ displayCounter ].Data = cpList[ displayCounter ];
				chipsPackages[ displayCounter ].onClickBuy += this.OnClickBuy;
			}
			
			NGUITools.SetActive(chipsPackagesContainer, true);
		}
	}
	
	private void OnUpdateNotifications() {
		if (badgeView != null) {
			// The badge is visible only when at least one free chips notification exists.
			int counter = GameParams.Instance.FreeChipsNotifications.Count;
			NGUITools.SetActive(badgeView.gameObject, false);
			if (counter > 0) {
				NGUITools.SetActive(badgeView.gameObject, true);
			}
		}
	}
	
	private void OnClickInviteFriends() {
		if (GameParams.Instance.IsFBUser()) {
			FacebookController.Instance.ShowInviteFriends();
		} else {
			ShowFBConnectPanel("If you wish to play with your friends, you must connect with Facebook!");
		}
	}
	
	private void OnClickLobby() {
		// Records this lobby in the navigation path before switching scenes.
		GameParams.Instance.NavigationPath.Add("MainLobby");
		Application.LoadLevel("SmallLobby2");
	}
	
	private void OnClickFreeChips() {
		GameParams.Instance.NavigationPath.Add("MainLobby");
		Application.LoadLevel("FreeChips");
	}
	
	private void OnClickBuyChips() {
		OnShowBuyChips();
	}

	private void OnClickBuy(ChipsPackageView package){
		if (package != null && package.Data != null) {
			// Buys a single unit of the package, using its store id.
			StoreController.Instance.PurchaseProduct(package.Data.IdForStore(), 1);
		}
	}
	
	private void OnClickLeaderboard() {
		if (lbPanel != null) {
			NGUITools.SetActive(lbPanel.gameObject, !NGUITools.GetActive(lbPanel.gameObject));
		}
	}
	
	private void OnClickChangeServer() {
		if (serversPanel != null) {
			// An open server list closes through its own OnClose rather than being deactivated
			// directly.
			if (NGUITools.GetActive(serversPanel.gameObject)) {
				serversPanel.OnClose();
			} else {
				NGUITools.SetActive(serversPanel.gameObject, true);
			}
		}
	}
	
	private void OnClickPlayNow() {
		if (playNowButton != null) {
			// The button stays disabled and the progress dialog stays up while the play-now chain
			// runs. Each failure path re-enables the button and hides the dialog.
			playNowButton.isEnabled = false;
		}
		
		string progressDialogMessage = "Loading...";
		EtceteraAndroid.showProgressDialog(string.Empty, progressDialogMessage);
		// One-shot subscription, removed as the first step of OnRoomsListUpdated.
		RoomList.Instance.onUpdate += this.OnRoomsListUpdated;
		RoomList.Instance.Refresh();
	}
	
	private void OnClickOnlineFriends() {
		if (GameParams.Instance.IsFBUser()) {
			if (friendsPanel != null) {
				bool isStateShowed = NGUITools.GetActive(friendsPanel.gameObject);
				NGUITools.SetActive(friendsPanel.gameObject, !isStateShowed);
			}
		} else {
			ShowFBConnectPanel("If you wish to see online buddies, you must connect with Facebook!");
		}
	}
	
	private void OnClickSettings() {
		if (settingsPanel != null) {
			bool isStateShowed = NGUITools.GetActive(settingsPanel.gameObject);
			NGUITools.SetActive(settingsPanel.gameObject, !isStateShowed);
		}
	}
	
	private void OnRoomsListUpdated() {
		RoomList.Instance.onUpdate -= this.OnRoomsListUpdated;
		
		UserData profile = UserList.Instance.MyProfile;
		// Without a profile the balance cannot be checked, so play now gives up.
		if (profile == null) {
			if (playNowButton != null) {
				playNowButton.isEnabled = true;
			}
			EtceteraAndroid.hideProgressDialog();
			return;
		}
		
		_suitableRooms.Clear();
		IDictionary<int, RoomData> list = RoomList.Instance.Rooms;
		RoomData room = null;
		foreach (KeyValuePair<int, RoomData> item in list) {
			room = item.Value;
			// A candidate is a Challenge room with at least one player and at least two free
			// seats, with a buy-in the player can afford. For example, MaxPlayers 9 accepts 1 to 7
			// players.
			if (room.Type == "Challenge" && (room.PlayersCount > 0 && room.PlayersCount < room.MaxPlayers - 1) && room.MinBuyIn <= profile.Points) {
				_suitableRooms.Add(room);
			}
		}
		
		PickUpRoomToPlay();
	}
	
	private void PickUpRoomToPlay() {
		if (_suitableRooms.Count == 0) {
			if (playNowButton != null) {
				playNowButton.isEnabled = true;
			}
			
			EtceteraAndroid.hideProgressDialog();
			OnAdminMessage("Room, where you can play right now, is not found!\nPlease try later...");
			return;
		}
		
		// Picked at random and removed from the list, so later retries move on to other rooms.
		int roomNum = UnityEngine.Random.Range(0, _suitableRooms.Count);
		_roomToPlayNow = _suitableRooms[roomNum];
		_suitableRooms.RemoveAt(roomNum);
		_roomToPlayNow.onUpdate += this.OnRoomDataUpdated;
		// The reply arrives through the room's onUpdate, which calls OnRoomDataUpdated.
		RoomList.Instance.RequestRoomInfo(_roomToPlayNow.Id);
	}
	
	private void OnRoomDataUpdated() {
		if (_roomToPlayNow == null) {
			return;
		}
		_roomToPlayNow.onUpdate -= this.OnRoomDataUpdated;
		// Rechecks against the fresh data with a looser rule: one free seat is enough. For
		// example, MaxPlayers 9 accepts up to 8 players.
		if (_roomToPlayNow.PlayersCount > 0 && _roomToPlayNow.PlayersCount < _roomToPlayNow.MaxPlayers) {
			if (SmartFox.Connection != null && SmartFox.Connection.IsConnected()) {
				GameParams.Instance.NavigationPath.Add("MainLobby");
				// The auto-play flag is set before the join request is sent.
				GameParams.Instance.IsAutoPlay = true;
				SmartFox.Connection.JoinRoom(_roomToPlayNow.Name);
			} else {
				// Without a connection the attempt ends here, and no other candidate is tried.
				if (playNowButton != null) {
					playNowButton.isEnabled = true;
				}
				EtceteraAndroid.hideProgressDialog();
			}
			_roomToPlayNow = null;
		} else {
			_roomToPlayNow = null;
			// The room emptied or filled in the meantime, so the next candidate is tried. When
			// none are left, this ends with the not-found message.
			PickUpRoomToPlay();
		}
	}
	
	protected override void OnClickBack() {
		// Back from the main lobby quits the application.
		Application.Quit();
	}
}
