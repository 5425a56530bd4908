// Stand-in for Amazon GameCircle: the calls and the 24 manager events that src/ uses, answered
// from online.txt (see OnlineData) on the next frame, as the service answers later.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum GameCircleLeaderboardScope { GLOBAL, FRIENDS }

public class GameCircleScore
{
	public string playerAlias;
	public int rank;
	public long scoreValue;
}

public class GameCircleLeaderboard
{
	public string id;
	public List<GameCircleScore> scores = new List<GameCircleScore>();
}

public static class GameCircleManager
{
	public static event Action serviceReadyEvent, submitScoreSucceededEvent, updateAchievementSucceededEvent, onAlreadySynchronizedEvent,
		onConflictDeferralEvent, onGameUploadSuccessEvent, onNewGameDataEvent, onPlayerCancelledEvent, onRevertedGameDataEvent;
	public static event Action<string> serviceNotReadyEvent, playerAliasReceivedEvent, playerAliasFailedEvent, submitScoreFailedEvent,
		requestLeaderboardsFailedEvent, requestLocalPlayerScoreFailedEvent, requestScoresFailedEvent, updateAchievementFailedEvent,
		loadIconFailedEvent, loadIconSucceededEvent, onSynchronizeFailureEvent, onRevertFailureEvent;
	public static event Action<List<GameCircleLeaderboard>> requestLeaderboardsSucceededEvent;
	public static event Action<string, string> requestLocalPlayerScoreSucceededEvent;
	public static event Action<GameCircleLeaderboard> requestScoresSucceededEvent;

	internal static void Ready(bool signedIn)
	{
		if (signedIn)
			serviceReadyEvent?.Invoke();
		else
			serviceNotReadyEvent?.Invoke("nobody is signed in");
	}

	internal static void Alias(string alias)
	{
		if (alias != null)
			playerAliasReceivedEvent?.Invoke(alias);
		else
			playerAliasFailedEvent?.Invoke("nobody is signed in");
	}

	internal static void Scores(GameCircleLeaderboard board)
	{
		if (board != null)
			requestScoresSucceededEvent?.Invoke(board);
		else
			requestScoresFailedEvent?.Invoke("nobody is signed in");
	}

	internal static void LocalScore(string rank, string score)
	{
		if (rank != null)
			requestLocalPlayerScoreSucceededEvent?.Invoke(rank, score);
		else
			requestLocalPlayerScoreFailedEvent?.Invoke("nobody is signed in");
	}
}

public static class GameCircle
{
	/// <summary>
	/// The four flags are ignored here, unlike GameCircle, which starts only the features asked
	/// for; readiness depends only on online.txt naming a player.
	/// </summary>
	public static void init(bool achievements, bool leaderboards, bool whispersync, bool popups)
	{
		Debug.Log("GameCircle: init");
		EngineLoop.Later(() => GameCircleManager.Ready(OnlineData.Load().player != null));
	}

	public static void requestLocalPlayerProfile()
	{
		string[] player = OnlineData.Load().player;
		EngineLoop.Later(() => GameCircleManager.Alias(player != null ? player[2] : null));
	}

	public static void requestScores(string leaderboardId, GameCircleLeaderboardScope scope, int startRank, int count)
	{
		OnlineData data = OnlineData.Load();
		if (data.player == null && scope == GameCircleLeaderboardScope.FRIENDS)
		{
			Debug.Log("GameCircle: requestScores " + leaderboardId + " " + scope + ": failed, nobody is signed in");
			EngineLoop.Later(() => GameCircleManager.Scores(null));
			return;
		}
		GameCircleLeaderboard board = new GameCircleLeaderboard { id = leaderboardId };
		foreach (OnlineScore s in data.Ranked(leaderboardId, scope == GameCircleLeaderboardScope.FRIENDS).Skip(startRank - 1).Take(count))
			board.scores.Add(new GameCircleScore { playerAlias = s.alias, rank = s.rank, scoreValue = s.value });
		Debug.Log("GameCircle: requestScores " + leaderboardId + " " + scope + " " + startRank + "+" + count + ": " + string.Join(", ", board.scores.Select(s => s.rank + ". " + s.playerAlias)));
		EngineLoop.Later(() => GameCircleManager.Scores(board));
	}

	public static void requestLocalPlayerScore(string leaderboardId, GameCircleLeaderboardScope scope)
	{
		OnlineData data = OnlineData.Load();
		if (data.player == null)
		{
			Debug.Log("GameCircle: requestLocalPlayerScore " + leaderboardId + " " + scope + ": failed, nobody is signed in");
			EngineLoop.Later(() => GameCircleManager.LocalScore(null, null));
			return;
		}
		OnlineScore mine = data.Ranked(leaderboardId, scope == GameCircleLeaderboardScope.FRIENDS).FirstOrDefault(s => s.id == data.player[1]);
		Debug.Log("GameCircle: requestLocalPlayerScore " + leaderboardId + " " + scope + ": " + (mine != null ? "rank " + mine.rank : "none"));
		EngineLoop.Later(() => GameCircleManager.LocalScore(mine != null ? mine.rank.ToString() : "-1", mine != null ? mine.value.ToString() : "-1"));
	}
}
