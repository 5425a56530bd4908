/*
 * Reads settings.txt once in Start into the static fields of Unlocks, and only then raises the
 * flag that HasLoadedSettings reports.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Reads the game settings (StreamingAssets/settings.txt, key=value lines) into Unlocks.
/// </summary>
public class DaltavikAPI : MonoBehaviour
{
	public static DaltavikAPI SP;

	private bool loadedSettings = false;

	void Awake()
	{
		SP = this;
	}

	void Start()
	{
		// Splits each line at its first '=', so values may contain '='; lines without one are
		// dropped, and a repeated key, a missing key or a bad number throws, leaving the flag
		// false.
		Dictionary<string, string> settings = File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "settings.txt"))
			.Where(line => line.Contains("=")).ToDictionary(line => line.Substring(0, line.IndexOf('=')), line => line.Substring(line.IndexOf('=') + 1));

		Unlocks.settingsVersion = settings["version"];
		Unlocks.trackData = settings["tracks"].Split(',');
		Unlocks.availableTracks = int.Parse(settings["availableTracks"]);
		Unlocks.IAPcredits = settings["IAPcredits"].Split(',').Select(int.Parse).ToArray();
		Unlocks.IAPprices = settings["IAPprices"].Split(',');
		Unlocks.IAPCurrency = settings["IAPCurrency"];
		loadedSettings = true;
	}

	public bool HasLoadedSettings()
	{
		return loadedSettings;
	}
}
