/*
 * These tests drive the diagnosis tools (thermometer, stethoscope, tonometer, X-ray) with
 * simulated player input and check what gets healed, where each tool ends up and what is
 * destroyed. The three static builders each wire a tool and its parts by hand, then register a
 * problem through MainScene.AddProblem and return its int. ToolScene.Start accepts such a builder,
 * or the built-in m.Thermometer. Each test then drags, waits and releases through Player, timing
 * its waits against the HoldTime and speeds set here, and every test ends by checking that
 * EngineHost.Errors is empty.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class DiagnosisToolTests
{
	/// <summary>
	/// Builds two heart spots at x = -100 and x = 100 with a 1 s HoldTime, so the test's 1.1 s
	/// waits just outlast one hold per spot.
	/// </summary>
	static int Stethoscope(MainScene m)
	{
		var t = MainScene.NewTool<PhonendoscopeTool>("phonendoscope", "Heart");
		t.Collider = t.GetComponent<BoxCollider2D>();
		// The probe named "Head" is the FakeTransform that the tests pass to Player.Drag together
		// with the spot position.
		t.FakeCollider = MainScene.Probe(t, "Head", Vector3.zero);
		t.FakeTransform = t.FakeCollider.transform;
		t.Indicator = Make.Add<UISprite>("Indicator", t.transform);
		t.CordSprite = Make.Add<UISprite>("Cord", t.transform);
		t.CordTransform = t.CordSprite.transform;
		t.PhonendoscopePrefab = Make.Prefab("Tools/PhonendoscopeBody");
		t.PhonendoscopeOffset = new Vector3(0f, -120f);
		t.HoldTime = 1f;
		ToolScene.Lift(t);
		return m.AddProblem(false, "phonendoscope", t, MainScene.NewWound("Wounds/Heart", "Heart"), new Vector3(-100f, 0f), new Vector3(100f, 0f));
	}

	/// <summary>
	/// Unlike the other builders, this one skips ToolScene.Lift, and its test clicks the tool
	/// instead of dragging it.
	/// </summary>
	static int Tonometer(MainScene m)
	{
		var t = MainScene.NewTool<TonometerTool>("tonometer", "Pressure");
		t.Collider = t.GetComponent<BoxCollider2D>();
		t.TonometerPrefabNames = MainScene.AnimalNames;
		var pump = Make.Prefab("Tonometers/bear").AddComponent<TonometerScript>();
		pump.ArmAnimation = Make.Add<Animation>("Arm", pump.transform);
		pump.PressAnimation = Make.Add<Animation>("Press", pump.transform);
		pump.PressButton = Make.Widget<UISprite>("Bulb", pump.transform, new Vector3(300f, -200f), 200, 200, 50).gameObject.AddComponent<UIEventButton>();
		pump.PressButton.OnClickEvent = new UnityEvent();
		pump.PressButton.OnPressEvent = new UnityEvent();
		// Only OnPressEvent gets a listener, so pressing the bulb calls OnPressTap. The click and
		// unpress events are only created, so they are not null.
		pump.PressButton.OnPressEvent.AddPersistentListener(pump.OnPressTap);
		pump.PressButton.OnUnPressEvent = new UnityEvent();
		pump.PressCollier = pump.PressButton.GetComponent<BoxCollider2D>();
		pump.PressTransform = pump.PressButton.transform;
		pump.Scale = Make.Add<UITexture>("Scale", pump.transform);
		pump.Scale.fillAmount = 0f;
		pump.Pointer = Make.Object("Pointer", pump.transform).transform;
		// In the test, four taps one second apart leave the fill at 0.5 or below, while five taps
		// with no wait between them finish the pump.
		pump.ScaleForwardSpeed = 0.2f;
		pump.ScaleReturnSpeed = 0.005f;
		pump.PointerForwardSpeed = 20f;
		pump.PointerReturnSpeed = 40f;
		return m.AddProblem(false, "tonometer", t, MainScene.NewWound("Wounds/Pressure", "Pressure"), new Vector3(-150f, 100f));
	}

	static int XRay(MainScene m)
	{
		var t = MainScene.NewTool<RoentgenTool>("roentgen", "XRayZone");
		t.Collider = t.GetComponent<BoxCollider2D>();
		// The collider's starting size is kept so the tool can switch between it and the 300x300
		// BigColliderSize.
		t.NormalColliderSize = t.Collider.size;
		t.BigColliderSize = new Vector2(300f, 300f);
		t.ToolParent = Make.Object("Window", t.transform).transform;
		t.RoentgetTexture = Make.Add<UITexture>("Picture", t.transform);
		t.WorkWidth = 300;
		t.PanelWidth = 100;
		t.ClipCollider = MainScene.Probe(t, "Clip", Vector3.zero);
		// "BrokeBone" is the same tag given to the wound on the last line, which links the bone
		// spots to this problem's wounds.
		t.SpotsTag = "BrokeBone";
		t.PrefabsFolderName = MainScene.AnimalNames;
		ToolScene.Lift(t);
		// Builds two bone prefabs, "BrokeBone 0" and "BrokeBone 1", to match the two wound spots.
		// Each bone's UIButton click calls OnTap on its BrokeBoneScript.
		for (int i = 0; i < 2; i++)
		{
			GameObject bone = Make.Prefab("BrokeBonePrefabs/bear/BrokeBone " + i);
			UISprite sprite = bone.AddComponent<UISprite>();
			sprite.depth = 50;
			bone.AddComponent<BoxCollider2D>().size = new Vector2(60f, 60f);
			Make.Add<UISprite>("Blink", bone.transform);
			bone.AddComponent<UIButton>().onClick.Add(new EventDelegate(bone.AddComponent<BrokeBoneScript>(), "OnTap"));
		}
		var sign = Make.Prefab("Effects/RoentgenSign").AddComponent<RoentgenSignScript>();
		sign.Sprite = sign.gameObject;
		sign.gameObject.AddComponent<UISprite>();
		sign.Alpha = sign.Sprite.AddComponent<TweenAlpha>();
		sign.Alpha.enabled = false;
		sign.Alpha.from = 0f;
		t.SignPrefab = sign.gameObject;
		// The zone sits 200 below the first body, and its tag matches the target tag given to
		// NewTool. The X-ray test later finds it by name under the animal.
		GameObject zone = Make.Object("XRayZone", m.Bodies[0].transform, new Vector3(0f, -200f));
		zone.tag = "XRayZone";
		zone.AddComponent<BoxCollider2D>().size = new Vector2(300f, 200f);
		return m.AddProblem(false, "roentgen", t, MainScene.NewWound("Wounds/BrokeBone", "BrokeBone"), new Vector3(-100f, -200f), new Vector3(100f, -200f));
	}

	// The thermometer held on the fever spot fills its side scale, heals the spot and flies home.
	[Fact]
	public void ThermometerHeldOnTheFeverSpotHealsIt()
	{
		MainScene s = ToolScene.Start(0, true, m => m.Thermometer);
		ThermometrTool th = ToolScene.Tool<ThermometrTool>();
		Transform fever = ToolScene.Wounds().Single();
		Player.Drag(th.gameObject, fever.position, th.FakeTransform);
		// After 0.75 s of a 1 s hold, the fill is expected to be between 0.3 and 0.7.
		Player.Wait(0.75f);
		Assert.True(th.SideThermo.activeSelf);
		Assert.InRange(th.SideThermoTexture.fillAmount, 0.3f, 0.7f);
		// Leaving the spot empties the scale; back on it, the hold starts over.
		Player.MoveBy(new Vector3(0f, -300f));
		Assert.False(th.SideThermo.activeSelf);
		Assert.Equal(0f, th.SideThermoTexture.fillAmount);
		Player.MoveBy(new Vector3(0f, 300f));
		// One second back on the spot still leaves the wound, because the hold restarted from
		// zero. Only after 1.6 s in all is it healed.
		Player.Wait(1f);
		Assert.Single(ToolScene.Wounds());
		Player.Wait(0.6f);
		Assert.Empty(ToolScene.Wounds());
		Assert.True(ToolScene.Completed("thermometer"));
		Player.Release();
		Player.Wait(1f);
		// Unity's overloaded == reports a destroyed object as null, so this checks that the tool
		// was destroyed.
		Assert.True(th == null);
		Assert.False(s.HealingProcess.HomeButtonBlocker);
		Assert.Empty(EngineHost.Errors);
	}

	// The stethoscope heals one spot after the other in one hold; its body goes with it.
	[Fact]
	public void StethoscopeHeldOnEachSpotHealsThemInOneHold()
	{
		ToolScene.Start(0, true, Stethoscope);
		var t = ToolScene.Tool<PhonendoscopeTool>();
		GameObject body = t.Phonendoscope;
		Transform[] spots = ToolScene.Wounds();
		Player.Drag(t.gameObject, spots[0].position, t.FakeTransform);
		Player.Wait(1.1f);
		// After 1.1 s only the first spot is healed, and the second remains.
		Assert.Equal(new[] { spots[1] }, ToolScene.Wounds());
		Assert.True(t.CordSprite.height > 0);
		Player.MoveBy(spots[1].position - spots[0].position);
		Player.Wait(1.1f);
		Assert.True(ToolScene.Completed("phonendoscope"));
		Player.Release();
		Player.Wait(1f);
		// The body, read before the drag, must be destroyed along with the tool.
		Assert.True(t == null && body == null);
		Assert.Empty(EngineHost.Errors);
	}

	// A tap on the tonometer opens its pump; slow taps drain back, quick ones fill it and heal.
	[Fact]
	public void TonometerPumpedQuicklyEnoughHeals()
	{
		MainScene s = ToolScene.Start(0, true, Tonometer);
		var t = ToolScene.Tool<TonometerTool>();
		Player.Click(t.gameObject);
		var pump = t.CurrentTonometerPrefab.GetComponent<TonometerScript>();
		// The tools' parent is hidden while the pump is open, and it is checked again as shown
		// once healing finishes.
		Assert.False(s.ToolsPositions.ToolParent.activeSelf);
		for (int i = 0; i < 4; i++)
		{
			Player.Click(pump.PressButton.gameObject);
			Player.Wait(1f);
		}
		Assert.InRange(pump.Scale.fillAmount, 0f, 0.5f);
		// Five taps with no wait between them leave the scale no time to drain.
		for (int i = 0; i < 5; i++)
			Player.Click(pump.PressButton.gameObject);
		Assert.False(pump.PressCollier.enabled);
		Assert.True(s.HealingProcess.HomeButtonBlocker);
		Player.Wait(4f);
		Assert.True(ToolScene.Completed("tonometer"));
		Assert.True(pump == null && t == null);
		Assert.True(s.ToolsPositions.ToolParent.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}

	// The X-ray, taken at once, released over its zone stays there showing the bones; each broken bone tapped
	// heals its spot.
	[Fact]
	public void XRayParkedOnTheZoneShowsBonesToTap()
	{
		MainScene s = ToolScene.Start(0, true, XRay);
		var t = ToolScene.Tool<RoentgenTool>();
		AnimalData animal = s.HealingProcess.GetCurrentAnimalData();
		Transform zone = animal.transform.Find("XRayZone");
		// Dragging without releasing is enough to show the bones.
		Player.Drag(t.gameObject, zone.position);
		Assert.True(animal.Bones.gameObject.activeInHierarchy);
		Player.Release();
		Player.Wait(2f);
		Assert.True(Vector3.Distance(t.transform.position, zone.position) < 2f);
		// A tapped bone heals its spot and shows a sign, which floats up and goes.
		Player.Click(t._brokes[0]);
		Assert.False(t._brokes[0].GetComponent<BoxCollider2D>().enabled);
		Assert.Single(ToolScene.Wounds());
		var sign = Object.FindObjectsOfType<RoentgenSignScript>().Single();
		float y = sign.transform.localPosition.y;
		Player.Wait(1.1f);
		// The sign rises 100 units within 1.1 s (tolerance 5), and it is gone after another 1.3 s.
		Assert.Equal(y + 100f, sign.transform.localPosition.y, 5f);
		Player.Wait(1.3f);
		Assert.True(sign == null);
		Player.Click(t._brokes[1]);
		Assert.True(ToolScene.Completed("roentgen"));
		Player.Wait(1f);
		Assert.True(t == null);
		Assert.Empty(EngineHost.Errors);
	}

	// A tool released away from its target heals nothing and goes back to its place; the X-ray hides the bones.
	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	public void ToolReleasedAwayHealsNothing(int tool)
	{
		// The index selects the builder: 0 is the thermometer, 1 the stethoscope, 2 the X-ray.
		System.Func<MainScene, int>[] problems = { m => m.Thermometer, Stethoscope, XRay };
		MainScene s = ToolScene.Start(0, true, problems[tool]);
		Player.Wait(2f);
		var t = ToolScene.Tool<BaseTool>();
		int wounds = ToolScene.Wounds().Length;
		Player.Drag(t.gameObject, ToolScene.Away);
		Player.Wait(1.6f);
		Player.Release();
		Player.Wait(0.5f);
		Assert.Equal(wounds, ToolScene.Wounds().Length);
		Assert.True(Vector3.Distance(t.SpawnPosition, t.transform.position) < 1f);
		// The bones must be hidden in all three cases, not only for the X-ray.
		Assert.False(s.HealingProcess.GetCurrentAnimalData().Bones.gameObject.activeInHierarchy);
		Assert.Empty(EngineHost.Errors);
	}
}
