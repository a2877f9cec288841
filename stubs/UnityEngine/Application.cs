// Stands in for Unity's Application, Screen, SleepTimeout, Handheld, SystemInfo, TouchScreenKeyboard, Security and
// Social: an Android phone whose device actions (open URL, quit, vibrate, leaderboard) go to Engine.Device.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXWebPlayer = 3,
		WindowsWebPlayer = 5,
		IPhonePlayer = 8,
		Android = 11
	}

	public static class Application
	{
		internal static string _loadedLevelName = "";

		public static RuntimePlatform platform
		{
			// Fixed, unlike Unity, which reports the platform the player runs on.
			get { return RuntimePlatform.Android; }
		}

		public static string loadedLevelName
		{
			get { return _loadedLevelName; }
		}

		// nothing reads it back
		public static bool runInBackground
		{
			set { }
		}

		public static void LoadLevel(string name)
		{
			Engine.LoadLevel(name);
		}

		public static void OpenURL(string url)
		{
			Engine.Device("open URL " + url);
		}

		public static void Quit()
		{
			Engine.Device("quit");
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int width
		{
			get { return Engine.ScreenWidth; }
		}

		public static int height
		{
			get { return Engine.ScreenHeight; }
		}

		// nothing reads it back
		public static int sleepTimeout
		{
			set { }
		}
	}

	public static class Handheld
	{
		public static void Vibrate()
		{
			Engine.Device("vibrate");
		}
	}

	public static class SystemInfo
	{
		static string _id;

		public static string deviceUniqueIdentifier
		{
			get
			{
				if (_id == null)
				{
					// Derived from the host's machine and user names, not from the device as in
					// Unity.
					byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
					_id = Convert.ToHexString(hash).ToLowerInvariant();
				}
				return _id;
			}
		}

		public static string deviceModel
		{
			get { return "Poker Mafia stand-in phone"; }
		}

		public static string operatingSystem
		{
			get { return "Android OS (stand-in on " + RuntimeInformation.OSDescription + ")"; }
		}

		public static bool supportsVibration
		{
			get { return true; }
		}
	}

	public class TouchScreenKeyboard
	{
		// the stand-in device shows no on-screen keyboard: text comes typed by the host
		public static bool visible
		{
			get { return false; }
		}

		public static Rect area
		{
			get { return new Rect(0, 0, 0, 0); }
		}

		public static bool hideInput
		{
			set { }
		}
	}

	public static class Security
	{
		public static bool PrefetchSocketPolicy(string ip, int atPort)
		{
			// Always true with nothing fetched; Unity returns whether the policy could be fetched.
			return true;
		}
	}

	public static class Social
	{
		public static void ShowLeaderboardUI()
		{
			Engine.Device("show Google Play leaderboard");
		}
	}
}
