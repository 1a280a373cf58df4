/*
 * Drives the in-app purchase UI. Buttons call the Purchase methods, which show a loader and hand
 * off to the MainIABScript singleton; the store then calls back into the success, failure or close
 * methods, which remove the loader and apply the result. Unlocks persist through two PlayerPrefs
 * flags: the success callbacks set them, and CheckFullVersion reads them half a second after Awake
 * to replay the unlocks on later launches.
 */
using UnityEngine;

public class IABPanelScript : MonoBehaviour {
	
	public const string FULL_VERSION = "PayedVersion";
	public const string NO_ADS = "NoAds";
	public static IABPanelScript Instance;
	public GameObject IAPButton;
	public GameObject IAPanel;
	public GameObject FullVersionInStorePanel;
	public GameObject FullVersionOnScroll;
	public GameObject Banner;
	public GameObject[] AidBagFullVerBlocker;
	public bool FullVersion;

    public GameObject LoaderPrefab;
    public GameObject Loader;
    public GameObject PanelsParent;

	public void Awake()
	{
		Instance = this;
		// The callbacks this can trigger use the AdvertismentScript, AnimalRotation and
		// HealingProcess singletons, so their Instance fields must be assigned within this delay.
		Invoke("CheckFullVersion",0.5f);
	}
	
	public void CheckFullVersion()
	{
		if (PlayerPrefs.GetInt (FULL_VERSION, 0) == 1) 
		{
			OnPurchasePayedVerstionCallback ();
		}
		if (PlayerPrefs.GetInt (NO_ADS, 0) == 1)
		{
			OnAdDisableCallback ();
		}
	}

	/// <summary>
	/// Hides every full-version prompt and blocker, turns off ads and unlocks all animals. It runs
	/// after a real purchase and again on each startup replay, so every step must cope with being
	/// repeated.
	/// </summary>
	public void OnPurchasePayedVerstionCallback()
	{
		FullVersion = true;
		AdvertismentScript.Instance.AdBlocker = true;
		AdvertismentScript.Instance.HideBanner();
		FullVersionInStorePanel.SetActive (false);
        FullVersionOnScroll.SetActive (false);
		Banner.SetActive (false);
		IAPButton.SetActive (false);
		foreach(GameObject o in AidBagFullVerBlocker)
		{
			o.SetActive (false);
		}

		// Copies the prefab name at index 11 into index 10, so the list must hold at least 12
		// entries.
		AnimalRotation.Instance.AnimalsPrefabsNames [10] = AnimalRotation.Instance.AnimalsPrefabsNames [11];
		AnimalRotation.Instance.UnlockAllAnimals();

        PlayerPrefs.SetInt (FULL_VERSION, 1);
	}

	public void OnAdDisableCallback()
	{
		// Uses Unity's object truth check, which is true only while the panel still exists.
		if (HealingProcess.Instance.DisableAdsPanel)
		{
			Destroy(HealingProcess.Instance.DisableAdsPanel.gameObject);
		}
		AdvertismentScript.Instance.AdBlocker = true;
		AdvertismentScript.Instance.HideBanner();
		PlayerPrefs.SetInt (NO_ADS, 1);
	}

    public void ClosePanel()
    {
        HideLoader();
        IAPanel.SetActive(false);
	}

	public void OnFailedPurchase()
	{
		HideLoader();
		if (HealingProcess.Instance.DisableAdsPanel)
		{
			Destroy(HealingProcess.Instance.DisableAdsPanel.gameObject);
			Debug.Log("OnCancelPurchase");
			AdvertismentScript.Instance.ShowAds();
		}
	}

	/// <summary>
	/// type is cast straight to PurchaseSource, so the values sent by buttons must match the enum's
	/// numbering.
	/// </summary>
	public void PurchaseDisableAds(int type)
	{
		ShowLoader();
		MainIABScript.Instance.PurchSource = (MainIABScript.PurchaseSource)type;
		MainIABScript.Instance.PurchaseNoAds();
		AppmetricaLogEvent.Log2StepsEvent("In-app","ads_off_interstitual","tap_button");
	}

    public void PurchaseFullVersion(int type)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            InternetCoonection.Instance.CreatePanel();
            return;
        }
        ShowLoader();
		MainIABScript.Instance.PurchSource = (MainIABScript.PurchaseSource)type;
        MainIABScript.Instance.PurchasePayedVersion();
    }

	public void PurchaseCandyPack(int index)
	{
		ShowLoader();
		MainIABScript.Instance.PurchSource = MainIABScript.PurchaseSource.Shop;
		SoundManager.Instance.PlaySound("storepanel_candytap");
		MainIABScript.Instance.PurchaseCandyPack(index);
	}

	public void LogFullScreenBannerClick()
	{
		AppmetricaLogEvent.Log2StepsEvent("In-app","full_version_interstitual","tap_button");
	}

	public void LogFullVersionCharacter()
	{
		AppmetricaLogEvent.Log2StepsEvent("In-app","full_version_section","tap_button");
	}

    void ShowLoader()
    {
        // The spawned loader is kept in Loader so HideLoader can destroy it when the store answers
        // or the panel closes.
        Loader = NGUITools.AddChild(PanelsParent, LoaderPrefab);
    }

    public void HideLoader()
    {
        if(Loader)
        {
            Destroy(Loader);
        }
    }

	public void OpenStore()
	{
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
            IAPanel.SetActive(true);
		}
        else
        {
            InternetCoonection.Instance.CreatePanel();
        }
	}

    public void RestoreTransactions()
    {
        MainIABScript.Instance.RestorePurchases();
    }
}
