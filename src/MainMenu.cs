using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The main menu: its buttons open the popups that MainMenu_DrawPopups.cs draws.
/// </summary>
public partial class MainMenu : MonoBehaviour
{
	public enum PopupState
	{
		none,
		options,
		achievements,
		buycredits,
		freecredits,
		challengeFriends,
		gamecredits,
		welcome,
		welcomeback,
		notEnoughCredits,
		urlPopupHint
	}

	public static bool UNLOCK_ALL = false;

	public PopupState popupState = PopupState.none;
	public PopupState urlOpenHintWillGoBacKTo = PopupState.none;

	public GUISkin skin;
	public GUIStyle nullStyle = new GUIStyle();
	public AudioClip switchSound;

	public Texture2D trackSelect_BG, popup_AlphaBG, popup_BG, popup_Cross, popup_CrossPressed, popup_Toggle_On, popup_Toggle_Off,
		popup_Separator, popup_Input_BG, popup_Achievement_Icon_On, popup_Achievement_Icon_Off;
	public Texture2D buyCredits, buyCreditsPressed, buyCredits_bg, buyCredits_bg_pressed, buyCredits_bg_selected, buyCredits_stack,
		buyCredits_pile, buyCredits_briefcase, buyCredits_alot, buyCredits_more, buyCredits_vault;
	public Texture2D[] buyCredits_ribbon = new Texture2D[6];
	public Texture2D credits_MINEVEL, credits_Rife, continueButton, continueButtonPressed, continueButtonSelected, tiltControl, buttonControl;
	public Texture2D friendChallenge_NoPhoto, friendChallengeButton, friendChallengeButton_Challenged, friendChallengeButton_Pressed;
	public Texture2D facebookIcon, twitterIcon, googleIcon, youtubeIcon;

	public float guiScaleWidth = 1024;
	public float guiScaleHeight = 768;

	public Vector2 achievementsScrollPos, scrollPosition, friendsScrollPos;

	/// <summary>
	/// The track (0-based) that a challenge is for.
	/// </summary>
	public int lastPage = 0;
	public int welcomeBackCreditsBonus = 500;

	private static readonly string[] menuButtons = { "OPTIONS", "ACHIEVEMENTS", "BUY CASH", "FREE CASH", "CHALLENGE A FRIEND", "CREDITS" };
	private static readonly PopupState[] menuPopups = { PopupState.options, PopupState.achievements, PopupState.buycredits,
		PopupState.freecredits, PopupState.challengeFriends, PopupState.gamecredits };

	private Dictionary<string, float> pressedUntil = new Dictionary<string, float>();

	void Start()
	{
		AudioListener.volume = PlayerPrefs.GetString("gameVolume", "true") == "false" ? 0 : GameSettings.MUSIC_VOLUME;

		string today = System.DateTime.Now.ToString("yyyyMMdd");
		if (!PlayerPrefs.HasKey("playerName"))
		{
			SwitchPopupState(PopupState.welcome);
		}
		else if (string.CompareOrdinal(PlayerPrefs.GetString("lastStartDay", today), today) < 0)
		{
			HWRUtils.ReceiveCredits(welcomeBackCreditsBonus);
			SwitchPopupState(PopupState.welcomeback);
		}
		PlayerPrefs.SetString("lastStartDay", today);
	}

	void OnGUI()
	{
		if (popupState != PopupState.none)
		{
			DrawPopup();
			return;
		}

		for (int i = 0; i < menuButtons.Length; i++)
		{
			if (GUI.Button(new Rect(412, 200 + i * 60, 200, 50), menuButtons[i]))
			{
				ClickSound();
				SwitchPopupState(menuPopups[i]);
			}
		}
	}

	/// <summary>
	/// Saves the player name and shows it on the menu car's number plates.
	/// </summary>
	public static void SetPlayerName(string name)
	{
		PlayerPrefs.SetString("playerName", name);
		MainMenuCarSpawner.SP.SetNumberPlates(name);
	}

	/// <summary>
	/// Opens a popup (none closes it); the popup's lists start scrolled to the top.
	/// </summary>
	public void SwitchPopupState(PopupState state)
	{
		popupState = state;
		achievementsScrollPos = scrollPosition = friendsScrollPos = new Vector2(0, 0);
	}

	private void ClickSound()
	{
		audio.PlayOneShot(switchSound);
	}

	/// <summary>
	/// Draws text at x, y in GUI.color; alignment 2 centres it on x.
	/// </summary>
	private void StyledText(float x, float y, string text, GUIStyle style, int alignment = 0, bool dropShadow = false)
	{
		if (dropShadow)
			StyledText(x + 1, y + 1, text, style, alignment, Color.black);
		StyledText(x, y, text, style, alignment, GUI.color);
	}

	private void StyledText(float x, float y, string text, GUIStyle style, int alignment, Color color)
	{
		Color oldColor = GUI.color;
		GUI.color = color;
		GUI.Label(new Rect(alignment == 2 ? x - 300 : x, y, 600, 40), text, style);
		GUI.color = oldColor;
	}

	private void StyledText(float x, float y, string text, GUIStyle style, int alignment, Color shadowColor, Color color)
	{
		StyledText(x + 1, y + 1, text, style, alignment, shadowColor);
		StyledText(x, y, text, style, alignment, color);
	}

	private void PlainTexture(float x, float y, Texture2D texture)
	{
		GUI.DrawTexture(new Rect(x, y, texture.width, texture.height), texture);
	}

	private void CenterTexture(float x, float y, Texture2D texture)
	{
		PlainTexture(x - texture.width / 2, y - texture.height / 2, texture);
	}

	private bool CenterButton(float x, float y, Texture2D texture)
	{
		CenterTexture(x, y, texture);
		return GUI.Button(new Rect(x - texture.width / 2, y - texture.height / 2, texture.width, texture.height), string.Empty, nullStyle);
	}

	/// <summary>
	/// The pressed texture for a moment after ClickedTexture with the same key, else the texture.
	/// </summary>
	private Texture2D TextureFeedback(string key, Texture2D texture, Texture2D pressedTexture)
	{
		return pressedUntil.ContainsKey(key) && Time.time < pressedUntil[key] ? pressedTexture : texture;
	}

	private Texture2D TextureFeedback(Texture2D texture, Texture2D pressedTexture)
	{
		return TextureFeedback(texture.name, texture, pressedTexture);
	}

	private void ClickedTexture(string key)
	{
		pressedUntil[key] = Time.time + 0.2f;
	}

	private void ClickedTexture(Texture2D texture)
	{
		ClickedTexture(texture.name);
	}

	/// <summary>
	/// Registers the button for key navigation and draws the selected frame on it when selected.
	/// </summary>
	private void DrawSelected(Vector2 position, Texture2D selectedTexture, NavButtons button)
	{
		MainMenuKeyNavigation.SP.CheckSelection(button);
		if (MainMenuKeyNavigation.SP.selectedButton == button)
			PlainTexture(position.x, position.y, selectedTexture);
	}

	/// <summary>
	/// One promotion row: icon, text and its cash. Its button pays the cash once per promo key and
	/// opens the link; the web player shows the link hint first, returning to this popup.
	/// </summary>
	private void DrawFreeCreditsPortrait(Texture2D icon, string text, string url, int credits, string promoKey, int row)
	{
		float y = 140 + row * 80;
		PlainTexture(230, y, icon);
		StyledText(310, y + 20, text, skin.FindStyle("PopupText"));
		StyledText(620, y + 20, "+" + credits + " CASH", skin.FindStyle("PopupText"));

		if (GUI.Button(new Rect(220, y, 585, 75), string.Empty, nullStyle))
		{
			ClickSound();
			if (PlayerPrefs.GetString(promoKey, "false") != "true")
			{
				HWRUtils.ReceiveCredits(credits);
				PlayerPrefs.SetString(promoKey, "true");
			}

			urlOpenHintWillGoBacKTo = PopupState.freecredits;
			if (Application.isWebPlayer)
				SwitchPopupState(PopupState.urlPopupHint);
			HWRUtils.FriendlyOpenURL(url);
		}
	}
}
