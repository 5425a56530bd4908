/*
 * Keeps a title and a description for each achievement and counts the earned ones by reading one
 * PlayerPrefs flag per achievement, which nothing here sets; other code reaches the instance
 * through SP, set in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The achievements, earned ones kept in PlayerPrefs as "achievement_" + name.
/// </summary>
public class Achievements : MonoBehaviour
{
	public enum Achievement
	{
		FirstRace,
		FirstWin,
		GoldMedal,
		AllTracks,
		Millionaire,
		NightDriver
	}

	public static Achievements SP;

	public Dictionary<Achievement, string> achieveTitles = new Dictionary<Achievement, string>
	{
		{ Achievement.FirstRace, "FIRST RACE" },
		{ Achievement.FirstWin, "WINNER" },
		{ Achievement.GoldMedal, "GOLDEN" },
		{ Achievement.AllTracks, "ROAD TRIP" },
		{ Achievement.Millionaire, "MILLIONAIRE" },
		{ Achievement.NightDriver, "NIGHT DRIVER" }
	};

	private Dictionary<Achievement, string> achieveDescriptions = new Dictionary<Achievement, string>
	{
		{ Achievement.FirstRace, "Finish your first race." },
		{ Achievement.FirstWin, "Win a race." },
		{ Achievement.GoldMedal, "Earn a gold medal." },
		{ Achievement.AllTracks, "Race on every track." },
		{ Achievement.Millionaire, "Own 1,000,000 cash." },
		{ Achievement.NightDriver, "Finish a race at night." }
	};

	void Awake()
	{
		SP = this;
	}

	public string GetAchievTitle(Achievement achievement)
	{
		return achieveTitles[achievement];
	}

	public string GetAchievDescr(Achievement achievement)
	{
		return achieveDescriptions[achievement];
	}

	public int GetGotAchievements()
	{
		// Counts the titled achievements whose flag is 1: with only FirstRace stored as 1 this
		// returns 1, against 6 from GetTotalAchievements.
		return achieveTitles.Keys.Count(GotAchievement);
	}

	public int GetTotalAchievements()
	{
		return achieveTitles.Count;
	}

	public static bool GotAchievement(Achievement achievement)
	{
		// The key uses the enum name, e.g. achievement_GoldMedal; a missing key or any value but 1
		// counts as not earned.
		return PlayerPrefs.GetInt("achievement_" + achievement, 0) == 1;
	}
}
