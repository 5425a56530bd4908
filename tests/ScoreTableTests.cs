/*
 * Leaderboards fills its local, friends and world score tables, keyed by track index, from
 * PlayerPrefs time strings and from the online.txt lines that Menu.Start writes. Online loading
 * takes several frames and depends on platform and build, so tests wait with RunUntil until the
 * stage they check has finished. As the assertions show, online scores become times at a
 * hundredth, so 5710 reads as 57.1, and track1 and track4 land at indices 0 and 3. The tables are
 * static, so a scene rebuild without Menu.Start keeps them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScoreTableTests
{
	/// <summary>
	/// One signed-in player p1, one friend p2, and a non-friend p4 who only appears in world
	/// results.
	/// </summary>
	private const string online = "player p1 Speedy\nfriend p2 Ana\n" +
		"score track1 p1 Speedy 6150\nscore track1 p2 Ana 5980\nscore track1 p4 Zoe 5710\n" +
		"score track4 p1 Speedy 8000\nscore track4 p4 Zoe 7000\n";

	private static Dictionary<int, List<Unlocks.ScoreEntry>> world { get { return Leaderboards.worldScoreArray; } }

	private static string[] Names(List<Unlocks.ScoreEntry> scores)
	{
		return scores.Select(s => s.name).ToArray();
	}

	[Fact]
	public void LocalTableHoldsTheTenBestStoredTimesAndIsRebuiltOnlyWhenForced()
	{
		// Builds "R1:99.5;R2:98.5;…;R12:88.5", twelve times of which the ten lowest, R12 down to
		// R3, must remain.
		string times = string.Join(";", Enumerable.Range(1, 12).Select(i => "R" + i + ":" + (100 - i) + ".5"));
		Menu.Start(prefs: new[] { "playerName=Racer", "times_Desert=" + times });

		List<Unlocks.ScoreEntry> desert = Leaderboards.localScoreArray[1];
		Assert.Equal(new[] { "R12", "R11", "R10", "R9", "R8", "R7", "R6", "R5", "R4", "R3" }, Names(desert));
		Assert.Equal(88.5f, desert[0].time);
		// The tenth entry has rank 10 and is flagged as the player's own.
		Assert.True(desert[9].rank == 10 && desert[9].isMine);
		Assert.Empty(Leaderboards.localScoreArray[0]);

		// The new time is ignored, because the tables are already filled and no refresh was
		// forced.
		PlayerPrefs.SetString("times_Desert", "New:50");
		EngineLoop.Reset();
		Program.BuildScene();
		Menu.Run("");
		Assert.Equal("R12", Leaderboards.localScoreArray[1][0].name);

		// Forcing rebuilds the table from "New:50", and the flag is cleared after so it does not
		// leak into other tests.
		Leaderboards.forceScoreRefresh = true;
		EngineLoop.Reset();
		Program.BuildScene();
		Menu.Run("");
		Leaderboards.forceScoreRefresh = false;
		Assert.Equal(new[] { "New" }, Names(Leaderboards.localScoreArray[1]));
	}

	[Fact]
	public void AmazonBuildLoadsFriendsThenOwnScoreOfEveryTrackThenWorld()
	{
		Menu.Start("--platform Android", new[] { "playerName=Speedy" }, online, "AMAZON");

		// The own-score stage leaves only Speedy's track4 score in world[3], 8000 read as 80.
		Menu.RunUntil(() => world[3].Count == 1 && world[3][0].isMine);
		Assert.Equal(80f, world[3][0].time);
		// Ana's 59.8 beats Speedy's 61.5, so she is listed first.
		Assert.Equal(new[] { "Ana", "Speedy" }, Names(Leaderboards.friendsScoreArray[0]));
		Assert.True(Leaderboards.friendsScoreArray[0].All(s => s.isFriend));

		// The world stage then adds Zoe to track4, which makes two entries.
		Menu.RunUntil(() => world[3].Count == 2);
		Assert.Equal(new[] { "Zoe", "Ana", "Speedy" }, Names(world[0]));
		Assert.True(world[0][2].isMine && !world[0][0].isFriend);
		Assert.Equal(57.1f, world[0][0].time);

		// Nobody signed in: the friends and own-score requests fail, and the world stage still follows.
		Menu.Start("--platform Android", online: online.Replace("player p1 Speedy\n", string.Empty), build: "AMAZON");
		Menu.RunUntil(() => world[0].Count > 0);
		Assert.Equal(new[] { "Zoe", "Ana", "Speedy" }, Names(world[0]));
	}

	[Fact]
	public void GameCenterLoadsFriendsThenOwnScoreThenWorldWindowAroundThePlayer()
	{
		// Other1 to Other9 score 5010 to 5090, so the player's 5075 comes after seven of them and
		// ranks 8th.
		string board = string.Concat(Enumerable.Range(1, 9).Select(i => "score track1 o" + i + " Other" + i + " " + (5000 + i * 10) + "\n"));
		Menu.Start("--platform IPhonePlayer", online: "player p1 Speedy\nfriend o2 Other2\nscore track1 p1 Speedy 5075\n" + board);

		Menu.RunUntil(() => world[0].Count > 1);
		// The friends table lists the player under the saved name Racer, not under the online
		// alias.
		Assert.Equal(new[] { "Other2", "Racer" }, Names(Leaderboards.friendsScoreArray[0]));
		// The player ranks 8th, so the world window starts 5 ranks above.
		Assert.Equal(3, world[0][0].rank);
		Assert.True(world[0].Single(s => s.rank == 8).isMine);
	}

	[Fact]
	public void GameCenterWithNobodySignedInGoesFromFriendsStraightToWorld()
	{
		Menu.Start("--platform IPhonePlayer", online: online.Replace("player p1 Speedy\n", string.Empty));

		Menu.RunUntil(() => world[0].Count > 0);
		Assert.Empty(Leaderboards.friendsScoreArray[0]);
		Assert.Equal(new[] { "Zoe", "Ana", "Speedy" }, Names(world[0]));
		// With no player signed in, no own-score request is made.
		Assert.DoesNotContain("retrieveScoresForPlayerId", Menu.log.ToString());
	}

	[Fact]
	public void GameCircleStartsOnlyOnAmazonBuildsAndMarksLoadedWhenReady()
	{
		// The default STANDARD build attaches no game-circle component and never marks it loaded.
		Menu.Start(online: online);
		Menu.Run("", "");
		Assert.Null(Leaderboards.SP.gameObject.GetComponent<MINEVELGameCircle>());
		Assert.False(MINEVELGameCircle.loaded);

		Menu.Start("--platform Android", online: online, build: "AMAZON");
		Assert.NotNull(Leaderboards.SP.gameObject.GetComponent<MINEVELGameCircle>());
		Menu.Run("");
		// On an Amazon build the component is attached during start and reports loaded after one
		// frame.
		Assert.True(MINEVELGameCircle.loaded);
	}

	[Fact]
	public void OnlineAliasBecomesThePlayerNameOnlyWhileItIsStillPlayer()
	{
		// The saved name "Player" is replaced by the online alias and stored, but any other name
		// is kept.
		Menu.Start("--platform Android", new[] { "playerName=Player" }, online, "AMAZON");
		Assert.Contains("mesh numberPlate \"Speedy\"", Menu.Run("", ""));
		Assert.Equal("Speedy", PlayerPrefs.GetString("playerName"));

		Menu.Start("--platform Android", new[] { "playerName=Racer" }, online, "AMAZON");
		Menu.Run("", "");
		Assert.Equal("Racer", PlayerPrefs.GetString("playerName"));
	}
}
