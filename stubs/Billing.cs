// Stand-in for the in-app store (billing). Nothing in the game's scripts names a billing API,
// so this one is named here: BillingStore.Purchase answers on the next frame by sending the
// buyer's object "FailedTransaction" (a log text): no payment is ever taken here.
// Only a test's own call to PayForTests makes the following purchases pay, by sending
// "UpdateCoins" with that many coins; PayForTests (0) makes them unpaid again.
using UnityEngine;

public static class BillingStore
{
	static int testCoins;

	public static void PayForTests (int coins)
	{
		testCoins = coins;
	}

	public static void Purchase (int productIndex, GameObject answerTo)
	{
		int coins = testCoins;
		Engine.Out.WriteLine ("[Store] purchase of product " + productIndex + " asked");
		Engine.Later (() => {
			if (answerTo == null) return;
			if (coins > 0)
				answerTo.SendMessage ("UpdateCoins", coins);
			else
				answerTo.SendMessage ("FailedTransaction", "product " + productIndex + ": not paid (no store here)");
		});
	}
}
