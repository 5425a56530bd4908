/*
 * Update runs before the frame's drawing, so it moves the selection through the buttons drawn the
 * frame before and empties the list for this frame's registrations. Confirm and back presses are
 * sampled there too, and CheckPressedButton reports a confirm on the selected button.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keyboard and pad navigation. The screen registers its buttons with CheckSelection as it draws
/// them; the arrow keys move through the ones of the last frame, in draw order.
/// </summary>
public class MainMenuKeyNavigation : MonoBehaviour
{
	public static MainMenuKeyNavigation SP;

	public NavButtons selectedButton = NavButtons.None;
	public NavButtons movedButtonLastFrame = NavButtons.None;
	public bool pressedEsc = false;
	public bool pressedB = false;

	private bool pressedA = false;
	private List<NavButtons> buttons = new List<NavButtons>();
	private List<NavButtons> lastFrameButtons = new List<NavButtons>();

	void Awake()
	{
		SP = this;
	}

	void Update()
	{
		lastFrameButtons = buttons;
		buttons = new List<NavButtons>();

		pressedEsc = Input.GetKeyDown(KeyCode.Escape);
		pressedB = Input.GetKeyDown(KeyCode.JoystickButton1);
		pressedA = Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.JoystickButton0);

		int move = 0;
		if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.RightArrow))
			move = 1;
		// Checked second, so up or left wins when both directions arrive in one frame.
		if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.LeftArrow))
			move = -1;

		movedButtonLastFrame = NavButtons.None;
		if (move != 0 && lastFrameButtons.Count > 0)
		{
			int index = lastFrameButtons.IndexOf(selectedButton);
			// Wraps around: with 3 buttons and index 2 selected, down gives (2+1+3)%3 = 0 and up
			// from 0 gives (0-1+3)%3 = 2; a selection not in the list jumps to the first button
			// either way.
			index = index < 0 ? 0 : (index + move + lastFrameButtons.Count) % lastFrameButtons.Count;
			selectedButton = movedButtonLastFrame = lastFrameButtons[index];
		}
	}

	public void CheckSelection(NavButtons button)
	{
		if (!buttons.Contains(button))
			buttons.Add(button);
	}

	public bool CheckPressedButton(NavButtons button)
	{
		return pressedA && selectedButton == button;
	}

	public static bool HasJoyStick()
	{
		return Input.GetJoystickNames().Length > 0;
	}
}
