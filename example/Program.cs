using System;
using UnityEngine;

/// <summary>
/// The start: builds the menu scene as the scene would hold it, then hands over to the engine
/// stand-in's frame loop, which reads commands from standard input.
/// </summary>
public class Program
{
	public static void BuildScene()
	{
		GameObject menu = new GameObject("MainMenu");
		menu.AddComponent<AudioSource>();
		menu.AddComponent<MainMenu>();
		menu.AddComponent<MainMenuKeyNavigation>();
		menu.AddComponent<GUITouchScroll>();
		new GameObject("MenuCar").AddComponent<MainMenuCarSpawner>();

		GameObject services = new GameObject("Services");
		services.AddComponent<DaltavikAPI>();
		services.AddComponent<Achievements>();
		services.AddComponent<Leaderboards>();
		services.AddComponent<MINEVELGameCircle>();
		services.AddComponent<MINEVELSocialPlugins>();
	}

	public static void Main(string[] args)
	{
		EngineLoop.Configure(args);
		BuildScene();
		EngineLoop.Run(Console.In);
	}
}
