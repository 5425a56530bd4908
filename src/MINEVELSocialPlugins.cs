/*
 * On iPhone, Awake starts the Game Center sign-in; the handlers attached in OnEnable turn a
 * sign-in into a friends request and its answer into gcFriendlist. Challenges send the local best
 * time and are remembered in PlayerPrefs per track and friend.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Game Center on iPhone: the local player, the friends and score challenges.
/// </summary>
public class MINEVELSocialPlugins : MonoBehaviour
{
	public static MINEVELSocialPlugins SP;

	public List<Unlocks.ScoreEntry> gcFriendlist = new List<Unlocks.ScoreEntry>();

	void Awake()
	{
		SP = this;
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			GameCenterBinding.authenticateLocalPlayer();
	}

	void OnEnable()
	{
		GameCenterManager.playerAuthenticated += GameCenterBinding.retrieveFriends;
		GameCenterManager.friendsLoaded += friendsLoaded;
	}

	void OnDisable()
	{
		GameCenterManager.playerAuthenticated -= GameCenterBinding.retrieveFriends;
		GameCenterManager.friendsLoaded -= friendsLoaded;
	}

	private void friendsLoaded(List<GameCenterScore> friends)
	{
		// Each answer replaces the list, so a repeated answer does not duplicate friends.
		gcFriendlist = new List<Unlocks.ScoreEntry>();
		foreach (GameCenterScore friend in friends)
		{
			Unlocks.ScoreEntry entry = new Unlocks.ScoreEntry();
			entry.playerID = friend.playerId;
			entry.displayName = entry.name = friend.alias;
			entry.isFriend = true;
			gcFriendlist.Add(entry);
		}
	}

	public static bool HasChallenged(int level, string playerID)
	{
		return PlayerPrefs.GetString("challenged_" + level + "_" + playerID, "false") == "true";
	}

	/// <summary>
	/// Challenges the friend to beat the player's best time on the track (level is 0-based).
	/// </summary>
	public static void SendGCChallenge(int level, string playerID)
	{
		// Seconds to hundredths: a best time of 83.456 gives 8345.6, rounded to 8346; with no
		// stored time the score is 0.
		long score = (long)System.Math.Round(Unlocks.GetBestTimeForLevel(Unlocks.trackData[level]) * 100);
		GameCenterBinding.issueScoreChallenge(score, new string[] { playerID }, "track" + (level + 1), "Beat my time!");
		PlayerPrefs.SetString("challenged_" + level + "_" + playerID, "true");
	}
}
