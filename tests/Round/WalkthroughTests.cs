using System.Linq;
using UnityEngine;
using Xunit;

public class WalkthroughTests
{
	static ScenarioEducationScript _hints;
	static AidBagEducationScript _bagHint;
	static TipHandScript _hand;

	// The hint objects as the scene holds them: tool hints on the healing screen, one in the aid bag, the tip hand.
	static MainScene Load(bool firstRun, int step = 0)
	{
		EngineHost.Reset();
		if (!firstRun)
			Round.SeedReturningPlayer();
		MainScene s = MainScene.Load(m =>
		{
			m.Csv.PredefinedIlls[0].Steps[0].ills = new[] { 1 };
			Transform hs = m.HealingScreen.transform;
			_hints = Make.Add<ScenarioEducationScript>("Hints", hs);
			_hints.ToolPrefabs = new[] { "Start", "Step1", "Step2", "Step3" }.Select(n => Make.Prefab("Hints/" + n)).ToArray();
			_hints.Timer = 2f;
			_bagHint = Make.Add<AidBagEducationScript>("BagHint", m.AidBag.transform);
			_bagHint.AnimationPrefab = Make.Prefab("Hints/AidBag");
			_bagHint.Timer = 1f;
			_hand = Make.Add<TipHandScript>("TipHand", hs);
			_hand.TipHand = Make.Hidden("Hand", _hand.transform);
			_hand.ReturnTime = 1f;
		});
		if (!firstRun)
		{
			s.Scenario.IsScenario = true;
			s.Scenario.Step = (ScenarioScript.ScenarioStep)step;
		}
		Player.Wait(1f);
		return s;
	}

	// The first start runs the walkthrough: the aid bag stays shut, an idle hint shows and a tap takes it away
	// (the first tap logged), the healed animal goes to the chests as healed; the presents button moves the steps on.
	[Fact]
	public void TheFirstStartWalksThePlayerThrough()
	{
		MainScene s = Load(true);
		Assert.True(s.Scenario.IsScenario);
		Assert.Equal(ScenarioScript.ScenarioStep.Start, s.Scenario.Step);
		Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsConstants.SCENARIO_FLAG));
		Clinic.Play(s);
		Assert.False(s.AidBag.gameObject.activeSelf);

		Player.Wait(2.1f);
		Transform hint = _hints.transform.Find("Start(Clone)");
		Assert.NotNull(hint);
		Player.Press(s.HealingScreen.gameObject);
		Player.Release();
		Assert.True(hint == null);
		Assert.Equal(1, Clinic.Logged("Other", "FirstRunClick", ""));

		Clinic.Treat(s.HealingProcess.HealingTools, 0);
		Clinic.Treat(s.HealingProcess.HealingTools, 0);
		Assert.True(ScenarioEducationScript.IsBlocked);
		Assert.True(Player.WaitFor(() => s.ChestPanel.gameObject.activeSelf));
		Assert.True(s.HealingData.AnimalsData[0].IsHealed);

		foreach (string step in new[] { "Step1", "Step2", "Step3" })
		{
			s.Congratz.OnCongrazButton();
			Assert.Equal(1, Clinic.Logged("Other", "scenario_step_complited", step));
		}
		Assert.False(s.Scenario.IsScenario);
		Assert.Empty(EngineHost.Errors);
	}

	// At step 1 the aid bag offers the free look only, with an idle hint in it (one, however long idle); the
	// tip hand shows after 2.5 s idle, hides after its time and then waits 5 s; Home ends the walkthrough.
	[Fact]
	public void IdleHintsComeAndGo()
	{
		MainScene s = Load(false, 1);
		_bagHint.Timer = 0.4f;
		Clinic.Play(s);
		Assert.Equal(new[] { true, false, false, false }, s.AidBag.AidBagTools.Select(t => t.gameObject.activeSelf));
		Assert.All(s.AidBag.Blockers, b => Assert.False(b.activeSelf));
		Assert.Single(_bagHint.GetComponentsInChildren<Transform>(), c => c.name == "AidBag(Clone)");
		Player.Click(s.AidBag.AidBagTools[0].gameObject);
		Assert.Null(_bagHint.transform.Find("AidBag(Clone)"));
		Assert.True(Player.WaitFor(() => !s.AidBag.gameObject.activeSelf));

		Player.Wait(1.2f);
		Assert.False(_hand.TipHand.activeSelf);
		Player.Wait(0.5f);
		Assert.True(_hand.TipHand.activeSelf);
		Player.Wait(1f);
		Assert.False(_hand.TipHand.activeSelf);
		Assert.Equal(5f, _hand.Timer);

		Player.Click(s.HealingHomeButton.gameObject);
		Assert.False(s.Scenario.IsScenario);
		Assert.Empty(EngineHost.Errors);
	}

	// The walkthrough runs once, and never for a player with more than one full round.
	[Theory]
	[InlineData(0, 0, true)]
	[InlineData(1, 0, false)]
	[InlineData(0, 2, false)]
	public void TheWalkthroughRunsOnlyOnce(int seen, int rounds, bool on)
	{
		EngineHost.Reset();
		PlayerPrefs.SetInt(PlayerPrefsConstants.SCENARIO_FLAG, seen);
		PlayerPrefs.SetInt("FullCycles", rounds);
		Assert.Equal(on, MainScene.Load().Scenario.IsScenario);
		Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsConstants.SCENARIO_FLAG));
	}
}
