using System.IO;
using System.Linq;
using AppodealAds.Unity.Api;
using Billing;
using UnityEngine;
using Xunit;

// The store, the full version, ads and the no-ads offer, on the billing and ad stand-ins.
public class StoreTests
{
	public StoreTests() { EngineHost.Reset(); }

	// Open the store, buy a candy pack unpaid then paid, restore purchases (no-ads owned: the banner goes).
	[Fact]
	public void TheStoreCreditsAPackOnlyWhenPaidAndRestoresWhatIsOwned()
	{
		MainScene s = ServiceScene.Load().S;
		Player.Wait(1f);
		s.IABPanel.OpenStore();
		Assert.True(s.IAPanel.activeSelf);

		s.IABPanel.PurchaseCandyPack(1);
		Player.Wait(1.5f);
		Assert.Equal(15, s.Coins.GetCoinsAmount());
		Assert.Equal(0, s.PanelParent.transform.childCount);

		Store.AnswerPaid("CandyPack1");
		s.IABPanel.PurchaseCandyPack(1);
		Player.Wait(1.5f);
		Assert.Equal(15 + 1500, s.Coins.GetCoinsAmount());
		Assert.Equal(0, s.PanelParent.transform.childCount);
		Assert.Equal(new[] { "CandyPack1", "CandyPack1" }, Store.Requests);

		s.IABPanel.RestoreTransactions();
		Assert.False(s.Ads.AdBlocker);
		Assert.True(Appodeal.BannerShowing);
		Store.Own("NoAds");
		s.IABPanel.RestoreTransactions();
		Assert.True(s.Ads.AdBlocker);
		Assert.False(Appodeal.BannerShowing || s.AnimalRotation.BannerObjects[0].activeSelf);
		Assert.False(s.IABPanel.FullVersion);
		Assert.Equal(1, PlayerPrefs.GetInt(IABPanelScript.NO_ADS));

		s.IABPanel.ClosePanel();
		Assert.False(s.IAPanel.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}

	// Offline: the store, the full version and a rewarded video show the no-internet pop-up and ask
	// nothing of the store or the ads; its close button removes it.
	[Fact]
	public void OfflineEveryStoreAndVideoButtonShowsTheNoInternetPopUp()
	{
		MainScene s = ServiceScene.Load().S;
		Player.Wait(1f);
		s.AidBag.OnPremiumButtonClick();
		Player.Step();
		Application.internetReachability = NetworkReachability.NotReachable;
		int events = AppMetrica.Events.Count;

		s.IABPanel.OpenStore();
		s.IABPanel.PurchaseFullVersion(0);
		s.IABPanel.GetComponentInChildren<FullVersionBannerScript>().OnGetButtonClick();
		s.Ads.ShowIncentivizedAd();
		Player.Step();
		var popUps = s.PanelParent.GetComponentsInChildren<NoInternetConnectionScript>();
		Assert.Equal(4, popUps.Length);
		Assert.False(s.IAPanel.activeSelf);
		Assert.Empty(Store.Requests);
		Assert.DoesNotContain(Appodeal.ShownAds, a => a != Appodeal.BANNER_TOP);
		Assert.Equal(events, AppMetrica.Events.Count);

		Player.Click(popUps[0].transform.Find("CloseButton").gameObject);
		Player.Step();
		Assert.Equal(3, s.PanelParent.transform.childCount);
		Assert.Empty(EngineHost.Errors);
	}

	// The full version, unpaid from the store, paid from the aid bag's banner (the ad banner goes), replayed on
	// the next start (no ad banner asked for).
	[Fact]
	public void TheFullVersionUnlocksOnlyWhenPaidAndIsReplayedOnTheNextStart()
	{
		string prefs = Path.GetTempFileName();
		try
		{
			PlayerPrefs.UseFile(prefs);
			MainScene s = ServiceScene.Load().S;
			Player.Wait(1f);
			s.IABPanel.PurchaseFullVersion(0);
			Player.Step();
			Assert.False(s.IABPanel.FullVersion);
			Assert.Equal(1000, s.AnimalRotation.AnimalPrices[2]);
			Assert.Equal(0, s.PanelParent.transform.childCount);

			Store.AnswerPaid("PayedVersion");
			s.AidBag.OnPremiumButtonClick();
			Player.Step();
			var banner = s.IABPanel.GetComponentInChildren<FullVersionBannerScript>();
			banner.OnGetButtonClick();
			banner.OnCloseButtonClick();
			Player.Step();
			Assert.Null(s.IABPanel.GetComponentInChildren<FullVersionBannerScript>());
			Assert.Contains(AppMetrica.Events, e => e.Name == "In-app" && e.Parameters.ContainsKey("full_version_interstitual"));
			Assert.Equal(MainIABScript.PurchaseSource.Banner, s.IAB.PurchSource);
			Unlocked(s);

			EngineHost.Reset();
			PlayerPrefs.UseFile(prefs);
			s = ServiceScene.Load().S;
			Assert.False(s.IABPanel.FullVersion);
			Player.Wait(0.6f);
			Unlocked(s);
			Assert.DoesNotContain(Appodeal.BANNER_TOP, Appodeal.ShownAds);
			Assert.Empty(Store.Requests);
			Assert.Empty(EngineHost.Errors);
		}
		finally
		{
			File.Delete(prefs);
		}
	}

	static void Unlocked(MainScene s)
	{
		Assert.True(s.IABPanel.FullVersion);
		Assert.True(s.Ads.AdBlocker);
		Assert.False(Appodeal.BannerShowing || s.AnimalRotation.BannerObjects[0].activeSelf);
		Assert.All(s.AnimalRotation.AnimalPrices, p => Assert.Equal(0, p));
		Assert.Equal(s.AnimalRotation.AnimalsPrefabsNames[11], s.AnimalRotation.AnimalsPrefabsNames[10]);
		Assert.DoesNotContain(new[] { s.IABPanel.IAPButton, s.IABPanel.Banner, s.IABPanel.FullVersionInStorePanel, s.IABPanel.FullVersionOnScroll }
			.Concat(s.AidBag.Blockers), o => o.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt(IABPanelScript.FULL_VERSION));
	}

	// The banner on the home screen, an interstitial (none once ads are blocked), a rewarded video watched
	// on the home screen frees the current animal for a round.
	[Fact]
	public void AdsShowUnlessBlockedAndAWatchedVideoFreesTheAnimal()
	{
		MainScene s = ServiceScene.Load().S;
		Player.Wait(1f);
		Assert.Equal(new[] { Appodeal.BANNER_TOP }, Appodeal.ShownAds);
		Assert.True(s.AnimalRotation.BannerObjects[0].activeSelf);
		s.Ads.HideBanner();
		Assert.False(s.AnimalRotation.BannerObjects[0].activeSelf);

		s.Ads.ShowAds();
		Assert.Equal(Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO, Appodeal.ShownAds.Last());
		Assert.False(s.Sound.MusicSource.isPlaying);
		Assert.Equal(1, PlayerPrefs.GetInt(AdvertismentScript.ADS_COUNTER));

		s.AnimalRotation.ChoseAnimalEvent(2);
		Assert.Equal(ButtonUpdater.AnimalStatus.Bought, s.ButtonUpdater.GetCurrentStatus());
		s.Ads.ShowIncentivizedAd();
		try
		{
			Assert.True(Appodeal.WatchRewardedVideo());
			Player.Step();
			Assert.Equal(ButtonUpdater.AnimalStatus.Play, s.ButtonUpdater.GetCurrentStatus());
		}
		finally
		{
			AnimalRotation.RewardUnlocked[2] = false;
		}

		s.Ads.AdBlocker = true;
		int shown = Appodeal.ShownAds.Count;
		s.Ads.ShowAds();
		s.Ads.ShowBanner();
		Assert.Equal(shown, Appodeal.ShownAds.Count);
		Assert.Equal(1, s.Ads.AdsCounter);
		Assert.Empty(EngineHost.Errors);
	}

	// The no-ads offer after the fourth round: yes unpaid (the offer closes and an interstitial shows), yes
	// paid (ads blocked and kept), or close (an interstitial); each way the game goes home.
	[Theory]
	[InlineData(true, false)]
	[InlineData(true, true)]
	[InlineData(false, false)]
	public void TheNoAdsOfferBlocksAdsOnlyWhenPaid(bool yes, bool paid)
	{
		PlayerPrefs.SetInt("FullCycles", 3);
		MainScene s = ServiceScene.Load().S;
		Player.Wait(1f);
		s.HomeScreen.gameObject.SetActive(false);
		s.PresentsScreen.gameObject.SetActive(true);
		Player.Click(s.PresentsHomeButton.gameObject);
		var offer = s.PanelParent.GetComponentInChildren<DisableAdsPanelScript>();
		Assert.NotNull(offer);
		if (paid)
			Store.AnswerPaid("NoAds");
		int shown = Appodeal.ShownAds.Count;

		Player.Click(offer.transform.Find(yes ? "YesButton" : "CloseButton").gameObject);
		Assert.True(Player.WaitFor(() => s.HomeScreen.gameObject.activeSelf && s.Idle));
		Assert.Null(s.PanelParent.GetComponentInChildren<DisableAdsPanelScript>());
		Assert.Equal(paid, s.Ads.AdBlocker);
		Assert.Equal(paid ? 1 : 0, PlayerPrefs.GetInt(IABPanelScript.NO_ADS));
		Assert.Equal(paid ? 0 : 1, Appodeal.ShownAds.Skip(shown).Count(a => (a & Appodeal.INTERSTITIAL) != 0));
		Assert.Equal(yes ? new[] { "NoAds" } : new string[0], Store.Requests);
		Assert.Empty(EngineHost.Errors);
	}
}
