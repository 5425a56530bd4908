using UnityEngine;

/// <summary>
/// Cash pack purchases through the app store. Any bought pack also removes the ads.
/// </summary>
public class M2HIAP
{
	private static bool shownSpecialOffer = false;

	/// <summary>
	/// True once any pack was bought; kept in PlayerPrefs.
	/// </summary>
	public static bool hasBoughtAdRemove
	{
		get { return PlayerPrefs.GetString("hasBoughtAdRemove", "false") == "true"; }
	}

	public static void BuyPack(int pack)
	{
		if (!AppStore.Purchase("cashpack" + (pack + 1)))
		{
			Debug.Log("Pack " + (pack + 1) + " was not paid; no cash given");
			return;
		}
		HWRUtils.ReceiveCredits(Unlocks.IAPcredits[pack]);
		PlayerPrefs.SetString("hasBoughtAdRemove", "true");
	}

	/// <summary>
	/// While nothing was bought, the first close of the shop in a session returns true, so the
	/// shop stays open with its offer in view; later calls return false.
	/// </summary>
	public static bool CheckSpecialOffer()
	{
		if (hasBoughtAdRemove || shownSpecialOffer)
			return false;
		shownSpecialOffer = true;
		return true;
	}
}
