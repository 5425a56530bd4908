using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the menu scene as the start does and drives it with the start's commands.</summary>
public static class Menu
{
	public static StringWriter log;

	public static MainMenu main { get { return MainMenuKeyNavigation.SP.gameObject.GetComponent<MainMenu>(); } }

	/// <summary>A new session: prefs (default: a saved name), online.txt, build and start options; returns the first screen.</summary>
	public static string Start(string args = "", string[] prefs = null, string online = "", string build = "STANDARD")
	{
		EngineLoop.Reset();
		PlayerPrefs.DeleteAll();
		foreach (string pref in prefs ?? new[] { "playerName=Racer" })
			PlayerPrefs.SetString(pref.Substring(0, pref.IndexOf('=')), pref.Substring(pref.IndexOf('=') + 1));
		File.WriteAllText("online.txt", online);
		GameSettings.HWRBuildSettings.build = build;
		Leaderboards.localScoreArray = Leaderboards.friendsScoreArray = Leaderboards.worldScoreArray = null;
		MINEVELGameCircle.loaded = false;
		typeof(M2HIAP).GetField("shownSpecialOffer", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		log = new StringWriter();
		Console.SetOut(log);
		EngineLoop.Configure(args.Split(' ', StringSplitOptions.RemoveEmptyEntries));
		Program.BuildScene();
		return EngineLoop.Frame(string.Empty);
	}

	/// <summary>Runs the commands, one frame each; returns the last screen.</summary>
	public static string Run(params string[] commands)
	{
		string screen = null;
		foreach (string command in commands)
			screen = EngineLoop.Frame(command);
		return screen;
	}

	public static void RunUntil(Func<bool> done)
	{
		for (int frame = 0; !done(); frame++)
		{
			Assert.True(frame < 500, "not reached in 500 frames");
			EngineLoop.Frame(string.Empty);
		}
	}
}
