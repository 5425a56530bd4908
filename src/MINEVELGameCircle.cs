/*
 * Starts Amazon GameCircle on Amazon builds and fills in the player's name from the service. Awake
 * removes this component on other builds, and otherwise sets SP and starts the service. When the
 * service reports ready, loaded is set and the local profile is requested. The alias that comes
 * back becomes the player name only if none has been chosen yet. The component subscribes to every
 * GameCircle event in OnEnable and removes each one in OnDisable, but most handlers are empty.
 */
using UnityEngine;
using System.Collections.Generic;

#region Gamecircle Implementation

 /*====================================

 *	AMAZON-SPECIFIC SINGLETON


 * ====================================*/

public class MINEVELGameCircle : MonoBehaviour {
		
	public static MINEVELGameCircle		SP;
	/// <summary>
	/// Set once the service reports ready and never cleared in this class.
	/// </summary>
	public static bool loaded = false;

	void Awake()
	{
        // On non-Amazon builds only this component is destroyed, not its GameObject, and SP stays
        // unset.
        if (!GameSettings.HWRBuildSettings.IsAmazon())
		{
			Destroy(this);
			return;
		}

		SP = this;
		
		// The four flags are passed as they stand, and their meaning belongs to the GameCircle
		// API.
		GameCircle.init(
			false,
			true,
			true,
			false);
		}

	/*====================================

	*	AMAZON DELEGATES
	* ====================================*/	
	
	void OnEnable()
	{
		// Each event added here has a matching removal in OnDisable, so adding an event means
		// adding both lines.
		GameCircleManager.serviceReadyEvent += serviceReadyEvent;
		GameCircleManager.serviceNotReadyEvent += serviceNotReadyEvent;
		
		GameCircleManager.playerAliasReceivedEvent += playerAliasReceivedEvent;
		GameCircleManager.playerAliasFailedEvent += playerAliasFailedEvent;
		
		GameCircleManager.submitScoreFailedEvent += submitScoreFailedEvent;
		GameCircleManager.submitScoreSucceededEvent += submitScoreSucceededEvent;
		
		GameCircleManager.requestLeaderboardsFailedEvent += requestLeaderboardsFailedEvent;
		GameCircleManager.requestLeaderboardsSucceededEvent += requestLeaderboardsSucceededEvent;
		
		GameCircleManager.requestLocalPlayerScoreFailedEvent += requestLocalPlayerScoreFailedEvent;
		GameCircleManager.requestLocalPlayerScoreSucceededEvent += requestLocalPlayerScoreSucceededEvent;
		
		GameCircleManager.requestScoresFailedEvent += requestScoreFailedEvent;
		GameCircleManager.requestScoresSucceededEvent += requestScoreSucceededEvent;
		
		GameCircleManager.updateAchievementFailedEvent += updateAchievementFailedEvent;
		GameCircleManager.updateAchievementSucceededEvent += updateAchievementSucceededEvent;
		
		GameCircleManager.loadIconFailedEvent += loadIconFailedEvent;
		GameCircleManager.loadIconSucceededEvent += loadIconSucceededEvent;
		
		GameCircleManager.onAlreadySynchronizedEvent += onAlreadySynchronizedEvent;
		GameCircleManager.onConflictDeferralEvent += onConflictDeferralEvent;
		GameCircleManager.onGameUploadSuccessEvent += onGameUploadSuccessEvent;
		GameCircleManager.onSynchronizeFailureEvent += onSynchronizeFailureEvent;
		GameCircleManager.onNewGameDataEvent += onNewGameDataEvent;
		GameCircleManager.onPlayerCancelledEvent += onPlayerCancelledEvent;
		GameCircleManager.onRevertFailureEvent += onRevertFailureEvent;
		GameCircleManager.onRevertedGameDataEvent += onRevertedGameDataEvent;
	}
	
	void OnDisable()
	{
		GameCircleManager.serviceReadyEvent -= serviceReadyEvent;
		GameCircleManager.serviceNotReadyEvent -= serviceNotReadyEvent;
		
		GameCircleManager.playerAliasReceivedEvent -= playerAliasReceivedEvent;
		GameCircleManager.playerAliasFailedEvent -= playerAliasFailedEvent;
		
		GameCircleManager.submitScoreFailedEvent -= submitScoreFailedEvent;
		GameCircleManager.submitScoreSucceededEvent -= submitScoreSucceededEvent;
		
		GameCircleManager.requestLeaderboardsFailedEvent -= requestLeaderboardsFailedEvent;
		GameCircleManager.requestLeaderboardsSucceededEvent -= requestLeaderboardsSucceededEvent;
		
		GameCircleManager.requestLocalPlayerScoreFailedEvent -= requestLocalPlayerScoreFailedEvent;
		GameCircleManager.requestLocalPlayerScoreSucceededEvent -= requestLocalPlayerScoreSucceededEvent;
		
		GameCircleManager.requestScoresFailedEvent -= requestScoreFailedEvent;
		GameCircleManager.requestScoresSucceededEvent -= requestScoreSucceededEvent;
		
		GameCircleManager.updateAchievementFailedEvent -= updateAchievementFailedEvent;
		GameCircleManager.updateAchievementSucceededEvent -= updateAchievementSucceededEvent;
		
		GameCircleManager.loadIconFailedEvent -= loadIconFailedEvent;
		GameCircleManager.loadIconSucceededEvent -= loadIconSucceededEvent;
		
		GameCircleManager.onAlreadySynchronizedEvent -= onAlreadySynchronizedEvent;
		GameCircleManager.onConflictDeferralEvent -= onConflictDeferralEvent;
		GameCircleManager.onGameUploadSuccessEvent -= onGameUploadSuccessEvent;
		GameCircleManager.onSynchronizeFailureEvent -= onSynchronizeFailureEvent;
		GameCircleManager.onNewGameDataEvent -= onNewGameDataEvent;
		GameCircleManager.onPlayerCancelledEvent -= onPlayerCancelledEvent;
		GameCircleManager.onRevertFailureEvent -= onRevertFailureEvent;
		GameCircleManager.onRevertedGameDataEvent -= onRevertedGameDataEvent;
	}

	private void serviceReadyEvent()
	{
		loaded = true;
		// The profile answer comes back as playerAliasReceivedEvent.
		GameCircle.requestLocalPlayerProfile();
	}
	
	private void serviceNotReadyEvent(string param)
	{
	}
	
	private void playerAliasReceivedEvent(string playerAlias)
	{
		// A missing name and the default "Player" both count as unset, so the alias never
		// overwrites a name the player chose.
		if(PlayerPrefs.GetString("playerName", "Player") == "Player")
		{
			MainMenu.SetPlayerName(playerAlias);
		}
	}
	
	private void playerAliasFailedEvent(string error)
	{
	}
	
	private void submitScoreFailedEvent(string param)
	{
	}
	
	private void submitScoreSucceededEvent()
	{
	}
	
	/// <summary>
	/// Leaderboards subscribes to these score events as well and does the work, so these handlers
	/// have no effect.
	/// </summary>
	private void requestLeaderboardsFailedEvent(string param)
	{
	}
	
	private void requestLeaderboardsSucceededEvent(List<GameCircleLeaderboard> leaderboards)
	{
	}
	
	private void requestLocalPlayerScoreFailedEvent(string error)
	{
	}

	private void requestLocalPlayerScoreSucceededEvent(string rank, string score)
	{
	}

	private void requestScoreFailedEvent(string error)
	{
	}

	private void requestScoreSucceededEvent(GameCircleLeaderboard leaderboard)
	{
	}
	

	
	/// <summary>
	/// Achievement, icon and sync results are subscribed to but ignored.
	/// </summary>
	private void updateAchievementFailedEvent(string param)
	{
	}
	
	private void updateAchievementSucceededEvent()
	{
	}
	
	private void loadIconFailedEvent(string param)
	{
	}
	
	private void loadIconSucceededEvent(string file)
	{
	}
	
	private void onAlreadySynchronizedEvent()
	{
	}
	
	private void onConflictDeferralEvent()
	{
	}
	
	private void onGameUploadSuccessEvent()
	{
	}
	
	private void onSynchronizeFailureEvent(string error)
	{
	}
	
	private void onNewGameDataEvent()
	{
	}
	
	private void onPlayerCancelledEvent()
	{
	}
	
	private void onRevertFailureEvent(string error)
	{
	}
	
	private void onRevertedGameDataEvent()
	{
	}
}

#endregion
