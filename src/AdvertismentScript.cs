/*
 * Wraps the Appodeal ad SDK as a scene singleton. Awake loads the saved ad counter, and Start
 * initializes interstitial, banner and rewarded video and registers this object for banner and
 * rewarded callbacks. The AdBlocker flag gates interstitials and banners, while a rewarded video
 * checks only for a connection. ShowBanner and onBannerLoaded share _isBannerCalled, so a banner
 * reveals the banner objects whether it is ready now or loads later. Rewarded callbacks hand
 * rewards to Main-scene singletons.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdvertismentScript : MonoBehaviour, IBannerAdListener, IRewardedVideoAdListener
{
    /// <summary>
    /// PlayerPrefs key for AdsCounter: read in Awake, written by IncreaseAdcCounter.
    /// </summary>
    public const string ADS_COUNTER = "ads_counter";
    /// <summary>
    /// Set in Awake to the latest instance, through which other scripts reach the ads wrapper.
    /// </summary>
    public static AdvertismentScript Instance;

    /// <summary>
    /// When true, ShowAds and ShowBanner return at once; ShowIncentivizedAd and HideBanner ignore
    /// it.
    /// </summary>
    public bool AdBlocker;
    public string AndroidId;
    public string IosId;
    public int AdsCounter;

    /// <summary>
    /// Set true only by onBannerLoaded after a banner was requested; cleared by HideBanner.
    /// </summary>
    public bool IsBanner;

    /// <summary>
    /// Stays true from ShowBanner until HideBanner, so a banner that finishes loading later still
    /// reveals the banner objects.
    /// </summary>
    private bool _isBannerCalled;

    #region Monobehaviour callbacks

    public void Awake ()
    {
        Instance = this;
        AdsCounter = PlayerPrefs.GetInt(ADS_COUNTER, 0);
        // A device that bought the full version or no ads shows no ad from the start, before
        // IABPanelScript.CheckFullVersion reapplies the purchase.
        AdBlocker |= PlayerPrefs.GetInt(IABPanelScript.FULL_VERSION, 0) == 1 || PlayerPrefs.GetInt(IABPanelScript.NO_ADS, 0) == 1;
    }

    public void Start ()
    {
        // Only AndroidId is passed; the three ad types are combined as bit flags in one call.
        Appodeal.initialize(AndroidId, Appodeal.INTERSTITIAL | Appodeal.BANNER | Appodeal.REWARDED_VIDEO);

        // Registration routes the SDK's banner and rewarded events to the on... methods below.
        Appodeal.setBannerCallbacks(this);
        Appodeal.setRewardedVideoCallbacks(this);
    }

    #endregion

    public void ShowIncentivizedAd ()
    {
        // With no connection the InternetCoonection panel is shown and no rewarded video is
        // requested.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            InternetCoonection.Instance.CreatePanel();
            return;
        }
        Appodeal.show(Appodeal.REWARDED_VIDEO);
    }

    public void ShowAds ()
    {
        if (AdBlocker)
        {
            return;
        }

        Debug.Log ("ad showed");
        SoundManager.Instance.DisableSoundsForAd ();

        // The counter rises as soon as this request is made, not in a callback.
        Appodeal.show(Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO);
        IncreaseAdcCounter();
    }

    public void ShowBanner()
    {
        if (AdBlocker)
        {
            return;
        }

		Appodeal.show(Appodeal.BANNER_TOP);
        _isBannerCalled = true;
        // If the banner is already loaded the objects show now; otherwise onBannerLoaded shows
        // them later.
        if (Appodeal.isLoaded(Appodeal.BANNER_TOP))
        {
            AnimalRotation.Instance.ShowBannerObjects(true);
        }
    }

    public void HideBanner()
    {
        Appodeal.hide(Appodeal.BANNER);
        AnimalRotation.Instance.ShowBannerObjects(false);
        IsBanner = false;
        _isBannerCalled = false;
    }

    #region Rewarded video callback handler

    public void onRewardedVideoLoaded()
    {
	
	}

    public void onRewardedVideoFailedToLoad()
    {
    }

    public void onRewardedVideoShown()
    {
    }

    public void onRewardedVideoClosed()
    {
        // Rewards apply only in the Main scene; the reward coroutine runs only on the active home
        // screen, and coins refresh either way.
        if (SceneManager.GetActiveScene().name == "Main")
        {
            if (HealingProcess.Instance.HomeScreen.gameObject.activeSelf)
            {
                AnimalRotation.Instance.StartCoroutine(AnimalRotation.Instance.OnRewardCallback());
            }
            CoinsController.Instance.UpdateLabel();
        }
    }

    public void onRewardedVideoFinished(int amount, string name)
    {
        if (SceneManager.GetActiveScene().name == "Main")
        {
            // The null check lets this pass when no chest exists; the chest reward runs only while
            // it is active.
            if (ChestScript.Instance && ChestScript.Instance.gameObject.activeSelf)
            {
                ChestScript.Instance.StartCoroutine(ChestScript.Instance.OnRewardSuccessCallback());
            }
        }
    }
    #endregion

    #region Banner ad callback handler

    public void onBannerLoaded()
    {
        // A banner can load in a scene without AnimalRotation; then nothing is shown.
        if (!AnimalRotation.Instance)
        {
            return;
        }
        if (_isBannerCalled)
        {
            AnimalRotation.Instance.ShowBannerObjects(true);
            IsBanner = true;
        }
    }

    public void onBannerFailedToLoad()
    {
    }

    public void onBannerShown()
    {
    }

    public void onBannerClicked()
    {
    }

    #endregion

    /// <summary>
    /// Saved on every increment so the count survives restarts.
    /// </summary>
    public void IncreaseAdcCounter()
    {
        AdsCounter++;
        PlayerPrefs.SetInt(ADS_COUNTER, AdsCounter);
    }
}
