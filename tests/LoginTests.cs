using UnityEngine;
using Xunit;

public class LoginTests
{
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
}
