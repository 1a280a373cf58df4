using System.Linq;
using Analytics;
using AppodealAds.Unity.Api;
using UnityEngine;
using Xunit;

public class RewardTests
{
	static void Show(MainScene s, UIPanel panel)
	{
		s.Transition.Play(1, s.HomeScreen, panel);
		Assert.True(Player.WaitFor(() => panel.gameObject.activeSelf && s.Idle));
	}

	/// <summary>Heals the flu's first step: the visit ends at the chests.</summary>
	internal static void ToChests(MainScene s)
	{
		Clinic.Play(s);
		Clinic.PickLook(s);
		Clinic.Treat(s.HealingProcess.HealingTools, 0);
		Clinic.Treat(s.HealingProcess.HealingTools, 0);
		Assert.True(Player.WaitFor(() => s.ChestPanel.gameObject.activeSelf && s.Idle));
	}

	static int Gift(MainScene s, int coins, bool item)
	{
		Player.Wait(0.5f);
		int got = PlayerPrefsX.GetIntArray(AidBagScript.TIER_1_ITEM_ARRAY)[s.BandAid] + PlayerPrefsX.GetIntArray(AidBagScript.TIER_2_ITEM_ARRAY)[s.BandAid];
		Assert.Equal(item, s.Chest.SpecGift.gameObject.activeSelf);
		if (!item)
			Assert.InRange(s.Coins.GetCoinsAmount() - coins, 100, 599);
		return got;
	}

	// The free chest, then the two chests of a rewarded video each, give coins or an aid-bag look; then the
	// presents screen, the animal set to rest.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ChestsGiveCoinsOrLooks(bool item)
	{
		MainScene s = Clinic.Open(1, m =>
		{
			Clinic.Flu(m);
			m.Chest.TopProbability = item ? 1f : 0f;
			m.Chest.DefaultGift.SetActive(false);
		});
		ToChests(s);
		Assert.Equal(1, Clinic.Logged("Chests", "view_chest", ""));
		Player.Click(s.ChestButtons[1].gameObject);
		Player.Wait(0.7f);
		Assert.Equal(item ? 1 : 0, Gift(s, 18, item));
		Assert.True(Player.WaitFor(() => s.Chest.SkipButtonStep2.activeSelf));

		int coins = s.Coins.GetCoinsAmount();
		Player.Click(s.AdChestButton.gameObject);
		Assert.Equal(Appodeal.REWARDED_VIDEO, Appodeal.ShownAds.Last());
		Assert.True(Appodeal.WatchRewardedVideo());
		Assert.Equal(item ? 2 : 0, Gift(s, coins, item));
		Assert.True(Player.WaitFor(() => s.Chest.Step3.activeSelf));

		coins = s.Coins.GetCoinsAmount();
		Player.Click(s.CoinsChestButton.gameObject);
		Assert.True(Appodeal.WatchRewardedVideo());
		Assert.Equal(item ? 3 : 0, Gift(s, coins, item));
		Assert.True(Player.WaitFor(() => s.PresentsScreen.gameObject.activeSelf && s.Idle));
		Assert.True(s.AnimalTimings.GetAnimalTimingState(0));
		Assert.Equal(1, Clinic.Logged("Revenue", "cure_and_care", "3"));
		Assert.Empty(EngineHost.Errors);
	}

	// A skipped chest counts as passed: after the second is skipped, the third is the last.
	[Fact]
	public void AfterASkippedChestTheThirdIsTheLast()
	{
		MainScene s = Clinic.Open(1, Clinic.Flu);
		ToChests(s);
		Player.Click(s.ChestButtons[0].gameObject);
		Assert.True(Player.WaitFor(() => s.Chest.SkipButtonStep2.activeSelf));
		Player.Click(s.Chest.SkipButtonStep2);
		Player.Click(s.CoinsChestButton.gameObject);
		Assert.True(Appodeal.WatchRewardedVideo());
		Assert.True(Player.WaitFor(() => s.PresentsScreen.gameObject.activeSelf && s.Idle));
		Assert.Empty(EngineHost.Errors);
	}

	// Offline, the ad chest brings the no-internet pop-up instead of an ad; an ad that gives no reward leaves
	// a Close button after 3 s, which goes on to the presents screen.
	[Fact]
	public void TheAdChestOfflineOrUnwatched()
	{
		MainScene s = Clinic.Open(1, Clinic.Flu);
		ToChests(s);
		Player.Click(s.ChestButtons[0].gameObject);
		Assert.True(Player.WaitFor(() => s.Chest.Step2.activeSelf));
		Application.internetReachability = NetworkReachability.NotReachable;
		Player.Click(s.AdChestButton.gameObject);
		Assert.Equal("NoInternet(Clone)", s.PanelParent.transform.GetChild(0).name);
		Assert.DoesNotContain(Appodeal.REWARDED_VIDEO, Appodeal.ShownAds);
		Assert.True(s.Chest.Step2.activeSelf);

		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Player.Click(s.AdChestButton.gameObject);
		Assert.Contains(Appodeal.REWARDED_VIDEO, Appodeal.ShownAds);
		Player.Wait(3f);
		Assert.True(s.Chest.CloseButton.activeSelf);
		Player.Click(s.Chest.CloseButton);
		Assert.True(Player.WaitFor(() => s.PresentsScreen.gameObject.activeSelf && s.Idle));
		Assert.Empty(EngineHost.Errors);
	}

	// The presents screen gives 200 coins and shows the happy animal: cured with its ill icons, or waiting
	// for its next visit with the rest countdown.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void PresentsShowTheCureOrTheWait(bool illLeft)
	{
		MainScene s = Clinic.Open(1, m => Resources.Register("Localization", new TextAsset("KEY,English\ncongratz_text,@character's_name is well\nbear,Teddy")));
		if (!illLeft)
			s.HealingData.AnimalsData[0].DetectedIlls.Clear();
		s.AnimalTimings.BlockAnimal(0);
		Show(s, s.PresentsScreen);

		Assert.Equal(215, s.Coins.GetCoinsAmount());
		Assert.Equal("Teddy is well", s.Congratz.TextLabel.text);
		Transform happy = s.Congratz.AnimalObject.transform;
		Assert.Same(s.PresentsScreen.transform, happy.parent);
		Assert.Equal(!illLeft, s.Congratz.GratzStars.activeSelf);
		Assert.Equal(illLeft, happy.GetChild(0).gameObject.activeSelf);
		Assert.Equal(illLeft, s.Congratz.TempGratzStep.activeSelf);
		Assert.Equal(illLeft ? "09:5" : "", s.Congratz.TimerLabel.text.Substring(0, illLeft ? 4 : 0));
		Assert.Equal(!illLeft, s.IllIcons.CongratzPanelSprites[0].gameObject.activeSelf);
		if (!illLeft)
			Assert.Equal("ill_cu", s.IllIcons.CongratzPanelSprites[0].spriteName);
		Assert.Equal(1, Clinic.Logged("Character", "Count_cures", "bear"));
		Assert.Empty(EngineHost.Errors);
	}

	// Home from the presents screen: one more round counted, 50 coins, and from the 4th round on, on even
	// rounds, an ad, or the no-ads offer when the ad count is a multiple of 3 (up to 15) and the device is online.
	[Theory]
	[InlineData(0, 0, true, "none")]
	[InlineData(3, 1, true, "ad")]
	[InlineData(3, 3, true, "offer")]
	[InlineData(3, 3, false, "ad")]
	[InlineData(4, 3, true, "none")]
	[InlineData(3, 18, true, "ad")]
	public void BackHomeCountsTheRoundAndMayShowAnAd(int rounds, int ads, bool online, string shown)
	{
		MainScene s = Clinic.Open(1, m => { PlayerPrefs.SetInt("FullCycles", rounds); PlayerPrefs.SetInt(AdvertismentScript.ADS_COUNTER, ads); });
		Show(s, s.PresentsScreen);
		Application.internetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
		int coins = s.Coins.GetCoinsAmount(), session = HealingProcess.SessionCyclesCounter;
		Player.Click(s.PresentsHomeButton.gameObject);

		Assert.Equal(rounds + 1, PlayerPrefs.GetInt("FullCycles"));
		Assert.Equal(session + 1, HealingProcess.SessionCyclesCounter);
		Assert.Equal(coins + 50, s.Coins.GetCoinsAmount());
		Assert.Contains(Flurry.Events, e => e.Name == "FullGameCycle" && e.Parameters["Animal"] == "bear");
		Assert.Equal(shown == "ad", Appodeal.ShownAds.Contains(Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO));
		Assert.Equal(shown == "offer", s.PanelParent.transform.childCount == 1);
		Assert.Equal(shown != "offer", Player.WaitFor(() => s.HomeScreen.gameObject.activeSelf && s.Idle, 3f));
		if (shown == "offer")
		{
			s.HealingProcess.CancelToHomeScreenRoutine(true);
			Assert.True(Player.WaitFor(() => s.HomeScreen.gameObject.activeSelf && s.Idle));
			Assert.Equal(0, s.PanelParent.transform.childCount);
			Assert.Equal(ads + 1, PlayerPrefs.GetInt(AdvertismentScript.ADS_COUNTER));
		}
		Assert.Empty(EngineHost.Errors);
	}
}
