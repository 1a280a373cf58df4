using System;
using UnityEngine;
using Xunit;

public class MedicineToolTests
{
	static readonly Vector3 MouthSpot = new Vector3(0f, 100f);

	static int Add(MainScene m, BaseTool t, string tag = "Mouth")
	{
		return m.AddProblem(false, t.Sprite.spriteName, t, MainScene.NewWound("Wounds/" + tag, tag), tag == "Mouth" ? MouthSpot : new Vector3(-150f, -50f));
	}

	static T Tool<T>(MainScene m, string name, string zone) where T : BaseTool
	{
		T t = MainScene.NewTool<T>(name, "Mouth");
		dynamic d = t;
		d.WorkingZoneCollider = MainScene.Probe(t, zone, Vector3.zero);
		d.WorkingZoneTransform = d.WorkingZoneCollider.transform;
		ToolScene.Lift(t);
		return t;
	}

	// A drink held at the mouth (glass, milk, tea): a cup that tilts, a rim that must touch, a fill to hold.
	static T Drink<T>(T d) where T : BaseTool
	{
		dynamic t = d;
		t.SpriteGameObject = Make.Add<UISprite>("Cup", d.transform).gameObject;
		t.FakeCollider = MainScene.Probe(d, "Rim", new Vector3(0f, 40f));
		t.FakeTransform = t.FakeCollider.transform;
		t.Indicator = Make.Add<UISprite>("Indicator", d.transform);
		t.HoldTime = 1f;
		t.SpillRotation = 40f;
		t.RotationTime = 0.2f;
		ToolScene.Lift(d);
		return d;
	}

	// A drink that comes out of the tool that goes first (the stomach pill's water, the honey's milk).
	static T FollowUp<T>(BaseTool first, string name) where T : BaseTool
	{
		GameObject go = Make.Hidden(name, first.transform);
		Make.Hidden("Done", go.transform);
		T t = go.AddComponent<T>();
		t.Sprite = go.AddComponent<UISprite>();
		t.Sprite.depth = 10;
		go.AddComponent<BoxCollider2D>().size = new Vector2(100f, 100f);
		t.TargetTag = "Mouth";
		return Drink(t);
	}

	static int Injection(MainScene m)
	{
		var t = MainScene.NewTool<InjectionTool>("injection", "Shot");
		t.Collider = t.GetComponent<BoxCollider2D>();
		t.FakeCollider = MainScene.Probe(t, "Needle", new Vector3(0f, -50f));
		t.FakeTransform = t.FakeCollider.transform;
		t.Indicator = Make.Add<UISprite>("Indicator", t.transform);
		t.FillSprite = Make.Add<UISprite>("Liquid", t.transform);
		t.Rod = Make.Object("Rod", t.transform).transform;
		t.RodBlackPart = Make.Add<UISprite>("RodEnd", t.Rod);
		t.RodEndPos = -40f;
		t.HoldTime = 1f;
		ToolScene.Lift(t);
		return Add(m, t, "Shot");
	}

	static int Pill(MainScene m)
	{
		return Add(m, Tool<PillsTool>(m, "pill", "Zone"));
	}

	static int Jar(MainScene m, bool syrup)
	{
		dynamic t = syrup ? Tool<SiropTool>(m, "syrup", "Spoon") : (BaseTool)Tool<VitaminsTool>(m, "vitamins", "Zone");
		t.JarPrefab = Make.Prefab("Tools/Jar");
		t.JarPrefab.AddComponent<UISprite>();
		if (!syrup) t.SpriteNames = new[] { "pills_0", "pills_1", "pills_2", "pills_3" };
		return Add(m, t);
	}

	static int StomachPill(MainScene m)
	{
		var t = Tool<StomachPillTool>(m, "stomach_pill", "Zone");
		t.WaterGlassTool = FollowUp<WaterGlassTool>(t, "Glass").gameObject;
		t.WaterGlassTool.GetComponent<WaterGlassTool>().StomachPillTool = t;
		return Add(m, t);
	}

	static int Honey(MainScene m)
	{
		var t = Tool<HoneyPotTool>(m, "honey", "Spoon");
		t.JarPrefab = Make.Prefab("Tools/HoneyJar");
		t.JarPrefab.AddComponent<UISprite>();
		var milk = FollowUp<MilkTool>(t, "Milk");
		milk.Collider = milk.GetComponent<BoxCollider2D>();
		milk.HoneyPodTool = t;
		milk.MyTransform = milk.transform;
		t.MilkTool = milk.gameObject;
		return Add(m, t);
	}

	static int Tea(MainScene m)
	{
		var t = Drink(MainScene.NewTool<HotTeaTool>("tea", "Mouth"));
		t.Collider = t.GetComponent<BoxCollider2D>();
		t.MyTransform = t.transform;
		return Add(m, t);
	}

	static float Tilt(GameObject cup)
	{
		float z = cup.transform.eulerAngles.z;
		return z > 180f ? z - 360f : z;
	}

	// The syringe held on the spot pushes its plunger in and heals it; taken off, it starts again.
	[Fact]
	public void InjectionHeldOnTheSpotHealsIt()
	{
		ToolScene.Start(0, false, Injection);
		var t = ToolScene.Tool<InjectionTool>();
		Transform spot = ToolScene.Wounds()[0];
		Player.Drag(t.gameObject, spot.position, t.FakeTransform);
		Player.Wait(0.5f);
		Assert.InRange(t.Rod.localPosition.x, -30f, -10f);
		Assert.InRange(t.Indicator.fillAmount, 0.3f, 0.7f);
		Player.MoveBy(new Vector3(0f, 300f));
		Assert.Equal(0f, t.Rod.localPosition.x);
		Assert.Equal(0f, t.Indicator.fillAmount);
		Assert.Equal(1f, t.FillSprite.fillAmount);
		Player.MoveBy(new Vector3(0f, -300f));
		Player.Wait(1.1f);
		Assert.True(ToolScene.Completed("injection"));
		Player.Release();
		Player.Wait(1f);
		Assert.True(t == null);
		Assert.Empty(EngineHost.Errors);
	}

	// The pill, held with the mouth open, dropped on the mouth heals it; the pain face it brings goes again,
	// though the next oral tool (the vitamins) is taken meanwhile, whose mouth stays open.
	[Fact]
	public void PillDroppedInTheMouthHealsIt()
	{
		MainScene s = ToolScene.Start(0, false, Pill, m => Jar(m, false));
		var t = ToolScene.Tool<PillsTool>();
		UISprite mouth = s.HealingProcess.GetCurrentOpenMouthFace().GetComponent<UISprite>();
		Player.Drag(t.gameObject, ToolScene.Wounds()[0].position, t.WorkingZoneTransform);
		Assert.Equal(1f, mouth.alpha);
		Player.Release();
		Assert.True(ToolScene.Completed("pill"));
		Player.Wait(0.5f);
		Assert.Equal(0f, mouth.alpha);
		Assert.True(t == null);
		dynamic jar = ToolScene.Tool<BaseTool>(1);
		Player.Drag(((BaseTool)jar).gameObject, ToolScene.Wounds(1)[0].position, (Transform)jar.WorkingZoneTransform);
		Player.Wait(1.5f);
		Assert.Equal(1f, mouth.alpha);
		Assert.Equal(0f, s.HealingProcess.GetCurrentPainFace().GetComponent<UISprite>().alpha);
		Assert.Empty(EngineHost.Errors);
	}

	// Vitamins and syrup, an all but invisible spoon over a jar, dropped on the mouth heal it.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void VitaminsOrSyrupDroppedInTheMouthHealIt(bool syrup)
	{
		ToolScene.Start(0, false, m => Jar(m, syrup));
		dynamic t = ToolScene.Tool<BaseTool>();
		GameObject jar = t.Jar;
		Assert.Equal(((BaseTool)t).transform.position, jar.transform.position);
		Assert.Equal(0.01f, (float)t.Sprite.alpha);
		if (!syrup)
		{
			Assert.Equal("vitamins_0", jar.GetComponent<UISprite>().spriteName);
			Assert.Equal("pills_0", (string)t.Sprite.spriteName);
		}
		Player.Drag(((BaseTool)t).gameObject, ToolScene.Wounds()[0].position, (Transform)t.WorkingZoneTransform);
		Assert.Equal(1f, (float)t.Sprite.alpha);
		Player.Release();
		Assert.True(ToolScene.Completed(syrup ? "syrup" : "vitamins"));
		Player.Wait(0.5f);
		Assert.True(t == null && jar == null);
		Assert.Empty(EngineHost.Errors);
	}

	// The stomach pill dropped in the mouth brings out a glass of water in its slot (here slot 1); the water
	// held at the mouth heals that slot's wound.
	[Fact]
	public void StomachPillThenWaterHealTheMouth()
	{
		MainScene s = ToolScene.Start(0, false, m => m.Thermometer, StomachPill);
		var t = ToolScene.Tool<StomachPillTool>(1);
		var glass = t.WaterGlassTool.GetComponent<WaterGlassTool>();
		Transform mouth = ToolScene.Wounds(1)[0];
		Player.Drag(t.gameObject, mouth.position, t.WorkingZoneTransform);
		Player.Release();
		Assert.True(glass.gameObject.activeInHierarchy);
		Assert.Equal(s.ToolsPositions.ToolPosition[1], glass.transform.localPosition);
		Assert.False(t.GetComponent<BoxCollider2D>().enabled);
		Assert.Single(ToolScene.Wounds(1));
		Player.Wait(0.3f);
		Player.Drag(glass.gameObject, mouth.position, glass.FakeTransform);
		Player.Wait(0.5f);
		Assert.Equal(40f, Tilt(glass.SpriteGameObject), 1f);
		Player.Wait(0.6f);
		Assert.True(ToolScene.Completed("stomach_pill"));
		Assert.Single(ToolScene.Wounds(0));
		Player.Release();
		Player.Wait(1f);
		Assert.True(t == null && glass == null);
		Assert.Empty(EngineHost.Errors);
	}

	// The honey dropped in the mouth brings out milk where the pot stood, its place to go back to; the milk held
	// at the mouth heals it.
	[Fact]
	public void HoneyThenMilkHealTheMouth()
	{
		ToolScene.Start(0, false, Honey);
		var t = ToolScene.Tool<HoneyPotTool>();
		var milk = t.MilkTool.GetComponent<MilkTool>();
		GameObject jar = t.Jar;
		Transform mouth = ToolScene.Wounds()[0];
		Vector3 home = t.transform.position;
		Player.Drag(t.gameObject, mouth.position, t.WorkingZoneTransform);
		Player.Release();
		Assert.True(milk.gameObject.activeInHierarchy);
		Assert.Equal(home, milk.transform.position);
		Assert.Equal(home, milk.SpawnPosition);
		Assert.False(jar.GetComponent<UISprite>().enabled);
		Assert.Single(ToolScene.Wounds());
		Player.Wait(0.3f);
		Player.Drag(milk.gameObject, mouth.position, milk.FakeTransform);
		Player.Wait(1.1f);
		Assert.True(ToolScene.Completed("honey"));
		Player.Release();
		Player.Wait(1f);
		Assert.True(t == null && milk == null && jar == null);
		Assert.Empty(EngineHost.Errors);
	}

	// Hot tea held at the mouth tilts (the other way for the animals that face the other way) and heals it.
	[Fact]
	public void HotTeaHeldAtTheMouthHealsIt()
	{
		ToolScene.Start(3, false, Tea);
		var t = ToolScene.Tool<HotTeaTool>();
		Player.Drag(t.gameObject, ToolScene.Wounds()[0].position, t.FakeTransform);
		Player.Wait(0.5f);
		Assert.Equal(-40f, Tilt(t.SpriteGameObject), 1f);
		Player.Wait(0.6f);
		Assert.True(ToolScene.Completed("tea"));
		Player.Release();
		Player.Wait(1f);
		Assert.True(t == null);
		Assert.Empty(EngineHost.Errors);
	}

	// A medicine released away from the mouth (or the injection away from its spot) heals nothing and goes back.
	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	[InlineData(5)]
	[InlineData(6)]
	public void ToolReleasedAwayHealsNothing(int tool)
	{
		Func<MainScene, int>[] problems = { Injection, Pill, m => Jar(m, false), m => Jar(m, true), StomachPill, Honey, Tea };
		ToolScene.Start(0, false, problems[tool]);
		Player.Wait(0.3f);
		var t = ToolScene.Tool<BaseTool>();
		Player.Drag(t.gameObject, ToolScene.Away);
		Player.Wait(1.2f);
		Player.Release();
		Player.Wait(0.5f);
		Assert.Single(ToolScene.Wounds());
		Assert.True(Vector3.Distance(t.SpawnPosition, t.transform.position) < 1f);
		Assert.Empty(EngineHost.Errors);
	}
}
