/*
 * Drives a fresh device through Game's host commands and checks effects outside the game's panels.
 * These are the store page opened from the promotion panel, avatar pictures fetched by URL with a
 * default when one is missing, and the cursor following the pointer along with garbage collections
 * counted over a wait. Assertions read the printed screen, Engine.DeviceLog and Engine.Exceptions.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class DeviceTests
{
	[Fact]
	public void MoreGamesListsTheMakersGamesEachOpeningItsStorePage()
	{
		Game.LoginAsGuest("Bob");
		Game.Do("send MainLobby OnClickSettings", "send MainLobby/settingsPanel/grid/itemView(Clone) OnClickItem");
		string screen = Game.Screen;
		Assert.Contains("promotionPanel(Clone)/icons0  (IconView)  [picture 114x114]", screen);
		Assert.Contains("promotionPanel(Clone)/nameLabels0  \"Slots Mafia\"", screen);
		Assert.Contains("promotionPanel(Clone)/nameLabels3  \"Bingo Mafia\\nComing soon\"", screen);

		// Two icons are clicked, but exactly one "open URL" entry is expected: the one for icons1.
		// Icons3 is the entry labelled "Coming soon", and the panel must still be shown
		// afterwards.
		Game.Do("send promotionPanel(Clone) OnClickGame promotionPanel(Clone)/icons1", "send promotionPanel(Clone) OnClickGame promotionPanel(Clone)/icons3");
		Assert.Equal(new[] { "open URL https://play.google.com/store/apps/details?id=com.norsalin.blackjackmafia" },
			Engine.DeviceLog.Where(l => l.StartsWith("open URL")));
		Assert.True(PromotionController.Instance.IsShown);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PicturesAreLoadedByUrlAndAMissingOneKeepsTheDefault()
	{
		Game.LoginWithFacebook();
		Assert.Contains("MainLobby/userView/avatar  (AvatarView)  [picture 50x50]", Game.Screen);

		Game.Do("send MainLobby OnClickPlayNow", "wait 1");
		TableData table = GameParams.Instance.CurrentTable;
		string room = "%" + table.RoomData.Id + "%", sit = table.GetFreeSitNum().ToString();
		string avatar = "GameRoom/tableView/sits" + sit + "/playerView/avatar  (Avatar)  [picture ";
		// The two joins take the same seat and differ only in the name, one number and the long id
		// field. The second id is expected to have no picture, so its avatar keeps the default.
		Game.Do("server str sitJoined" + room + "Vito%777001%5000%" + sit + "%%90000%840%0%100%%0%100001000000001%0%0%0%0");
		Assert.Contains(avatar + "100x100]", Game.Screen);
		Game.Do("server str userLost" + room + sit,
			"server str sitJoined" + room + "Ghost%777002%5000%" + sit + "%%90000%840%0%100%%0%100009999999999%0%0%0%0");
		Assert.Contains(avatar + "default-avatar", Game.Screen);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void CursorFollowsThePointerAndMemoryIsCollectedEvery30Frames()
	{
		Game.Start();
		Game.Do("pointer 100 200");
		// The expected position equals the pointer less (640, 360): 100 − 640 = −540 and 200 − 360
		// = −160.
		Assert.Contains("cursor  <cursor> at (-540.0, -160.0, 0.0)", Game.Screen);

		int collections = GC.CollectionCount(2);
		Game.Do("wait 5");
		// 300 / 30 = 10, so the five-second wait must run at least 300 frames with one full
		// collection every 30. Collections from elsewhere in the process can only raise the count,
		// so the check is a lower bound.
		Assert.True(GC.CollectionCount(2) - collections >= 300 / 30);
	}
}
