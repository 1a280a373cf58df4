/*
 * Follows the ills HealingData keeps per animal across restarts of Main; HomeWorld's Start reuses
 * one prefs file, so each Start is the game's next launch. The first test diagnoses an ill through
 * the healing screen. The second drives rounds by marking every step done and calling
 * CheckCompletedIlls. The third sets steps by hand and checks how IllIcons fills and ticks its
 * sprites.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class IllsTests : HomeWorld
{
	static string[] Names(MainScene s, int animalId)
	{
		// Pairs each ill's name with its current step; for example, fever at step 1 gives
		// "fever:1", so a whole list is compared in one assert.
		return s.HealingData.AnimalsData[animalId].DetectedIlls.Select(ill => ill.Name + ":" + ill.CurrentStep).ToArray();
	}

	// Ills across visits: round 0 from the shipped table; a diagnosed ill is kept to the next start and shown on the home screen.
	[Fact]
	public void ADiagnosedIllIsKeptToTheNextStartAndShownOnTheHomeScreen()
	{
		var s = Start();
		// On the first start, each of animals 0–12 holds fever at step 0, and the saved round
		// counter of every animal is 1.
		Assert.All(Enumerable.Range(0, 13), k => Assert.Equal(new[] { "fever:0" }, Names(s, k)));
		Assert.All(PlayerPrefsX.GetIntArray("animal_ill_step"), round => Assert.Equal(1, round));
		Assert.Equal("fe", PlayerPrefsX.GetStringArray("ill_icons_array")[0]);
		Assert.False(s.IllIcons.MainMenuSprites[0].gameObject.activeSelf);

		Player.Click(s.PlayButton.gameObject);
		Assert.True(Player.WaitFor(() => s.HealingScreen.gameObject.activeSelf && s.Idle));
		var hp = s.HealingProcess;
		// Uses the first tool on the first live wound. The wait that follows expects the tool to
		// become the band-aid and the fever to be diagnosed.
		Round.Use(hp.HealingTools[0].GetComponent<BaseTool>(), hp.Wounds[0].Wounds.First(w => w), 0, TextWriter.Null);
		Assert.True(Player.WaitFor(() => hp.HealingTools[0] && hp.HealingTools[0].name.StartsWith("band_aid") && s.Idle));
		Assert.Equal("ill_fever", hp.IllDetectedSprite.spriteName);
		Assert.True(s.IllIcons.HealingPanelSprites[0].gameObject.activeSelf);
		Clinic.Home(s);
		Player.Wait(0.1f);

		// On the second start, animal 0 keeps fever one step on and animal 1 is untouched. The
		// home icon now shows fever with an empty fill.
		s = Start();
		Assert.Equal(new[] { "fever:1" }, Names(s, 0));
		Assert.Equal(1, s.HealingData.AnimalsData[0].CurrentAnimalStep);
		Assert.Equal(new[] { "fever:0" }, Names(s, 1));
		var icon = s.IllIcons.MainMenuSprites[0];
		Assert.True(icon.gameObject.activeSelf);
		Assert.Equal("ill_fever", icon.spriteName);
		Assert.Equal(("ill_fe", 0f), (s.IllIcons.MainMenuFillingSprites[0].spriteName, s.IllIcons.MainMenuFillingSprites[0].fillAmount));
		Assert.False(s.IllIcons.MainMenuSprites[1].gameObject.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}

	// Rounds: 1 and 2 from the table, then four different random ills, any of the fifteen; the set is read back on the next start.
	[Fact]
	public void LaterRoundsComeFromTheTableThenAtRandomAndAreReadBack()
	{
		var s = Start();
		var hd = s.HealingData;
		// The seed is fixed so that the random rounds come out the same on every run.
		Random.seed = 1;
		s.HealingProcess.AnimalId = 5;
		// Visit finishes every step of animal 5's ills and lets CheckCompletedIlls move the animal
		// to its next round. It then returns the names of the new ills.
		string[] Visit()
		{
			foreach (var ill in hd.AnimalsData[5].DetectedIlls)
				ill.CurrentStep = ill.Steps.Length;
			hd.CheckCompletedIlls();
			return hd.GetCurrentAnimalIlls(5).Select(ill => ill.Name).ToArray();
		}
		Assert.Equal(new[] { "cut1" }, Visit());
		Assert.Equal(new[] { "cut2" }, Visit());
		var seen = new HashSet<string>();
		// Runs thirty random rounds. Each must give four different names, and fever must turn up
		// at least once across them.
		for (int i = 0; i < 30; i++)
		{
			var ills = Visit();
			Assert.Equal(4, ills.Distinct().Count());
			seen.UnionWith(ills);
		}
		Assert.Contains("fever", seen);
		hd.SaveAnimalsData();
		var kept = Names(s, 5);

		s = Start();
		Assert.Equal(kept, Names(s, 5));
		// The counter is 33 because it started at 1 and then had two table rounds and thirty
		// random ones: 1 + 2 + 30.
		Assert.Equal(33, PlayerPrefsX.GetIntArray("animal_ill_step")[5]);
		Assert.Empty(EngineHost.Errors);
	}

	// Icons: the home fill counts every step, the healing fill all but the diagnosis and ticks a finished ill; the presents icons come from the saved codes.
	[Fact]
	public void IllIconsShowEachIllsProgress()
	{
		// Animal 0's round 0 gets ills 0 and 1, so it starts with both fever and cut.
		var s = Start(m => m.Csv.PredefinedIlls[0].Steps[0].ills = new[] { 0, 1 });
		var ills = s.HealingData.AnimalsData[0].DetectedIlls;
		ills[0].CurrentStep = 1;
		ills[1].CurrentStep = 2;
		var icons = s.IllIcons;
		icons.UpdateIcons();
		// No home icon shows while the animal's step is 0. Setting CurrentAnimalStep to 1 below
		// makes the icons appear.
		Assert.False(icons.MainMenuSprites[0].gameObject.activeSelf);
		s.HealingData.AnimalsData[0].CurrentAnimalStep = 1;
		icons.UpdateIcons();
		Assert.Equal(new[] { "ill_fever", "ill_cut" }, icons.MainMenuSprites.Take(2).Select(i => i.spriteName));
		// With fever at step 1 and cut at step 2, the home fills are 0 and 0.5. For the same
		// steps, the healing fills below are 1 lower in step count and give 0 and 1, and only cut
		// is ticked as finished.
		Assert.Equal(new[] { 0f, 0.5f }, icons.MainMenuFillingSprites.Take(2).Select(f => f.fillAmount));
		Assert.False(icons.MainMenuSprites[2].gameObject.activeSelf);

		s.HealingProcess.AnimalId = 0;
		icons.UpdateHealingSprites();
		Assert.Equal(new[] { 0f, 1f }, icons.HealingFillingSprites.Take(2).Select(f => f.fillAmount));
		Assert.Equal(new[] { false, true, false }, icons.HealingCheckBoxSprites.Take(3).Select(c => c.activeSelf));
		icons.SetCongratzIcons();
		Assert.Equal(new[] { "ill_fe", "ill_cu" }, icons.CongratzPanelSprites.Where(c => c.gameObject.activeSelf).Select(c => c.spriteName));
		Assert.Empty(EngineHost.Errors);
	}
}
