using System.Linq;
using UnityEngine;
using Xunit;

public class AidBagTests
{
	// A look dragged into the bag becomes the band-aid's look; one dropped elsewhere goes back; the bag then closes.
	[Fact]
	public void ALookDraggedIntoTheBagDressesTheTool()
	{
		MainScene s = Clinic.Open(1, m => m.Generator.WoundsList[m.BandAid].Tool.GetComponent<BaseTool>().IsCustomizable = true);
		Clinic.Play(s);
		HealingProcess hp = s.HealingProcess;
		BaseTool bandAid = Clinic.Tool(hp.HealingTools, 0);
		GameObject zone = s.AidBag.transform.Find("Zone").gameObject;
		Assert.False(hp.GetCurrentAnimalData().gameObject.activeSelf || s.AidBag.ToolPanel.activeSelf || s.IllIcons.HealingIconsParent.activeSelf);
		Assert.All(s.AidBag.Blockers, b => Assert.True(b.activeSelf));

		GameObject look = s.AidBag.AidBagTools[0].gameObject;
		Vector3 place = look.transform.position;
		Player.Drag(look, new Vector3(600f, 300f));
		Player.Release();
		Assert.Equal(place, look.transform.position);
		Assert.True(s.AidBag.gameObject.activeSelf);

		Player.Drag(s.AidBag.AidBagTools[3].gameObject, zone.transform.position);
		Player.Release();
		Assert.Equal(3, s.Customization.SpriteIndexes[s.BandAid]);
		Assert.Equal(1, Clinic.Logged("Medicine_Chest", "Select", "band_aid_", "3"));
		Assert.Equal("band_aid_3", s.AidBag.FallingTool.spriteName);
		Player.Wait(1f);
		Assert.False(s.AidBag.gameObject.activeSelf);
		Assert.True(hp.GetCurrentAnimalData().gameObject.activeSelf && s.AidBag.ToolPanel.activeSelf);
		Assert.Equal("band_aid_3", bandAid.Sprite.spriteName);
		Assert.Equal("aidbag_compelted", s.Sound.SfxSource.clip.name);
		Assert.Empty(EngineHost.Errors);
	}

	// A look tapped where the bag's zone lies under it is picked once.
	[Fact]
	public void ALookTappedOverTheZoneIsPickedOnce()
	{
		MainScene s = Clinic.Open(1);
		Clinic.Play(s);
		s.AidBag.transform.Find("Zone").position = s.AidBag.AidBagTools[0].transform.position;
		Player.Click(s.AidBag.AidBagTools[0].gameObject);
		Assert.Equal(1, AppMetrica.Events.Count(e => e.Name == "Medicine_Chest"));
		Assert.Empty(EngineHost.Errors);
	}

	// A round left in the middle of the choice does not carry its place in the bag over to the next round.
	[Fact]
	public void TheBagStartsOverAfterARoundLeftMidChoice()
	{
		MainScene s = Clinic.Open(1, m =>
		{
			m.Csv.PredefinedIlls[0].Steps[1].ills = new[] { 1, 2 };
			m.Csv.PredefinedIlls[1].Steps[0].ills = new[] { 3 };
		});
		Clinic.Play(s);
		Player.Click(s.AidBag.AidBagTools[0].gameObject);
		Clinic.Home(s);

		s.Scroll.MoveToPosition(1);
		Player.Wait(0.5f);
		Clinic.Play(s);
		Clinic.PickLook(s);
		Assert.Equal(1, s.HealingProcess.AnimalId);
		Assert.Empty(EngineHost.Errors);
	}

	// A paid look opens with a saved use, or with coins (20 or 30); short of coins the coins panel tells the shortfall.
	[Fact]
	public void PaidLooksSpendSavedUsesOrCoins()
	{
		MainScene s = Clinic.Open(1, m =>
		{
			var saved = new int[21];
			PlayerPrefsX.SetIntArray(AidBagScript.TIER_2_ITEM_ARRAY, saved);
			saved[m.BandAid] = 1;
			PlayerPrefsX.SetIntArray(AidBagScript.TIER_1_ITEM_ARRAY, saved);
		});
		Clinic.Play(s);
		AidBagScript bag = s.AidBag;
		Assert.False(bag.Blockers[0].activeSelf);
		Assert.Equal("1", bag.CounterLabels[0].text);
		Assert.True(bag.Blockers[1].activeSelf);

		Player.Click(bag.Blockers[1]);
		Assert.Equal("15", bag.GetComponentInChildren<GetCoinsPanelScript>().Label.text);
		Assert.Equal(15, s.Coins.GetCoinsAmount());
		Assert.True(bag.Blockers[1].activeSelf);

		s.Coins.AddCoins(25);
		Player.Click(bag.Blockers[1]);
		Assert.Equal(10, s.Coins.GetCoinsAmount());
		Assert.False(bag.Blockers[1].activeSelf);
		Assert.Equal(1, PlayerPrefsX.GetIntArray(AidBagScript.TIER_2_ITEM_ARRAY)[s.BandAid]);
		Assert.Equal(1, Clinic.Logged("Costs", "medicine_chest", "band_aid_2", "30"));

		Clinic.PickLook(s, 2);
		Assert.Equal(0, PlayerPrefsX.GetIntArray(AidBagScript.TIER_2_ITEM_ARRAY)[s.BandAid]);
		Assert.Equal(1, PlayerPrefsX.GetIntArray(AidBagScript.TIER_1_ITEM_ARRAY)[s.BandAid]);
		Assert.Equal("0", bag.CounterLabels[1].text);
		Assert.Equal(2, s.Customization.SpriteIndexes[s.BandAid]);
		Assert.Empty(EngineHost.Errors);
	}
}
