/*
 * Drives the game's table-list lobby as a guest and checks what it shows by matching the text dump
 * in Game.Screen or Game.AllCopies. Game.Do runs script steps such as "send" (a message to a named
 * object), "check" (a toggle), "wait" and "server" (an injected server message). Each test opens
 * the lobby, changes the view, a filter, the sort or the culture, and then reads room names back
 * with Rows or Previews. Some tests also check preferences saved in GameParams, and one checks
 * them again after a restart that keeps the device.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class TablesListTests
{
	/// <summary>
	/// Every test starts here; the first test shows it ends in the SmallLobby2 level with the
	/// default filters and the list view.
	/// </summary>
	static void OpenTablesList()
	{
		Game.LoginAsGuest("Lou");
		Game.Do("send MainLobby OnClickLobby");
	}

	// the room names of the grid view's rows, top down
	static string[] Rows()
	{
		// A dump line such as gridViewItem(Clone)#2/nameLabel  "Harlem" yields Harlem; the
		// optional #n suffix lets repeated clones match as well as the first, unsuffixed one.
		return Regex.Matches(Game.Screen, "gridViewItem\\(Clone\\)(?:#\\d+)?/nameLabel  \"(.*)\"").Select(m => m.Groups[1].Value).ToArray();
	}

	/// <summary>
	/// Room names of the list view's table previews, with the "Room: " prefix of their label
	/// removed.
	/// </summary>
	static string[] Previews()
	{
		return Regex.Matches(Game.Screen, "tablePreview\\(Clone\\)(?:#\\d+)?/roomNameLabel  \"Room: (.*)\"").Select(m => m.Groups[1].Value).ToArray();
	}

	[Fact]
	public void TablesListShowsTheChallengeRoomsAndChoosingOneJoinsIt()
	{
		OpenTablesList();

		// These are the defaults after opening: Normal speed, Challenge type, all seats, no rooms
		// hidden, and the list view toggled on.
		Assert.Equal("SmallLobby2", Application.loadedLevelName);
		string screen = Game.Screen;
		Assert.Contains("SmallLobby2/roomSpeedButton/Label  \"Normal\"", screen);
		Assert.Contains("SmallLobby2/gameTypesButton/Label  \"Challenge\"", screen);
		Assert.Contains("SmallLobby2/roomSitsButton/Label  \"All seats\"", screen);
		Assert.Contains("SmallLobby2/hideRoomsButton/Label  \"Show All\"", screen);
		Assert.Contains("SmallLobby2/tableViewButton  [x]", screen);
		// The list view shows three previews here, while the grid view in the next tests shows
		// five rows for the same filters.
		Assert.Equal(new[] { "Atlantic", "Chinatown", "Harlem" }, Previews());
		Assert.Contains("tablePreview(Clone)/sits3/playerView/nameLabel  \"Enoch\"", screen);

		// The unsuffixed preview clone is the first one, Atlantic, which is the table the game
		// room then names.
		Game.Do("send SmallLobby2/tableView/tableViewGrid/tablePreview(Clone) OnClickPlay", "wait 1");

		Assert.Equal("GameRoom", Application.loadedLevelName);
		Assert.Contains("GameRoom/tableNameLabel  \"Atlantic\"", Game.Screen);
		// The path holds the lobbies passed through on the way to the room, in order.
		Assert.Equal(new[] { "MainLobby", "SmallLobby2" }, GameParams.Instance.NavigationPath);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void RoomsAreFilteredByGameTypeAndSpeed()
	{
		OpenTablesList();
		Game.Do("check SmallLobby2/gridViewButton on");
		Assert.Equal(new[] { "Atlantic", "Chinatown", "Harlem", "Little Italy", "Vegas Strip" }, Rows());

		// Each OnClickGameTypes moves to the next type, so one click shows the Bingo rooms and a
		// second click shows Royal Casino.
		Game.Do("send SmallLobby2 OnClickGameTypes");
		Assert.Equal(new[] { "Bingo Hall" }, Rows());
		Assert.Contains("SmallLobby2/gameTypesButton/Label  \"Bingo\"", Game.Screen);
		Game.Do("send SmallLobby2 OnClickGameTypes");
		Assert.Equal(new[] { "Royal Casino" }, Rows());
		// A third type click plus a speed click shows the Fast rooms, as the speed label confirms.
		Game.Do("send SmallLobby2 OnClickGameTypes", "send SmallLobby2 OnClickRoomSpeed");
		Assert.Equal(new[] { "Brooklyn", "Monte Carlo", "Speakeasy" }, Rows());
		Assert.Contains("SmallLobby2/roomSpeedButton/Label  \"Fast\"", Game.Screen);
	}

	[Fact]
	public void RoomsAreFilteredByTheStakesBracketOfTheirMaxBuyIn()
	{
		OpenTablesList();
		Game.Do("check SmallLobby2/gridViewButton on");

		// Each right click moves to the next stakes bracket; the first one is stored as the
		// room_type preference "beginner".
		Game.Do("send SmallLobby2/typeSelector OnClickRight", "wait 2");
		Assert.Equal("beginner", GameParams.Instance.GetPreference("room_type"));
		Assert.Equal(new[] { "Chinatown", "Harlem", "Little Italy" }, Rows());
		Game.Do("send SmallLobby2/typeSelector OnClickRight", "wait 2");
		Assert.Equal(new[] { "Atlantic" }, Rows());
		Game.Do("send SmallLobby2/typeSelector OnClickRight", "wait 2");
		Assert.Equal(new[] { "Vegas Strip" }, Rows());
		// A fourth bracket click together with Fast speed leaves only Monte Carlo.
		Game.Do("send SmallLobby2/typeSelector OnClickRight", "send SmallLobby2 OnClickRoomSpeed", "wait 2");
		Assert.Equal(new[] { "Monte Carlo" }, Rows());
	}

	[Fact]
	public void RoomsAreFilteredBySeatsAndByHidingEmptyOrFullRooms()
	{
		OpenTablesList();
		Game.Do("check SmallLobby2/gridViewButton on");

		// OnClickSitsNum steps through seat counts; the second step, labelled "6 seats", leaves
		// only Harlem.
		Game.Do("send SmallLobby2 OnClickSitsNum");
		Assert.Equal(new[] { "Atlantic", "Chinatown", "Little Italy", "Vegas Strip" }, Rows());
		Game.Do("send SmallLobby2 OnClickSitsNum");
		Assert.Equal(new[] { "Harlem" }, Rows());
		Assert.Contains("SmallLobby2/roomSitsButton/Label  \"6 seats\"", Game.Screen);
		// By these results, the first hide click ("Hide Empty") drops Chinatown and the second
		// ("Hide Full") drops Harlem.
		Game.Do("send SmallLobby2 OnClickSitsNum", "send SmallLobby2 OnClickHideRooms");
		Assert.Equal(new[] { "Atlantic", "Harlem", "Little Italy", "Vegas Strip" }, Rows());
		Game.Do("send SmallLobby2 OnClickHideRooms");
		Assert.Equal(new[] { "Atlantic", "Chinatown", "Little Italy", "Vegas Strip" }, Rows());
		Assert.Contains("SmallLobby2/hideRoomsButton/Label  \"Hide Full\"", Game.Screen);
		// A third hide click completes the cycle, so all five rooms are back.
		Game.Do("send SmallLobby2 OnClickHideRooms");
		Assert.Equal(5, Rows().Length);
	}

	[Fact]
	public void RoomsAreSortedByTheChosenColumnAndDirection()
	{
		OpenTablesList();
		Game.Do("check SmallLobby2/gridViewButton on");
		SmallLobby2 lobby = Commands.Find("SmallLobby2").GetComponent<SmallLobby2>();
		// The first header is selected from the start, so clicking it again reverses the name
		// order rather than choosing a new column.
		Assert.True(lobby.headers[0].Selected);

		Game.Do("send SmallLobby2/headers0 OnClick");
		Assert.Equal(new[] { "Vegas Strip", "Little Italy", "Harlem", "Chinatown", "Atlantic" }, Rows());
		// Choosing another header sorts by that column and clears the first header's selection;
		// clicking the same header again reverses the order.
		Game.Do("send SmallLobby2/headers2 OnClick");
		Assert.Equal(new[] { "Chinatown", "Vegas Strip", "Atlantic", "Little Italy", "Harlem" }, Rows());
		Assert.False(lobby.headers[0].Selected);
		Game.Do("send SmallLobby2/headers2 OnClick");
		Assert.Equal(new[] { "Harlem", "Little Italy", "Atlantic", "Vegas Strip", "Chinatown" }, Rows());
		Game.Do("send SmallLobby2/headers1 OnClick");
		Assert.Equal(new[] { "Little Italy", "Chinatown", "Harlem", "Atlantic", "Vegas Strip" }, Rows());
		// The last header clicked and its direction are stored as preferences, here column 1 with
		// direction 0.
		Assert.Equal(1, GameParams.Instance.GetPreference("sort_column"));
		Assert.Equal(0, GameParams.Instance.GetPreference("sort_dir"));
	}

	[Fact]
	public void ListAndGridViewsShowTheRoomsAndAGridRowJoinsItsRoom()
	{
		OpenTablesList();
		// After OnClick on the preview with Index 2, the list holds all five previews while the
		// level stays SmallLobby2, so a preview's OnClick does not join its room.
		TablePreview third = Commands.Find("SmallLobby2/tableView/tableViewGrid").GetComponentsInChildren<TablePreview>().Single(p => p.Index == 2);
		third.SendMessage("OnClick");
		Game.Do("wait 2");
		Assert.Equal(new[] { "Atlantic", "Chinatown", "Harlem", "Little Italy", "Vegas Strip" }, Previews());
		Assert.Equal("SmallLobby2", Application.loadedLevelName);

		Game.Do("check SmallLobby2/gridViewButton on");
		string screen = Game.Screen;
		Assert.Contains("SmallLobby2/tableViewButton  [ ]", screen);
		// The trailing space makes this match only the tableView node, not tableViewButton or
		// tableViewGrid.
		Assert.DoesNotContain("SmallLobby2/tableView ", screen);
		Assert.Equal(5, Rows().Length);
		Assert.Equal("grid", GameParams.Instance.GetPreference("lobby_view"));

		Game.Do("check SmallLobby2/tableViewButton on");
		Assert.Empty(Rows());
		Assert.Equal(new[] { "Atlantic", "Chinatown", "Harlem" }, Previews());
		Assert.Equal("list", GameParams.Instance.GetPreference("lobby_view"));

		// Clicking header 0 reverses the name order, which puts Vegas Strip in the top, unsuffixed
		// row; clicking that row joins Vegas Strip.
		Game.Do("check SmallLobby2/gridViewButton on", "send SmallLobby2/headers0 OnClick", "send SmallLobby2/gridView/gridViewTable/gridViewItem(Clone) OnClick", "wait 1");
		Assert.Equal("GameRoom", Application.loadedLevelName);
		Assert.Contains("GameRoom/tableNameLabel  \"Vegas Strip\"", Game.Screen);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheChosenFiltersSortAndViewAreKeptForTheNextStart()
	{
		OpenTablesList();
		// One hide click gives "Hide Empty", and clicking header 2 twice gives its reversed order.
		Game.Do("check SmallLobby2/gridViewButton on", "send SmallLobby2 OnClickHideRooms", "send SmallLobby2/headers2 OnClick", "send SmallLobby2/headers2 OnClick");

		Game.Start(keepDevice: true);
		Game.Do("wait 2", "send MainLobby OnClickLobby");

		string screen = Game.Screen;
		Assert.Contains("SmallLobby2/gridViewButton  [x]", screen);
		Assert.Contains("SmallLobby2/hideRoomsButton/Label  \"Hide Empty\"", screen);
		// This is the reversed header-2 order from the sorting test without Chinatown, which "Hide
		// Empty" removes.
		Assert.Equal(new[] { "Harlem", "Little Italy", "Atlantic", "Vegas Strip" }, Rows());
		Assert.True(Commands.Find("SmallLobby2").GetComponent<SmallLobby2>().headers[2].Selected);
	}

	[Fact]
	public void RefreshAsksTheServerForTheRoomsAgain()
	{
		OpenTablesList();
		// The injected message changes a player count, which shows up as "4 / 9" in Chinatown's
		// row.
		Game.Do("check SmallLobby2/gridViewButton on", "server str nopc%5%4%");
		Assert.Contains("Chinatown", Rows());
		Assert.Contains("gridViewItem(Clone)/playersLabel  \"4 / 9\"", Game.AllCopies);

		// The refresh asks for the list again, so the injected count gives way to "0 / 9" and all
		// five rows remain.
		Game.Do("send SmallLobby2 OnClickRefresh");

		Assert.DoesNotContain("\"4 / 9\"", Game.AllCopies);
		Assert.Contains("gridViewItem(Clone)/playersLabel  \"0 / 9\"", Game.AllCopies);
		Assert.Equal(5, Rows().Length);
	}

	// the server's amounts have a dot decimal, whatever the device's locale
	[Fact]
	public void AmountsWithADotDecimalReadTheSameOnACommaDecimalDevice()
	{
		// Under de-DE the comma is the decimal separator and the dot groups digits, so 100.5 read
		// with that culture would not be a hundred and a half.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			OpenTablesList();
			Game.Do("server xml {\"_cmd\":\"displayRoomList\",\"rooms\":{\"0\":\"Penny Ante,40,0,50,0,0.5,1,Challenge,0,0,100.5,9,0,0,0\"}}",
				"server str roomInfo%1%40%Penny%1500.5%%3%90100%2000.5");

			string screen = Game.Screen;
			Assert.Contains("tablePreview(Clone)/stakesLabel  \"$0.5 / $1\"", screen);
			Assert.Contains("tablePreview(Clone)/maxBuyinLabel  \"Max BuyIn: $100.5\"", screen);
			Assert.Contains("tablePreview(Clone)/sits3/playerView/chipsLabel  \"$1.5K\"", screen);
		}
		finally
		{
			// The culture is restored even when an assertion fails, so later tests run under the
			// culture they started with.
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void StakesBuyInsAndChipsAreShownInShortForm()
	{
		OpenTablesList();
		// Large amounts get a K, M or B suffix; for example, the list view shows a player's chips
		// as $1.5M.
		Assert.Contains("tablePreview(Clone)/sits3/playerView/chipsLabel  \"$1.5M\"", Game.AllCopies);
		Game.Do("check SmallLobby2/gridViewButton on", "send SmallLobby2 OnClickRoomSpeed");

		string screen = Game.AllCopies;
		Assert.Contains("gridViewItem(Clone)/stakesLabel  \"$25M / $50M\"", screen);
		Assert.Contains("gridViewItem(Clone)/minBuyInLabel  \"$500M\"", screen);
		Assert.Contains("gridViewItem(Clone)/maxBuyInLabel  \"$10B\"", screen);
		Assert.Contains("gridViewItem(Clone)/stakesLabel  \"$50 / $100\"", screen);
		Assert.Contains("gridViewItem(Clone)/minBuyInLabel  \"$2K\"", screen);
		// The user's balance is the exception: it is shown in full with a comma thousands
		// separator, not in short form.
		Assert.Contains("SmallLobby2/userView/balanceLabel  \"$55,000\"", screen);
	}
}
