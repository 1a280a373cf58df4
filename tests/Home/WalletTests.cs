using UnityEngine;
using Xunit;

public class WalletTests : HomeWorld
{
	// Coin wallet: 15 to start, additions saved, a spend refused when short, gifts a second later, kept to the next start.
	[Fact]
	public void TheWalletAddsGiftsAndSpendsOnlyWhatItHas()
	{
		var s = Start();
		var coins = s.Coins;
		Assert.Equal(("15", 15), (coins.CoinsLabel.text, coins.GetCoinsAmount()));
		coins.AddCoins(10);
		Assert.Equal(25, PlayerPrefs.GetInt(PlayerPrefsConstants.COINS_COUNTER));
		Assert.False(coins.ConsumeCoins(26));
		Assert.False(coins.GiftingCoins[0].activeSelf);
		Assert.True(coins.ConsumeCoins(25));
		Assert.Equal(("0", 0), (coins.CoinsLabel.text, PlayerPrefs.GetInt(PlayerPrefsConstants.COINS_COUNTER)));
		Assert.True(coins.GiftingCoins[0].activeSelf);
		Assert.Equal("Coin1_consume", coins.Animations[0].Played[coins.Animations[0].Played.Count - 1]);
		Player.Wait(1.1f);
		Assert.False(coins.GiftingCoins[0].activeSelf);

		coins.GiftingCoinsAnimation();
		Player.Wait(0.5f);
		Assert.Equal(0, coins.GetCoinsAmount());
		Player.Wait(0.6f);
		Assert.Equal(3, coins.GetCoinsAmount());
		Assert.Equal("coins_earned", s.Sound.SfxSource.clip.name);
		s.AnimalRotation.VotingPanel = Make.Object("Voting", s.HomeScreen.transform);
		coins.GiftingCoinsAnimation();
		Player.Wait(1.1f);
		Assert.Equal(3, coins.GetCoinsAmount());

		s = Start();
		Assert.Equal(("3", 3), (s.Coins.CoinsLabel.text, s.Coins.GetCoinsAmount()));
		Assert.Empty(EngineHost.Errors);
	}

	// Coins panel: its get button buys the candy pack; the coins come a second after the store says paid.
	[Fact]
	public void TheCoinsPanelGetButtonBuysCandy()
	{
		var s = Start();
		Billing.Store.AnswerPaid("CandyPack2");
		s.AnimalRotation.GetCoinsPanelEnabling(100);
		var panel = s.HomeScreen.GetComponentInChildren<GetCoinsPanelScript>();
		Assert.Equal("85", panel.Label.text);
		Player.Click(panel.transform.Find("GetButton").gameObject);
		Player.Wait(0.5f);
		Assert.False(panel);
		Assert.Equal(15, s.Coins.GetCoinsAmount());
		Player.Wait(0.6f);
		Assert.Equal(15 + s.IAB.CandyPackCoins[2], s.Coins.GetCoinsAmount());
		Assert.Empty(EngineHost.Errors);
	}
}
