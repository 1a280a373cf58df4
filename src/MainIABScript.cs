using System;
using Billing;
using UnityEngine;

/// <summary>
/// The purchase back end behind IABPanelScript: asks the store and reports its answer through the
/// panel's callbacks. Nothing is unlocked or credited unless the store answers paid. The products are
/// "PayedVersion", "NoAds" and "CandyPack" plus the pack's index.
/// </summary>
public class MainIABScript : MonoBehaviour
{
	/// <summary>
	/// Where the purchase was started; buttons pass it as an int, so the values are fixed.
	/// </summary>
	public enum PurchaseSource
	{
		Shop = 0,
		Scroll = 1,
		Banner = 3,
		AdsOffer = 4
	}

	public static MainIABScript Instance;
	public PurchaseSource PurchSource;
	/// <summary>
	/// Coins credited for each candy pack, by pack index.
	/// </summary>
	public int[] CandyPackCoins;

	public void Awake()
	{
		Instance = this;
	}

	public void PurchaseCandyPack(int index)
	{
		if (Purchase("CandyPack" + index))
			CoinsController.Instance.AddCoinsWithAnimation(CandyPackCoins[index]);
	}

	public void PurchaseNoAds()
	{
		if (Purchase(IABPanelScript.NO_ADS))
			IABPanelScript.Instance.OnAdDisableCallback();
	}

	public void PurchasePayedVersion()
	{
		if (Purchase(IABPanelScript.FULL_VERSION))
			IABPanelScript.Instance.OnPurchasePayedVerstionCallback();
	}

	/// <summary>
	/// Reapplies the full version and no-ads that the store says are owned; candy packs are not kept.
	/// </summary>
	public void RestorePurchases()
	{
		var owned = Store.Restore();
		if (Array.IndexOf(owned, IABPanelScript.FULL_VERSION) >= 0)
			IABPanelScript.Instance.OnPurchasePayedVerstionCallback();
		if (Array.IndexOf(owned, IABPanelScript.NO_ADS) >= 0)
			IABPanelScript.Instance.OnAdDisableCallback();
	}

	private bool Purchase(string product)
	{
		if (!Store.Purchase(product))
		{
			IABPanelScript.Instance.OnFailedPurchase();
			return false;
		}

		IABPanelScript.Instance.HideLoader();
		return true;
	}
}
