/*
 * Checks the two ways a locked animal opens from the home screen. Paying its price in coins
 * through the play button keeps it bought across restarts. Watching a rewarded video through
 * Appodeal frees it for one round, while its price and the wallet stay as they were.
 */
using AppodealAds.Unity.Api;
using UnityEngine;
using Xunit;

public class UnlockTests : HomeWorld
{
	// Buy with coins: short of coins the coins panel opens and nothing is bought; a bought animal stays bought.
	[Fact]
	public void AnAnimalIsBoughtWithCoinsThroughThePlayButtonAndStaysBought()
	{
		var s = Start();
		ScrollTo(s, 3);
		Assert.Equal(ButtonUpdater.AnimalStatus.Bought, s.ButtonUpdater.GetCurrentStatus());
		Player.Click(s.PlayButton.gameObject);
		var panel = s.HomeScreen.GetComponentInChildren<GetCoinsPanelScript>();
		// Animal 3 costs 1500 and the wallet starts at 15, so the coins panel asks for the 1485
		// that is missing.
		Assert.Equal("1485", panel.Label.text);
		Assert.Equal(15, s.Coins.GetCoinsAmount());
		Assert.Equal(1500, s.AnimalRotation.AnimalPrices[3]);
		Player.Click(panel.transform.Find("CloseButton").gameObject);
		Player.Wait(0.5f);
		Assert.False(panel);
		// Closing the panel is expected to bring the carousel back to animal 0.
		Assert.Equal(0, s.AnimalRotation.CurrentAnimalId);

		s.Coins.AddCoins(2000);
		ScrollTo(s, 3);
		Player.Click(s.PlayButton.gameObject);
		// 15 + 2000 - 1500 = 515. The purchase only changes the status to Play and does not open
		// the healing screen.
		Assert.Equal(515, s.Coins.GetCoinsAmount());
		Assert.Equal(ButtonUpdater.AnimalStatus.Play, s.ButtonUpdater.GetCurrentStatus());
		Assert.False(s.HealingScreen.gameObject.activeSelf);

		s = Start();
		// After a restart, animal 3's price reads 0, so playing it takes no coins. Animal 4 still
		// costs 2000.
		Assert.Equal(0, s.AnimalRotation.AnimalPrices[3]);
		Assert.Equal(2000, s.AnimalRotation.AnimalPrices[4]);
		Assert.Equal(515, s.Coins.GetCoinsAmount());
		ScrollTo(s, 3);
		Player.Click(s.PlayButton.gameObject);
		Assert.True(Player.WaitFor(() => s.HealingScreen.gameObject.activeSelf && s.Idle));
		Assert.Equal(3, s.HealingProcess.AnimalId);
		Assert.Equal(515, s.Coins.GetCoinsAmount());
		Assert.Empty(EngineHost.Errors);
	}

	// Rewarded video: watching it to the end frees the animal for a round, without coins.
	[Fact]
	public void ARewardedVideoUnlocksTheAnimalForARound()
	{
		var s = Start();
		ScrollTo(s, 2);
		Assert.True(s.ButtonUpdater.RewardUnlockButton.activeSelf);
		s.Ads.ShowIncentivizedAd();
		Assert.Equal(Appodeal.REWARDED_VIDEO, Appodeal.ShownAds[Appodeal.ShownAds.Count - 1]);
		Assert.True(Appodeal.WatchRewardedVideo());
		Player.Step();
		Assert.True(AnimalRotation.RewardUnlocked[2]);
		Assert.Equal(ButtonUpdater.AnimalStatus.Play, s.ButtonUpdater.GetCurrentStatus());
		Assert.False(s.ButtonUpdater.RewardUnlockButton.activeSelf);

		Player.Click(s.PlayButton.gameObject);
		Assert.True(Player.WaitFor(() => s.HealingScreen.gameObject.activeSelf && s.Idle));
		Assert.Equal(2, s.HealingProcess.AnimalId);
		// The reward frees animal 2 for this round only. Its 1000 price stays, and no coins are
		// taken.
		Assert.Equal(1000, s.AnimalRotation.AnimalPrices[2]);
		Assert.Equal(15, s.Coins.GetCoinsAmount());
		Assert.Empty(EngineHost.Errors);
	}
}
