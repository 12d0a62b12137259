// Stand-in for the app store's in-app billing service: a purchase asked for stays unpaid; only the host's
// EngineHost.PayPurchase (a test's own call) pays the last one asked, as the store would report a payment.
using System;
using UnityEngine;

public static class Billing
{
	private static string asked;

	static Billing() => EngineHost.Resetting += () => asked = null;

	/// <summary>Raised with the good's sku once the store reports it paid.</summary>
	public static event Action<string> Paid;

	public static void Buy(string sku)
	{
		asked = sku;
		Debug.Log("billing: " + sku + " not paid");
	}

	internal static void Pay()
	{
		string sku = asked;
		asked = null;
		if (sku != null)
			Paid?.Invoke(sku);
	}
}
