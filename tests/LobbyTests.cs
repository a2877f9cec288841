/*
 * Drives the game through its lobby and checks the rendered screen text, the loaded scene and the
 * player's state. Each test logs in a new guest with Game.LoginAsGuest. It then feeds UI sends,
 * key presses, waits and pushed server messages to Game.Do. Assertions run on Game.Screen lines
 * made of an object path, two spaces and the quoted label. The Play Now tests push a pointsUpdate
 * before clicking, and the assertions then narrow the rooms the guest may land in.
 */
using System.Linq;
using System.Text.RegularExpressions;
using BackendStandIn;
using UnityEngine;
using Xunit;

public class LobbyTests
{
	/// <summary>
	/// Finds the backend game server whose port matches the live SmartFox connection. Single throws
	/// if no server matches, or if more than one does, so the lobby test also fails when the
	/// connected port is not unique among the configured servers.
	/// </summary>
	static string ConnectedServerName()
	{
		return BackendServer.GameServers.Single(s => s.Port == SmartFox.Connection.port).Name;
	}

	[Fact]
	public void MainLobbyShowsServerPlayerDailyBonusAndChipsPackages()
	{
		Game.LoginAsGuest("Nina");

		string screen = Game.Screen;
		// A screen line puts two spaces between the object path and its quoted text, so each
		// expected string repeats that spacing exactly.
		Assert.Contains("MainLobby/currentServerLabel  \"" + ConnectedServerName() + "\"", screen);
		Assert.Contains("MainLobby/playersOnlineLabel  \"252 Players Online\"", screen);
		Assert.Contains("MainLobby/userView/nameLabel  \"Nina\"", screen);
		Assert.Contains("MainLobby/userView/balanceLabel  \"$55,000\"", screen);
		Assert.Contains("MainLobby/userView/levelLabel  \"Lvl 1\"", screen);
		// A new guest has no free-chips notifications, so no badge is drawn. TimeLeftLabel is
		// absent too, because the next test shows it appears only after the bonus has been
		// collected.
		Assert.DoesNotContain("MainLobby/badgeView", screen);
		Assert.Contains("MainLobby/dailyBonusPanel/BaseChipsLabel  \"$5K\"", screen);
		Assert.Contains("MainLobby/dailyBonusPanel/TotalDailyLabel  \"$5,000\"", screen);
		Assert.DoesNotContain("TimeLeftLabel", screen);
		Assert.Contains("MainLobby/chipsPackages0/chipsAmountLabel  \"200,000 Chips\"", screen);
		Assert.Contains("MainLobby/chipsPackages1/moneyAmountLabel  \"$9.99\"", screen);
		Assert.Contains("MainLobby/chipsPackages2/chipsIcon  <chips-package-1013>", screen);
		// Exactly three chips packages are expected: indexes 0 to 2 exist and index 3 must not.
		Assert.DoesNotContain("MainLobby/chipsPackages3/", screen);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheDailyBonusPanelShowsOncePerLoginAndTheTimeToTheNextBonus()
	{
		Game.LoginAsGuest("Olga");
		// Closes the bonus panel, opens the lobby list and backs out with Escape. Returning to
		// MainLobby in the same session must not show the panel again.
		Game.Do("send MainLobby/dailyBonusPanel OnClickClose", "send MainLobby OnClickLobby", "key Escape");
		Assert.Equal("MainLobby", Application.loadedLevelName);
		Assert.DoesNotContain("dailyBonusPanel", Game.Screen);

		// keepDevice restarts with the stored preferences, so the remembered guest logs back in
		// and the bonus panel comes back with a countdown.
		Game.Start(keepDevice: true);
		Game.Do("wait 2");
		string screen = Game.Screen;
		// The pattern accepts 1430 to 1449 minutes, about a full day less the time spent logging
		// in and waiting. The total is now $10,000, against $5,000 at the first login.
		Assert.Matches("MainLobby/dailyBonusPanel/TimeLeftLabel  \"14[34]\\d Mins to FREE daily chips!\"", screen);
		Assert.Contains("MainLobby/dailyBonusPanel/TotalDailyLabel  \"$10,000\"", screen);
		// The device log must hold an entry timed 86300 to 86499 seconds ahead for this guest, the
		// same interval as the label's roughly 1440 minutes.
		Assert.Contains(Engine.DeviceLog, d => Regex.IsMatch(d, "in 86[34]\\d\\d s: Daily Bonus - Olga, "));
	}

	[Fact]
	public void FreeChipsNotificationsShowOnTheBadge()
	{
		Game.LoginAsGuest("Quinn");

		// A pushed ticket raises the badge to 1. A bonus card whose aw field is 0 leaves it at 1,
		// and one whose aw is 1 raises it to 2.
		Game.Do("server xml {\"_cmd\":\"onTicket\",\"tik\":1000000}");
		Assert.Contains("MainLobby/badgeView/numLabel  \"1\"", Game.Screen);
		Game.Do("server xml {\"_cmd\":\"onBonusCard\",\"nh\":\"1-5\",\"aw\":0,\"cS\":\"1-5\"}");
		Assert.Contains("MainLobby/badgeView/numLabel  \"1\"", Game.Screen);
		Game.Do("server xml {\"_cmd\":\"onBonusCard\",\"nh\":\"1-5,2-9\",\"aw\":1,\"cS\":\"2-9\"}");
		Assert.Contains("MainLobby/badgeView/numLabel  \"2\"", Game.Screen);

		// The count must survive leaving MainLobby and coming back to it.
		Game.Do("send MainLobby OnClickLobby", "key Escape");
		Assert.Equal("MainLobby", Application.loadedLevelName);
		Assert.Contains("MainLobby/badgeView/numLabel  \"2\"", Game.Screen);
	}

	[Fact]
	public void PlayNowJoinsASuitableChallengeTableAndTakesASeatWithTheMaxBuyIn()
	{
		Game.LoginAsGuest("Rick");

		Game.Do("send MainLobby OnClickPlayNow", "wait 2");

		Assert.Equal("GameRoom", Application.loadedLevelName);
		RoomData room = GameParams.Instance.CurrentTable.RoomData;
		Assert.Contains(room.Name, new[] { "Little Italy", "Speakeasy", "Brooklyn" });
		// The whole max buy-in leaves the 55,000 starting balance. For example, a 10,000 max
		// buy-in leaves 45,000 in the profile.
		Assert.Equal(55000 - room.MaxBuyIn, UserList.Instance.MyProfile.Points);
		string screen = Game.Screen;
		// Captures the seat path prefix of whichever seat shows the guest's name. An empty group
		// means the guest was not seated at all.
		string playerView = Regex.Match(screen, "(GameRoom/tableView/sits\\d/playerView/)nameLabel  \"Rick\"").Groups[1].Value;
		Assert.NotEqual(string.Empty, playerView);
		Assert.Contains(playerView + "chipsLabel  \"$" + Utility.NumberFormatRound(room.MaxBuyIn) + "\"", screen);
		// Joining straight from MainLobby pushes only MainLobby onto the path that Escape later
		// unwinds.
		Assert.Equal(new[] { "MainLobby" }, GameParams.Instance.NavigationPath);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PlayNowWithLessThanTheMaxBuyInSitsWithTheMinBuyInWhereItIsAffordable()
	{
		Game.LoginAsGuest("Sam");
		// Pushes a pointsUpdate of 1500 before Play Now. The assertions then expect one of the two
		// cheaper rooms and a deduction of 1,000, so the profile ends at 55,000 - 1,000 = 54,000.
		Game.Do("server str pointsUpdate%1%1500%");

		Game.Do("send MainLobby OnClickPlayNow", "wait 2");

		Assert.Equal("GameRoom", Application.loadedLevelName);
		RoomData room = GameParams.Instance.CurrentTable.RoomData;
		Assert.Contains(room.Name, new[] { "Little Italy", "Speakeasy" });
		Assert.Equal(55000 - 1000, UserList.Instance.MyProfile.Points);
	}

	[Fact]
	public void PlayNowWithNoSuitableTableSaysSoAndStaysInTheLobby()
	{
		Game.LoginAsGuest("Tina");
		// With 500 pushed instead, no room qualifies. The scene stays MainLobby, an admin message
		// explains why, and the Play Now button is left enabled for another try.
		Game.Do("server str pointsUpdate%1%500%");

		Game.Do("send MainLobby OnClickPlayNow", "wait 2");

		Assert.Equal("MainLobby", Application.loadedLevelName);
		Assert.Contains("adminMsgPanel(Clone)/messageLabel  \"Room, where you can play right now, is not found!\\nPlease try later...\"", Game.Screen);
		Assert.True(Commands.Find("MainLobby/playNowButton").GetComponent<UIButton>().isEnabled);
	}
}
