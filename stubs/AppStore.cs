// Stand-in for the app store's billing: every purchase is answered unpaid. Only a test's own
// call to PayFromNowOn makes it pay.
using UnityEngine;

public static class AppStore
{
	private static bool pays = false;

	public static void PayFromNowOn(bool pay)
	{
		pays = pay;
	}

	/// <summary>Asks the store to buy the product; true when it was paid.</summary>
	public static bool Purchase(string productId)
	{
		Debug.Log("AppStore: " + productId + (pays ? " paid" : " not paid"));
		return pays;
	}
}
