/*
 * Static helpers: whether the player runs on iPhone or Android, the cash balance kept in
 * PlayerPrefs under "credits", and opening a link.
 */
using UnityEngine;

public class HWRUtils
{
	public static bool IsMobile()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
	}

	public static int GetCredits()
	{
		return PlayerPrefs.GetInt("credits", 0);
	}

	public static void ReceiveCredits(int amount)
	{
		PlayerPrefs.SetInt("credits", GetCredits() + amount);
	}

	public static void FriendlyOpenURL(string url)
	{
		Application.OpenURL(url);
	}
}
