using System;
using System.IO;
using System.Text.RegularExpressions;
using BackendStandIn;
using Prime31;
using SmartFoxStandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the host does, on a device of its own, and drives it with the host's commands.
public static class Game
{
	static Game()
	{
		// Each test process gets its own prefs file. Inside one process the tests run one by one
		// because Engine state is static.
		Engine.PrefsPath = Path.Combine(Path.GetTempPath(), "poker-tests-" + Environment.ProcessId, "playerprefs.txt");
	}

	// a new device, with back end records of its own (its guest, its Facebook account's player), unless the last one is kept (as between two starts of the app)
	public static void Start(bool keepDevice = false)
	{
		// The engine and the game servers are stopped before the device's prefs are changed.
		Engine.Reset();
		GameServer.StopAll();
		if (!keepDevice)
		{
			PlayerPrefs.DeleteAll();
			// A new device id makes the back end see a new device, and so a new guest.
			PlayerPrefs.SetString("device_id", Guid.NewGuid().ToString("N"));
			// Removing the account's player makes the next Facebook login create it again.
			lock (BackendServer.Players) BackendServer.Players.RemoveAll(p => p.FbId == FacebookAccount.Id);
		}
		Commands.Boot();
	}

	// runs host commands, each followed by a second of frames; returns what they printed
	public static string Do(params string[] commands)
	{
		StringWriter output = new StringWriter();
		foreach (string command in commands)
		{
			Commands.Execute(command, output);
		}
		return output.ToString();
	}

	public static string Screen
	{
		get { return Commands.Show(); }
	}

	// the screen with every copy's path as the first's, to find a value in any of them
	public static string AllCopies
	{
		get { return Regex.Replace(Commands.Show(), "\\(Clone\\)#\\d+", "(Clone)"); }
	}

	// the guest login of the README's example
	public static void LoginAsGuest(string name)
	{
		Start();
		Do("send Login OnClickNorsalinConnect", "type Login/guestLoginPanel/nameInput " + name, "send Login/guestLoginPanel OnClickOk", "wait 2");
	}

	// the Facebook login of the sign-in stand-in's account
	public static void LoginWithFacebook()
	{
		Start();
		Do("send Login OnClickFBConnect", "wait 2");
	}
}
