/*
 * Draws whichever popup `popupState` selects as part of the menu's immediate-mode GUI pass, so the
 * whole function runs again on every GUI event. Each branch draws its own page, reads mouse clicks
 * together with `MainMenuKeyNavigation.SP` selections and presses, and persists settings through
 * PlayerPrefs. Popup changes go through `SwitchPopupState`, except in the not-enough-cash page,
 * which assigns `popupState` directly. `urlOpenHintWillGoBacKTo` is shared between the credits
 * page, the link-hint page and the close button, so the hint can return to the page that opened
 * it. Each branch only sets `title`, and the header is drawn from it once at the end.
 */
using UnityEngine;

/// <summary>
/// Draws the popup GUI. MainMenu.cs is partial, so this is part of the same class.
/// </summary>
public partial class MainMenu : MonoBehaviour
{
	/// <summary>
	/// Draws one of the MainMenu popups. 
	/// </summary>
	private void DrawPopup()
	{
        // background box
        float kBadScreenOffsetVGuess = -15;
        // Full-screen dimming layer. It starts at -15 on both axes and is 15 wider and taller than
        // the scaled GUI area, so it covers the edges when stretched. The framed popup background
        // is then centred at 512,384 on top of it.
        GUI.DrawTexture( new Rect(-15, kBadScreenOffsetVGuess, guiScaleWidth+15, guiScaleHeight+15), popup_AlphaBG, ScaleMode.StretchToFill, true);
		CenterTexture(512, 384, popup_BG);
		
		// The welcome page has no close cross, so the player can only leave it with its Continue
		// button.
		if (popupState != PopupState.welcome)
		{
			GUI.DrawTexture(new Rect(770,30, popup_Cross.width*1.2f, popup_Cross.height*1.2f), TextureFeedback(popup_Cross,popup_CrossPressed), ScaleMode.ScaleToFit);
			// The invisible 100x100 button sits slightly up and left of the cross texture at
			// 770,30, which makes the hit area larger than the drawn icon. A controller B press or
			// the Escape key triggers the same close path as a click.
			if (GUI.Button(new Rect(760,20,100,100), string.Empty, nullStyle) || MainMenuKeyNavigation.SP.pressedB || MainMenuKeyNavigation.SP.pressedEsc)
			{
				ClickedTexture(popup_Cross);
				ClickSound();

                // close button
                bool close = true;
                // On the cash shop, `M2HIAP.CheckSpecialOffer()` gets a say. When it returns true,
                // the popup stays open instead of closing.
                if (popupState == PopupState.buycredits)
                    close = !M2HIAP.CheckSpecialOffer();

                // Closing the link hint never goes to the plain menu. It returns to the popup
                // stored when the link was opened, and `close` is cleared so the later switch to
                // none does not override that return.
                if (popupState == PopupState.urlPopupHint)
                {
                    close = false;
                    SwitchPopupState(urlOpenHintWillGoBacKTo);
                }
                
                if (close)
				    SwitchPopupState(PopupState.none);
			}
		}
		
		// Stays empty when no branch matches, in which case the header draws an empty string.
		string title = string.Empty;
		
        if (popupState == PopupState.options)
		{
			title = "OPTIONS";

            // sound option
            MainMenuKeyNavigation.SP.CheckSelection(NavButtons.OptionsSound);
            // The highlight works by tinting `GUI.color` yellow before drawing the label. The
            // label call then receives `GUI.color` as its colour.
            if (MainMenuKeyNavigation.SP.selectedButton == NavButtons.OptionsSound)
                GUI.color = Color.yellow;

            // Without a joystick the yellow tint is dropped again, so the sound row is only
            // highlighted when controller navigation is possible.
            if (!MainMenuKeyNavigation.HasJoyStick())
                GUI.color = Color.white;
                
			// Sound on/off is inferred from the listener volume rather than read from prefs. Any
			// positive volume counts as on.
			bool on = AudioListener.volume>0;
            if (on)
            {
                StyledText(240, 158, "SOUND ON", skin.FindStyle("PopupText"), 0, GUI.color);
				// The row can be toggled three ways: the invisible 583x80 button over the whole
				// row, the toggle graphic at 732,165, or a controller press while the row is
				// selected.
				if (GUI.Button(new Rect(219,125,583,80),string.Empty, nullStyle) || CenterButton(732,165,popup_Toggle_On) || MainMenuKeyNavigation.SP.CheckPressedButton(NavButtons.OptionsSound))
				{
                    audio.PlayOneShot(switchSound);
					// Turning sound off zeroes the global volume. It also stores the string
					// "false" under "gameVolume".
					AudioListener.volume = 0;
					PlayerPrefs.SetString("gameVolume", "false");
				}
            }
            else
            {
                StyledText(240, 158, "SOUND OFF", skin.FindStyle("PopupText"), 0, GUI.color);
				if (GUI.Button(new Rect(219,125,583,80),string.Empty, nullStyle) || CenterButton(732,165,popup_Toggle_Off) || MainMenuKeyNavigation.SP.CheckPressedButton(NavButtons.OptionsSound))
				{
                    audio.PlayOneShot(switchSound);
					// Turning sound back on restores `GameSettings.MUSIC_VOLUME` rather than any
					// earlier volume, and stores "true".
					AudioListener.volume = GameSettings.MUSIC_VOLUME;
					PlayerPrefs.SetString("gameVolume", "true");
				}
			}
			GUI.color = Color.white;
			PlainTexture(220, 205, popup_Separator);

            // music option
            MainMenuKeyNavigation.SP.CheckSelection(NavButtons.OptionsMusic);
            if (MainMenuKeyNavigation.SP.selectedButton == NavButtons.OptionsMusic)
                GUI.color = Color.yellow;
            
			// When the global volume is zero, the music row shows a disabled label and draws no
			// button. Music can therefore only be toggled while sound is on.
			if (AudioListener.volume <= 0)
                StyledText(240, 238, "MUSIC DISABLED", skin.FindStyle("PopupText"), 0, GUI.color);
			else 
			{
                StyledText(240, 238, "MUSIC " + (GameSettings.musicSetting ? "ON" : "OFF"), skin.FindStyle("PopupText"), 0, GUI.color);
                // The toggle graphic mirrors `GameSettings.musicSetting`, and a press flips that
                // flag. The label text is rebuilt from the same flag on each pass.
                if (GUI.Button(new Rect(219,208,583,80),string.Empty, nullStyle) || CenterButton(732,245,GameSettings.musicSetting?popup_Toggle_On:popup_Toggle_Off) || MainMenuKeyNavigation.SP.CheckPressedButton(NavButtons.OptionsMusic)) 
				{
                    audio.PlayOneShot(switchSound);
					GameSettings.musicSetting = !GameSettings.musicSetting;
				}
			}
			GUI.color = Color.white;
			PlainTexture(220, 284, popup_Separator);


            // Base vertical shift for the player-name block. On mobile it grows from 100 to 196,
            // pushing the block down 96 units to make room for the tilt row. For example, the
            // "PLAYER NAME" label lands at y 304 on desktop and y 400 on mobile.
            int startYTo = 100;
            if (HWRUtils.IsMobile())
            {   // Tilt control
                startYTo = 196;
                int tiltOffsetY= 72;

                MainMenuKeyNavigation.SP.CheckSelection(NavButtons.OptionsTilt);
                if (MainMenuKeyNavigation.SP.selectedButton == NavButtons.OptionsTilt)
                    GUI.color = Color.yellow;

                // Tilt preference is stored as the string "true" or "false", with "false" as the
                // default. Any other stored value also counts as button controls.
                bool tilt = (PlayerPrefs.GetString("tiltControls", "false") == "true");
                if (tilt)
                {
                    StyledText(240, 244+tiltOffsetY, "TILT CONTROLS", skin.FindStyle("PopupText"), 0, GUI.color);
                    // While tilt is active the toggle shows the Off graphic, and a press stores
                    // "false". The else branch mirrors this with the On graphic and "true".
                    if (GUI.Button(new Rect(219+2,204+tiltOffsetY+2,583,80),string.Empty, nullStyle) || CenterButton(732,251+tiltOffsetY+2,popup_Toggle_Off) || MainMenuKeyNavigation.SP.CheckPressedButton(NavButtons.OptionsTilt))
                    {
                        // `tilt.ToString()` is taken before the pref is rewritten, so the event
                        // carries the setting that was active before this press.
                        MINEVELAnalyticsLayer.TrackEvent("SetTiltControls", "SetTilt", tilt.ToString());

                        audio.PlayOneShot(switchSound);
                        PlayerPrefs.SetString("tiltControls", "false");
                    }
                }
                else
                {
                    StyledText(240, 244+tiltOffsetY, "BUTTON CONTROLS", skin.FindStyle("PopupText"), 0, GUI.color);
                    if (GUI.Button(new Rect(219+2,204+tiltOffsetY+2,583,80),string.Empty, nullStyle) || CenterButton(732,251+tiltOffsetY+2,popup_Toggle_On) || MainMenuKeyNavigation.SP.CheckPressedButton(NavButtons.OptionsTilt))
                    {
                        MINEVELAnalyticsLayer.TrackEvent("SetTiltControls", "SetTilt", tilt.ToString());

                        audio.PlayOneShot(switchSound);
                        PlayerPrefs.SetString("tiltControls", "true");
                    }
                }

                PlainTexture(220, 297+tiltOffsetY-7, popup_Separator);
            }
            
		   	// Change player name
            if (MainMenuKeyNavigation.SP.selectedButton == NavButtons.OptionPlayerName)
                GUI.color = Color.yellow;

            MainMenuKeyNavigation.SP.CheckSelection(NavButtons.OptionPlayerName);
            // Both the label and the input field sit `startYTo` units further down, so they follow
            // the mobile shift.
            StyledText(240, 204+startYTo, "PLAYER NAME", skin.FindStyle("PopupText"), 0, GUI.color);
            CenterTexture(512, 274+startYTo, popup_Input_BG);
            
            string oldName = PlayerPrefs.GetString("playerName", "Player");
            GUI.SetNextControlName ("PlayerName");
			// The field accepts up to 20 characters. The next steps cut anything longer than 8
			// before saving, so typing a ninth character is undone on the next pass.
			string tryName = GUI.TextField(new Rect(260, 264+startYTo, 490, 34), oldName, 20);
            if (oldName != tryName)
            {
                // Example: typing "Speedster1" gives "Speedste", which is what gets stored.
                if (tryName.Length>8)
                    tryName = tryName.Substring(0,8);

                PlayerPrefs.SetString("playerName", tryName);
                // The number plates are only refreshed when the text actually changed, together
                // with the saved name.
                MainMenuCarSpawner.SP.SetNumberPlates(tryName);
            }

            // Selecting the row with a controller gives keyboard focus to the text field. This
            // works through the control name set just before the field.
            if (MainMenuKeyNavigation.SP.CheckPressedButton(NavButtons.OptionPlayerName))
            {
                GUI.FocusControl("PlayerName");
            }

            PlainTexture(220, 324+startYTo, popup_Separator);
		}
		else if (popupState == PopupState.achievements)
		{
			// The title shows the earned count over the total, for example "ACHIEVEMENTS 12/30".
			title = "ACHIEVEMENTS " + Achievements.SP.GetGotAchievements() + "/" + Achievements.SP.GetTotalAchievements();
            
            float achivY = 125;
            // Each achievement takes a 125-unit row, so the scroll content height is 125 times the
            // total. For example, 30 achievements make a 3750-unit list.
            float scrollHeight = achivY * Achievements.SP.GetTotalAchievements();
            
            // Touch drag movement from `GUITouchScroll` is added to the scroll offset before
            // `BeginScrollView` uses and returns it.
            achievementsScrollPos.y += GUITouchScroll.SP.currentDiff;
			Rect stylesRect = new Rect(220,140,585,550);
			achievementsScrollPos = GUI.BeginScrollView( stylesRect, achievementsScrollPos, new Rect(0, 0, 415, scrollHeight), false, false );
			
            int i = -1;
            foreach(Achievements.Achievement awCode in Achievements.SP.achieveTitles.Keys)
            {
                i++;
                float curRenderY = i * achivY;
                // Rows outside the visible window are skipped. A row is drawn when its top lies
                // between one row above the scroll position and 550 below it. Example: at scroll
                // 300, rows starting at 0 and 125 are skipped (below 175), rows at 250 through 750
                // are drawn, and the row at 875 (above 850) is skipped.
                if ((curRenderY) < achievementsScrollPos.y-achivY)
                    continue;
                
                if (curRenderY > (achievementsScrollPos.y+550))
                   continue;
                   
                // The separator sits at the row's bottom edge, one row height below its top.
                PlainTexture(0,achivY+curRenderY,popup_Separator);
                string awTitle = Achievements.SP.GetAchievTitle(awCode);
                string awDescr = Achievements.SP.GetAchievDescr(awCode);
                
                // Title and description are each drawn twice. A translucent dark copy is offset
                // one unit right and down as a shadow, then the main copy is drawn in green for
                // locked achievements or white for earned ones.
                GUI.color = new Color(0.2f,0.2f,0.2f,0.5f);
                StyledText(106, 40+curRenderY+1, awTitle, skin.FindStyle("PopupText"), 0, false);
                if (!Achievements.GotAchievement(awCode))
                    GUI.color = new Color(0,0.45f,0.25f,1);
                else 
                    GUI.color = Color.white;
                StyledText(105, 40+curRenderY, awTitle, skin.FindStyle("PopupText"), 0, false);
                
                    
                GUI.color = new Color(0.2f,0.2f,0.2f,0.5f);
                StyledText(106,75+curRenderY+1, awDescr, skin.FindStyle("LeftSmall"), 0, false);
                if (!Achievements.GotAchievement(awCode))
                    GUI.color = new Color(0,0.45f,0.25f,1);
                else 
                    GUI.color = Color.white;
                StyledText(105,75+curRenderY, awDescr, skin.FindStyle("LeftSmall"), 0, false);
                GUI.color = Color.white;

                // The icon on the left shows the earned or locked texture for the same
                // achievement.
                if (Achievements.GotAchievement(awCode))
                    CenterTexture(51, 63 + curRenderY, popup_Achievement_Icon_On);
                else
                    CenterTexture(51, 63 + curRenderY, popup_Achievement_Icon_Off);
            }
			GUI.EndScrollView();
		}
		else if (popupState == PopupState.buycredits)
		{
			title = "BUY CASH";
            // The balance is formatted with the "N0" pattern, so it gets group separators and no
            // decimals.
            StyledText(512, 118, "CURRENT CASH: " + HWRUtils.GetCredits().ToString("N0"), skin.FindStyle("TuturialText"),2, new Color(0.2f,0.2f,0.2f, .6f), new Color(1,1,1,.6f));
			GUI.color = Color.white;

            // Touch drag scrolling is skipped when a joystick is present. In that case the list is
            // positioned by the selection logic below instead.
            if (!MainMenuKeyNavigation.HasJoyStick())
                scrollPosition.y += GUITouchScroll.SP.currentDiff;
            
			// The 568x569 viewport shows a 550x828 content area. That area holds a two-column grid
			// of pack tiles at x 0 and 280, with rows at y 0, 276 and 552.
			scrollPosition = GUI.BeginScrollView(new Rect(230, 125, 568, 569), scrollPosition,new Rect(0, 0, 550, 828));
			
            // scroll to selected button
            if (MainMenuKeyNavigation.SP.movedButtonLastFrame != NavButtons.None)
            {
                // Only on the frame where the controller moved the selection, the list jumps to a
                // fixed offset. Packs 5–6 scroll to 366 and packs 3–4 to 180. Any other selection
                // returns to the top, but only when a joystick is present.
                if (MainMenuKeyNavigation.SP.selectedButton == NavButtons.IAP5 || MainMenuKeyNavigation.SP.selectedButton == NavButtons.IAP6)
                    scrollPosition = new Vector2(0, 366);
                else if (MainMenuKeyNavigation.SP.selectedButton == NavButtons.IAP3 || MainMenuKeyNavigation.SP.selectedButton == NavButtons.IAP4)
                    scrollPosition = new Vector2(0, 180);
                else if (MainMenuKeyNavigation.HasJoyStick())
                    scrollPosition = new Vector2(0, 0);
            }
            

            // 1 
            Vector2 offset = new Vector2(0, 0);
            // Each tile pairs `TextureFeedback` and `ClickedTexture` through the same key string,
            // here "buy1", so a press on this tile drives its own pressed look.
            GUI.DrawTexture(new Rect(offset.x, offset.y, buyCredits_bg.width, buyCredits_bg.height), TextureFeedback("buy1",buyCredits_bg,buyCredits_bg_pressed));
            if (GUI.Button(new Rect(offset.x, offset.y, buyCredits_bg.width, buyCredits_bg.height),string.Empty, nullStyle) || MainMenuKeyNavigation.SP.CheckPressedButton(NavButtons.IAP1))
            {
                ClickedTexture("buy1");
                ClickSound();
                // The pack index passed here matches the index used for `IAPcredits` and
                // `IAPprices` in this tile's labels. The tiles run from 0 to 5.
                M2HIAP.BuyPack(0);
            }
            GUI.DrawTexture(new Rect(offset.x+67, offset.y + 35, buyCredits_stack.width, buyCredits_stack.height), buyCredits_stack);
            StyledText(offset.x+135, offset.y+188, "STACK OF CASH", skin.FindStyle("TuturialText"),2);
            StyledText(offset.x+135, offset.y+210, Unlocks.IAPcredits[0].ToString("n0") + " CASH", skin.FindStyle("TuturialText"),2, new Color(1,1,1,0.5f), new Color(0,0,0,.5f));
            StyledText(offset.x+132, offset.y+244 , Unlocks.IAPprices[0] + " " +Unlocks.IAPCurrency, skin.FindStyle("TuturialText"),2, new Color(0.2f,0.2f,0.2f,1), new Color(1,1,1,1));
			GUI.color = Color.white;
 
            DrawSelected(offset, buyCredits_bg_selected, NavButtons.IAP1);
            
            // 2
            offset = new Vector2(280, 0);

            // Tiles 2 to 6 follow the same pattern as tile 1, each with its own artwork. Each also
            // draws a corner ribbon at x+159, taken from `buyCredits_ribbon` at the pack's index,
            // whereas the first tile has no ribbon.
            GUI.DrawTexture(new Rect(offset.x, offset.y, buyCredits_bg.width, buyCredits_bg.height), TextureFeedback("buy2",buyCredits_bg,buyCredits_bg_pressed));
            if (GUI.Button(new Rect(offset.x,offset.y,buyCredits_bg.width, buyCredits_bg.height),string.Empty, nullStyle) || MainMenuKeyNavigation.SP.CheckPressedButton(NavButtons.IAP2))
            {
                ClickedTexture("buy2");
                ClickSound();
                M2HIAP.BuyPack(1);
            }
            GUI.DrawTexture(new Rect(offset.x+25, offset.y + 35, buyCredits_pile.width, buyCredits_pile.height), buyCredits_pile);
            // ribbon
            GUI.DrawTexture(new Rect(offset.x+159, offset.y, buyCredits_ribbon[1].width, buyCredits_ribbon[1].height), buyCredits_ribbon[1]);

            StyledText(offset.x+135, offset.y+188, "PILE OF CASH", skin.FindStyle("TuturialText"),2);
            StyledText(offset.x+135, offset.y+210, Unlocks.IAPcredits[1].ToString("N0") + " CASH", skin.FindStyle("TuturialText"),2, new Color(1,1,1,0.5f), new Color(0,0,0,.5f));
            StyledText(offset.x+132, offset.y+244 , Unlocks.IAPprices[1] + " " +Unlocks.IAPCurrency, skin.FindStyle("TuturialText"),2, new Color(0.2f,0.2f,0.2f,1), new Color(1,1,1,1));
			GUI.color = Color.white;
 
            DrawSelected(offset, buyCredits_bg_selected, NavButtons.IAP2);

			// 3
            offset = new Vector2(0, 276);
            
            GUI.DrawTexture(new Rect(offset.x, offset.y, buyCredits_bg.width, buyCredits_bg.height), TextureFeedback("buy3",buyCredits_bg,buyCredits_bg_pressed));
            if (GUI.Button(new Rect(offset.x,offset.y,buyCredits_bg.width, buyCredits_bg.height),string.Empty, nullStyle) || MainMenuKeyNavigation.SP.CheckPressedButton(NavButtons.IAP3))
            {
                ClickedTexture("buy3");
                ClickSound();
                M2HIAP.BuyPack(2);
            }
			GUI.DrawTexture(new Rect(offset.x+46, offset.y +15, buyCredits_briefcase.width, buyCredits_briefcase.height), buyCredits_briefcase);
            // ribbon
            GUI.DrawTexture(new Rect(offset.x+159, offset.y, buyCredits_ribbon[2].width, buyCredits_ribbon[2].height), buyCredits_ribbon[2]);

            StyledText(offset.x+135, offset.y+188, "BRIEFCASE OF CASH", skin.FindStyle("TuturialText"),2);
            StyledText(offset.x+135, offset.y+210, Unlocks.IAPcredits[2].ToString("N0") + " CASH", skin.FindStyle("TuturialText"),2, new Color(1,1,1,0.5f), new Color(0,0,0,.5f));
            StyledText(offset.x+132, offset.y+244 , Unlocks.IAPprices[2] + " " +Unlocks.IAPCurrency, skin.FindStyle("TuturialText"),2, new Color(0.2f,0.2f,0.2f,1), new Color(1,1,1,1));
			GUI.color = Color.white;
 
            DrawSelected(offset, buyCredits_bg_selected, NavButtons.IAP3);       
            
            // 4
            offset = new Vector2(280, 276);

            GUI.DrawTexture(new Rect(offset.x, offset.y, buyCredits_bg.width, buyCredits_bg.height), TextureFeedback("buy4",buyCredits_bg,buyCredits_bg_pressed));
            if (GUI.Button(new Rect(offset.x,offset.y,buyCredits_bg.width, buyCredits_bg.height),string.Empty, nullStyle) || MainMenuKeyNavigation.SP.CheckPressedButton(NavButtons.IAP4))
            {
                ClickedTexture("buy4");
                ClickSound();
                M2HIAP.BuyPack(3);
            }
            GUI.DrawTexture(new Rect(offset.x+25, offset.y + 25, buyCredits_alot.width, buyCredits_alot.height), buyCredits_alot);
            // ribbon
            GUI.DrawTexture(new Rect(offset.x+159, offset.y, buyCredits_ribbon[3].width, buyCredits_ribbon[3].height), buyCredits_ribbon[3]);

            StyledText(offset.x+135, offset.y+188, "A LOT OF CASH", skin.FindStyle("TuturialText"),2);
            StyledText(offset.x+135, offset.y+210, Unlocks.IAPcredits[3].ToString("N0") + " CASH", skin.FindStyle("TuturialText"),2, new Color(1,1,1,0.5f), new Color(0,0,0,.5f));
            StyledText(offset.x+132, offset.y+244 , Unlocks.IAPprices[3] + " " +Unlocks.IAPCurrency, skin.FindStyle("TuturialText"),2, new Color(0.2f,0.2f,0.2f,1), new Color(1,1,1,1));
			GUI.color = Color.white;
 
            DrawSelected(offset, buyCredits_bg_selected, NavButtons.IAP4);
            
            // 5
            offset = new Vector2(0, 552);
            
            GUI.DrawTexture(new Rect(offset.x, offset.y, buyCredits_bg.width, buyCredits_bg.height), TextureFeedback("buy5",buyCredits_bg,buyCredits_bg_pressed));
            if (GUI.Button(new Rect(offset.x, offset.y, buyCredits_bg.width, buyCredits_bg.height),string.Empty, nullStyle) || MainMenuKeyNavigation.SP.CheckPressedButton(NavButtons.IAP5))
            {
                ClickedTexture("buy5");
                ClickSound();
                M2HIAP.BuyPack(4);
            }
			GUI.DrawTexture(new Rect(offset.x+40, offset.y +20, buyCredits_more.width, buyCredits_more.height), buyCredits_more);
            // ribbon
            GUI.DrawTexture(new Rect(offset.x+159, offset.y, buyCredits_ribbon[4].width, buyCredits_ribbon[4].height), buyCredits_ribbon[4]);

            StyledText(offset.x+135, offset.y+188, "MORE CASH", skin.FindStyle("TuturialText"),2);
            StyledText(offset.x+135, offset.y+210, Unlocks.IAPcredits[4].ToString("N0") + " CASH", skin.FindStyle("TuturialText"),2, new Color(1,1,1,0.5f), new Color(0,0,0,.5f));
            StyledText(offset.x+132, offset.y+244 , Unlocks.IAPprices[4] + " " +Unlocks.IAPCurrency, skin.FindStyle("TuturialText"),2, new Color(0.2f,0.2f,0.2f,1), new Color(1,1,1,1));
			GUI.color = Color.white;

            DrawSelected(offset, buyCredits_bg_selected, NavButtons.IAP5);       
            
            // 6
			offset = new Vector2(280, 552);
            
            GUI.DrawTexture(new Rect(offset.x, offset.y, buyCredits_bg.width, buyCredits_bg.height), TextureFeedback("buy6",buyCredits_bg,buyCredits_bg_pressed));
            if (GUI.Button(new Rect(offset.x, offset.y, buyCredits_bg.width, buyCredits_bg.height),string.Empty, nullStyle) || MainMenuKeyNavigation.SP.CheckPressedButton(NavButtons.IAP6))
            {
                ClickedTexture("buy6");
                ClickSound();
                M2HIAP.BuyPack(5);
            }
			GUI.DrawTexture(new Rect(offset.x+35, offset.y+30, buyCredits_vault.width, buyCredits_vault.height), buyCredits_vault);
            // ribbon
            GUI.DrawTexture(new Rect(offset.x+159, offset.y, buyCredits_ribbon[5].width, buyCredits_ribbon[5].height), buyCredits_ribbon[5]);
			
            StyledText(offset.x+135, offset.y+188, "THE VAULT", skin.FindStyle("TuturialText"),2);
            StyledText(offset.x+135, offset.y+210, Unlocks.IAPcredits[5].ToString("N0") + " CASH", skin.FindStyle("TuturialText"),2, new Color(1,1,1,0.5f), new Color(0,0,0,.5f));
            StyledText(offset.x+132, offset.y+244 , Unlocks.IAPprices[5] + " " +Unlocks.IAPCurrency, skin.FindStyle("TuturialText"),2, new Color(0.2f,0.2f,0.2f,1), new Color(1,1,1,1));

            DrawSelected(offset, buyCredits_bg_selected, NavButtons.IAP6);

			// The scroll view is closed before the ad notice is drawn, so the notice stays fixed
			// below the list.
			GUI.EndScrollView();	// End scrolling list
			
            // inform about remaining ads
            if (!M2HIAP.hasBoughtAdRemove)
                StyledText(512, 731, "BY PURCHASING ANY AMOUNT OF CASH, ADS WILL NEVER BE SHOWN AGAIN!", skin.FindStyle("TuturialText"),2, new Color(1,1,1,.8f), new Color(0,0,0,.8f));

			GUI.color = Color.white;
		}
        else if (popupState == PopupState.gamecredits)
        {
			title = "CREDITS";

			StyledText(509, 150, "A game made by:", skin.FindStyle("PopupText"),2);
			CenterTexture(509,230,credits_MINEVEL);
			// The logo area doubles as an invisible link button. It is left out entirely when
			// `IsA10WithSPILAPI()` is true.
			if (!GameSettings.HWRBuildSettings.IsA10WithSPILAPI() && GUI.Button(new Rect(250, 100, 500, 190),string.Empty, nullStyle))
            {
                // The current page is remembered before the link opens, so the link hint popup can
                // return here afterwards.
                urlOpenHintWillGoBacKTo = popupState;

                // inform in the browser version
                if (Application.isWebPlayer)
                    SwitchPopupState(PopupState.urlPopupHint);
                
                HWRUtils.FriendlyOpenURL("http://www.studio.example/facebook");
            }
            
			StyledText(509, 360, "With help from:", skin.FindStyle("PopupText"),2);
			CenterTexture(509,425,credits_Rife);
            
			StyledText(509, 510, "Car models:", skin.FindStyle("PopupText"),2);
			StyledText(509, 540, "Sam Taylor", skin.FindStyle("PopupText"),2);

			StyledText(509, 600, "Music and Soundeffects:", skin.FindStyle("PopupText"),2);
			StyledText(509, 630, "Northwind Audio Works", skin.FindStyle("PopupText"),2);

			GUI.color = Color.white;
			
			// A version label is drawn at the top-left corner of the GUI area.
			GUI.Label(new Rect(0,3,100,20), "Version: " + Unlocks.settingsVersion);

			// Editor-only keyboard shortcuts for testing. Each one requires holding one key and
			// pressing another in the same frame.
			if (Application.isEditor)
			{
			// Holding R and pressing P wipes all PlayerPrefs, including name, sound and tilt
			// settings.
			if (Input.GetKey(KeyCode.R) && Input.GetKeyDown(KeyCode.P))
			{
				PlayerPrefs.DeleteAll();
				Debug.Log("CHEAT Reset playerprefs");
			}

			// Holding R and pressing C grants 100000 credits through `HWRUtils.ReceiveCredits`.
			if (Input.GetKey(KeyCode.R) && Input.GetKeyDown(KeyCode.C))
			{
				HWRUtils.ReceiveCredits(100000);
				Debug.Log("CHEAT credits");
			}

			// Holding C and pressing T sets the class-wide `UNLOCK_ALL` flag. It also stores
			// "Cheat_AllTracks" as 1 in prefs.
			if (Input.GetKey(KeyCode.C) && Input.GetKeyDown(KeyCode.T))
			{
				UNLOCK_ALL = true;

				PlayerPrefs.SetInt("Cheat_AllTracks", 1);
				Debug.Log("CHEAT tracks");
			}
			}
		}
		else if (popupState == PopupState.welcome)
		{
            // need to draw the bg since we use transparent texture
            GUI.DrawTexture(new Rect(0, 0, trackSelect_BG.width, trackSelect_BG.height), trackSelect_BG);

            // background box
            GUI.DrawTexture(new Rect(-15, kBadScreenOffsetVGuess, guiScaleWidth+15, guiScaleHeight+15), popup_AlphaBG, ScaleMode.StretchToFill, true);
			// The welcome page draws the track-select background first and then repeats the
			// dimming layer and popup frame on top. Without this, the frame drawn at the start of
			// the method would be hidden under the opaque track-select texture.
			CenterTexture(512, 384, popup_BG);

			title = "WELCOME TO HIGHWAY RALLY!";
			
            string tmpText = "Enter your racer name:";
            // Black copy one unit lower as a shadow. The visible copy then takes white or the
            // yellow selection tint.
            GUI.color = Color.black;
			StyledText(244, 144, tmpText, skin.FindStyle("PopupText"));
            GUI.color = Color.white;

            MainMenuKeyNavigation.SP.CheckSelection(NavButtons.MainWelcomeName);
            if (MainMenuKeyNavigation.SP.selectedButton == NavButtons.MainWelcomeName)
                GUI.color = Color.yellow;

			StyledText(244, 143, tmpText, skin.FindStyle("PopupText"), 0, GUI.color);
			
			int ySquish = -77;
            CenterTexture(512, 294+ySquish, popup_Input_BG);
            GUI.SetNextControlName ("PlayerName");
			// The welcome field reads the saved name directly and writes it back after the
			// 8-character cut on every pass, not only when it changes.
			string tryName = GUI.TextField(new Rect(260, 284+ySquish, 490, 34), PlayerPrefs.GetString("playerName","Player"), 20);
            if (tryName.Length > 8)
                tryName = tryName.Substring(0,8);
            
            PlayerPrefs.SetString("playerName", tryName);
            // `GUI.changed` limits the number-plate refresh to passes where the text field input
            // actually changed something.
            if (GUI.changed)
                MainMenuCarSpawner.SP.SetNumberPlates(tryName);
            
            GUI.color = Color.white;

            if (MainMenuKeyNavigation.SP.CheckPressedButton(NavButtons.MainWelcomeName))
            {
                GUI.FocusControl("PlayerName");
            }
            
            PlainTexture(220, 345+ySquish, popup_Separator);

            
            // The controls-preference row only exists on mobile. Without it, the "can be changed"
            // hint moves up to the row's slot at y 284.
            if (HWRUtils.IsMobile())
            {
                // Tilt control
                tmpText = "Select your controls preference:";

                GUI.color = Color.black;
                StyledText(244, 284, tmpText, skin.FindStyle("PopupText"));
                GUI.color = Color.white;

                StyledText(244, 283, tmpText, skin.FindStyle("PopupText"));

                // The row reuses the options-page tilt coordinates: adding 235 and subtracting 145
                // gives a net shift of +90. For example, the label lands at 244+235-145 = 334.
                int welcomeOffsetY = 235;
                int welcomeDownShift = 145;

                MainMenuKeyNavigation.SP.CheckSelection(NavButtons.MainWelcomeControl);
                if (MainMenuKeyNavigation.SP.selectedButton == NavButtons.MainWelcomeControl)
                    GUI.color = Color.yellow;

                bool tilt = (PlayerPrefs.GetString("tiltControls", "false") == "true");
                if (tilt)
                {
                    StyledText(244, 244+welcomeOffsetY-welcomeDownShift, "TILT CONTROLS", skin.FindStyle("PopupText"),0, GUI.color);
                    if (GUI.Button(new Rect(221,204+welcomeOffsetY+2-welcomeDownShift,583,80),string.Empty, nullStyle) || CenterButton(732,251+welcomeOffsetY+2-welcomeDownShift,popup_Toggle_Off)|| MainMenuKeyNavigation.SP.CheckPressedButton(NavButtons.MainWelcomeControl))
                    {
                        audio.PlayOneShot(switchSound);
                        PlayerPrefs.SetString("tiltControls", "false");
                    }
                    // The preview image on the right changes with the current preference, showing
                    // `tiltControl` or `buttonControl`. Both are sized from `tiltControl`.
                    GUI.DrawTexture( new Rect(580, 459-welcomeDownShift, tiltControl.width, tiltControl.height), tiltControl);
                }
                else
                {
                    StyledText(244, 244+welcomeOffsetY-welcomeDownShift, "BUTTON CONTROLS", skin.FindStyle("PopupText"),0, GUI.color);
                    if (GUI.Button(new Rect(221,204+welcomeOffsetY+2-welcomeDownShift,583,80),string.Empty, nullStyle) || CenterButton(732,251+welcomeOffsetY+2-welcomeDownShift,popup_Toggle_On) || MainMenuKeyNavigation.SP.CheckPressedButton(NavButtons.MainWelcomeControl))
                    {
                        audio.PlayOneShot(switchSound);
                        PlayerPrefs.SetString("tiltControls", "true");
                    }
                    GUI.DrawTexture( new Rect(580, 459-welcomeDownShift, tiltControl.width, tiltControl.height), buttonControl);
                }
                PlainTexture(220, 295+welcomeOffsetY-welcomeDownShift, popup_Separator);

                // Two-tone text: a dark green copy one unit lower, then a lighter green copy on
                // top.
                tmpText = "This can be changed in the options." ;
                GUI.color = new Color(0, 0.2f, 0.1f);
                StyledText(244, 404, tmpText, skin.FindStyle("PopupText"));
                GUI.color = new Color(0, 0.4f, 0.2f);
                StyledText(244, 403, tmpText, skin.FindStyle("PopupText"));
                GUI.color = Color.white;

            }
            else 
            {
                // Same two-tone hint as in the mobile branch, placed at y 284 because the controls
                // row is absent.
                tmpText = "This can be changed in the options." ;
                GUI.color = new Color(0, 0.2f, 0.1f);
                StyledText(244, 284, tmpText, skin.FindStyle("PopupText"));
                GUI.color = new Color(0, 0.4f, 0.2f);
                StyledText(244, 283, tmpText, skin.FindStyle("PopupText"));
                GUI.color = Color.white;
            }
            
			// Continue button
			GUI.DrawTexture(new Rect(366, 580, continueButton.width, continueButton.height), 
			  TextureFeedback(continueButton,continueButtonPressed), ScaleMode.StretchToFill);

			// Continue accepts a click or a controller press on its nav slot, and simply closes to
			// no popup. The name and controls were already saved while editing.
			if (GUI.Button(new Rect(366, 580, continueButton.width, continueButton.height),string.Empty, nullStyle) || MainMenuKeyNavigation.SP.CheckPressedButton(NavButtons.MainWelcomeContinue))
			{
                ClickedTexture(continueButton);
                ClickSound();
				SwitchPopupState(PopupState.none);
            }

            DrawSelected(new Vector2(366, 580), continueButtonSelected, NavButtons.MainWelcomeContinue);
		}	
		else if (popupState == PopupState.notEnoughCredits)
		{
			title = "NOT ENOUGH CASH";
			
			string tmpText;
			// Only the iPhone build mentions buying cash and shows the shop button. Other
			// platforms only suggest earning it by racing.
			if (Application.platform == RuntimePlatform.IPhonePlayer)
				tmpText = "You do not have enough cash!" +
							  "\n\nGet more cash by earning medals and " +
							  "\nscoring points or buy more cash.";
			else
				tmpText = "You do not have enough cash!" +
							  "\n\nGet more cash by earning medals and " +
							  "\nscoring points while racing.";

            GUI.color = Color.black;
			StyledText(230, 136, tmpText, skin.FindStyle("PopupText"));
            GUI.color = Color.white;
			StyledText(230, 135, tmpText, skin.FindStyle("PopupText"));

            int posFiller = 90;

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
			    // Both buttons are placed relative to half the popup background width, plus 55.
			    // The shop button is drawn 135 units above the continue button.
			    GUI.DrawTexture(new Rect(55+popup_BG.width/2,posFiller+360,buyCredits.width, buyCredits.height),TextureFeedback(buyCredits,buyCreditsPressed), ScaleMode.StretchToFill); 
                if ( GUI.Button(new Rect(55+popup_BG.width/2,posFiller+360,buyCredits.width, buyCredits.height),string.Empty, nullStyle))
                {
                    ClickedTexture(buyCredits);
                    ClickSound();
                    // Jumps straight to the cash shop by assigning `popupState` directly instead
                    // of calling `SwitchPopupState`.
                    popupState = PopupState.buycredits;
                }
            }

            // This continue button has no controller binding, unlike the one on the welcome page,
            // so it only responds to clicks.
            if (GUI.Button(new Rect(55+popup_BG.width/2,posFiller+495,continueButton.width, continueButton.height),continueButton, nullStyle))
            {
                ClickSound();
                popupState = PopupState.none;
            }
		}
		else if (popupState == PopupState.challengeFriends)
		{
			title = "CHALLENGE A FRIEND";

            float resultHeight = 75;
            float scrollHeight = resultHeight * MINEVELSocialPlugins.SP.gcFriendlist.Count;

            friendsScrollPos.y += GUITouchScroll.SP.currentDiff;
            // Challenges need a recorded best time on the track at `lastPage`. A best time of zero
            // or less shows a hint instead of the friend list.
            if (Unlocks.GetBestTimeForLevel(Unlocks.trackData[lastPage]) <= 0)
            {
                StyledText(260, 161, "You need to set a time before you can\nchallenge your friends.", skin.FindStyle("LeftSmall"), 0, false);
            }
            else
            {
                Rect stylesRect = new Rect(220, 140, 585, 550);
                // The scroll content height is 75 units per friend. With an empty list the height
                // is zero and only the notice below is drawn.
                friendsScrollPos = GUI.BeginScrollView(stylesRect, friendsScrollPos, new Rect(0, 0, 415, scrollHeight), false, false);
			
                if (MINEVELSocialPlugins.SP.gcFriendlist.Count <= 0)
                {
                    StyledText(40, 21, "You do not have any friends on GameCenter", skin.FindStyle("LeftSmall"), 0, false);
                }
			
                for (int i = 0; i < MINEVELSocialPlugins.SP.gcFriendlist.Count; i++)
                {
                    Unlocks.ScoreEntry score = MINEVELSocialPlugins.SP.gcFriendlist[i];
				
                    float curRenderY = i * resultHeight;
				
                    // Falls back to the placeholder image when a friend has no photo loaded. The
                    // photo is inset 3 units from the button frame.
                    GUI.DrawTexture(new Rect(13,6+curRenderY, friendChallenge_NoPhoto.width, friendChallenge_NoPhoto.height), score.texture != null ? score.texture : friendChallenge_NoPhoto);
				
                    // The challenged state is looked up by track index and player ID. It both
                    // swaps the button graphic and blocks a repeat send on click.
                    bool allreadyChallenged = MINEVELSocialPlugins.HasChallenged(lastPage, score.playerID);
                    GUI.DrawTexture(new Rect(10,0+curRenderY, friendChallengeButton.width, friendChallengeButton.height), TextureFeedback(allreadyChallenged ? friendChallengeButton_Challenged : friendChallengeButton,friendChallengeButton_Pressed), ScaleMode.ScaleToFit);
                    if ( GUI.Button(new Rect(10,0+curRenderY, friendChallengeButton.width, friendChallengeButton.height),string.Empty, nullStyle))
                    {
                        // A click on an already-challenged friend is swallowed without sound or
                        // feedback.
                        if (!allreadyChallenged)
                        {
                            ClickedTexture(friendChallengeButton);
                            ClickSound();
                            Debug.Log(lastPage + " <-- challende for that level " + score.playerID);
                            MINEVELSocialPlugins.SendGCChallenge(lastPage, score.playerID);
                        }
                    }							
				
                    StyledText(80, 20+curRenderY+1,score.displayName,skin.FindStyle("LeftSmall"),0, false);
                }
			
                GUI.EndScrollView();
            }
		}
        else if (popupState == PopupState.freecredits)
        {
			title = "EARN FREE CASH";

            // Row index for each promo entry. It is post-incremented per call, so each entry lands
            // on the next row.
            int freecreditsY = 0;

            if (!GameSettings.HWRBuildSettings.IsA10WithSPILAPI())
            {
                // Each entry is drawn by `DrawFreeCreditsPortrait` with its icon, label, link,
                // reward amount and a per-promo pref key.
                DrawFreeCreditsPortrait(facebookIcon, "Like MINEVEL ", "http://www.studio.example/facebook", 500, "promo_minevel_facebook", freecreditsY++);
                DrawFreeCreditsPortrait(twitterIcon, "Follow MINEVEL ", "http://www.studio.example/twitter", 400, "promo_minevel_twitter", freecreditsY++);
                DrawFreeCreditsPortrait(googleIcon, "+1 MINEVEL ", "https://www.studio.example/plus", 300, "promo_minevel_google", freecreditsY++);
                DrawFreeCreditsPortrait(youtubeIcon, "Subscribe to MINEVEL ", "http://www.studio.example/youtube", 300, "promo_minevel_youtube", freecreditsY++);
                // The extra increment leaves one empty row between the two groups. Rows run 0–3,
                // skip 4, then 5–6. When the first group is hidden, the remaining two use rows 0
                // and 1.
                freecreditsY++;
            }

            // This second group is shown in every build, regardless of `IsA10WithSPILAPI()`.
            DrawFreeCreditsPortrait(facebookIcon, "Like EVTENIX ", "http://www.publisher.example/facebook", 500, "promo_EVTENIX_facebook", freecreditsY++);
            DrawFreeCreditsPortrait(youtubeIcon, "Subscribe to EVTENIX ", "http://www.publisher.example/youtube", 300, "promo_EVTENIX_youtube", freecreditsY++);
        }
        else if (popupState == PopupState.welcomeback)
        {
			title = "Welcome back!";

			// The bonus amount comes from `welcomeBackCreditsBonus`. This page only displays it
			// and has no button of its own, so it is closed with the shared cross, B or Escape.
			string tmpText = "\nFor returning to the game you received" +
							    "\n" + welcomeBackCreditsBonus + " free credits." +
								"\n\nGo set some new records!";

            GUI.color = Color.black;
			StyledText(230, 136, tmpText, skin.FindStyle("PopupText"));
            GUI.color = Color.white;
			StyledText(230, 135, tmpText, skin.FindStyle("PopupText"));
        }
        else if (popupState == PopupState.urlPopupHint)
        {
			title = "OPENED LINK";

			// Shown in the web player after a link is opened, telling the player the link may have
			// been blocked as a browser pop-up.
			string tmpText = "\nThe link has opened in a pop-up." +
							    "\n\nIf nothing appears, your browser has" +
								"\nblocked this pop-up and you'll need to" +
                                "\nopen it manually." +
                                "\n\nYou can close this window after" +
                                "\nopening the pop-up.";

            GUI.color = Color.black;
			StyledText(230, 136, tmpText, skin.FindStyle("PopupText"));
            GUI.color = Color.white;
			StyledText(230, 135, tmpText, skin.FindStyle("PopupText"));

			// Continue button
			GUI.DrawTexture(new Rect(366, 580, continueButton.width, continueButton.height), 
			  TextureFeedback(continueButton,continueButtonPressed), ScaleMode.StretchToFill);

			// Continue returns to the page that opened the link, which was stored in
			// `urlOpenHintWillGoBacKTo` when the link was clicked.
			if (GUI.Button(new Rect(366, 580, continueButton.width, continueButton.height),string.Empty, nullStyle))
			{
                ClickedTexture(continueButton);
                ClickSound();
				SwitchPopupState(urlOpenHintWillGoBacKTo);
            }

        }

		// Header text
		StyledText(512, 98, title, skin.FindStyle("PopupTitle"),2,new Color(0.235f,0.235f,0.235f), new Color(1,1,1));
	}
}
