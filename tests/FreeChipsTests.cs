/*
 * Covers the free-chips screen. Each test logs in as a new guest, pushes a JSON message such as a
 * scratch ticket, a bonus card, the lottery or a jackpot win, then clicks and waits. It checks the
 * printed screen, the profile's Points and that Engine.Exceptions stayed empty.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// free chips, the hourly lottery, the jackpot winner
public class FreeChipsTests
{
	/// <summary>
	/// The host's "server xml" command takes the JSON as the message the game receives from the
	/// server.
	/// </summary>
	static string Push(string json)
	{
		return "server xml " + json;
	}

	static double Balance
	{
		get { return UserList.Instance.MyProfile.Points; }
	}

	/// <summary>
	/// Formats with the game's own Utility.NumberFormat, so the expected lobby label follows
	/// whatever grouping the game uses.
	/// </summary>
	static string BalanceLabel(double points)
	{
		return "MainLobby/userView/balanceLabel  \"$" + Utility.NumberFormat(points) + "\"";
	}

	[Fact]
	public void ScratchTicketWonByTheServerIsClaimedItsPrizePadsOpenedAndThePrizeAdded()
	{
		Game.LoginAsGuest("Bob");
		double before = Balance;
		// A ticket prize of 50000 is expected to appear as "$50K" on the pads and to make a claim
		// button appear in place of the progress bar.
		Game.Do("send MainLobby OnClickFreeChips", Push("{\"_cmd\":\"onTicket\",\"tik\":50000}"));
		Assert.Contains("FreeChips/ScratchTicketInfoBar/claimButton  [button]", Game.Screen);
		Assert.DoesNotContain("ScratchTicketInfoBar/progressBar", Game.Screen);

		Game.Do("send FreeChips OnClickClaim");
		ScratchPad[] pads = Commands.Find("ticketPanel(Clone)").GetComponent<ScratchTicketPanel>().ticketPads.ToArray();
		ScratchPad[] prizePads = pads.Where(p => p.prizeLabel.text == "$50K").ToArray();
		Assert.Equal(3, prizePads.Length);
		// The three pads labelled with the prize must be exactly the ones IsWinning reports, and
		// none may start open.
		Assert.Equal(prizePads, pads.Where(p => p.IsWinning));
		Assert.DoesNotContain(pads, p => p.IsOpen);
		Game.Do("send ticketPanel(Clone)/" + prizePads[0].name + " OnClickPad", "send ticketPanel(Clone)/" + prizePads[1].name + " OnClickPad");
		Assert.Equal(2, pads.Count(p => p.IsOpen));
		// Opening the third prize pad opens every pad, not just that one. After it the progress
		// bar shows 0 and the claim button is gone.
		Game.Do("send ticketPanel(Clone)/" + prizePads[2].name + " OnClickPad");
		Assert.All(pads, p => Assert.True(p.IsOpen));
		Assert.Contains("FreeChips/ScratchTicketInfoBar/progressBar  [slider 0]", Game.Screen);
		Assert.DoesNotContain("claimButton", Game.Screen);

		// Closing the ticket and pressing Escape returns to the lobby, where the balance must be
		// exactly 50000 higher and no free-chips notification may be left.
		Game.Do("send ticketPanel(Clone) OnClickClose", "key Escape");
		Assert.Contains(BalanceLabel(before + 50000), Game.Screen);
		Assert.Empty(GameParams.Instance.FreeChipsNotifications);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BonusCardsAreShownDroppedAndCashedOut()
	{
		Game.LoginAsGuest("Bob");
		double before = Balance;
		// Cards are written suit-value. Going by the sprites asserted below, 1-13 shows as the
		// club king, 4-14 (the fourth card) as the diamond ace and 2-2 as the heart two. "cS" is
		// the card just received.
		Game.Do("send MainLobby OnClickFreeChips", Push("{\"_cmd\":\"onBonusCard\",\"nh\":\"1-14,2-14,3-14,4-14,1-13\",\"aw\":1,\"cS\":\"1-13\"}"));
		Assert.Contains("newBonusCardPanel(Clone)/bonusCard  <bonus-cards-club-king>", Game.Screen);

		Game.Do("send newBonusCardPanel(Clone) OnClickClose", "send FreeChips OnClickBonusCards");
		string screen = Game.Screen;
		Assert.Contains("bonusCardsPanel(Clone)/cards3/cardSprite  <bonus-cards-diamond-ace>", screen);
		// Four aces in hand are expected to match hand row 7, "4 of a Kind", worth "$1 Bil", and
		// so to enable cash-out.
		Assert.Contains("bonusCardsPanel(Clone)/hands7/nameLabel  \"4 of a Kind\"", screen);
		Assert.Contains("bonusCardsPanel(Clone)/hands7/rewardLabel  \"$1 Bil\"", screen);
		Assert.Contains("bonusCardsPanel(Clone)/cashOutButton  [button]", screen);
		Assert.Empty(GameParams.Instance.FreeChipsNotifications);

		// Dropping the fifth card (the king) shows its back, hides cash-out and leaves the profile
		// with 4 bonus cards.
		Game.Do("send bonusCardsPanel(Clone)/cards4 OnClickDrop");
		Assert.Contains("bonusCardsPanel(Clone)/cards4/cardSprite  <bonus-cards-back>", Game.Screen);
		Assert.DoesNotContain("cashOutButton", Game.Screen);
		Assert.Equal(4, UserList.Instance.MyProfile.BonusCards.Count);

		Game.Do(Push("{\"_cmd\":\"onBonusCard\",\"nh\":\"1-14,2-14,3-14,4-14,2-2\",\"aw\":1,\"cS\":\"2-2\"}"), "send newBonusCardPanel(Clone) OnClickClose");
		Assert.Contains("bonusCardsPanel(Clone)/cards4/cardSprite  <bonus-cards-heart-two>", Game.Screen);
		// The new 2-2 fills the dropped slot. Cashing out then pays 1e9 = 1,000,000,000 and turns
		// the cards back over.
		Game.Do("send bonusCardsPanel(Clone) OnClickCashOut");
		Assert.Contains("adminMsgPanel(Clone)/messageLabel  \"Your reward is $1,000,000,000 for bonus cards hand!\"", Game.Screen);
		Assert.Contains("bonusCardsPanel(Clone)/cards0/cardSprite  <bonus-cards-back>", Game.Screen);
		Assert.Equal(before + 1e9, Balance);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void InfoBarsCountDownToTheHourlyLotteryAndShowTheJackpot()
	{
		Game.LoginAsGuest("Bob");
		// With "cr" at 0 no lottery panel is expected; only the info bars show the countdown and
		// the 2,000,000 jackpot.
		Game.Do("send MainLobby OnClickFreeChips", Push("{\"_cmd\":\"lottery\",\"cr\":0,\"pts\":0,\"jackpot\":2000000}"));
		string screen = Game.Screen;
		DateTime now = DateTime.Now;
		// Takes the character right after "<digital-" in digits0 to digits3, giving MMSS, which
		// left turns into seconds.
		string digits = string.Concat(Enumerable.Range(0, 4).Select(i => screen.Split("LotteryInfoBar/digits" + i + "  <digital-")[1][0]));
		int left = int.Parse(digits.Substring(0, 2)) * 60 + int.Parse(digits.Substring(2));
		// 3599 − minute·60 − second counts the seconds left in the hour. At 10:45:30 that is 869,
		// so a shown 14:29 (869) or 14:27 (867) passes. Adding 3600 before % 3600 keeps the
		// difference in 0..3599 when the hour turns between the two readings.
		Assert.InRange((3599 - now.Minute * 60 - now.Second - left + 3600) % 3600, 0, 2);
		Assert.Contains("FreeChips/JackpotInfoBar/jackpotLabel  \"$2,000,000\"", screen);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void HourlyLotterySafeIsPickedAndTheCreditsAreWon()
	{
		Game.LoginAsGuest("Bob");
		double before = Balance;
		// The push carries both the won credits and the new total ("pts" = before + 10000), and
		// the lobby label must show that total.
		Game.Do(Push("{\"_cmd\":\"lottery\",\"cr\":10000,\"pts\":" + (before + 10000) + ",\"jackpot\":0}"));
		Assert.Contains("lotteryPanel(Clone)/_safes2  (LotterySafe)", Game.Screen);

		// The three-second wait leaves time for the picked safe's reveal before the congratulation
		// text is checked.
		Game.Do("send lotteryPanel(Clone)/_safes2 OnClick", "wait 3");
		Assert.Contains("lotteryPanel(Clone)/amountLabel  \"Congratulations, you won $10,000!\"", Game.Screen);
		Assert.Contains(BalanceLabel(before + 10000), Game.Screen);

		Game.Do("send lotteryPanel(Clone) OnClickOk");
		Assert.DoesNotContain("lotteryPanel", Game.Screen);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void JackpotWinnerIsShownTenSecondsLater()
	{
		Game.LoginAsGuest("Bob");
		// Seven seconds after the push the panel must still be absent. One second later it must
		// show the winner, and LastJackpot must have been cleared.
		Game.Do(Push("{\"_cmd\":\"jackpotWon\",\"name\":\"Tony\",\"pic\":\"\",\"jackpot\":2500000}"), "wait 7");
		Assert.DoesNotContain("jackpotPanel", Game.Screen);

		Game.Do("wait 1");
		string screen = Game.Screen;
		Assert.Contains("jackpotPanel(Clone)/nameLabel  \"Tony\"", screen);
		Assert.Contains("jackpotPanel(Clone)/amountLabel  \"$2,500,000\"", screen);
		Assert.Contains("jackpotPanel(Clone)/footerLabel  \"Jackpot value won $2,500,000!\"", screen);
		Assert.Null(GameParams.Instance.LastJackpot);
		Assert.Empty(Engine.Exceptions);
	}
}
