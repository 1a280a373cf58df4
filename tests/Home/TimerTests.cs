/*
 * Covers the rest timer that blocks an animal after its round. A round played on the test's prefs
 * leaves the bear blocked, the timer labels show the time left, and the speed-up panel trades
 * coins for an early end. SpeedUpPanel builds the panel prefab with a price, and the price is
 * plugged into DelayTimer before the scene starts. The second test shortens timeouts to watch an
 * unlock happen, then checks which blocked animal is nearest to unlocking.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class TimerTests : HomeWorld
{
	static GameObject SpeedUpPanel(int coins)
	{
		var panel = Make.Prefab("Panels/SpeedUp");
		panel.AddComponent<SpeedUpPanelScript>().CoinsToSpeedUp = coins;
		return panel;
	}

	// Rest timer: the cured animal rests after its round, through a restart; coins end the rest.
	[Fact]
	public void ACuredAnimalRestsAfterItsRoundAndCoinsEndTheRest()
	{
		// Plays one full round into this class's prefs file, so the next Start opens on a bear
		// that has just been cured and is resting.
		Assert.True(Round.Play(TextWriter.Null, Prefs));
		var s = Start(m => m.DelayTimer.SpeedUpPanelPrefab = SpeedUpPanel(300));
		var bear = s.AnimalTimings.AnimalDelaysData[0];
		Assert.True(bear.BlockedByTimer);
		Assert.Equal(0, s.AnimalRotation.CurrentAnimalId);
		Assert.Equal(ButtonUpdater.AnimalStatus.Healthy, s.ButtonUpdater.GetCurrentStatus());
		// Matches 09:50 to 09:59, just under ten minutes left, however many seconds have passed
		// since the round.
		Assert.Matches("^09:5[0-9]$", s.DelayTimer.TimerLabel.text);
		Assert.True(s.DelayTimer.TimerLabel.gameObject.activeSelf);
		Assert.Matches("^09:5[0-9]$", s.DelayTimer.ScrollLabels[0].text);
		Assert.False(s.DelayTimer.ScrollLabels[1].gameObject.activeSelf);

		// The panel is opened twice, but only one may exist afterwards.
		s.DelayTimer.OpenSpeedUpPanel();
		s.DelayTimer.OpenSpeedUpPanel();
		var speedUp = s.HomeScreen.GetComponentsInChildren<SpeedUpPanelScript>();
		Assert.Single(speedUp);
		// 299 is one short of the 300 price. The coins panel asks for the missing 1, and nothing
		// is spent.
		s.Coins.SetCoinsAmount(299);
		speedUp[0].OnSpeedUpTimer();
		Assert.Equal("1", s.HomeScreen.GetComponentInChildren<GetCoinsPanelScript>().Label.text);
		Assert.True(bear.BlockedByTimer);
		Assert.Equal(299, s.Coins.GetCoinsAmount());

		s.Coins.SetCoinsAmount(1000);
		speedUp[0].OnSpeedUpTimer();
		Player.Step();
		Assert.False(speedUp[0]);
		Assert.False(bear.BlockedByTimer);
		// 1000 - 300 = 700 is left, the bear is free, and both timer labels are hidden.
		Assert.Equal(700, s.Coins.GetCoinsAmount());
		Assert.False(s.DelayTimer.ScrollLabels[0].gameObject.activeSelf);
		Assert.False(s.DelayTimer.TimerLabel.gameObject.activeSelf);
		Assert.Equal(ButtonUpdater.AnimalStatus.Play, s.ButtonUpdater.GetCurrentStatus());
		Assert.Equal(3, AppMetrica.Events.Count(e => e.Name == "Costs"));

		s = Start();
		Assert.False(s.AnimalTimings.AnimalDelaysData[0].BlockedByTimer);
		Assert.Empty(EngineHost.Errors);
	}

	// Countdown: the label counts down and the animal unlocks when its time is up; the nearest rest is found.
	[Fact]
	public void TheCountdownUnlocksTheAnimalAndTheNearestRestIsFound()
	{
		var s = Start();
		s.AnimalTimings.AnimalDelaysData[1].TimeoutInSeconds = 1;
		s.AnimalTimings.BlockAnimal(1);
		ScrollTo(s, 1);
		Assert.Equal(ButtonUpdater.AnimalStatus.Timer, s.ButtonUpdater.GetCurrentStatus());
		Assert.Equal("00:00", s.DelayTimer.TimerLabel.text);
		Assert.False(s.DelayTimer.NormalLabel.gameObject.activeSelf);
		// There is a real one-second sleep as well as a simulated second. The one-second timeout
		// is expected to be over after both.
		Thread.Sleep(1000);
		Player.Wait(1f);
		Assert.False(s.AnimalTimings.AnimalDelaysData[1].BlockedByTimer);
		Assert.Equal(ButtonUpdater.AnimalStatus.Play, s.ButtonUpdater.GetCurrentStatus());
		Assert.True(s.DelayTimer.NormalLabel.gameObject.activeSelf);
		Assert.Equal("mainpanel_ontimerend", s.Sound.SfxSource.clip.name);

		// With no animal blocked, the nearest wait is 0. Animal 6 is blocked on its own timeout,
		// so animal 4 at 100 s is nearest. Animal 9 at 50 s then takes over, each result within 2
		// s of its timeout.
		Assert.Equal(0, s.AnimalTimings.GetNearestBlockedAnimal());
		s.AnimalTimings.AnimalDelaysData[4].TimeoutInSeconds = 100;
		s.AnimalTimings.BlockAnimal(4);
		s.AnimalTimings.BlockAnimal(6);
		Assert.InRange(s.AnimalTimings.GetNearestBlockedAnimal(), 98, 100);
		Assert.Equal(4, s.AnimalTimings.Index);
		s.AnimalTimings.AnimalDelaysData[9].TimeoutInSeconds = 50;
		s.AnimalTimings.BlockAnimal(9);
		Assert.InRange(s.AnimalTimings.GetNearestBlockedAnimal(), 48, 50);
		Assert.Equal(9, s.AnimalTimings.Index);
		Assert.Empty(EngineHost.Errors);
	}
}
