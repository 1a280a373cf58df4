/*
 * Tests for what pressing Play sets up for the bear. Each test opens the clinic with Clinic.Open,
 * whose setup callback edits the predefined ills table or the body data before the scene loads.
 * The tests then press Play and inspect the screen, the animal's parent and stand, the tools in
 * their slots and the wounds under the body. They cover three cases: a plain healing round, a
 * round whose first ill needs a diagnosis, and a healed animal sent straight to caring.
 */
using System.Linq;
using Analytics;
using UnityEngine;
using Xunit;

public class RoundStartTests
{
	// Play shows the animal on the healing screen with its wounds, a tool for each ill (four at most) and the aid bag.
	[Fact]
	public void PlayOpensTheHealingScreenWithTheWoundsAndATool()
	{
		// Gives the bear's round-1 step four ills so that all four tool slots fill.
		MainScene s = Clinic.Open(1, m => m.Csv.PredefinedIlls[0].Steps[1].ills = new[] { 1, 2, 3, 4 });
		Clinic.Play(s);

		HealingProcess hp = s.HealingProcess;
		AnimalData body = hp.GetCurrentAnimalData();
		Assert.Same(s.HealingScreen.transform, body.transform.parent);
		Assert.False(s.HomeScreen.gameObject.activeSelf);
		Assert.Equal(body.HealingPosition, body.transform.localPosition);
		Assert.True(body.HealingPostament.activeSelf);
		Assert.False(hp.IsDiagnostic);
		// Slot i holds a band-aid for wound group i at ToolPosition[i], with two live wounds under
		// the body's wound parent.
		for (int i = 0; i < 4; i++)
		{
			BaseTool tool = Clinic.Tool(hp.HealingTools, i);
			Assert.IsType<BandAidTool>(tool);
			Assert.Equal(i, tool.WoundHealIndex);
			Assert.Same(s.ToolsPositions.ToolParent.transform, tool.transform.parent);
			Assert.Equal(s.ToolsPositions.ToolPosition[i], tool.transform.localPosition);
			Assert.Equal(2, hp.Wounds[i].Wounds.Count(w => w && w.parent == body.WoundParent));
		}
		Assert.True(s.AidBag.gameObject.activeSelf);
		Assert.Equal(new[] { "band_aid_0", "band_aid_1", "band_aid_2", "band_aid_3" }, s.AidBag.AidBagTools.Select(t => t.spriteName));
		Assert.Contains(Flurry.Events, e => e.Name == "AnimalSelect" && e.Parameters["Animal"] == "bear");
		Assert.Empty(EngineHost.Errors);
	}

	// An ill that needs a diagnosis gets only its diagnostic tool first; the treatment follows the diagnosis.
	[Fact]
	public void ADiagnosticPassComesBeforeTheTreatment()
	{
		// Round 0 starts with the fever, which needs a diagnosis, followed by a second ill.
		MainScene s = Clinic.Open(0, m => m.Csv.PredefinedIlls[0].Steps[0].ills = new[] { m.Fever, 1 });
		Clinic.Play(s);
		HealingProcess hp = s.HealingProcess;
		Transform wounds = hp.GetCurrentWoundParent();

		Assert.True(hp.IsDiagnostic);
		Assert.IsType<ThermometrTool>(Clinic.Tool(hp.HealingTools, 0));
		// While diagnosing, the second ill gets neither a tool nor wounds.
		Assert.Null(hp.HealingTools[1]);
		Assert.All(hp.Wounds[1].Wounds, Assert.Null);
		Assert.Equal(3, wounds.childCount);
		// The fever's icon stays hidden until it is diagnosed, while the second ill's icon shows.
		Assert.Equal(new[] { false, true }, s.IllIcons.HealingPanelSprites.Take(2).Select(i => i.gameObject.activeSelf));

		Clinic.PickLook(s);
		Clinic.Treat(hp.HealingTools, 0);
		Assert.Equal("ill_fever", hp.IllDetectedSprite.spriteName);
		// Waits past the diagnostic pass so the treatment tools replace the thermometer.
		Player.Wait(1.1f);
		Assert.False(hp.IsDiagnostic);
		Assert.All(new[] { 0, 1 }, i => Assert.IsType<BandAidTool>(Clinic.Tool(hp.HealingTools, i)));
		Assert.Equal(4, hp.Wounds.Take(2).Sum(w => w.Wounds.Count(x => x)));
		// After the diagnosis the wound parent has one more child than the three it had before.
		Assert.Equal(4, wounds.childCount);
		Assert.Empty(EngineHost.Errors);
	}

	// A healed animal goes straight to caring: it stands on the caring stand with a caring tool for each
	// issue it may have (the banned comb left out).
	[Fact]
	public void AHealedAnimalGoesStraightToCaring()
	{
		// Bans the comb for the bear's body before the scene loads.
		MainScene s = Clinic.Open(1, m => m.Bodies[0].BannedCareTools = new[] { m.Comb });
		// Set before Play so the round skips healing.
		s.HealingData.AnimalsData[0].IsHealed = true;
		Player.Click(s.PlayButton.gameObject);
		Assert.False(s.HomeScreen.gameObject.activeSelf);
		Assert.True(Player.WaitFor(() => s.CaringScreen.gameObject.activeSelf && s.Idle));

		HealingProcess hp = s.HealingProcess;
		AnimalData body = hp.GetCurrentAnimalData();
		Assert.Same(hp.OrigCareParent.transform, body.transform.parent);
		Assert.Equal(body.CaringPosition, body.transform.localPosition);
		Assert.True(body.CaringPostament.activeSelf && !body.HealingPostament.activeSelf);
		Assert.True(body.WoundParent == null);
		var tools = hp.CaringTools.Where(t => t).Select(t => t.GetComponent<BaseTool>()).ToList();
		// Three caring tools remain once the banned comb is left out.
		Assert.Equal(3, tools.Count);
		Assert.DoesNotContain(tools, t => t is CombTool);
		Assert.All(tools, t => Assert.True(t.transform.parent == s.ToolsPositions.CareToolParent.transform && t.GetComponent<BoxCollider2D>().enabled));
		// Each caring tool has at least one live wound in its group to act on.
		Assert.All(tools, t => Assert.Contains(hp.Wounds[t.WoundHealIndex].Wounds, w => w));
		Assert.Equal("care_enabled_beargoatwolf", s.Sound.VoiceSource.clip.name);
		Assert.False(s.HealingScreen.gameObject.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}
}
