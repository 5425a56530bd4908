// Stand-in for Apple Game Center: exists on IPhonePlayer only (elsewhere the calls do nothing and
// nobody is authenticated); answers from online.txt (see OnlineData) on the next frame. The time
// scope is not kept: online.txt has no dates.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum GameCenterLeaderboardTimeScope { Today, Week, AllTime }

public class GameCenterScore
{
	public string category, alias, playerId;
	public int rank;
	public bool isFriend;
	public long value;
}

public static class GameCenterManager
{
	public static event Action<List<GameCenterScore>> scoresLoaded, scoresForPlayerIdLoaded;
	public static event Action<List<GameCenterScore>> friendsLoaded;
	public static event Action playerAuthenticated;

	internal static void Scores(List<GameCenterScore> s) { scoresLoaded?.Invoke(s); }
	internal static void PlayerScores(List<GameCenterScore> s) { scoresForPlayerIdLoaded?.Invoke(s); }
	internal static void Friends(List<GameCenterScore> s) { friendsLoaded?.Invoke(s); }
	internal static void Authenticated() { playerAuthenticated?.Invoke(); }
}

public static class GameCenterBinding
{
	private static string[] player;

	private static bool Exists { get { return Application.platform == RuntimePlatform.IPhonePlayer; } }

	private static List<GameCenterScore> Convert(IEnumerable<OnlineScore> scores)
	{
		return scores.Select(s => new GameCenterScore { category = s.board, alias = s.alias, playerId = s.id, rank = s.rank, isFriend = s.isFriend, value = s.value }).ToList();
	}

	private static string Names(List<GameCenterScore> scores)
	{
		return string.Join(", ", scores.Select(s => s.rank + ". " + s.alias));
	}

	public static void authenticateLocalPlayer()
	{
		if (Exists)
			EngineLoop.Later(() =>
			{
				player = OnlineData.Load().player;
				if (player != null)
					GameCenterManager.Authenticated();
			});
	}

	public static bool isPlayerAuthenticated()
	{
		return Exists && player != null;
	}

	public static string playerIdentifier()
	{
		return isPlayerAuthenticated() ? player[1] : null;
	}

	/// <summary>The scores ranked firstRank to lastRank; friends only: the friends and the player, nothing when nobody is signed in.</summary>
	public static void retrieveScores(bool friendsOnly, GameCenterLeaderboardTimeScope timeScope, int firstRank, int lastRank, string leaderboardId)
	{
		if (!Exists)
			return;
		OnlineData data = OnlineData.Load();
		data.player = isPlayerAuthenticated() ? data.player : null;
		List<GameCenterScore> scores = friendsOnly && data.player == null ? new List<GameCenterScore>()
			: Convert(data.Ranked(leaderboardId, friendsOnly).Where(s => s.rank >= firstRank && s.rank <= lastRank));
		Debug.Log("GameCenter: retrieveScores " + leaderboardId + (friendsOnly ? " friends " : " all ") + firstRank + "-" + lastRank + ": " + Names(scores));
		EngineLoop.Later(() => GameCenterManager.Scores(scores));
	}

	public static void retrieveScoresForPlayerId(string playerId, string leaderboardId)
	{
		if (!Exists)
			return;
		List<GameCenterScore> scores = Convert(OnlineData.Load().Ranked(leaderboardId, false).Where(s => s.id == playerId));
		Debug.Log("GameCenter: retrieveScoresForPlayerId " + playerId + " " + leaderboardId + ": " + Names(scores));
		EngineLoop.Later(() => GameCenterManager.PlayerScores(scores));
	}

	/// <summary>Answers friendsLoaded with one entry a friend (playerId and alias).</summary>
	public static void retrieveFriends()
	{
		if (isPlayerAuthenticated())
		{
			List<GameCenterScore> friends = OnlineData.Load().friends.Select(f => new GameCenterScore { playerId = f[1], alias = f[2], isFriend = true }).ToList();
			EngineLoop.Later(() => GameCenterManager.Friends(friends));
		}
	}

	/// <summary>
	/// Only logs here; Game Center delivers the challenge to the named friends, while here nobody
	/// receives it.
	/// </summary>
	public static void issueScoreChallenge(long score, string[] playerIds, string leaderboardId, string message)
	{
		if (isPlayerAuthenticated())
			Debug.Log("GameCenter: challenge on " + leaderboardId + " with score " + score + " sent to " + string.Join(",", playerIds) + ": " + message);
	}
}
