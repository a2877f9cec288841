// Stand-in for Prime31's Etcetera plug-in for Android (device dialogs, local notifications, mail, review prompt):
// prints what the device would show through Engine.Device.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps scheduled notifications by request code, each with its UTC due time and extra data;
/// checkForNotifications removes each one already due and raises
/// EtceteraAndroidManager.notificationReceivedEvent with its extra data, while the other calls only
/// print.
/// </summary>
public static class EtceteraAndroid
{
	private static bool _progressShown;
	private static int _nextRequestCode = 1;
	private static readonly Dictionary<int, KeyValuePair<DateTime, string>> _notifications = new Dictionary<int, KeyValuePair<DateTime, string>>();

	public static void showProgressDialog(string title, string message)
	{
		_progressShown = true;
		Engine.Device("progress dialog: " + (string.IsNullOrEmpty(title) ? "" : title + ": ") + message);
	}

	public static void hideProgressDialog()
	{
		if (!_progressShown) return;
		_progressShown = false;
		Engine.Device("progress dialog closed");
	}

	// returns the request code that identifies the notification
	public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, int requestCode)
	{
		if (requestCode < 0) requestCode = _nextRequestCode++;
		_notifications[requestCode] = new KeyValuePair<DateTime, string>(DateTime.UtcNow.AddSeconds(secondsFromNow), extraData);
		Engine.Device("notification #" + requestCode + " in " + secondsFromNow + " s: " + title + " - " + subtitle);
		return requestCode;
	}

	// notifications already due were shown and the user opened them: notificationReceivedEvent with their extra data
	public static void checkForNotifications()
	{
		foreach (int code in _notifications.Keys.ToList())
		{
			KeyValuePair<DateTime, string> n = _notifications[code];
			if (n.Key > DateTime.UtcNow) continue;
			_notifications.Remove(code);
			EtceteraAndroidManager.NotificationReceived(n.Value);
		}
	}

	public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
	{
		Engine.Device("email composer: to " + toAddress + ", subject \"" + subject + "\"" + (string.IsNullOrEmpty(text) ? "" : ", text \"" + text + "\""));
	}

	public static void askForReviewNow(string title, string message, bool isAmazonAppStore)
	{
		Engine.Device("review dialog (" + (isAmazonAppStore ? "Amazon Appstore" : "Google Play") + "): " + title + " - " + message);
	}
}

public static class EtceteraAndroidManager
{
	public static event Action<string> notificationReceivedEvent;

	internal static void NotificationReceived(string extraData)
	{
		if (notificationReceivedEvent != null) notificationReceivedEvent(extraData);
	}
}
