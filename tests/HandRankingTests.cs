/*
 * Checks HandRanking's best-hand choice, hand names and low-hand rule on cards written as
 * two-character codes. One test also plays a table through server messages and reads the winner's
 * announcement.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class HandRankingTests
{
	// "Kh 2d": value 2..9 T J Q K A, suit c h s d (GameConfig.cardSuits)
	static List<CardData> Cards(string cards)
	{
		// The suit is the index in "chsd" and the value the index in "..23456789TJQKA", so '2'
		// gives 2 and 'A' 14. For example "Kh" becomes suit 1, value 13. A letter outside these
		// strings gives -1.
		return cards.Split(' ').Select(c => new CardData("chsd".IndexOf(c[1]), "..23456789TJQKA".IndexOf(c[0]))).ToList();
	}

	static int[] Values(HandData hand)
	{
		return hand.Cards.Select(c => c.Value).ToArray();
	}

	[Fact]
	public void TheTablesWinnerIsAnnouncedWithTheHandNamed()
	{
		Game.LoginAsGuest("Bob");
		Game.Do("send MainLobby OnClickPlayNow", "wait 1");
		TableData table = GameParams.Instance.CurrentTable;
		string room = "%" + table.RoomData.Id + "%", sit = table.MyPlayer().Sit.ToString();
		// The 13s dealt as hole cards and the 9s on the flop make the two pair, kings and nines,
		// that the expected announcement names.
		Game.Do("server str dealHoles" + room + sit + "%13%0%13%1%0", "server str flop" + room + "9%0%9%1%5%2",
			"server str street" + room + "2%3", "server str river" + room + "7%0", "server str makePot" + room + "1%1000",
			"server str winners" + room + "3%21313090905%0%" + sit + "%11000%13%0%13%1");
		Assert.Contains("won the main pot with [17C406]Two pair, kings and nines.", Game.Screen);
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// two hole cards and three community cards; equal ranks go to the higher cards, pairs first
	[Fact]
	public void BestHandTakesTheHighestCardsOfItsRank()
	{
		HandData pair = HandRanking.GetBestHand(Cards("9h Kc Qh Th 4d"), Cards("Kh 2d"));
		// Both hole cards must be used. Kh and 2d plus the best three of the board, Kc Qh Th, give
		// 13,13,12,10,2 rather than K K Q T 9.
		Assert.Equal(new[] { 13, 13, 12, 10, 2 }, Values(pair));
		Assert.Equal("One pair, kings", HandRanking.CombinationToString(pair, 1));

		HandData high = HandRanking.GetBestHand(Cards("Js Kh Qs As 9h"), Cards("2d Ts"));
		// The forced 2 and T plus A K Q from the board give ace high. A straight to the ace would
		// need the Jack from the board in place of one hole card.
		Assert.Equal(new[] { 14, 13, 12, 10, 2 }, Values(high));
		Assert.Equal("High card, ace high", HandRanking.CombinationToString(high, 1));

		HandData fours = HandRanking.GetBestHand(Cards("Ks Kd Qs Qc 4h"), Cards("Kh Kc"));
		Assert.Equal("Four of a kind, kings", HandRanking.CombinationToString(fours, 1));
	}

	[Fact]
	public void HandsAreNamedByRankAndCards()
	{
		string[][] hands = {
			new[] { "Ah Kh Qh Jh Th", "Royal Flush" },
			new[] { "5s 4s 3s 2s As", "Straight Flush, five high" },
			new[] { "6c 6d 6h 2s 2c", "Full House, sixes full of deuces" },
			new[] { "Ad 9d 7d 4d 2d", "Flush, ace high" },
			new[] { "Ac 2d 3h 4s 5c", "Straight, ace to five" },
			new[] { "Tc Jd Qh Ks 9c", "Straight, nine to king" },
			new[] { "7c 7d 7h Ks 2c", "Three of a kind, sevens" },
			new[] { "Jc Jd 4h 4s Ac", "Two pair, jacks and fours" },
		};
		foreach (string[] hand in hands)
		{
			// The second argument 1 gives the high-hand names. The low-hand test passes 0 and gets
			// the card list instead.
			Assert.Equal(hand[1], HandRanking.CombinationToString(new HandData(Cards(hand[0])), 1));
		}
	}

	// low: five different cards of eight or less, the ace low; the lowest top card wins
	[Fact]
	public void WorstHandIsTheBestLowHandOrNone()
	{
		// Hole 6 and 2 plus the three lowest different board cards of eight or less, A, 5 and 7,
		// give 7,6,5,2,A. The 8 loses to the 7 as top card.
		HandData low = HandRanking.GetWorstHand(Cards("8c 7s Td 5c Ad"), Cards("6h 2h"));
		Assert.Equal("7,6,5,2,A", HandRanking.CombinationToString(low, 0));

		HandData fromFour = HandRanking.GetWorstHand(Cards("2h Tc Ac 8c 6s"), Cards("3s 5h Kc 2s"));
		// From four hole cards two are chosen: 3 and 5, joined with A, 2 and 6 from the board,
		// give 6,5,3,2,A.
		Assert.Equal("6,5,3,2,A", HandRanking.CombinationToString(fromFour, 0));

		// Only the 5 on this board is eight or less, and three board cards are needed, so there is
		// no low hand and the result is null.
		Assert.Null(HandRanking.GetWorstHand(Cards("9c Ts Td 5c Kd"), Cards("6h 2h")));
	}
}
