/*
 * Tests server-driven messages and navigation around the lobby and tables. The areas covered are
 * admin messages, lost connections and reconnects, the restart notice, panel close transitions,
 * the back key with NavigationPath, Facebook invites and the rebuy flow. Each test logs in with
 * the Game helpers and drives the client with Game.Do commands such as server admin, server lost,
 * send, key Escape and wait. It then asserts on Game.Screen, the SmartFox connection, GameParams
 * and Engine.DeviceLog.
 */
using SmartFoxClientAPI;
using UnityEngine;
using Xunit;

public class MessagesTests
{
	[Fact]
	public void AdminMessageIsShownAndALostConnectionLeadsBackThroughTheLogin()
	{
		Game.LoginAsGuest("Bob");
		Game.Do("server admin Tournament at 8 pm");
		Assert.Contains("adminMsgPanel(Clone)/messageLabel  \"Tournament at 8 pm\"", Game.Screen);
		Game.Do("send adminMsgPanel(Clone) OnClickOk");
		Assert.DoesNotContain("adminMsgPanel(Clone)", Game.Screen);

		// Keeps the old connection and the server name. The reconnect can then be checked to be a
		// new, connected object on the same port and the same server.
		SmartFoxClient lost = SmartFox.Connection;
		string server = GameParams.Instance.GetCurrentServer().Name;
		Game.Do("server lost");
		Assert.Contains("adminMsgPanel(Clone)/messageLabel  \"Connection to poker server is lost!\\nPress OK to reconnect...\"", Game.Screen);
		// OK on the lost-connection message leads back to MainLobby within one second of waiting.
		// The chips packages line shows the lobby content is there again.
		Game.Do("send adminMsgPanel(Clone) OnClickOk", "wait 1");
		Assert.Equal("MainLobby", Application.loadedLevelName);
		Assert.NotSame(lost, SmartFox.Connection);
		Assert.True(SmartFox.Connection.IsConnected());
		Assert.Equal(lost.port, SmartFox.Connection.port);
		Assert.Contains("MainLobby/currentServerLabel  \"" + server + "\"", Game.Screen);
		Assert.Contains("MainLobby/chipsPackages0/chipsAmountLabel  \"200,000 Chips\"", Game.Screen);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void RestartingMessageDisconnectsInsteadOfBeingShown()
	{
		Game.LoginAsGuest("Bob");
		// This Restarting... message is never displayed. The client drops the connection instead,
		// leaving SmartFox.Connection null, and shows the lost-connection text.
		Game.Do("server admin Restarting... in 5 minutes");
		string screen = Game.Screen;
		Assert.DoesNotContain("Restarting", screen);
		Assert.Contains("Connection to poker server is lost!", screen);
		Assert.Null(SmartFox.Connection);
	}

	// a panel with a transition stays until the transition has played back, then closes
	[Fact]
	public void PanelClosesOnlyWhenItsTransitionHasPlayedBack()
	{
		Game.LoginAsGuest("Bob");
		FacebookConnectPanel prefab = Commands.Find("MainLobby").GetComponent<MainLobbyScene>().facebookConnectPanel;
		// The fade is added to the prefab's container before the panel is created, so the
		// instantiated clone carries it. It runs from 0 over 2 seconds, so the panel is fully
		// visible after the two-second wait.
		TweenAlpha fade = prefab.container.gameObject.AddComponent<TweenAlpha>();
		fade.from = 0f;
		fade.duration = 2f;
		Game.Do("send MainLobby OnClickInviteFriends", "wait 2");
		UIPanel container = Commands.Find("facebookConnectPanel(Clone)").GetComponent<FacebookConnectPanel>().container;
		Assert.Equal(1f, container.alpha);

		// Closing plays the fade back. Partway through, the alpha must lie between 0.3 and 0.7
		// with the panel still present, and one more second must remove it.
		Game.Do("send facebookConnectPanel(Clone) OnClickClose");
		Assert.InRange(container.alpha, 0.3f, 0.7f);
		Assert.Contains("facebookConnectPanel(Clone)", Game.Screen);
		Game.Do("wait 1");
		Assert.DoesNotContain("facebookConnectPanel(Clone)", Game.Screen);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BackKeyReturnsToThePreviousSceneAndFromATableLeavesTheRoom()
	{
		Game.LoginAsGuest("Bob");
		Game.Do("send MainLobby OnClickLobby", "key Escape");
		Assert.Equal("MainLobby", Application.loadedLevelName);

		Game.Do("send MainLobby OnClickPlayNow", "wait 1");
		Assert.Equal("GameRoom", Application.loadedLevelName);
		// At the table some of the 55,000 sits as seat chips. Escape leaves the room, and the
		// balance must be the full 55,000 again.
		Assert.True(UserList.Instance.MyProfile.Points < 55000);
		Game.Do("key Escape");
		Assert.Equal("MainLobby", Application.loadedLevelName);
		Assert.Contains("MainLobby/userView/balanceLabel  \"$55,000\"", Game.Screen);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void NavigationPathIsAStackAndBackInTheMainLobbyQuits()
	{
		Game.LoginAsGuest("Bob");
		Game.Do("send MainLobby OnClickLobby", "send SmallLobby2/tableView/tableViewGrid/tablePreview(Clone) OnClickPlay", "wait 1");
		Assert.Equal("GameRoom", Application.loadedLevelName);
		// Joining from SmallLobby2 pushes both scenes and each Escape pops one. Escape in
		// MainLobby with an empty path writes quit to the device log.
		Assert.Equal(new[] { "MainLobby", "SmallLobby2" }, GameParams.Instance.NavigationPath);
		Game.Do("key Escape");
		Assert.Equal("SmallLobby2", Application.loadedLevelName);
		Game.Do("key Escape");
		Assert.Equal("MainLobby", Application.loadedLevelName);
		Assert.Empty(GameParams.Instance.NavigationPath);
		Game.Do("key Escape");
		Assert.Contains("quit", Engine.DeviceLog);
	}

	[Fact]
	public void GuestsAreAskedToConnectWithFacebookAndFacebookUsersGetTheInviteDialog()
	{
		Game.LoginAsGuest("Bob");
		Game.Do("send MainLobby OnClickInviteFriends");
		Assert.Contains("facebookConnectPanel(Clone)/messageLabel  \"If you wish to play with your friends, you must connect with Facebook!\"", Game.Screen);
		// A guest gets the connect panel and no apprequests dialog. After a Facebook login, the
		// same click opens the dialog instead.
		Assert.DoesNotContain(Engine.DeviceLog, l => l.StartsWith("Facebook apprequests"));

		Game.LoginWithFacebook();
		Game.Do("send MainLobby OnClickInviteFriends");
		Assert.Contains(Engine.DeviceLog, l => l.StartsWith("Facebook apprequests dialog: message: Join my Poker Club"));
		Assert.DoesNotContain("facebookConnectPanel(Clone)", Game.Screen);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void RebuyWithoutTheMinimumBuyInStandsUpAndOffersChips()
	{
		Game.LoginAsGuest("Bob");
		Game.Do("send MainLobby OnClickPlayNow", "wait 1");
		TableData table = GameParams.Instance.CurrentTable;
		// The rebuy message carries the room id and the player's seat. With enough balance it
		// opens only the buy-in panel.
		string rebuy = "server str userRebuyOption%" + table.RoomData.Id + "%" + table.MyPlayer().Sit;
		Game.Do(rebuy);
		Assert.Contains("GameRoom/buyinPanel  (BuyinPanel)", Game.Screen);
		Assert.DoesNotContain("lowBalancePanel(Clone)", Game.Screen);

		// After a pointsUpdate of 500, the same rebuy stands the player up and brings the
		// low-balance panel, whose Buy Chips button opens the chips packages.
		Game.Do("server str pointsUpdate%" + table.RoomData.Id + "%500", rebuy);
		Assert.Null(table.MyPlayer());
		Game.Do("send lowBalancePanel(Clone) OnClickBuyChips");
		string screen = Game.Screen;
		Assert.DoesNotContain("lowBalancePanel(Clone)", screen);
		Assert.Contains("buyChipsPanel(Clone)/packages0/chipsAmountLabel  \"200,000 Chips\"", screen);
		Assert.Empty(Engine.Exceptions);
	}
}
