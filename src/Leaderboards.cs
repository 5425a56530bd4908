/*
 * Fetches leaderboard scores from Game Center or Amazon GameCircle and keeps them in three static
 * tables: local, friends and world. Start waits for settings, then fills the local table from
 * device data and gives every level an empty friends list and world list. LoadLeaderboards then
 * runs a chain of stages. Each stage sends its requests, and the answer handlers count the
 * replies. When every available track has answered, the handlers call LoadLeaderboards again to
 * move to the next stage. Friends scores come first, then the player's own scores where possible,
 * and world scores last.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

#region Mobile-Specific Implementation

 /*====================================

 *	MOBILE-ONLY IMPLEMENTATION

 * ====================================*/

public class Leaderboards : MonoBehaviour {
 
	 /*====================================

	 *	STATIC VARIABLES

	 * ====================================*/
	
	public static Dictionary<int,List<Unlocks.ScoreEntry>>  localScoreArray;
	/// <summary>
	/// Keys are zero-based level indexes, so a board named "track3" is stored under key 2. After
	/// the own-score stage, the world list holds the player's own entry; when the world window
	/// arrives, it replaces that entry.
	/// </summary>
	public static Dictionary<int,List<Unlocks.ScoreEntry>>  friendsScoreArray;
	public static Dictionary<int,List<Unlocks.ScoreEntry>>  worldScoreArray;
	
	/// <summary>
	/// When set, Start rebuilds all three tables even if each level already has an entry. Otherwise
	/// the static tables carry over to later instances.
	/// </summary>
	public static bool forceScoreRefresh = false;


	 /*====================================

	 *	PRIVATE ENUMERATIONS

	 * ====================================*/

	private enum LeaderBoardLoadingStage //so we can track mobile callbacks for multiple sequential retrieval of scores.
	{
		/// <summary>
		/// Stages advance one step at a time in this order. After friends, the chain can skip
		/// straight to world.
		/// </summary>
		A_NONE = 0, //none loaded yet.
		Bfriends,
		CmineOnly,
		Dworld
	};


	 /*====================================

	 *	MEMBERS
	 * ====================================*/

	private LeaderBoardLoadingStage		loadingLeaderboards;	
	/// <summary>
	/// Counts board answers in the current stage, failures included. LoadLeaderboards resets it to
	/// zero, and reaching the available-track count triggers the next stage.
	/// </summary>
	private int		gotLeaderboards;
	/// <summary>
	/// One-based track number of the Amazon own-score request in flight. It is used only by the
	/// sequential Amazon chain.
	/// </summary>
	private int		loadingMyScoresForTrack = 1;	


	//Singleton reference
	public static Leaderboards SP = null;

	/// <summary>
	/// Registers function delegates for subsequent callbacks from the Amazon and Game Center APIs. 
	/// </summary>
	void OnEnable()
	{
        // MINEVELGameCircle also subscribes to these GameCircle score events, but its handlers are
        // empty, so only the handlers here do any work.
        GameCircleManager.requestLeaderboardsFailedEvent += requestLeaderboardsFailedEvent;
        GameCircleManager.requestLeaderboardsSucceededEvent += requestLeaderboardsSucceededEvent;
        GameCircleManager.requestLocalPlayerScoreFailedEvent += requestLocalPlayerScoreFailedEvent;
        GameCircleManager.requestLocalPlayerScoreSucceededEvent += requestLocalPlayerScoreSucceededEvent;
        GameCircleManager.requestScoresFailedEvent += requestScoreFailedEvent;
        GameCircleManager.requestScoresSucceededEvent += requestScoreSucceededEvent;
        GameCenterManager.scoresLoaded += scoresLoaded;
        GameCenterManager.scoresForPlayerIdLoaded += scoresForPlayerIdLoaded;
	}

	/// <summary>
	/// Unregisters Amazon and Game Center api delegates. 
	/// </summary>
	void OnDisable()
	{
		// Each handler added in OnEnable is removed here, so a disabled instance stops writing
		// into the static tables.
		GameCircleManager.requestLeaderboardsFailedEvent -= requestLeaderboardsFailedEvent;
		GameCircleManager.requestLeaderboardsSucceededEvent -= requestLeaderboardsSucceededEvent;
		GameCircleManager.requestLocalPlayerScoreFailedEvent -= requestLocalPlayerScoreFailedEvent;
		GameCircleManager.requestLocalPlayerScoreSucceededEvent -= requestLocalPlayerScoreSucceededEvent;
		GameCircleManager.requestScoresFailedEvent -= requestScoreFailedEvent;
		GameCircleManager.requestScoresSucceededEvent -= requestScoreSucceededEvent;
		GameCenterManager.scoresLoaded -= scoresLoaded;
		GameCenterManager.scoresForPlayerIdLoaded -= scoresForPlayerIdLoaded;
	}
	
	void Awake() {
		// The last instance to wake becomes SP. Nothing here rejects a second instance.
		SP = this;
	}

	/// <summary>
	/// Start this instance. Populates the leaderboards from Amazon / GameCenter API.
	/// </summary>
	IEnumerator Start ()
	{	
        // Polls once per frame. Nothing below runs until the settings report loaded.
        while (!DaltavikAPI.SP.HasLoadedSettings ())
		{
            yield return 0;
		}

		// The count check rebuilds the table when there are more levels than entries. For example,
		// 10 stored lists and 12 levels rebuilds all 12.
		if(forceScoreRefresh || localScoreArray == null || localScoreArray.Count < Unlocks.GetTotalLevels())
		{
			localScoreArray = new Dictionary<int, List<Unlocks.ScoreEntry>>();
			for(int i=0;i<Unlocks.GetTotalLevels();++i)
			{
				localScoreArray.Add(i, Unlocks.GetLocalTop10(Unlocks.trackData[i]));
			}
		}
		
		// Every key has to exist before answers replace it, because LoadWorldScoresDelayed indexes
		// worldScoreArray directly.
		if(forceScoreRefresh || friendsScoreArray == null || friendsScoreArray.Count < Unlocks.GetTotalLevels())
		{
			friendsScoreArray = new Dictionary<int, List<Unlocks.ScoreEntry>>();
			
			//just zeroed
			for(int i=0;i<Unlocks.GetTotalLevels();++i)
			{
				friendsScoreArray.Add(i,new List<Unlocks.ScoreEntry>());
			}
		}
		
		if(forceScoreRefresh || worldScoreArray == null || worldScoreArray.Count < Unlocks.GetTotalLevels())
		{
			worldScoreArray = new Dictionary<int, List<Unlocks.ScoreEntry>>();
			
			//just zeroed
			for(int i=0;i<Unlocks.GetTotalLevels();++i)
			{
				worldScoreArray.Add(i,new List<Unlocks.ScoreEntry>());
			}
		}

		// A new instance starts at A_NONE, so this first call sends the friends requests.
		LoadLeaderboards();
	}
	
	/// <summary>
	/// Moves to the next stage and sends its requests. Friends leads to own scores when Game Center
	/// is signed in or the build is Amazon, and otherwise straight to world. Own scores lead to
	/// world through the delayed coroutine. Once at world, further calls return at once.
	/// </summary>
	private void LoadLeaderboards()
	{
		//we're done;
		if(loadingLeaderboards == LeaderBoardLoadingStage.Dworld)
		{		
			return;
		}
		
		// Reset before new requests go out, so this stage's answers start counting from zero.
		gotLeaderboards = 0;
		
		if(loadingLeaderboards == LeaderBoardLoadingStage.CmineOnly)
		{
			loadingLeaderboards = LeaderBoardLoadingStage.Dworld;
			StartCoroutine(LoadWorldScoresDelayed());
		}
		else
		{			
			if(loadingLeaderboards == LeaderBoardLoadingStage.A_NONE)
			{
				loadingLeaderboards = LeaderBoardLoadingStage.Bfriends;
			}
			else
			{
				if((GameCenterBinding.isPlayerAuthenticated() || GameSettings.HWRBuildSettings.IsAmazon()) && loadingLeaderboards == LeaderBoardLoadingStage.Bfriends)
				{
					loadingLeaderboards = LeaderBoardLoadingStage.CmineOnly;
				}
				else
				{
					loadingLeaderboards = LeaderBoardLoadingStage.Dworld;
				}
			}

			if (loadingLeaderboards == LeaderBoardLoadingStage.Bfriends)
			{
				// Sends one request per available track, numbered from 1, for ranks 1-50. Each
				// answer arrives in scoresLoaded or in the GameCircle score handlers.
				for (int i = 1; i <= Unlocks.GetTotalAvailableTracks (); i++)
				{
					if(GameSettings.HWRBuildSettings.IsAmazon())
                    {
                        GameCircle.requestScores("track" + i, GameCircleLeaderboardScope.FRIENDS, 1, 50);
                    }
                    else
                    {
                        GameCenterBinding.retrieveScores(true, GameCenterLeaderboardTimeScope.Week, 1, 50, "track" + i);
                    }
				}
           }
            else if (loadingLeaderboards == LeaderBoardLoadingStage.CmineOnly)
            {
                if (!GameSettings.HWRBuildSettings.IsAmazon())
                {
                    for (int i = 1; i <= Unlocks.GetTotalAvailableTracks(); i++)
                    {
                        // Game Center own-score answers come back through scoresForPlayerIdLoaded
                        // and are counted like any other board.
                        GameCenterBinding.retrieveScoresForPlayerId(GameCenterBinding.playerIdentifier(), "track" + i);
                    }
                }
                else
                {
                    // Amazon own scores start at track 1. Each answer, or failure, requests the
                    // next track.
                    loadingMyScoresForTrack = 1;
                    GameCircle.requestLocalPlayerScore("track" + loadingMyScoresForTrack, GameCircleLeaderboardScope.FRIENDS);
                }
				
			}
			else
			{
				// Reached only when Game Center is not signed in after the friends stage. The
				// player's own rank is unknown here, so it asks for ranks 1-25.
				for (int i = 1; i <= Unlocks.GetTotalAvailableTracks (); i++)
				{
					GameCenterBinding.retrieveScores (false, GameCenterLeaderboardTimeScope.Week, 1, 25, "track" + i);
				}
			}                  
		}
    } 

    /// <summary>
    /// Requests each track's world window, waiting 0.05 s between tracks, or 0.15 s on Amazon.
    /// </summary>
    IEnumerator LoadWorldScoresDelayed()
    {
        for (int i = 1; i <= Unlocks.GetTotalAvailableTracks (); i++)
        {
            int beginRank = 1;
            if (worldScoreArray[i - 1].Count > 0)
            {
                // The window starts five ranks above the first stored entry, which after the
                // own-score stage is the player's. For example, rank 12 gives 7, and rank 3 gives
                // -2, which is raised to 1.
                beginRank = worldScoreArray[i - 1][0].rank - 5;
                if (beginRank < 1)
                {
                    beginRank = 1;
                }
            }

            if(!GameSettings.HWRBuildSettings.IsAmazon())
            {
                GameCenterBinding.retrieveScores(false, GameCenterLeaderboardTimeScope.Week, beginRank, 25, "track" + i);
            }
            else
            {
                // Amazon always asks for global ranks 1-25, so the beginRank computed above is not
                // used here.
                GameCircle.requestScores("track" + i, GameCircleLeaderboardScope.GLOBAL, 1, 25);
                yield return new WaitForSeconds(0.1f);
            }

            yield return new WaitForSeconds(0.05f);
        }
    }

    /// <summary>
    /// Turns one Game Center answer into entries. The level comes from the last score's category:
    /// "track4" gives 4 and key 3. An empty list leaves level at -1, so nothing is stored, but the
    /// answer still counts.
    /// </summary>
    private void scoresLoaded(List<GameCenterScore> scores)
    {
        //we have one more to load.
        ++gotLeaderboards;

        int level = -1;

        List<Unlocks.ScoreEntry> newScores = new List<Unlocks.ScoreEntry>();

        foreach (GameCenterScore score in scores)
        {
            level = int.Parse(score.category.Replace("track", string.Empty));

            Unlocks.ScoreEntry newScore = new Unlocks.ScoreEntry();
            newScore.name = score.alias;
            newScore.rank = score.rank;
            newScore.isFriend = score.isFriend;
            newScore.playerID = score.playerId;

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // On other platforms isMine is left unset.
                newScore.isMine = score.playerId == GameCenterBinding.playerIdentifier();
            }

            // The stored value is in hundredths, so 1234 becomes 12.34.
            newScore.time = score.value / 100f;

			if(newScore.isMine)
			{
				// The player's own row shows the locally stored name, falling back to the board
				// alias.
				newScore.name = PlayerPrefs.GetString("playerName", newScore.name);
			}

            newScores.Add(newScore);
        }

        if (level != -1)
        {
            --level;
            if (loadingLeaderboards == LeaderBoardLoadingStage.Bfriends)
            {
                if (friendsScoreArray.ContainsKey(level))
                {
                    friendsScoreArray.Remove(level);
                }

                friendsScoreArray.Add(level, newScores);
            }
            else if (loadingLeaderboards == LeaderBoardLoadingStage.CmineOnly)
            {
                // Own-score answers and world answers both replace the world list for that level.
                if (worldScoreArray.ContainsKey(level))
                {
                    worldScoreArray.Remove(level);
                }

                worldScoreArray.Add(level, newScores);
            }
            else
            {
                if (worldScoreArray.ContainsKey(level))
                {
                    worldScoreArray.Remove(level);
                }

                worldScoreArray.Add(level, newScores);
            }
        }

        if (gotLeaderboards >= Unlocks.GetTotalAvailableTracks())
		{
			LoadLeaderboards();
		}
	}
	

	/// <summary>
	/// Own-score answers take the same path, so they count toward gotLeaderboards and land in
	/// worldScoreArray.
	/// </summary>
	private void scoresForPlayerIdLoaded(List<GameCenterScore> scores)
	{
		scoresLoaded(scores);
	}

 	/*====================================

 	*	AMAZON DELEGATES
 	* ====================================*/	
	
	private void requestLeaderboardsFailedEvent(string param)
	{
	}

	private void requestLeaderboardsSucceededEvent(List<GameCircleLeaderboard> leaderboards)
	{
	}

	private void requestLocalPlayerScoreFailedEvent(string error)
	{
		// A failed track counts as one with no entry, so the chain still moves on.
		requestLocalPlayerScoreSucceededEvent("-1", "-1");
	}

	private void requestLocalPlayerScoreSucceededEvent(string rank, string score)
	{													   
        // A value of -1 means there is no score for this track, and the failure handler passes it
        // on purpose. The track's world list then stays unchanged.
        if (rank != "-1" && score != "-1")
		{ 
			Unlocks.ScoreEntry newScore = new Unlocks.ScoreEntry();
			newScore.displayName = newScore.playerID = newScore.name = PlayerPrefs.GetString("playerName", "Player");
			newScore.isFriend = false;
			newScore.isMine = true;
			newScore.rank = int.Parse(rank);
			// Uses the same hundredths conversion as scoresLoaded.
			newScore.time = int.Parse(score) / 100f;
			
			List<Unlocks.ScoreEntry> scores = new List<Unlocks.ScoreEntry>();
			scores.Add(newScore);
			
			// Track numbers are one-based and keys are zero-based.
			int scoreLevel = loadingMyScoresForTrack - 1;
			
			if(worldScoreArray.ContainsKey(scoreLevel))
			{
				worldScoreArray.Remove(scoreLevel);
			}
			worldScoreArray.Add(scoreLevel, scores);
		}
		
		loadingMyScoresForTrack++;
		
		// The chain stops once every available track has answered, and then the next stage starts.
		if(loadingMyScoresForTrack > Unlocks.GetTotalAvailableTracks())
		{
			LoadLeaderboards();
		}
		else
		{
			GameCircle.requestLocalPlayerScore("track" + loadingMyScoresForTrack, GameCircleLeaderboardScope.FRIENDS);
		}

	}

	private void requestScoreFailedEvent(string error)
	{
		// A failed board still counts as one answer, so the stage still moves on.
		if (++gotLeaderboards >= Unlocks.GetTotalAvailableTracks())
		{
			LoadLeaderboards();
		}
	}

	/// <summary>
	/// Amazon counterpart of scoresLoaded, used for the friends and world boards.
	/// </summary>
	private void requestScoreSucceededEvent(GameCircleLeaderboard leaderboard)
	{
		//we have one more to load.
		++gotLeaderboards;

		int level = -1;

		List<Unlocks.ScoreEntry> newScores = new List<Unlocks.ScoreEntry>();

		// The level comes from the board id rather than from a score. A board with no scores
		// therefore still replaces its list with an empty one.
		level = int.Parse(leaderboard.id.Replace("track", string.Empty));

		foreach (GameCircleScore score in leaderboard.scores)
		{
			Unlocks.ScoreEntry newScore = new Unlocks.ScoreEntry();
			newScore.name = score.playerAlias;
			newScore.rank = score.rank;
			// Amazon scores carry no friend flag, so every row fetched in the friends stage is
			// marked as a friend.
			newScore.isFriend = (loadingLeaderboards == LeaderBoardLoadingStage.Bfriends);
			newScore.playerID = score.playerAlias;

			if (GameSettings.HWRBuildSettings.IsAmazon())
			{
				// The alias also serves as playerID, so ownership is matched by comparing the
				// alias with the stored name.
				newScore.isMine = score.playerAlias == PlayerPrefs.GetString("playerName", string.Empty);

				newScore.time = score.scoreValue / 100f;

			}

			newScores.Add(newScore);
		}

		if (level != -1)
		{
			--level;
			if (loadingLeaderboards == LeaderBoardLoadingStage.Bfriends)
			{
				if (friendsScoreArray.ContainsKey(level))
				{
					friendsScoreArray.Remove(level);
				}

				friendsScoreArray.Add(level, newScores);
			}
			else if (loadingLeaderboards == LeaderBoardLoadingStage.CmineOnly)
			{
				if (worldScoreArray.ContainsKey(level))
				{
					worldScoreArray.Remove(level);
				}

				worldScoreArray.Add(level, newScores);
			}
			else
			{
				if (worldScoreArray.ContainsKey(level))
				{
					worldScoreArray.Remove(level);
				}

				worldScoreArray.Add(level, newScores);
			}
		}

		if (gotLeaderboards >= Unlocks.GetTotalAvailableTracks())
		{
			LoadLeaderboards();
		}
	}

}

#endregion
