using System;
using System.Linq;
using UnityEngine;
using Xunit;

// leaderboard, online friends, change server, settings, buy chips; and the rules they rest on
public class LobbyPanelsTests
{
	/// <summary>
	/// Paths of the first tile copy. Nth leaves index 0 as it is and adds "#2" for the third copy.
	/// </summary>
	const string Servers = "MainLobby/serversPanel/grid/serverTile(Clone)";
	const string Settings = "MainLobby/settingsPanel/grid/itemView(Clone)";

	static string Nth(string path, int index)
	{
		return index == 0 ? path : path + "#" + index;
	}

	[Fact]
	public void LeaderboardShowsFriendsWorldAndCountryTops()
	{
		Game.LoginWithFacebook();
		// The friends tab is expected to list only the Facebook friends, so the world leader must
		// be absent.
		Game.Do("send MainLobby OnClickLeaderboard", "check MainLobby/lbPanel/friendsCbx on");
		string friends = Game.Screen;
		Assert.Contains("/nameLabel  \"Luca\"", friends);
		Assert.Contains("/nameLabel  \"Alex\"", friends);
		Assert.DoesNotContain("Don Vito", friends);

		Game.Do("check MainLobby/lbPanel/worldCbx on");
		string world = Game.Screen;
		Assert.Contains("MainLobby/lbPanel/grid/lbTile(Clone)/nameLabel  \"Don Vito\"", world);
		Assert.Contains("MainLobby/lbPanel/grid/lbTile(Clone)/rangeLabel  \"#1\"", world);
		// Ticking world unticks friends, and later country unticks world, so at most one of the
		// tabs is checked.
		Assert.Contains("MainLobby/lbPanel/friendsCbx  [ ]", world);

		Game.Do("check MainLobby/lbPanel/countryCbx on");
		string country = Game.Screen;
		Assert.Contains("/nameLabel  \"Sonny\"", country);
		Assert.DoesNotContain("Luca", country);
		Assert.Contains("MainLobby/lbPanel/worldCbx  [ ]", country);
		Assert.Empty(Engine.Exceptions);
	}

	// buddies come with the Facebook login; Vito sits at Royal Casino on Las Vegas
	[Fact]
	public void OnlineFriendsAreListedWithTheirServerRemovedAndJoinedAtTheirTable()
	{
		Game.LoginWithFacebook();
		// Switches to the first server tile and waits three seconds for the reconnection before
		// opening the friends list.
		Game.Do("send MainLobby OnClickChangeServer", "send " + Servers + " OnClickServer", "wait 3", "send MainLobby OnClickOnlineFriends");
		string screen = Game.Screen;
		Assert.Contains("MainLobby/friendsPanel/grid/friendTile(Clone)/nameLabel  \"Vito\"", screen);
		Assert.Contains("MainLobby/friendsPanel/grid/friendTile(Clone)/serverLabel  \"Las Vegas\"", screen);
		Assert.Contains("MainLobby/friendsPanel/grid/friendTile(Clone)#1/serverLabel  \"Atlantic City\"", screen);
		Assert.Contains("MainLobby/friendsPanel/grid/friendTile(Clone)#2/nameLabel  \"Sonny\"", screen);

		Game.Do("send MainLobby/friendsPanel/grid/friendTile(Clone)#2 OnClickRemove");
		Assert.DoesNotContain("Sonny", Game.Screen);
		// Removing the third friend drops him both from the screen and from BuddyList.
		Assert.False(BuddyList.Instance.IsMyBuddy("100001000000004"));

		// Joining the first friend must load GameRoom at his table, with him in seat 0.
		Game.Do("send MainLobby/friendsPanel/grid/friendTile(Clone) OnClickJoin", "wait 1");
		Assert.Equal("GameRoom", Application.loadedLevelName);
		Assert.Contains("GameRoom/tableNameLabel  \"Royal Casino\"", Game.Screen);
		Assert.Contains("GameRoom/tableView/sits0/playerView/nameLabel  \"Vito\"", Game.Screen);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AnotherServerReconnectsThroughTheLoginTheSameOneSaysSo()
	{
		Game.LoginAsGuest("Bob");
		Game.Do("send MainLobby OnClickChangeServer");
		Assert.Contains(Nth(Servers, 2) + "/nameLabel  \"Macau\"", Game.Screen);

		// With server ids 1 to 3, id 1 picks tile 1 and ServerList[2], and id 3 wraps to tile 0
		// and ServerList[1]. So the pick is another server as long as tile i shows ServerList[i +
		// 1].
		int next = GameParams.Instance.CurrentServerId % 3;
		ServerData server = GameParams.Instance.ServerList[next + 1];
		Game.Do("send " + Nth(Servers, next) + " OnClickServer", "wait 3");
		Assert.Contains("MainLobby/currentServerLabel  \"" + server.Name + "\"", Game.Screen);
		// The socket's port matching the chosen server shows the reconnection actually happened.
		Assert.Equal(server.Port, SmartFox.Connection.port);

		// Choosing the current server again must only show the message, with no wait, and stay in
		// MainLobby.
		Game.Do("send MainLobby OnClickChangeServer", "send " + Nth(Servers, next) + " OnClickServer");
		Assert.Contains("adminMsgPanel(Clone)/messageLabel  \"You are already on the server " + server.Name + "!\"", Game.Screen);
		Assert.Equal("MainLobby", Application.loadedLevelName);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SettingsOpenTheirServicesToggleSoundAndVibrationAndLogInWithFacebook()
	{
		Game.LoginAsGuest("Bob");
		string[] items = { "More Games", "Feedback", "Rate Us", "Log In", "Sound On", "Vibrate On" };
		Game.Do("send MainLobby OnClickSettings");
		for (int i = 0; i < items.Length; i++) Assert.Contains(Nth(Settings, i) + "/nameLabel  \"" + items[i] + "\"", Game.Screen);

		// Item 1 is Feedback, which is expected to log an email composer.
		Game.Do("send " + Nth(Settings, 1) + " OnClickItem");
		// Rate Us, Sound, Vibrate, then More Games, with settings opened again before each. Ending
		// on More Games leaves its promotion panel on screen for the check below.
		foreach (int item in new[] { 2, 4, 5, 0 })
		{
			Game.Do("send MainLobby OnClickSettings", "send " + Nth(Settings, item) + " OnClickItem", "wait 1");
		}
		Assert.Contains(Engine.DeviceLog, d => d.StartsWith("email composer: to support@feedback.example"));
		Assert.Contains(Engine.DeviceLog, d => d.StartsWith("review dialog"));
		Assert.Equal("0", GameParams.Instance.GetPreference("sounds"));
		Assert.Equal("0", GameParams.Instance.GetPreference("vibration"));
		Assert.Contains("promotionPanel(Clone)/nameLabels0  \"Slots Mafia\"", Game.Screen);
		Game.Do("send MainLobby OnClickSettings");
		Assert.Contains(Nth(Settings, 4) + "/nameLabel  \"Sound Off\"", Game.Screen);
		Assert.Contains(Nth(Settings, 5) + "/nameLabel  \"Vibrate Off\"", Game.Screen);

		// Item 3, Log In, must switch the guest to the Facebook account while staying in the
		// lobby.
		Game.Do("send " + Nth(Settings, 3) + " OnClickItem", "wait 3");
		Assert.Equal("MainLobby", Application.loadedLevelName);
		Assert.True(GameParams.Instance.IsFBUser());
		Assert.Contains("MainLobby/userView/nameLabel  \"Alex\"", Game.Screen);
		Assert.Empty(Engine.Exceptions);
	}

	// the billing stand-in answers unpaid
	[Fact]
	public void BuyChipsListsPackagesWithPricesAndAnUnpaidPurchaseIsRefused()
	{
		Game.LoginAsGuest("Bob");
		double before = UserList.Instance.MyProfile.Points;
		Game.Do("send MainLobby OnClickBuyChips");
		string screen = Game.Screen;
		Assert.Contains("buyChipsPanel(Clone)/packages0/chipsAmountLabel  \"200,000 Chips\"", screen);
		Assert.Contains("buyChipsPanel(Clone)/packages2/moneyAmountLabel  \"$9.99\"", screen);
		Assert.Contains("buyChipsPanel(Clone)/packages6/chipsIcon  <chips-package-1015>", screen);

		// Package 2 is 1,200,000 chips for $9.99. The refusal must be logged, shown as a message,
		// close the panel and leave the balance unchanged.
		Game.Do("send buyChipsPanel(Clone)/packages2 OnClickBuy");
		Assert.Contains("Google Play: buy 1,200,000 Chips (Poker Mafia) for $9.99 - payment declined", Engine.DeviceLog);
		Assert.Contains("adminMsgPanel(Clone)/messageLabel  \"Purchase is failed!\\nunpaid\"", Game.Screen);
		Assert.DoesNotContain("buyChipsPanel", Game.Screen);
		Assert.Equal(before, UserList.Instance.MyProfile.Points);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PaidPurchaseIsVerifiedByTheBackEndAndTheBalanceAskedAgain()
	{
		Game.LoginAsGuest("Bob");
		double before = UserList.Instance.MyProfile.Points;
		// The finally switches paying off again, so later tests get declined purchases even if the
		// command throws.
		GoogleIAB.PayForTest(true);
		try
		{
			// The lobby's own first package button is used; its 200000 chips are what the balance
			// must gain.
			Game.Do("send MainLobby/chipsPackages0 OnClickBuy", "wait 1");
		}
		finally
		{
			GoogleIAB.PayForTest(false);
		}
		Assert.Equal(before + 200000, UserList.Instance.MyProfile.Points);
		Assert.DoesNotContain("adminMsgPanel", Game.Screen);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void WhereTheStoreCannotSellBuyChipsSaysSo()
	{
		Game.LoginAsGuest("Bob");
		// With an empty Google Play key the store cannot sell, so only the message appears and the
		// package panel never opens.
		GameParams.Instance.GooglePlayPublicKey = string.Empty;
		Game.Do("send MainLobby OnClickBuyChips");
		Assert.Contains("adminMsgPanel(Clone)/messageLabel  \"You cannot make payments! Please check your account settings and parental control...\"", Game.Screen);
		Assert.DoesNotContain("buyChipsPanel", Game.Screen);
	}

	[Fact]
	public void GuestsAreAskedToConnectWithFacebookForFriendsTopsAndBuddies()
	{
		Game.LoginAsGuest("Bob");
		// For a guest the country tab shows the hint, the world tab does not, and the friends tab
		// shows it again with no tiles.
		Game.Do("send MainLobby OnClickLeaderboard", "check MainLobby/lbPanel/countryCbx on");
		Assert.Contains("MainLobby/lbPanel/hintLabel  \"To see top players you must log in with Facebook!\"", Game.Screen);
		Game.Do("check MainLobby/lbPanel/worldCbx on");
		Assert.DoesNotContain("hintLabel", Game.Screen);
		Game.Do("check MainLobby/lbPanel/friendsCbx on");
		Assert.Contains("MainLobby/lbPanel/hintLabel  \"To see top players you must log in with Facebook!\"", Game.Screen);
		Assert.DoesNotContain("lbTile", Game.Screen);

		// Online friends asks a guest to connect with Facebook instead of opening the friends
		// panel.
		Game.Do("send MainLobby OnClickOnlineFriends");
		Assert.Contains("facebookConnectPanel(Clone)", Game.Screen);
		Assert.DoesNotContain("friendsPanel", Game.Screen);
		Assert.Empty(Engine.Exceptions);
	}
}
