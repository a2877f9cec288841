/*
 * Holds two static flags with no logic here and opens the platform's leaderboard UI.
 */
using UnityEngine;

public static class GooglePlayServicesController
{
	public static bool previousPositionsOpen = false;
	public static bool achievementsBackPressed = false;

	public static void ShowLeaderboard()
	{
		Social.ShowLeaderboardUI();
	}
}
