using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Tracks, cash packs and local best times. The settings fields are filled by DaltavikAPI.
/// </summary>
public class Unlocks
{
	public class ScoreEntry
	{
		public string name;
		public string displayName;
		public string playerID;
		public int rank;
		public float time;
		public bool isFriend;
		public bool isMine;
		public Texture2D texture;
	}

	public static string settingsVersion = string.Empty;
	public static string[] trackData = new string[0];
	public static int availableTracks = 0;
	public static int[] IAPcredits = new int[6];
	public static string[] IAPprices = new string[6];
	public static string IAPCurrency = string.Empty;

	public static int GetTotalLevels()
	{
		return trackData.Length;
	}

	public static int GetTotalAvailableTracks()
	{
		return availableTracks;
	}

	/// <summary>
	/// The ten best stored times of the track, best first, ranked from 1. They are kept under
	/// "times_" + track as "name:seconds;name:seconds".
	/// </summary>
	public static List<ScoreEntry> GetLocalTop10(string track)
	{
		List<ScoreEntry> scores = new List<ScoreEntry>();
		foreach (string entry in PlayerPrefs.GetString("times_" + track, string.Empty).Split(';'))
		{
			int split = entry.LastIndexOf(':');
			if (split < 0)
				continue;

			ScoreEntry score = new ScoreEntry();
			score.name = score.displayName = entry.Substring(0, split);
			score.time = float.Parse(entry.Substring(split + 1), CultureInfo.InvariantCulture);
			score.isMine = true;
			scores.Add(score);
		}
		scores.Sort((a, b) => a.time.CompareTo(b.time));
		if (scores.Count > 10)
			scores.RemoveRange(10, scores.Count - 10);
		for (int i = 0; i < scores.Count; i++)
			scores[i].rank = i + 1;
		return scores;
	}

	public static float GetBestTimeForLevel(string track)
	{
		List<ScoreEntry> scores = GetLocalTop10(track);
		return scores.Count > 0 ? scores[0].time : 0;
	}
}
