using System.Linq;
using AppodealAds.Unity.Api;
using UnityEngine;
using Xunit;

public class RoundFlowTests
{
	// The last wound of a tool finishes it (done mark, coins, analytics); the last wound of all goes on to
	// caring when no ill is left, or to the chests when an ill has more steps to come.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TheLastWoundFinishesTheToolThenTheHealing(bool illLeft)
	{
		MainScene s = Clinic.Open(1, illLeft ? Clinic.Flu : null);
		Clinic.Play(s);
		Clinic.PickLook(s);
		HealingProcess hp = s.HealingProcess;
		BaseTool tool = Clinic.Tool(hp.HealingTools, 0);
		HealingData.Ill ill = s.HealingData.AnimalsData[0].DetectedIlls[0];

		Clinic.Treat(hp.HealingTools, 0);
		Assert.True(tool.GetComponent<BoxCollider2D>().enabled);
		Assert.Equal(0, Clinic.Logged("Mechanics", "band_aid", "completed", "bear"));
		Clinic.Treat(hp.HealingTools, 0);
		Assert.Equal(1, Clinic.Logged("Mechanics", "band_aid", "completed", "bear"));
		Assert.False(tool.GetComponent<BoxCollider2D>().enabled);
		Assert.True(tool.transform.GetChild(0).gameObject.activeSelf);
		Assert.Equal(2, ill.CurrentStep);
		Assert.Equal(3, s.Coins.HealingCaringCoins);
		Player.Wait(1f);
		Assert.Equal(18, s.Coins.GetCoinsAmount());

		UIPanel next = illLeft ? s.ChestPanel : s.CaringScreen;
		Assert.True(Player.WaitFor(() => next.gameObject.activeSelf && s.Idle));
		Assert.False(s.HealingScreen.gameObject.activeSelf);
		Assert.Equal(!illLeft, s.HealingData.AnimalsData[0].IsHealed);
		Assert.Equal(illLeft ? 1 : 0, s.HealingData.AnimalsData[0].DetectedIlls.Count);
		Assert.Equal(illLeft ? new[] { 2 } : new int[0], PlayerPrefsX.GetIntArray(HealingData.CURRENT_STEPS + 0));
		Assert.Equal(illLeft, hp.GetCurrentAnimalData() == null);
		Assert.Empty(EngineHost.Errors);
	}

	// Home abandons the round from the healing or the caring screen, logging the touched unfinished tool, but
	// not while the screen is changing.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void HomeAbandonsTheRound(bool caring)
	{
		MainScene s = Clinic.Open();
		HealingProcess hp = s.HealingProcess;
		s.HealingData.AnimalsData[0].IsHealed = caring;
		UIPanel screen = caring ? s.CaringScreen : s.HealingScreen;
		UIEventButton home = caring ? s.CaringHomeButton : s.HealingHomeButton;
		Player.Click(s.PlayButton.gameObject);
		Assert.True(Player.WaitFor(() => screen.gameObject.activeSelf));
		Player.Click(home.gameObject);
		Assert.True(Player.WaitFor(() => s.Idle));
		Assert.True(screen.gameObject.activeSelf);
		if (!caring)
			Clinic.PickLook(s);

		GameObject[] tools = caring ? hp.CaringTools : hp.HealingTools;
		BaseTool tool = tools.First(t => t).GetComponent<BaseTool>();
		string name = caring ? hp.CaringToolsNames[tool.ToolId] : "band_aid";
		Player.Click(tool.gameObject);
		Player.Wait(0.1f);
		Player.Click(home.gameObject);
		Assert.Equal(1, Clinic.Logged("Mechanics", name, "not_completed", "bear"));
		Assert.All(hp.Wounds, w => Assert.All(w.Wounds, Assert.Null));
		Assert.True(Player.WaitFor(() => s.HomeScreen.gameObject.activeSelf && s.Idle));
		Assert.False(screen.gameObject.activeSelf || s.AidBag.gameObject.activeSelf);
		Assert.True(tool == null && hp.GetCurrentAnimalData() == null);
		Assert.Single(PlayerPrefsX.GetIntArray(HealingData.ILLS_INDEX + 0));
		Assert.Empty(EngineHost.Errors);
	}

	// After a visit left half done, the next visit treats the ills left at the visit's step, not the ill
	// that already moved on.
	[Fact]
	public void TheNextVisitTreatsWhatWasLeftUndone()
	{
		MainScene s = Clinic.Open(1, m => { Clinic.Flu(m); var r = m.Csv.PredefinedIlls[0].Steps[1]; r.ills = new[] { r.ills[0], 1 }; });
		Clinic.Play(s);
		Player.Click(s.AidBag.AidBagTools[0].gameObject);
		Clinic.PickLook(s);
		Clinic.Treat(s.HealingProcess.HealingTools, 0);
		Clinic.Treat(s.HealingProcess.HealingTools, 0);
		Clinic.Home(s);

		Clinic.Play(s);
		Assert.Null(s.HealingProcess.HealingTools[0]);
		Clinic.Treat(s.HealingProcess.HealingTools, 1);
		Clinic.Treat(s.HealingProcess.HealingTools, 1);
		Assert.True(Player.WaitFor(() => s.ChestPanel.gameObject.activeSelf));
		Assert.Equal(new[] { 2 }, PlayerPrefsX.GetIntArray(HealingData.CURRENT_STEPS + 0));
		Assert.Equal(2, s.HealingData.AnimalsData[0].CurrentAnimalStep);
		Assert.Empty(EngineHost.Errors);
	}

	// Home during a diagnosis, then an animal with nothing to diagnose: its round is plain healing.
	[Fact]
	public void HomeDuringADiagnosisLeavesTheNextAnimalUndiagnosed()
	{
		MainScene s = Clinic.Open(0, m => m.Csv.PredefinedIlls[1].Steps[0].ills = new[] { 1 });
		Clinic.Play(s);
		Assert.True(s.HealingProcess.IsDiagnostic);
		Clinic.Home(s);
		s.Scroll.MoveToPosition(1);
		Player.Wait(0.5f);

		Clinic.Play(s);
		Clinic.PickLook(s);
		Clinic.Treat(s.HealingProcess.HealingTools, 0);
		Clinic.Treat(s.HealingProcess.HealingTools, 0);
		Assert.True(Player.WaitFor(() => s.CaringScreen.gameObject.activeSelf && s.Idle));
		Assert.Empty(EngineHost.Errors);
	}

	// Leaving the app mid-round logs the touched unfinished tools; on the home screen nothing is logged.
	[Fact]
	public void APauseMidRoundLogsTheUnfinishedTools()
	{
		MainScene s = Clinic.Open();
		Clinic.Play(s);
		Clinic.PickLook(s);
		Player.Click(s.HealingProcess.HealingTools[0]);
		Player.Wait(0.1f);
		EngineHost.SendApplicationPause(true);
		Assert.Equal(1, Clinic.Logged("Mechanics", "band_aid", "not_completed", "bear"));

		Player.Click(s.HealingHomeButton.gameObject);
		Assert.True(Player.WaitFor(() => s.Idle));
		int events = AppMetrica.Events.Count;
		EngineHost.SendApplicationPause(true);
		Assert.Equal(events, AppMetrica.Events.Count);
		Assert.Empty(EngineHost.Errors);
	}

	// The cheat entries: straight to caring for the carousel's animal, and 1000 coins.
	[Fact]
	public void CheatsGoToCaringAndFillTheWallet()
	{
		MainScene s = Clinic.Open();
		s.HealingProcess.StartCheatCare();
		Assert.False(s.HomeScreen.gameObject.activeSelf || Appodeal.BannerShowing);
		Assert.True(Player.WaitFor(() => s.CaringScreen.gameObject.activeSelf && s.Idle));
		Assert.Equal(4, s.HealingProcess.CaringTools.Count(t => t));
		Assert.Equal(0, s.HealingProcess.AnimalId);

		s.Coins.HackCoins();
		Assert.Equal("1000", s.Coins.CoinsLabel.text);
		Assert.Equal(1000, PlayerPrefs.GetInt(PlayerPrefsConstants.COINS_COUNTER));
		Assert.Empty(EngineHost.Errors);
	}
}
