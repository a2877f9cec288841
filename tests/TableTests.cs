/*
 * Tests a poker table from the seated player's side: buy-in, sit-out and leaving, rebuys, dealt
 * hands, bets, side pots, winners, the action buttons and timer, auto options and rewards. The
 * static Table helper seats the player through Play Now. It records the table data, the room id
 * and two seat numbers in static fields that both table test classes use, so every test calls
 * Table.Sit first to refresh them. Table.Str turns templates into pushed server str messages by
 * filling {0}, {1} and {2} from those fields. The tests then assert on TableData and
 * Game.AllCopies.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Bob (a guest, or Alex with Facebook) plays now and sits at a table with another player; the server's messages are
// pushed as the host's "server str" lines: {0} the room, {1} Bob's seat, {2} the other player's seat.
public static class Table
{
	/// <summary>
	/// Set only by Sit, so these fields hold whatever table the most recent Sit reached.
	/// </summary>
	public static TableData Data;
	/// <summary>
	/// Room is the room id, Me is this player's seat, and Other is the first occupied seat other
	/// than Me found among the Players keys.
	/// </summary>
	public static int Room, Me, Other;

	public static void Sit(bool facebook = false)
	{
		if (facebook)
		{
			Game.LoginWithFacebook();
		}
		else
		{
			Game.LoginAsGuest("Bob");
		}
		Game.Do("send MainLobby OnClickPlayNow", "wait 2");
		Data = GameParams.Instance.CurrentTable;
		Room = Data.RoomData.Id;
		Me = Data.MyPlayer().Sit;
		// First throws if the player sits alone, so Sit needs at least one other player at the
		// table it joins.
		Other = Data.Players.Keys.First(s => s != Me);
	}

	public static string Str(params string[] messages)
	{
		// Each template is formatted with Room, Me and Other in that order. For example,
		// userLost%{0}%{2} in room 5 with the other player in seat 3 becomes server str
		// userLost%5%3. Returns Game.Do's result so callers can search it.
		return Game.Do(messages.Select(m => "server str " + string.Format(m, Room, Me, Other)).ToArray());
	}

	public static string Seat(int sit)
	{
		// The seat number is appended to sits with no separator, matching the paths on screen.
		return "GameRoom/tableView/sits" + sit;
	}

	public static int Count(string screen, string line)
	{
		// Splits on newlines and counts the lines equal to line once trailing spaces are trimmed.
		// A line that only contains the text is not counted.
		return screen.Split('\n').Count(l => l.TrimEnd() == line);
	}
}

public class TableTests
{
	const string Options = "GameRoom/gameOptions";

	[Fact]
	public void BobSitsWithTheBuyinPanelSitsOutAndLeaves()
	{
		Table.Sit();
		// Finds the first seat from 0 to MaxPlayers - 1 with no player. First throws if the table
		// is full.
		int free = Enumerable.Range(0, Table.Data.RoomData.MaxPlayers).First(s => !Table.Data.Players.ContainsKey(s));
		Game.Do("send GameRoom OnClickStandUp", "send " + Table.Seat(free) + " OnPlayClick");
		string screen = Game.AllCopies;
		double balance = UserList.Instance.MyProfile.Points;
		Assert.Contains("GameRoom/buyinPanel/balanceLabel  \"$" + Utility.NumberFormat(balance) + "\"", screen);
		Assert.Contains("GameRoom/buyinPanel/minBuyinLabel  \"$" + Utility.NumberFormat(Table.Data.RoomData.MinBuyIn, 0) + "\"", screen);
		Assert.Contains("GameRoom/buyinPanel/maxBuyinLabel  \"$" + Utility.NumberFormat(Table.Data.RoomData.MaxBuyIn, 0) + "\"", screen);

		// Slider 0 picks the minimum buy-in, so the seat chips equal MinBuyIn and the balance
		// drops by that much.
		Game.Do("slide GameRoom/buyinPanel/amountSlider 0", "send GameRoom/buyinPanel OnClickBuyin");
		Assert.Equal(free, Table.Data.MyPlayer().Sit);
		Assert.Equal(Table.Data.RoomData.MinBuyIn, Table.Data.MyPlayer().Chips);
		Assert.Equal(balance - Table.Data.RoomData.MinBuyIn, UserList.Instance.MyProfile.Points);
		Assert.Contains(Table.Seat(free) + "/playerView/nameLabel  \"Bob\"", Game.AllCopies);

		Game.Do("check GameRoom/sitOutCbx on");
		Assert.True(Table.Data.MyPlayer().IsSitOut);
		Assert.Contains(Table.Seat(free) + "/gameAction/actionView  <sit-out-action>", Game.AllCopies);

		// Leaving gives back the seat's chips, so the balance returns to its value before the
		// buy-in.
		Game.Do("key Escape", "wait 1");
		Assert.Equal("MainLobby", Application.loadedLevelName);
		Assert.Equal(balance, UserList.Instance.MyProfile.Points);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ASeatTakenBeforeTheBuyinArrivesIsRefused()
	{
		Table.Sit();
		Game.Do("send GameRoom OnClickStandUp");
		// the server told of the player leaving, but someone sat there again before Bob's buy-in arrived
		Table.Str("userLost%{0}%{2}");
		// Choosing the freed seat and confirming must leave the player unseated.
		Game.Do("send " + Table.Seat(Table.Other) + " OnPlayClick", "send GameRoom/buyinPanel OnClickBuyin");

		Assert.Null(Table.Data.MyPlayer());
		Assert.Contains("\"Sorry, that seat has just been taken, please choose another.\"", Game.AllCopies);
	}

	[Fact]
	public void ABrokePlayerRebuysOrStandsUp()
	{
		Table.Sit();
		// An all-in that leaves 0 chips, followed by a rebuy option, marks the seat as re-buy.
		// Buying in at the minimum clears IsRebuy.
		Table.Str("allin%{0}%{1}%10000%0", "userRebuyOption%{0}%{1}");
		Assert.Contains(Table.Seat(Table.Me) + "/gameAction/actionView  <re-buy-action>", Game.AllCopies);
		Game.Do("slide GameRoom/buyinPanel/amountSlider 0", "send GameRoom/buyinPanel OnClickBuyin");
		Assert.Equal(Table.Data.RoomData.MinBuyIn, Table.Data.MyPlayer().Chips);
		Assert.False(Table.Data.MyPlayer().IsRebuy);

		Table.Str("allin%{0}%{1}%10000%0", "userRebuyOption%{0}%{1}");
		// Cancelling the rebuy stands the player up.
		Game.Do("send GameRoom/buyinPanel OnClickCancel");
		Assert.Null(Table.Data.MyPlayer());

		// too poor for this table: stood up and offered chips
		Game.Do("send " + Table.Seat(Table.Me) + " OnPlayClick", "send GameRoom/buyinPanel OnClickBuyin");
		// The pointsUpdate to 10 arrives between the all-in and the rebuy option, so the option
		// meets that balance.
		Table.Str("allin%{0}%{1}%10000%0", "pointsUpdate%{0}%10", "userRebuyOption%{0}%{1}");
		Assert.Null(Table.Data.MyPlayer());
		Assert.Contains("lowBalancePanel(Clone)", Game.AllCopies);
	}

	[Fact]
	public void TheBuyinIsLimitedByTheBalance()
	{
		Table.Sit();
		RoomData room = Table.Data.RoomData;
		// One above the minimum caps the buy-in panel's maximum at the balance. For a 1,000
		// minimum, the max label shows $1,001.
		double between = room.MinBuyIn + 1;
		Table.Str("allin%{0}%{1}%10000%0", "pointsUpdate%{0}%" + between, "userRebuyOption%{0}%{1}");
		Assert.Contains("GameRoom/buyinPanel/maxBuyinLabel  \"$" + Utility.NumberFormat(between, 0) + "\"", Game.AllCopies);
		Game.Do("send GameRoom/buyinPanel OnClickCancel");

		// One below the minimum hides the buy-in button and shows the not-enough-chips message.
		Table.Str("pointsUpdate%{0}%" + (room.MinBuyIn - 1));
		Game.Do("send " + Table.Seat(Table.Me) + " OnPlayClick");
		Assert.False(Commands.Find("GameRoom/buyinPanel").GetComponent<BuyinPanel>().buyinButton.gameObject.activeSelf);
		Assert.Contains("\"You do not have enough chips to play at this table!\"", Game.AllCopies);
	}

	[Fact]
	public void AWholeHandIsShownFromTheServersMessages()
	{
		Table.Sit();
		string me = Table.Seat(Table.Me), other = Table.Seat(Table.Other);
		// turnChanged names the dealer seat, dealHoles deals this player's two cards, and
		// postBlind records the other seat's blind with its remaining chips. By the screen
		// assertions below, 14 with 1 and 13 with 1 show as the heart ace and the heart king.
		Table.Str("turnChanged%{0}%{2}", "dealHoles%{0}%{1}%14%1%13%1%{2}", "postBlind%{0}%{2}%50%950");
		Assert.Contains(other + "/gameAction/actionView  <blind-action>", Game.AllCopies);
		Table.Str("postBlind%{0}%{1}%100%900", "markTurn%{0}%{2}");
		string dealt = Game.AllCopies;
		Assert.Equal(Table.Other, Table.Data.DealerSit);
		Assert.Contains("GameRoom/tableView/turnTimerPanel/playerCard(Clone)  <cards-heart-ace>", dealt);
		Assert.Contains("GameRoom/tableView/turnTimerPanel/playerCard(Clone)  <cards-heart-king>", dealt);
		// At least two card backs stand for the other player's hidden cards. More players at the
		// table add more.
		Assert.True(Table.Count(dealt, "GameRoom/tableView/playerCard(Clone)  <cards-back>") >= 2);
		// markTurn for the other seat removes its blind marker, while the blind itself stays as a
		// $50 pile.
		Assert.DoesNotContain(other + "/gameAction", dealt);
		Assert.Contains("GameRoom/tableView/chipsPile(Clone)/amountLabel  \"$50\"", dealt);
		Assert.Contains("GameRoom/tableView/turnTimer  (TurnTimerView)", dealt);

		// After the call, makePot gathers $200, and flop, street and river fill the five community
		// cards. The turn timer is gone by then.
		Table.Str("call%{0}%{2}%100%900", "makePot%{0}%1%200", "flop%{0}%14%2%9%0%5%3", "street%{0}%8%1", "river%{0}%2%0");
		string board = Game.AllCopies;
		Assert.Contains("GameRoom/tableView/chipsPile(Clone)/amountLabel  \"$200\"", board);
		Assert.DoesNotContain("GameRoom/tableView/turnTimer  (TurnTimerView)", board);
		Assert.Contains("GameRoom/tableView/communityCards0  <cards-spade-ace>", board);
		Assert.Contains("GameRoom/tableView/communityCards3  <cards-heart-eight>", board);
		Assert.Contains("GameRoom/tableView/communityCards4  <cards-club-two>", board);

		// Str's output is joined with AllCopies so the fold marker can be matched in either.
		Assert.Contains(other + "/gameAction/actionView  <fold-action>", Table.Str("fold%{0}%{2}") + Game.AllCopies);
		// winners pays this seat, leaving it 1100 chips, and names the hand in a chat bubble. The
		// chip piles are cleared.
		string won = Table.Str("winners%{0}%3%11414090805%0%{1}%1100%14%1%13%1") + Game.AllCopies;
		Assert.Contains(me + "/gameAction/actionView  <winner-action>", won);
		Assert.Contains("chatBubble(Clone)/messageLabel  \"Bob won the main pot with [17C406]One pair, aces.\"", won);
		Assert.DoesNotContain("chipsPile", won);
		Assert.Equal(1100, Table.Data.MyPlayer().Chips);

		// clear removes every hole card and community card.
		string cleared = Table.Str("clear%{0}%") + Game.AllCopies;
		Assert.DoesNotContain("playerCard", cleared);
		Assert.DoesNotContain("communityCards", cleared);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PlayersActionsSetTheirBetsAndLastActions()
	{
		Table.Sit();
		// A call of 0 is recorded as CHECK, while blinds, raises and real calls keep their own
		// names.
		Table.Str("postBlind%{0}%{1}%50%950", "call%{0}%{2}%0%900");
		Assert.Equal("BLIND", Table.Data.MyPlayer().LastAction);
		Assert.Equal("CHECK", Table.Data.Players[Table.Other].LastAction);
		Table.Str("raise%{0}%{1}%300%700", "call%{0}%{2}%300%600");
		Assert.Equal("RAISE", Table.Data.MyPlayer().LastAction);
		Assert.Equal("CALL", Table.Data.Players[Table.Other].LastAction);
		// 700 is the remaining-chips value sent with the raise.
		Assert.Equal(700, Table.Data.MyPlayer().Chips);
		Assert.Contains("GameRoom/tableView/chipsPile(Clone)/amountLabel  \"$300\"", Game.AllCopies);

		// markTurn with no seat, and a raise from seat 99, which no player holds, must leave the
		// all-in state unchanged and throw nothing.
		Table.Str("allin%{0}%{1}%1000%0", "markTurn%{0}", "raise%{0}%99%100%0");
		Assert.True(Table.Data.MyPlayer().IsAllIn);
		Assert.Equal("ALL-IN", Table.Data.MyPlayer().LastAction);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void OnlyPlayersInTheHandAreDealtAndFoldersLoseTheirCards()
	{
		Table.Sit();
		// Each seated player except this one and the sitting-out other shows two backs. With four
		// players, that is 2 * 2 = 4.
		int backs = 2 * (Table.Data.Players.Count - 2);
		Table.Str("onsitout%{0}%1%{2}", "dealHoles%{0}%{1}%12%0%12%2%{1}");
		Assert.Empty(Table.Data.Players[Table.Other].Cards);
		Assert.Equal(backs, Table.Count(Game.AllCopies, "GameRoom/tableView/playerCard(Clone)  <cards-back>"));
		Assert.Equal("queen", Table.Data.MyPlayer().Cards[1].GetValueName());
		Assert.Equal("spade", Table.Data.MyPlayer().Cards[1].GetSuitName());

		// Once the other player returns, the fold removes the cards just dealt to it. The back
		// count matches the earlier one, and the club queen is shown once.
		Table.Str("onsitout%{0}%0%{2}", "clear%{0}%", "dealHoles%{0}%{1}%12%0%12%2%{1}", "fold%{0}%{2}");
		Assert.Empty(Table.Data.Players[Table.Other].Cards);
		Assert.Equal(1, Table.Count(Game.AllCopies, "GameRoom/tableView/turnTimerPanel/playerCard(Clone)  <cards-club-queen>"));
		Assert.Equal(backs, Table.Count(Game.AllCopies, "GameRoom/tableView/playerCard(Clone)  <cards-back>"));
	}

	[Fact]
	public void SidePotsGoToTheirWinnersByHandOrByDefault()
	{
		Table.Sit();
		Table.Str("dealHoles%{0}%{1}%14%1%13%1%{1}", "allin%{0}%{1}%900%0", "allin%{0}%{2}%1000%0", "makePot%{0}%2%16400%100",
			"allinwar%{0}%{1}%14%1%13%1%{2}%12%2%12%3");
		// Two all-ins of different sizes build two pots, kept under keys 3 and 4. allinwar reveals
		// both hands.
		Assert.Equal(new[] { 3, 4 }, Table.Data.Pots.Keys.OrderBy(k => k).ToArray());
		Assert.Contains("GameRoom/tableView/turnTimerPanel/playerCard(Clone)  <cards-diamond-queen>", Game.AllCopies);
		// 16,400 is shown rounded as $16.4K.
		Assert.Contains("GameRoom/tableView/chipsPile(Clone)/amountLabel  \"$16.4K\"", Game.AllCopies);

		// tCards sends all five community cards in one xml message.
		Game.Do("server xml {\"_cmd\":\"tCards\",\"cards\":{\"0\":{\"col\":2,\"num\":14},\"1\":{\"col\":0,\"num\":9},\"2\":{\"col\":3,\"num\":5},"
			+ "\"3\":{\"col\":1,\"num\":8},\"4\":{\"col\":0,\"num\":2}}}");
		Assert.Equal(5, Table.Data.CommunityCards.Count);
		string other = Table.Data.Players[Table.Other].Name;
		// winners pays the main pot with a named hand. defaultWinner pays the other seat, leaving
		// it 100 chips, and the bubble names no hand.
		string won = Table.Str("winners%{0}%3%11414090805%0%{1}%1800%14%1%13%1", "defaultWinner%{0}%{2}%100%4") + Game.AllCopies;
		Assert.Contains("\"Bob won the main pot with [17C406]One pair, aces.\"", won);
		Assert.Contains("\"" + other + " won the side pot by default.\"", won);
		Assert.Equal(100, Table.Data.Players[Table.Other].Chips);
	}

	[Fact]
	public void TheWinningHandsCardsAreHighlightedAndNamedOnlyWhenFive()
	{
		Table.Sit();
		Table.Str("dealHoles%{0}%{1}%14%1%13%1%{1}", "makePot%{0}%1%200", "flop%{0}%14%2%9%0%5%3", "street%{0}%8%1", "river%{0}%2%0",
			"winners%{0}%3%11414090805%0%{1}%1100%14%1%13%1");
		CardData[] board = Enumerable.Range(0, 5).Select(i => Table.Data.CommunityCards[i]).ToArray();
		// The first four community cards and the first hole card are flagged winning. The fifth
		// board card and the second hole card are not.
		Assert.Equal(new[] { true, true, true, true, false }, board.Select(c => c.IsWinning).ToArray());
		Assert.Equal(new[] { true, false }, Table.Data.MyPlayer().Cards.Select(c => c.IsWinning).ToArray());

		// a hand the table cannot put together from five known cards is not named
		Table.Str("clear%{0}%", "makePot%{0}%1%200", "winners%{0}%3%11414090805%0%{1}%1300%14%1%13%1");
		Assert.Contains("\"Bob won the main pot.\"", Game.AllCopies);
	}

	[Fact]
	public void OnMyTurnIFoldCallRaiseWithTheSliderAndGoAllIn()
	{
		Table.Sit();
		double chips = Table.Data.MyPlayer().Chips;
		double blind = Table.Data.RoomData.BigBlind;
		// The pot is ten big blinds. The raise option offers one blind to call, a minimum raise of
		// two blinds and a maximum of all the chips.
		Table.Str("dealHoles%{0}%{1}%14%1%13%1%{2}", "makePot%{0}%1%" + 10 * blind, "markTurn%{0}%{1}",
			"raiseOption%{0}%" + blind + "%" + 2 * blind + "%" + chips);
		string options = Game.AllCopies;
		Assert.Contains(Options + "/callButton  <call-button>", options);
		Assert.Contains(Options + "/callButton/label  \"$" + Utility.NumberFormatRound(blind) + "\"", options);
		Assert.True(Commands.Find(Options + "/allinButton").activeSelf);

		// From the two-blind minimum, plus, plus and minus end at three blinds, which fits steps
		// of one blind.
		Game.Do("send " + Options + " OnClickRaise", "send " + Options + " OnClickPlus", "send " + Options + " OnClickPlus",
			"send " + Options + " OnClickMinus");
		Assert.Contains(Options + "/raiseBar/raiseValueLabel  \"$" + Utility.NumberFormatRound(3 * blind) + "\"", Game.AllCopies);
		// Raise Pot sets the value to the pot of 10 blinds, and slider 1 sets it to all the chips.
		Game.Do("send " + Options + " OnClickRaisePot");
		Assert.Contains(Options + "/raiseBar/raiseValueLabel  \"$" + Utility.NumberFormatRound(10 * blind) + "\"", Game.AllCopies);
		Game.Do("slide " + Options + "/raiseBar/raiseSlider 1");
		Assert.Contains(Options + "/raiseBar/raiseValueLabel  \"$" + Utility.NumberFormatRound(chips) + "\"", Game.AllCopies);
		// Slider 0 returns to the minimum, so confirming raises two blinds and closes the options.
		Game.Do("slide " + Options + "/raiseBar/raiseSlider 0", "send " + Options + " OnClickConfirmRaise");
		Assert.Equal("RAISE", Table.Data.MyPlayer().LastAction);
		Assert.Equal(chips - 2 * blind, Table.Data.MyPlayer().Chips);
		Assert.DoesNotContain(Options, Game.AllCopies);

		Table.Str("markTurn%{0}%{1}", "callOption%{0}%" + blind);
		// A call-only option hides the all-in button.
		Assert.False(Commands.Find(Options).GetComponent<GameOptionsView>().allinButton.activeSelf);
		Game.Do("send " + Options + " OnClickCall");
		Assert.Equal("CALL", Table.Data.MyPlayer().LastAction);

		Table.Str("markTurn%{0}%{1}", "raiseOption%{0}%0%" + 2 * blind + "%" + chips);
		// A call amount of 0 turns the call button into check.
		Assert.Contains(Options + "/callButton  <check-button>", Game.AllCopies);
		Game.Do("send " + Options + " OnClickAllin");
		Assert.True(Table.Data.MyPlayer().IsAllIn);
		Assert.Equal(0, Table.Data.MyPlayer().Chips);

		Table.Str("clear%{0}%", "markTurn%{0}%{1}", "callOption%{0}%" + blind);
		Game.Do("send " + Options + " OnClickFold");
		Assert.Equal("FOLD", Table.Data.MyPlayer().LastAction);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void MyTurnEndsWhenTheTimerRunsOut()
	{
		Table.Sit();
		Table.Str("dealHoles%{0}%{1}%14%1%13%1%{2}", "markTurn%{0}%{1}", "callOption%{0}%100");
		Assert.Contains(Options, Game.AllCopies);
		// The turn lasts 10 seconds in fast rooms and 15 seconds otherwise. When it runs out, the
		// options and the timer vanish.
		Game.Do("wait " + (Table.Data.RoomData.FastRoom == GameConfig.ROOM_SPEED_FAST ? 10 : 15));
		Assert.DoesNotContain(Options, Game.AllCopies);
		Assert.DoesNotContain("GameRoom/tableView/turnTimer  (TurnTimerView)", Game.AllCopies);
	}

	// an auto option ticked while another player acts answers my next option by itself, once
	string Auto(string box, string option)
	{
		// Starts a fresh hand on the other player's turn, so the box can be ticked before this
		// player's turn comes.
		Table.Str("clear%{0}%", "dealHoles%{0}%{1}%14%1%13%1%{2}", "markTurn%{0}%{2}");
		Game.Do("check GameRoom/autoOptions/" + box + " on");
		Table.Str("markTurn%{0}%{1}", option);
		// Returns the last action with " asked" appended while the options panel still shows. An
		// auto answer that fired returns only the action name.
		string done = Table.Data.MyPlayer().LastAction + (Commands.Find("GameRoom").transform.Find("gameOptions").gameObject.activeSelf ? " asked" : "");
		// new string[5] is five nulls, so every auto option must be cleared once one has fired.
		Assert.Equal(new string[5], Table.Data.MyPlayer().AutoOptions);
		return done;
	}

	[Fact]
	public void AutoOptionsActForThePlayer()
	{
		Table.Sit();
		// checkFold checks when there is nothing to call and folds otherwise. callAny calls with
		// either kind of option.
		Assert.Equal("CALL", Auto("callAnyCbx", "raiseOption%{0}%100%200%5000"));
		Assert.Equal("CHECK", Auto("checkCbx", "raiseOption%{0}%0%200%5000"));
		Assert.Equal("FOLD", Auto("checkFoldCbx", "raiseOption%{0}%100%200%5000"));
		Assert.Equal("CHECK", Auto("checkFoldCbx", "raiseOption%{0}%0%200%5000"));
		Assert.Equal("FOLD", Auto("foldCbx", "callOption%{0}%100"));
		Assert.Equal("CALL", Auto("callAnyCbx", "callOption%{0}%100"));
		Assert.Equal("ALL-IN", Auto("allInCbx", "raiseOption%{0}%100%200%5000"));
	}

	[Fact]
	public void ACheckAutoOptionWaitsWhenThereIsABetToCall()
	{
		Table.Sit();
		Table.Str("dealHoles%{0}%{1}%14%1%13%1%{2}", "markTurn%{0}%{2}");
		Game.Do("check GameRoom/autoOptions/checkCbx on");
		// A check box facing $100 to call leaves the choice to the player. The options show the
		// call amount and no action is recorded.
		Table.Str("markTurn%{0}%{1}", "raiseOption%{0}%100%200%5000");
		Assert.Contains(Options + "/callButton/label  \"$100\"", Game.AllCopies);
		Assert.DoesNotContain("GameRoom/autoOptions", Game.AllCopies);
		Assert.Equal(string.Empty, Table.Data.MyPlayer().LastAction);
	}

	[Fact]
	public void RewardsShowOverTheSeat()
	{
		Table.Sit();
		int uid = Table.Data.Players[Table.Other].UserId;
		string layer = Table.Seat(Table.Other) + "/rewardsLayer/";
		// up sets stat 7 to 3 and shows +25XP. ua then adds an achievement over the seat, shown as
		// Royal Flush with icon a-15.
		Game.Do("server xml {\"_cmd\":\"up\",\"uid\":" + uid + ",\"sit\":" + Table.Other + ",\"pt\":25,\"pr\":12500,\"inx\":7,\"nv\":\"3\"}",
			"server xml {\"_cmd\":\"ua\",\"uid\":" + uid + ",\"sit\":" + Table.Other + ",\"db\":[\"22\",\"15\"]}", "wait 1");
		string screen = Game.AllCopies;
		Assert.Contains(layer + "rewardXP(Clone)/label  \"+25XP\"", screen);
		Assert.Contains(layer + "rewardStats(Clone)/label  \"One Pair\"", screen);
		Assert.Contains(layer + "rewardAchiev(Clone)/label  \"Royal Flush\"", screen);
		Assert.Contains(layer + "rewardAchiev(Clone)/icon  <a-15>", screen);
		Assert.Equal("3", UserList.Instance.GetUserData(uid).Stats[7]);

		// a stat already won only adds experience
		Game.Do("server xml {\"_cmd\":\"up\",\"uid\":" + uid + ",\"sit\":" + Table.Other + ",\"pt\":1,\"pr\":12501,\"inx\":7,\"nv\":\"4\"}", "wait 1");
		// The second up moves stat 7 from 3 to 4 and adds 1 XP. The One Pair label stays single
		// while +1XP appears and Xp becomes 12501.
		Assert.Equal(1, Table.Count(Game.AllCopies, layer + "rewardStats(Clone)/label  \"One Pair\""));
		Assert.Contains(layer + "rewardXP(Clone)/label  \"+1XP\"", Game.AllCopies);
		Assert.Equal(12501, Table.Data.Players[Table.Other].Xp);
		Assert.Empty(Engine.Exceptions);
	}
}
