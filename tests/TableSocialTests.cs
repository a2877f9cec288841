/*
 * Tests the table's social features: chat bubbles and the chat list, profile panel tabs, buddies
 * and gifts. Each test seats the player with Table.Sit, which refreshes the shared Table fields.
 * It then pushes server messages (say, xml, object) and UI sends through Game.Do and asserts on
 * Game.AllCopies, the table's ChatData, UserList and BuddyList. Server messages name their sender
 * by user id, so the other seated player's UserId is read from Table.Data before each push.
 */
using System.Linq;
using SmartFoxClientAPI;
using SmartFoxClientAPI.Data;
using UnityEngine;
using Xunit;

public class TableSocialTests
{
	const string Chat = "GameRoom/chatBar";
	const string Profile = "GameRoom/profilePanel";
	/// <summary>
	/// Bubble ends with the two spaces that separate a path from its text, so appending a quoted
	/// message forms a full screen line.
	/// </summary>
	const string Bubble = "GameRoom/tableView/chatPanel/chatBubble(Clone)/messageLabel  ";

	[Fact]
	public void TypedShortcutAndOthersMessagesShowInBubblesAndTheChatList()
	{
		Table.Sit();
		PlayerData other = Table.Data.Players[Table.Other];
		Game.Do("send " + Chat + " OnClickKeyboard", "type " + Chat + "/inputLabel Hello table");
		Assert.Contains(Bubble + "\"Hello table\"", Game.AllCopies);

		// The shortcut sends its text as a chat line, and server say makes the other player speak.
		// Reopening the keyboard then shows the chat list.
		Game.Do("send " + Chat + "/shortcutsList/grid/shortcutView(Clone) OnClickShortcut", "server say " + other.UserId + " Welcome, Bob");
		Game.Do("send " + Chat + " OnClickKeyboard");
		string screen = Game.AllCopies;
		Assert.Contains(Bubble + "\"Good Game\"", screen);
		// This player keeps one bubble, so the shortcut replaces the typed message's bubble. The
		// list keeps all three lines in order with speaker names.
		Assert.DoesNotContain(Bubble + "\"Hello table\"", screen);
		Assert.Contains(Bubble + "\"Welcome, Bob\"", screen);
		Assert.Contains(Chat + "/chatList  \"Bob: Hello table\\nBob: Good Game\\n" + other.Name + ": Welcome, Bob\"", screen);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void OnlyTheTablesRoomAndItsPlayersReachTheChat()
	{
		Table.Sit();
		int userId = Table.Data.Players[Table.Other].UserId;
		// Three messages that must all be dropped: one for the next room id, one from a user id no
		// seated player has, and one that is only spaces. After a second, no message is stored and
		// no bubble is drawn.
		SFSEvent.onPublicMessage("Another room", new User(userId, "x"), Table.Room + 1);
		SFSEvent.onPublicMessage("A watcher", new User(userId + 1000, "y"), Table.Room);
		SFSEvent.onPublicMessage("  ", new User(userId, "x"), Table.Room);
		Game.Do("wait 1");
		Assert.Empty(Table.Data.ChatData.Messages);
		Assert.DoesNotContain("chatBubble", Game.AllCopies);
	}

	[Fact]
	public void APlayersProfileShowsTheirLevelClubAndTabs()
	{
		Table.Sit();
		PlayerData other = Table.Data.Players[Table.Other];
		// The up message sets the player's XP to the same Xp and stat 7 to 3. The expTab later
		// shows One Pair won 3 times.
		Game.Do("server xml {\"_cmd\":\"up\",\"uid\":" + other.UserId + ",\"sit\":" + Table.Other + ",\"pt\":1,\"pr\":" + other.Xp + ",\"inx\":7,\"nv\":\"3\"}",
			"send " + Table.Seat(Table.Other) + " OnPlayerClick", "wait 1");
		UserData user = UserList.Instance.GetUserData(other.UserId);
		string screen = Game.AllCopies;
		Assert.Contains(Profile + "/nameLabel  \"Name: " + other.Name + "\"", screen);
		Assert.Contains(Profile + "/balanceLabel  \"Chips: $" + Utility.NumberFormatRound(user.Points) + "\"", screen);
		// The level label shows the index computed from the XP, while levelNameLabel uses the
		// level stored on UserData.
		Assert.Contains(Profile + "/levelLabel  \"" + GameConfig.GetLevelIdxByXP((int)other.Xp) + "\"", screen);
		Assert.Contains(Profile + "/levelNameLabel  \"" + GameConfig.xpLevels[user.Level].Value + "\"", screen);
		Assert.Contains(Profile + "/clubNameLabel  \"Club: [333333][" + other.ClubName + "]\"", screen);
		Assert.Contains(Profile + "/giftsTab  (GiftsTab)", screen);

		// Checking a tab button changes which tab is on screen: achievements replace gifts, then
		// experience replaces achievements.
		Game.Do("check " + Profile + "/achievTabButton on");
		Assert.Contains(Profile + "/achievTab/grid/tileView(Clone)/nameLabel  \"Rockets\"", Game.AllCopies);
		Assert.DoesNotContain(Profile + "/giftsTab  (GiftsTab)", Game.AllCopies);

		Game.Do("check " + Profile + "/expTabButton on");
		screen = Game.AllCopies;
		Assert.DoesNotContain(Profile + "/achievTab  (AchievementTab)", screen);
		Assert.Contains(Profile + "/expTab/currXPLabel  \"" + Utility.NumberFormatRound(other.Xp) + "\"", screen);
		Assert.Contains(Profile + "/expTab/expView(Clone)/nameLabel  \"One Pair\"", screen);
		// Count matches whole lines, so this proves exactly one won label of 3 rather than just
		// that one is present.
		Assert.Equal(1, Table.Count(screen, Profile + "/expTab/expView(Clone)/wonLabel  \"3\""));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AFacebookPlayerAddsAndRemovesABuddy()
	{
		Table.Sit(true);
		// Takes the first seat whose player has a Facebook id and is not this player. First throws
		// if no such player is at the table.
		int sit = Table.Data.Players.First(p => p.Value.FbID.Length > 0 && p.Key != Table.Me).Key;
		string fbId = Table.Data.Players[sit].FbID;
		Game.Do("send " + Table.Seat(sit) + " OnPlayerClick", "wait 1");
		ProfilePanel panel = Commands.Find(Profile).GetComponent<ProfilePanel>();
		Assert.True(panel.addBuddyButton.gameObject.activeSelf);

		// OnClickBuddy toggles. The first click adds the buddy and swaps the add button for
		// remove, and the second click removes the buddy again.
		Game.Do("send " + Profile + " OnClickBuddy", "wait 1");
		Assert.True(BuddyList.Instance.IsMyBuddy(fbId));
		Assert.False(panel.addBuddyButton.gameObject.activeSelf);
		Assert.True(panel.removeBuddyButton.gameObject.activeSelf);

		Game.Do("send " + Profile + " OnClickBuddy", "wait 1");
		Assert.False(BuddyList.Instance.IsMyBuddy(fbId));
		Assert.True(panel.addBuddyButton.gameObject.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AGuestIsAskedToConnectWithFacebookForBuddiesAndGifts()
	{
		Table.Sit();
		// A guest opening a Facebook player's profile sees no gift tiles. The buddy click opens
		// the connect panel instead of adding a buddy.
		int sit = Table.Data.Players.First(p => p.Value.FbID.Length > 0).Key;
		Game.Do("send " + Table.Seat(sit) + " OnPlayerClick", "wait 1");
		Assert.DoesNotContain("giftTile", Game.AllCopies);
		Game.Do("send " + Profile + " OnClickBuddy");
		Assert.Contains("facebookConnectPanel(Clone)", Game.AllCopies);
		Assert.False(BuddyList.Instance.IsMyBuddy(Table.Data.Players[sit].FbID));
	}

	// Alex gives a gift to himself: the offer comes back to him from the server as to any player
	[Fact]
	public void AGiftIsOfferedAcceptedPaidOnceAndShownAtTheSeat()
	{
		Table.Sit(true);
		// Buying the first gift tile closes the profile. The offer then comes back from the server
		// with the Facebook player named as the giver.
		Game.Do("send " + Table.Seat(Table.Me) + " OnPlayerClick", "wait 1", "send " + Profile + "/giftsTab/grid/giftTile(Clone) OnClickBuy");
		string offer = Game.AllCopies;
		Assert.DoesNotContain(Profile, offer);
		Assert.Contains("GameRoom/giftOfferPanel/giverNameLabel  \"Alex\"", offer);
		Assert.Contains("GameRoom/giftOfferPanel/giftNameLabel  \"Espresso\"", offer);
		Assert.Contains("GameRoom/giftOfferPanel/icon  <gift-espresso>", offer);

		double balance = UserList.Instance.MyProfile.Points;
		Game.Do("send GameRoom/giftOfferPanel OnClickAccept");
		Assert.Contains("GameRoom/tableView/rewardsPanel/giftView(Clone)  <gift-espresso>", Game.AllCopies);
		Assert.DoesNotContain("giftOfferPanel", Game.AllCopies);
		// Accepting draws the gift at the seat and takes 500 exactly once. A second charge would
		// leave balance - 1000.
		Assert.Equal(balance - 500, UserList.Instance.MyProfile.Points);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AnOfferFromAnotherPlayerCanBeRefusedAndSoCanMine()
	{
		Table.Sit();
		PlayerData other = Table.Data.Players[Table.Other];
		// Pushes a Martini offer from the other player's user id. Refusing closes the panel
		// without drawing a gift, and a refuse message from that player shows the refusal notice.
		Game.Do("server object " + other.UserId + " {\"_cmd\":\"gift\",\"itemId\":3,\"itemName\":\"Martini\",\"pic\":\"" + GameConfig.ICONS_HOST
			+ "gift-martini.png\",\"bonus\":25,\"sit\":" + Table.Other + "}");
		Assert.Contains("GameRoom/giftOfferPanel/giverNameLabel  \"" + other.Name + "\"", Game.AllCopies);
		Assert.Contains("GameRoom/giftOfferPanel/receiverNameLabel  \"Bob\"", Game.AllCopies);
		Game.Do("send GameRoom/giftOfferPanel OnClickRefuse");
		Assert.DoesNotContain("giftOfferPanel", Game.AllCopies);
		Assert.DoesNotContain("giftView", Game.AllCopies);

		Game.Do("server object " + other.UserId + " {\"_cmd\":\"refuse\"}");
		Assert.Contains("\"Your gift is refused.\"", Game.AllCopies);
	}

	[Fact]
	public void OnlySeatedPlayersBuyGifts()
	{
		Table.Sit(true);
		// After standing up the player holds no seat, so buying from another player's profile is
		// refused with a message and no offer appears.
		Game.Do("send GameRoom OnClickStandUp", "send " + Table.Seat(Table.Other) + " OnPlayerClick", "wait 1",
			"send " + Profile + "/giftsTab/grid/giftTile(Clone) OnClickBuy");
		Assert.Contains("\"Only players can buy gifts!\"", Game.AllCopies);
		Assert.DoesNotContain("giftOfferPanel", Game.AllCopies);
	}

	[Fact]
	public void AGiftIsPaidOnceAfterVisitingAnotherTable()
	{
		Table.Sit();
		int other = Table.Data.Players[Table.Other].UserId;
		// Escape leaves the table and Play Now joins one again. The late accepted message must
		// still take the 500 exactly once.
		Game.Do("key Escape", "wait 1", "send MainLobby OnClickPlayNow", "wait 2");
		double balance = UserList.Instance.MyProfile.Points;
		Game.Do("server object " + other + " {\"_cmd\":\"accepted\",\"itemId\":\"1\"}");
		Assert.Equal(balance - 500, UserList.Instance.MyProfile.Points);
	}
}
