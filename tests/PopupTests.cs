/*
 * The main menu's popups are driven through the Menu helpers, which rebuild the scene, send one
 * click, key or typed text per frame, and return the rendered screen text. Tests check that text,
 * PlayerPrefs, the credit count or the console log Menu captures. PlayerPrefs survive
 * EngineLoop.Reset plus Program.BuildScene, since only Menu.Start clears them, so tests use that
 * pair to act as a restart. Some command lists end with an empty command, which adds one more
 * frame, and the screen of that frame is the one checked.
 */
using UnityEngine;
using Xunit;

public class PopupTests
{
	// Main menu buttons, top to bottom: options, achievements, buy cash, free cash, challenge, credits.
	private static string Open(int button)
	{
		// Buttons sit 60 pixels apart from y 225, so button 2 (buy cash) is clicked at 500, 345.
		return Menu.Run("click 500 " + (225 + button * 60));
	}

	[Fact]
	public void EveryMenuButtonOpensItsPopupAndCrossEscapeOrPadBClosesIt()
	{
		Menu.Start();
		string[] titles = { "OPTIONS", "ACHIEVEMENTS 0/6", "BUY CASH", "EARN FREE CASH", "CHALLENGE A FRIEND", "CREDITS" };
		// i % 3 cycles the close methods: options by the cross, achievements by Escape, buy cash
		// by pad B, then again from the cross.
		string[] closes = { "click 800 60", "key Escape", "key JoystickButton1" };
		for (int i = 0; i < titles.Length; i++)
		{
			Assert.Contains("text \"" + titles[i] + "\"", Open(i));
			// The shop needs the close sent twice, because its first close keeps it open.
			if (i == 2)
				Menu.Run(closes[i % 3]);
			// The main menu is back once its CREDITS button is rendered again.
			Assert.Contains("button \"CREDITS\"", Menu.Run(closes[i % 3], ""));
		}
	}

	[Fact]
	public void OptionsKeepSoundDisableMusicWhenMutedSetTiltAndCutTheName()
	{
		Menu.Start("--platform IPhonePlayer");
		Assert.Contains("BUTTON CONTROLS", Open(0));
		// Turning sound off also shows music as disabled.
		string screen = Menu.Run("click 300 160");
		Assert.Contains("SOUND OFF", screen);
		Assert.Contains("MUSIC DISABLED", screen);

		// Rebuilding without Menu.Start keeps the muted pref, so the new scene starts with volume
		// 0.
		EngineLoop.Reset();
		Program.BuildScene();
		Menu.Run("");
		Assert.Equal(0, AudioListener.volume);

		Open(0);
		// Sound is switched back on first, so the music row can be toggled to MUSIC OFF.
		Assert.Contains("MUSIC OFF", Menu.Run("click 300 160", "click 300 240"));
		Assert.Contains("TILT CONTROLS", Menu.Run("click 300 320"));
		Assert.Equal("true", PlayerPrefs.GetString("tiltControls"));
		Assert.Contains("SetTiltControls SetTilt False", Menu.log.ToString());

		// The typed text is added to the saved "Racer" and the name is cut, so the plate and the
		// pref hold the eight characters "RacerMax".
		Assert.Contains("mesh numberPlate \"RacerMax\"", Menu.Run("click 300 470", "type Maximilian", ""));
		Assert.Equal("RacerMax", PlayerPrefs.GetString("playerName"));
	}

	[Fact]
	public void KeysMoveThroughTheRegisteredButtonsAndReturnPressesTheSelectedOne()
	{
		Menu.Start("--joystick");
		Open(0);
		// In joystick mode one DownArrow from the first selection reaches the sound toggle, and
		// Return presses it.
		Assert.Contains("SOUND OFF", Menu.Run("key DownArrow", "key Return", ""));
		Assert.Contains("field \"Racer\" focused", Menu.Run("key UpArrow", "key Return", ""));

		Menu.Run("key Escape", "");
		Open(2);
		// Five DownArrows in the shop move the selection far enough to scroll the view to offset
		// 0,259.
		Assert.Contains("scroll view [230,125 568x569] at 0,259", Menu.Run("key DownArrow", "key DownArrow", "key DownArrow", "key DownArrow", "key DownArrow", ""));
	}

	[Fact]
	public void AchievementsShowEarnedOfTotalAndScrollWithTouchDrag()
	{
		// One achievement pref is set to 1, so the count reads 1 of 6.
		Menu.Start(prefs: new[] { "playerName=Racer", "achievement_FirstWin=1" });
		string screen = Open(1);
		Assert.Contains("ACHIEVEMENTS 1/6", screen);
		// The earned entry is printed with no tint before its rectangle, while the unearned one
		// carries the tint.
		Assert.Contains("text \"WINNER\" [", screen);
		Assert.Contains("text \"FIRST RACE\" rgba(0,0.45,0.25,1)", screen);
		Assert.DoesNotContain("NIGHT DRIVER", screen);

		screen = Menu.Run("drag 300");
		Assert.Contains("NIGHT DRIVER", screen);
		Assert.DoesNotContain("FIRST RACE", screen);
	}

	[Fact]
	public void BuyingCashNeedsAPaidPurchaseAndTheFirstCloseKeepsTheShopOpen()
	{
		Menu.Start();
		Open(2);
		// Without a paid purchase the cash stays 0, yet the no-ads message still appears.
		string screen = Menu.Run("click 260 150");
		Assert.Contains("CURRENT CASH: 0", screen);
		Assert.Contains("ADS WILL NEVER BE SHOWN AGAIN", screen);
		Assert.Contains("text \"BUY CASH\"", Menu.Run("click 800 60"));
		Assert.Contains("button \"BUY CASH\"", Menu.Run("click 800 60"));

		Open(2);
		// Paying is switched on for this one click only, because Menu.Start never resets AppStore.
		AppStore.PayFromNowOn(true);
		screen = Menu.Run("click 540 150");
		AppStore.PayFromNowOn(false);
		Assert.Contains("CURRENT CASH: 25,000", screen);
		Assert.DoesNotContain("ADS WILL NEVER BE SHOWN AGAIN", screen);
	}

	[Fact]
	public void CreditsShowTheVersionLinkTheStudioAndRunEditorCheats()
	{
		Menu.Start("--platform WindowsEditor");
		Assert.Contains("Version: 1.4.2", Open(5));
		Menu.Run("click 500 200");
		Assert.Contains("open URL http://www.studio.example/facebook", Menu.log.ToString());

		// Each key pair is an editor cheat: R C sets 100000 credits, C T unlocks all tracks, R P
		// deletes the credits pref.
		Menu.Run("key R C");
		Assert.Equal(100000, HWRUtils.GetCredits());
		Menu.Run("key C T");
		Assert.Equal(1, PlayerPrefs.GetInt("Cheat_AllTracks"));
		Menu.Run("key R P");
		Assert.False(PlayerPrefs.HasKey("credits"));
	}

	[Fact]
	public void A10BuildHidesTheStudioLinks()
	{
		Menu.Start(build: "A10");
		Open(5);
		Menu.Run("click 500 200");
		Assert.DoesNotContain("open URL", Menu.log.ToString());

		Menu.Run("key Escape", "");
		string screen = Open(3);
		Assert.DoesNotContain("Like MINEVEL", screen);
		Assert.Contains("Like EVTENIX", screen);
	}

	[Fact]
	public void WelcomeAsksNameAndControlsShowsTheChosenOneAndOnlyContinueCloses()
	{
		// An empty prefs list means no saved name, so the welcome popup opens first.
		string screen = Menu.Start("--platform IPhonePlayer", new string[0]);
		Assert.Contains("WELCOME TO HIGHWAY RALLY!", screen);
		Assert.Contains("texture buttonControl", screen);
		Assert.Contains("texture tiltControl", Menu.Run("click 300 330"));

		// Escape and pad B leave the welcome open; only its continue button at 380, 600 closes it.
		Assert.Contains("WELCOME TO HIGHWAY RALLY!", Menu.Run("key Escape", "key JoystickButton1", ""));
		Assert.Contains("button \"OPTIONS\"", Menu.Run("click 380 600"));
	}

	[Fact]
	public void NotEnoughCashOffersTheShopOnIPhone()
	{
		Menu.Start("--platform IPhonePlayer");
		// The popup is opened straight through SwitchPopupState, since no menu button leads to it.
		Menu.main.SwitchPopupState(MainMenu.PopupState.notEnoughCredits);
		Assert.Contains("or buy more cash.", Menu.Run(""));
		Assert.Contains("text \"BUY CASH\"", Menu.Run("click 100 470"));

		Menu.main.SwitchPopupState(MainMenu.PopupState.notEnoughCredits);
		Assert.Contains("button \"OPTIONS\"", Menu.Run("click 100 600"));
	}

	[Fact]
	public void ChallengeNeedsABestTimeAndGoesOncePerFriend()
	{
		Menu.Start("--platform IPhonePlayer", online: "player p1 Speedy\nfriend p2 Ana\nfriend p3 Ben\n");
		Assert.Contains("You need to set a time", Open(4));

		// The best stored time is 61.5, and the log reports it times a hundred as 6150.
		PlayerPrefs.SetString("times_Coast", "Racer:61.5;Racer:64");
		string screen = Menu.Run("");
		Assert.Contains("text \"Ana\"", screen);
		Assert.Contains("text \"Ben\"", screen);

		// Clicking the first friend row swaps its button to the challenged texture.
		Assert.Contains("texture friendChallengeButton_Challenged [230,140", Menu.Run("click 250 160"));
		Menu.Run("click 250 160");
		string log = Menu.log.ToString();
		Assert.Contains("challenge on track1 with score 6150 sent to p2", log);
		// The second click sends nothing new: the first and last match of "challenge on" are the
		// same one.
		Assert.Equal(log.IndexOf("challenge on"), log.LastIndexOf("challenge on"));
	}

	[Fact]
	public void FreeCashPaysEachPromotionOnceAndOpensItsLink()
	{
		Menu.Start();
		Open(3);
		// Clicking one promotion twice pays 500 once but opens its link both times.
		Menu.Run("click 300 170", "click 300 170");
		Assert.Equal(500, HWRUtils.GetCredits());
		Assert.Equal(2, Menu.log.ToString().Split("open URL http://www.studio.example/facebook").Length - 1);
		Menu.Run("click 300 570");
		Assert.Equal(1000, HWRUtils.GetCredits());
	}

	[Fact]
	public void AReturnOnALaterDayPaysTheBonusOnce()
	{
		// A last start day in the past gives the welcome-back bonus of 500.
		Assert.Contains("Welcome back!", Menu.Start(prefs: new[] { "playerName=Racer", "lastStartDay=20000101" }));
		Assert.Equal(500, HWRUtils.GetCredits());

		// The restart keeps the prefs, and the bonus is not paid a second time.
		EngineLoop.Reset();
		Program.BuildScene();
		Assert.Contains("button \"OPTIONS\"", Menu.Run(""));
		Assert.Equal(500, HWRUtils.GetCredits());
	}

	[Fact]
	public void LinkHintOnTheWebPlayerReturnsToThePopupThatOpenedTheLink()
	{
		Menu.Start("--platform WindowsWebPlayer");
		Open(3);
		Assert.Contains("OPENED LINK", Menu.Run("click 300 170"));
		// Closing the link hint returns to the popup that opened the link, not to the main menu.
		Assert.Contains("EARN FREE CASH", Menu.Run("click 380 600"));

		Menu.Run("key Escape", "");
		Open(5);
		Assert.Contains("OPENED LINK", Menu.Run("click 500 200"));
		Assert.Contains("text \"CREDITS\"", Menu.Run("click 800 60"));
	}
}
