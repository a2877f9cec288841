using System;
using System.Linq;
using BackendStandIn;
using Prime31;
using SmartFoxStandIn;
using UnityEngine;
using Xunit;

public class LoginTests
{
	[Fact]
	public void StartShowsTheLoginScreenSizedFromTheScreenWidth()
	{
		// The width is changed before Game.Start. The finally block puts 1280 back even when an
		// assertion throws, so later tests do not start on the narrow screen.
		Engine.ScreenWidth = 800;
		try
		{
			Game.Start();

			Assert.Equal("@2x", GameParams.Instance.resolutionSuffix);
			Assert.Equal(1.5f, GameParams.Instance.pixelSize);
			Assert.Equal(1080, Commands.Find("UI Root").GetComponent<UIRoot>().manualHeight);
			Assert.Contains("Login/statusLabel  \"Play on the largest platform in the world!\"", Game.Screen);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Engine.ScreenWidth = 1280;
		}
	}

	[Fact]
	public void GuestLogsInToTheMainLobbyWithTheServersProfile()
	{
		Game.LoginAsGuest("Bob");

		Assert.Equal("MainLobby", Application.loadedLevelName);
		Assert.Equal("Bob", UserList.Instance.MyProfile.ShortName);
		string screen = Game.Screen;
		Assert.Contains("MainLobby/userView/nameLabel  \"Bob\"", screen);
		Assert.Contains("MainLobby/userView/balanceLabel  \"$" + Utility.NumberFormat(UserList.Instance.MyProfile.Points) + "\"", screen);
		Assert.Contains("Players Online", screen);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AnEmptyNameIsRefusedBeforeAnythingIsSent()
	{
		Game.Start();
		// The bare type command leaves the name blank. The empty UserHash and user_name preference
		// show the refusal happens before any login request is made or any name is saved.
		Game.Do("send Login OnClickNorsalinConnect", "type Login/guestLoginPanel/nameInput", "send Login/guestLoginPanel OnClickOk", "wait 2");

		Assert.Equal("Login", Application.loadedLevelName);
		Assert.Contains("adminMsgPanel(Clone)/messageLabel  \"Please type the correct username!\"", Game.Screen);
		Assert.Equal(string.Empty, GameParams.Instance.UserHash);
		Assert.Equal(string.Empty, GameParams.Instance.GetPreference("user_name"));
	}

	[Fact]
	public void ARememberedNameLogsInByItselfAtTheNextStart()
	{
		Game.LoginAsGuest("Rita");
		// The name saved at login is read back after the keepDevice restart, and the game logs in
		// after a wait with no input.
		Assert.Equal("Rita", GameParams.Instance.GetPreference("user_name"));

		Game.Start(keepDevice: true);
		Assert.Contains("Login/statusLabel", Game.Screen);
		Game.Do("wait 2");

		Assert.Equal("MainLobby", Application.loadedLevelName);
		Assert.Contains("MainLobby/userView/nameLabel  \"Rita\"", Game.Screen);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ARefusedLoginSaysSoAndTheGuestCanTryAgain()
	{
		Game.Start();
		Game.Do("send Login OnClickNorsalinConnect", "type Login/guestLoginPanel/nameInput Eve");
		// the game server no longer knows the session the back end handed out
		BackendController.OnGetMobileInitResponseDelegate expire = () => BackendServer.Players.Find(p => p.Id == GameParams.Instance.UserId).Hash = "expired";
		BackendController.Instance.onGetMobileInitResponse += expire;
		Game.Do("send Login/guestLoginPanel OnClickOk", "wait 2");

		Assert.Equal("Login", Application.loadedLevelName);
		Assert.Contains("Login/statusLabel  \"Login to poker server is failed!\\nUnknown player or wrong hash\"", Game.Screen);
		Assert.False(SFSController.Instance.IsConnected());

		// Removing the handler leaves the hash alone on the retry. No type command is sent, and
		// the lobby still shows Eve, so the name typed before is reused.
		BackendController.Instance.onGetMobileInitResponse -= expire;
		Game.Do("send Login OnClickNorsalinConnect", "send Login/guestLoginPanel OnClickOk", "wait 2");
		Assert.Equal("MainLobby", Application.loadedLevelName);
		Assert.Contains("MainLobby/userView/nameLabel  \"Eve\"", Game.Screen);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AFailedConnectionSaysSoAndTheGuestCanTryAgain()
	{
		Game.Start();
		// With every game server stopped, the connect step fails. The screen must drop the
		// progress indicator and show the connect button again.
		GameServer.StopAll();
		Game.Do("send Login OnClickNorsalinConnect", "type Login/guestLoginPanel/nameInput Eve", "send Login/guestLoginPanel OnClickOk", "wait 2");

		string screen = Game.Screen;
		Assert.Contains("Login/statusLabel  \"Connect to poker server is failed!", screen);
		Assert.DoesNotContain("Login/progressIndicator", screen);
		Assert.Contains("Login/connectNorsalinButton  [button]", screen);

		// One more click must reopen the guest panel, which shows the failure leaves the Login
		// scene usable.
		Game.Do("send Login OnClickNorsalinConnect");
		Assert.Contains("Login/guestLoginPanel/nameInput", Game.Screen);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void FacebookLoginGoesThroughTheSignInToTheLobbyAndIsRemembered()
	{
		// Signs in through the Facebook helper. The asserts that follow check the stored id, the
		// logged sign-in, and that a keepDevice restart reaches the lobby again without input.
		Game.LoginWithFacebook();

		Assert.Equal("MainLobby", Application.loadedLevelName);
		Assert.True(GameParams.Instance.IsFBUser());
		Assert.Equal(FacebookAccount.Id, GameParams.Instance.GetPreference("user_fb_id"));
		Assert.Contains("MainLobby/userView/nameLabel  \"" + FacebookAccount.FirstName + "\"", Game.Screen);
		Assert.Contains(Engine.DeviceLog, d => d.StartsWith("Facebook login"));

		Game.Start(keepDevice: true);
		Game.Do("wait 2");
		Assert.Equal("MainLobby", Application.loadedLevelName);
		Assert.Equal(FacebookAccount.FirstName, UserList.Instance.MyProfile.Name);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AGuestWhoConnectsWithFacebookIsMergedIntoTheAccount()
	{
		Game.Start();
		Game.Do("send Login OnClickNorsalinConnect", "type Login/guestLoginPanel/nameInput Tom", "send Login/guestLoginPanel OnClickOk", "wait 2");
		// The device id is what links the guest's backend record to this device.
		string deviceId = GameParams.Instance.GetPreference("device_id").ToString();
		// Before the merge, sums the chips of every backend player on this device or holding the
		// Facebook id. The merged record must then hold that combined total.
		long chips = BackendServer.Players.Where(p => p.DeviceId == deviceId || p.FbId == FacebookAccount.Id).Sum(p => p.Chips);

		Game.Do("send MainLobby OnClickInviteFriends");
		Assert.Contains("facebookConnectPanel(Clone)/messageLabel  \"If you wish to play with your friends, you must connect with Facebook!\"", Game.Screen);
		// Connecting from the panel must leave a single backend record for the device, now
		// carrying the Facebook id, with IsSwappingLogin cleared.
		Game.Do("send facebookConnectPanel(Clone) OnClickFBConnect", "wait 2");

		Assert.Equal("MainLobby", Application.loadedLevelName);
		Assert.True(GameParams.Instance.IsFBUser());
		Assert.False(GameParams.Instance.IsSwappingLogin);
		Player merged = BackendServer.Players.Single(p => p.DeviceId == deviceId);
		Assert.Equal(FacebookAccount.Id, merged.FbId);
		Assert.Equal(chips, merged.Chips);
		string screen = Game.Screen;
		Assert.Contains("MainLobby/userView/nameLabel  \"" + FacebookAccount.FirstName + "\"", screen);
		Assert.Contains("MainLobby/userView/balanceLabel  \"$" + Utility.NumberFormat(chips) + "\"", screen);
		Assert.Empty(Engine.Exceptions);
	}
}
