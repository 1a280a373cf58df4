using System.Linq;
using UnityEngine;
using Xunit;

public class NoseThroatEyeEarToolTests
{
	static readonly Vector3 Nose = new Vector3(0f, 150f), Mouth = new Vector3(0f, 60f);

	public static int NoseDrops(MainScene m)
	{
		NoseDrops t = Kit.Tool<NoseDrops>("nose_drops", "Nose");
		t.RotationTime = 0.5f;
		t.SpillRotation = 40f;
		return Kit.Problem(m, t, Kit.Wound("Nose", "Nose"), Nose);
	}

	static T Spray<T>(string name, string tag) where T : BaseTool
	{
		T t = Kit.Tool<T>(name, tag);
		UISprite puff = Make.Add<UISprite>("Puff", t.transform);
		Kit.Set(t, "Pshik", puff.gameObject);
		Kit.Set(t, "PshikSprite", puff);
		Kit.Set(t, "PshikTime", 0.2f);
		return t;
	}

	public static int NoseSpray(MainScene m)
	{
		return Kit.Problem(m, Spray<NoseSprayTool>("nose_spray", "Nose"), Kit.Wound("Nose", "Nose"), Nose);
	}

	public static int ThroatSpray(MainScene m)
	{
		return Kit.Problem(m, Spray<ThroatSprayTool>("throat_spray", "Throat"), Kit.Wound("Throat", "Throat"), Mouth);
	}

	public static int ThroatSpoon(MainScene m)
	{
		return Kit.Problem(m, Kit.Tool<ThroatSpoonTool>("throat_spoon", "Throat"), Kit.Wound("Throat", "Throat"), Mouth);
	}

	public static int EyeDrops(MainScene m)
	{
		EyeDropsTool t = Kit.Tool<EyeDropsTool>("eye_drops", "Eye");
		t.NormalRotation = 10f;
		return Kit.Problem(m, t, Kit.Wound("Eye", "Eye"), new Vector3(-60f, 260f), new Vector3(60f, 260f));
	}

	public static int Hanky(MainScene m)
	{
		HankyTool t = Kit.Tool<HankyTool>("hanky", "Snot");
		GameObject snot = Kit.Wound("Snot", "Snot");
		snot.AddComponent<SnotScript>().SwipeAmount = 0.25f;
		int p = Kit.Problem(m, t, snot, new Vector3(-70f, 150f), new Vector3(70f, 150f));
		foreach (AnimalData b in m.Bodies)
			b.WoundsSpots[p].SpotsArray[1].localScale = new Vector3(0.5f, 0.5f, 1f);
		return p;
	}

	public static int EarStick(MainScene m)
	{
		EarStickTool t = Kit.Tool<EarStickTool>("ear_stick", "Ear");
		t.FakeCollider2 = MainScene.Probe(t, "OtherTip", new Vector3(0f, -80f));
		t.FakeTransform2 = t.FakeCollider2.transform;
		return Kit.Problem(m, t, Kit.Wound("Ear", "Ear"), new Vector3(260f, 330f));
	}

	public static int EarDrops(MainScene m)
	{
		EarDropsTool t = Kit.Tool<EarDropsTool>("ear_drops", "Ear");
		t.SpillRotation = -30f;
		EarWaddingTool w = Kit.Tool<EarWaddingTool>("wadding", "Ear");
		w.transform.SetParent(t.transform, false);
		w.gameObject.SetActive(false);
		w.EarDropsTool = t;
		w.BadgePrefab = Make.Prefab("Tools/WaddingBadge");
		w.BadgePrefab.AddComponent<UISprite>();
		t.WaddingTool = w.gameObject;
		GameObject ear = Kit.Wound("Ear", "Ear");
		ear.AddComponent<RedEarScript>();
		return Kit.Problem(m, t, ear, new Vector3(260f, 330f));
	}

	/// <summary>The eye salve is problem 29, whose spots (WoundsSpots[29]) shape its two salve takers.</summary>
	public static int EyeSalve(MainScene m)
	{
		while (m.Generator.WoundsList.Length < 29)
		{
			m.Generator.WoundsList = Make.Append(m.Generator.WoundsList, new WoundsGenerationSystem.Problem());
			foreach (AnimalData b in m.Bodies) b.WoundsSpots = Make.Append(b.WoundsSpots, new AnimalData.NewSpots { SpotsArray = new Transform[0] });
		}
		EyeSalveTool t = Kit.Tool<EyeSalveTool>("eye_salve", "EyeSalveTaker");
		EyeSalveHandTool hand = Kit.Tool<EyeSalveHandTool>("salve_hand", "EyeSalveTaker");
		hand.transform.SetParent(t.transform, false);
		hand.gameObject.SetActive(false);
		hand.SwipeAmount = 0.25f;
		t.HandTool = hand.transform;
		GameObject taker = Kit.Wound("EyeSalve", "EyeSalveTaker");
		EyeSalveSwipingWound w = taker.AddComponent<EyeSalveSwipingWound>();
		w.Sprite = taker.transform.GetChild(1).GetComponent<UISprite>();
		w.Widget = w.Sprite;
		w.Sprite.enabled = false;
		return Kit.Problem(m, t, taker, new Vector3(-100f, 260f), new Vector3(100f, 260f));
	}

	// The nose drops snap to the nostril on contact and lock there: the finger lifted or pressing again,
	// they fill by themselves and heal it.
	[Fact]
	public void NoseDropsLockOnTheNoseAndHealIt()
	{
		MainScene s = ToolScene.Start(0, false, NoseDrops);
		NoseDrops t = ToolScene.Tool<NoseDrops>();
		Transform nose = ToolScene.Wounds().Single();
		Player.Drag(t.gameObject, nose.position, t.FakeTransform);
		Player.Release();
		Vector3 locked = t.transform.position;
		Assert.True(Vector2.Distance(locked, nose.position) < 1f);
		Player.Press(t.gameObject);
		Player.MoveBy(new Vector3(-300f, 0f));
		Assert.True(Vector2.Distance(locked, t.transform.position) < 1f);
		Assert.Single(ToolScene.Wounds());
		Assert.True(t.SpriteGameObject.transform.eulerAngles.z > 0f);
		Player.Wait(0.6f);
		Kit.AssertDone(s, t, "nose_drops");
	}

	// A spray held on its target puffs (sound and spray) until the hold is full, then heals it; the throat
	// spray opens the mouth while held.
	[Theory]
	[InlineData("NoseSpray", "nose_spray")]
	[InlineData("ThroatSpray", "throat_spray")]
	public void SprayHeldOnItsTargetPuffsAndHealsIt(string problem, string step)
	{
		MainScene s = ToolScene.Start(0, false, Kit.By(problem));
		BaseTool t = ToolScene.Tool<BaseTool>();
		UISprite puff = t.transform.Find("Puff").GetComponent<UISprite>();
		Player.Drag(t.gameObject, ToolScene.Wounds().Single().position, t.transform.Find("Tip"));
		Assert.True(Player.WaitFor(() => puff.alpha > 0.5f, 0.3f));
		Assert.Equal("healing_spraySfx", Kit.Sfx(s));
		Assert.Equal(step == "throat_spray" ? 1f : 0f, s.HealingProcess.GetCurrentOpenMouthFace().GetComponent<UISprite>().alpha);
		Player.Wait(0.6f);
		Kit.AssertDone(s, t, step);
	}

	// The snot takes the shape of its spots; the hanky rubbed over each runny nostril wipes it away, hurting on the way.
	[Fact]
	public void HankyWipesEachNostril()
	{
		MainScene s = ToolScene.Start(0, false, Hanky);
		HankyTool t = ToolScene.Tool<HankyTool>();
		Transform[] snots = ToolScene.Wounds();
		Player.Wait(0.2f);
		Assert.Equal(new[] { 1f, 0.5f }, snots.Select(w => w.localScale.x));
		Player.Drag(t.gameObject, snots[0].position);
		Assert.True(Player.Rub(() => ToolScene.Wounds().Length == 1, 1f));
		Assert.Equal(0f, snots[0].GetChild(1).GetComponent<UISprite>().alpha);
		Assert.Equal("healing_nosecleaning", Kit.Sfx(s));
		// Wiped in tenths, the snot hurts at 0.9, 0.6 and 0.3.
		snots[1].GetComponent<SnotScript>().SwipeAmount = 0.1f;
		UISprite pain = s.HealingProcess.GetCurrentPainFace().GetComponent<UISprite>();
		Player.MoveBy(snots[1].position - t.transform.position);
		Assert.True(Player.Rub(() => ToolScene.Wounds().Length == 0, 1f));
		Assert.True(pain.alpha > 0f);
		Kit.AssertDone(s, t, "hanky");
	}

	// The spoon (mouth open, progress voice) and the eye drops (dropper tilted) held on their target heal
	// it; the eye drops then heal the second eye.
	[Fact]
	public void SpoonAndEyeDropsHeldOnTheirTargetsHealThem()
	{
		MainScene s = ToolScene.Start(0, false, ThroatSpoon, EyeDrops);
		ThroatSpoonTool spoon = ToolScene.Tool<ThroatSpoonTool>(0);
		EyeDropsTool drops = ToolScene.Tool<EyeDropsTool>(1);
		Player.Drag(spoon.gameObject, ToolScene.Wounds(0)[0].position, spoon.FakeTransform);
		Assert.Equal(-1f, spoon.transform.localScale.y);
		Assert.Equal("healing_throatspoon_progress", s.Sound.VoiceSource.clip.name);
		Assert.Equal(1f, s.HealingProcess.GetCurrentOpenMouthFace().GetComponent<UISprite>().alpha);
		Player.Wait(1.1f);
		Assert.Empty(ToolScene.Wounds(0));
		Player.Release();
		Transform[] eyes = ToolScene.Wounds(1);
		Player.Drag(drops.gameObject, eyes[0].position, drops.FakeTransform);
		Assert.Equal(315f, drops.SpriteGameObject.transform.localEulerAngles.z, 1);
		Player.Wait(1.1f);
		Assert.Single(ToolScene.Wounds(1));
		Player.MoveBy(eyes[1].position - drops.FakeTransform.position);
		Assert.True(spoon == null);
		Kit.AssertDone(s, drops, "eye_drops");
	}

	// The salve touched to both eyes leaves salve on them and hands over to a hand, which rubs each in.
	[Fact]
	public void EyeSalveOnBothEyesIsRubbedInByTheHand()
	{
		MainScene s = ToolScene.Start(0, false, EyeSalve);
		EyeSalveTool t = ToolScene.Tool<EyeSalveTool>();
		EyeSalveHandTool hand = t.HandTool.GetComponent<EyeSalveHandTool>();
		Transform[] eyes = ToolScene.Wounds();
		UISprite salve = eyes[0].GetChild(1).GetComponent<UISprite>();
		Player.Drag(t.gameObject, eyes[0].position);
		Assert.True(salve.enabled);
		Assert.False(hand.gameObject.activeSelf);
		Player.MoveBy(eyes[1].position - t.transform.position);
		Assert.True(hand.gameObject.activeSelf);
		Assert.Equal(t.SpawnPosition, hand.transform.position);
		Player.Release();
		Player.Wait(1f);
		Assert.True(t == null);
		Player.Drag(hand.gameObject, eyes[0].position);
		Assert.True(Player.Rub(() => ToolScene.Wounds().Length == 1, 1f));
		Assert.Equal(0f, salve.alpha);
		Player.MoveBy(eyes[1].position - hand.transform.position);
		Assert.True(Player.Rub(() => ToolScene.Wounds().Length == 0, 1f));
		Kit.AssertDone(s, hand, "eye_salve");
	}

	// The ear drops held on the red ear fade its redness, and leaving it brings the redness back; a full hold
	// clears it and puts the wadding in the drops' place, which dropped on the ear heals it.
	[Fact]
	public void EarDropsThenWaddingHealTheEar()
	{
		MainScene s = ToolScene.Start(0, false, EarDrops);
		EarDropsTool t = ToolScene.Tool<EarDropsTool>();
		EarWaddingTool w = t.WaddingTool.GetComponent<EarWaddingTool>();
		Transform ear = ToolScene.Wounds().Single();
		UISprite red = ear.GetChild(1).GetComponent<UISprite>();
		Player.Drag(t.gameObject, ear.position, t.FakeTransform);
		Assert.Equal("healing_nosedrop_taken", Kit.Sfx(s));
		Player.Wait(0.5f);
		Assert.InRange(red.alpha, 0.3f, 0.7f);
		Player.MoveBy(new Vector3(0f, -300f));
		Assert.Equal(1f, red.alpha);
		Player.MoveBy(new Vector3(0f, 300f));
		Player.Wait(1.1f);
		Assert.False(red.enabled);
		Assert.True(w.gameObject.activeInHierarchy);
		Assert.Equal(t.SpawnPosition, w.transform.position);
		Assert.Single(ToolScene.Wounds());
		Player.Release();
		Player.Wait(0.5f);
		Assert.True(t == null);
		Player.Drag(w.gameObject, ear.position);
		Player.Release();
		Assert.NotNull(s.HealingProcess.GetCurrentWoundParent().Find("WaddingBadge(Clone)"));
		Kit.AssertDone(s, w, "ear_drops");
	}

	// The ear stick heals the ear held with either of its two tips on it.
	[Fact]
	public void EarStickHeldWithItsSecondTipHealsTheEar()
	{
		MainScene s = ToolScene.Start(0, false, EarStick);
		EarStickTool t = ToolScene.Tool<EarStickTool>();
		Player.Drag(t.gameObject, ToolScene.Wounds().Single().position, t.FakeTransform2);
		Player.Wait(1.1f);
		Kit.AssertDone(s, t, "ear_stick");
	}

	// Each tool dragged away from its target and let go there goes back to its place, its target's
	// highlight off, and heals nothing (nor starts its game).
	[Theory]
	[InlineData("NoseDrops")]
	[InlineData("NoseSpray")]
	[InlineData("Hanky")]
	[InlineData("ThroatSpray")]
	[InlineData("ThroatSpoon")]
	[InlineData("EyeDrops")]
	[InlineData("EyeSalve")]
	[InlineData("EarDrops")]
	[InlineData("EarStick")]
	[InlineData("Warmer")]
	[InlineData("Mustard")]
	[InlineData("Pot")]
	[InlineData("Hand")]
	[InlineData("Bacteria")]
	[InlineData("Magnifier")]
	[InlineData("TeethHealer")]
	public void ToolReleasedAwayFromItsTargetGoesBackAndHealsNothing(string problem)
	{
		MainScene s = ToolScene.Start(0, false, Kit.By(problem));
		BaseTool t = ToolScene.Tool<BaseTool>();
		int wounds = ToolScene.Wounds().Length;
		Player.Drag(t.gameObject, ToolScene.Away);
		Assert.True(ToolScene.Wounds()[0].GetChild(0).gameObject.activeSelf);
		Player.Release();
		Player.Wait(1f);
		Assert.True(Vector2.Distance(t.transform.position, t.SpawnPosition) < 1f);
		Assert.Equal(wounds, ToolScene.Wounds().Length);
		Assert.All(ToolScene.Wounds(), w => Assert.False(w.GetChild(0).gameObject.activeSelf));
		Assert.False(ToolScene.Wounds()[0].GetChild(1).gameObject.activeInHierarchy && problem == "Magnifier");
		Assert.Equal(1, s.ToolsPositions.ToolParent.transform.childCount);
		Assert.Empty(EngineHost.Errors);
	}
}
