using System.Linq;
using UnityEngine;
using Xunit;

public class TeethPanelTests
{
	static T Tool<T>(Transform panel, string name, string tag, float y) where T : TeethTool
	{
		GameObject go = Make.Hidden(name, panel, new Vector3(150f, y));
		Make.Hidden("Done", go.transform);
		T t = go.AddComponent<T>();
		t.Sprite = go.AddComponent<UISprite>();
		t.Sprite.depth = 15;
		t.TargetTag = tag;
		go.AddComponent<BoxCollider2D>().size = new Vector2(100f, 100f);
		return Kit.Fill(t);
	}

	/// <summary>A tooth part: tagged, with a collider, child 0 its highlight and child 1 the sprite that changes.</summary>
	static GameObject Part(GameObject go, string tag)
	{
		go.tag = tag;
		go.AddComponent<UISprite>();
		go.AddComponent<BoxCollider2D>().size = new Vector2(60f, 60f);
		Make.Add<UISprite>("hl", go.transform);
		Make.Add<UISprite>("Sprite", go.transform);
		return go;
	}

	static Transform Row(Transform teeth, string name, int count, float y)
	{
		Transform row = Make.Object(name, teeth).transform;
		for (int i = 0; i < count; i++)
			Make.Object(name + i, row, new Vector3(100f * (i - (count - 1) / 2f), y));
		return row;
	}

	/// <summary>The healer and the bear's panel (Resources TeethPanels/bear): its teeth centred on the screen, its
	/// tools (crack, brush, food, tartar, polish) at the left and its home button at the top right.</summary>
	public static int TeethHealer(MainScene m)
	{
		TeethHealerTool t = Kit.Tool<TeethHealerTool>("teeth_healer", "Mouth");
		t.Names = MainScene.AnimalNames;
		TeethHealingProcess hp = Make.Prefab("TeethPanels/bear").AddComponent<TeethHealingProcess>();
		Transform teeth = Make.Object("Teeth", hp.transform, new Vector3(750f, 0f)).transform;
		hp.CrackSpots = Row(teeth, "Cracks", 6, 100f);
		hp.FoodSpots = Row(teeth, "Food", 9, -100f);
		hp.StoneSpots = Row(teeth, "Stones", 3, -250f);
		Transform dull = Row(teeth, "Dull", 3, 250f);
		hp.ShinyWounds = Enumerable.Range(0, 3)
			.Select(i => Part(dull.GetChild(i).gameObject, "ToothDull").AddComponent<ShineScript>().transform).ToArray();
		foreach (Transform d in hp.ShinyWounds) d.GetChild(1).GetComponent<UISprite>().alpha = 0f;
		hp.CrackPrefab = Part(Make.Prefab("Teeth/Crack"), "ToothCrack");
		hp.CrackPrefab.AddComponent<CrackScript>();
		hp.FoodPrefab = Part(Make.Prefab("Teeth/Food"), "ToothFood");
		hp.FoodPrefab.AddComponent<FoodScript>();
		hp.StonePrefab = Part(Make.Prefab("Teeth/Stone"), "ToothStone");
		hp.StonePrefab.AddComponent<FoodScript>().ToothStone = true;
		hp.Tissues = new GameObject[0];
		hp.Wounds = Enumerable.Range(0, 4).Select(i => new TeethHealingProcess.WoundList { Wounds = new Transform[0] }).ToArray();
		TeethToolPanel panel = Make.Prefab("Teeth/ToolPanel").AddComponent<TeethToolPanel>();
		panel.gameObject.AddComponent<UIPanel>();
		Make.Button("Home", panel.transform, new Vector3(1600f, 470f), panel, "HomeButtonReset");
		CrackTool crack = Tool<CrackTool>(panel.transform, "CrackTool", "ToothCrack", 300f);
		crack.Plug = Make.Object("Plug", crack.transform).transform;
		crack.PlugDown = 30f;
		BrushTool brush = Tool<BrushTool>(panel.transform, "BrushTool", "DirtyTooth", 150f);
		brush.WoundHealIndex = 1;
		brush.SwipeAmount = 0.25f;
		brush.FoamPrefab = Make.Prefab("Teeth/Foam");
		brush.FoamRate = 1f;
		TeethFoodTool food = Tool<TeethFoodTool>(panel.transform, "FoodTool", "ToothFood", 0f);
		TeethFoodTool stone = Tool<TeethFoodTool>(panel.transform, "StoneTool", "ToothStone", -150f);
		food.WoundHealIndex = 2;
		stone.WoundHealIndex = 3;
		foreach (TeethFoodTool f in new[] { food, stone })
		{
			f.AnimationShift = -40f;
			f.AnimationScale = 0.3f;
			f.AnimationDuration = 0.3f;
		}
		panel.Tools = new TeethTool[] { crack, brush, food, stone, Tool<ShineTool>(panel.transform, "ShineTool", "ToothDull", -300f) };
		hp.TeethToolPanelPrefab = panel.gameObject;
		return Kit.Problem(m, t, Kit.Wound("Mouth", "Mouth"), new Vector3(0f, 60f));
	}

	/// <summary>Animal's round with the teeth healer: the healer touched to the mouth at that teeth level.</summary>
	static TeethHealingProcess Open(int level, int animal = 0)
	{
		MainScene s = ToolScene.Start(animal, false, TeethHealer);
		PlayerPrefs.SetInt("teeth_level", level);
		TeethHealerTool t = ToolScene.Tool<TeethHealerTool>();
		Player.Drag(t.gameObject, ToolScene.Wounds().Single().position);
		Player.Release();
		Player.Step();
		return s.ToolsPositions.ToolParent.GetComponentInChildren<TeethHealingProcess>();
	}

	static Transform[] Left(TeethHealingProcess hp, int slot) { return hp.Wounds[slot].Wounds.Where(w => w).ToArray(); }

	// The teeth healer touched to the mouth opens the animal's teeth panel with the tools and wounds of the level
	// reached (level 1: cracks and food); animal 6 has its teeth healed at once, with no panel.
	[Theory]
	[InlineData(0)]
	[InlineData(6)]
	public void TeethHealerOnTheMouthOpensThePanel(int animal)
	{
		TeethHealingProcess hp = Open(1, animal);
		MainScene s = MainScene.Current;
		TeethHealerTool t = ToolScene.Tool<TeethHealerTool>();
		if (animal == 6)
		{
			Assert.Null(hp);
			Kit.AssertDone(s, t, "teeth_healer");
			return;
		}
		Assert.Equal("healing_teethpanel_opened", s.Sound.VoiceSource.clip.name);
		Assert.Same(t, hp.HealerTool);
		Assert.InRange(Left(hp, 0).Length, 2, 6);
		Assert.InRange(Left(hp, 2).Length, 3, 9);
		Assert.Empty(Left(hp, 3));
		Assert.Equal(new[] { true, false, true, false, false }, hp.TeethTools.Append(hp.ShinyTool).Select(x => x.gameObject.activeSelf));
		Assert.Single(ToolScene.Wounds());
		Assert.Empty(EngineHost.Errors);
	}

	// The crack tool held on a crack fills it (the plug moving in, the crack fading); taken off, the crack is as
	// it was; held to the end on each crack it fills them all and leaves, and the polish tool appears.
	[Fact]
	public void CrackToolFillsEveryCrack()
	{
		TeethHealingProcess hp = Open(0);
		CrackTool t = (CrackTool)hp.TeethTools[0];
		Transform[] cracks = Left(hp, 0);
		UISprite crack = cracks[0].GetChild(1).GetComponent<UISprite>();
		Player.Drag(t.gameObject, cracks[0].position, t.FakeTransform);
		Player.Wait(0.5f);
		Assert.InRange(crack.alpha, 0.3f, 0.7f);
		Assert.InRange(t.Plug.localPosition.y, 9f, 21f);
		Player.MoveBy(new Vector3(0f, -300f), 0f);
		Player.Step();
		Assert.Equal(1f, crack.alpha);
		Assert.Equal(0f, t.Plug.localPosition.y);
		Assert.Equal(0f, t.Indicator.fillAmount);
		foreach (Transform c in cracks)
		{
			Player.MoveBy(c.position - t.FakeTransform.position, 0f);
			Player.Wait(1.1f);
		}
		Assert.Empty(Left(hp, 0));
		Assert.True(ToolScene.Completed("CrackTool"));
		Assert.True(hp.ShinyTool.gameObject.activeSelf);
		Player.Release();
		Player.Wait(1f);
		Assert.True(t == null);
		Assert.Empty(EngineHost.Errors);
	}

	// At level 2 each piece of food and of tartar comes off at one stroke of its tool, which leaves when its list
	// is clear.
	[Fact]
	public void FoodAndTartarComeOffAtAStroke()
	{
		TeethHealingProcess hp = Open(2);
		Assert.InRange(Left(hp, 3).Length, 1, 3);
		foreach (int slot in new[] { 2, 3 })
		{
			TeethTool t = hp.TeethTools[slot];
			Transform first = Left(hp, slot)[0].parent.parent.GetChild(0);
			Player.Drag(t.gameObject, first.position - new Vector3(50f, 0f), t.transform.Find("Tip"));
			Player.MoveBy(new Vector3(1000f, 0f), 0.5f);
			Player.Release();
			Player.Wait(1f);
			Assert.Empty(Left(hp, slot));
			Assert.True(t == null);
		}
		Assert.Equal(new[] { true, true }, new[] { "FoodTool", "StoneTool" }.Select(ToolScene.Completed));
		Assert.NotEmpty(Left(hp, 0));
		Assert.False(hp.ShinyTool.gameObject.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}

	// The brush (whose slot the panel never fills) rubbed on a dirty tooth put in that slot cleans it with foam;
	// the slot is done and the brush leaves.
	[Fact]
	public void BrushCleansADirtyTooth()
	{
		TeethHealingProcess hp = Open(0);
		GameObject tooth = Part(Make.Object("Dirty", hp.transform.Find("Teeth"), new Vector3(0f, -350f)), "DirtyTooth");
		tooth.AddComponent<BadTeethScript>();
		hp.Wounds[1].Wounds = new[] { tooth.transform };
		BrushTool t = (BrushTool)hp.TeethTools[1];
		t.gameObject.SetActive(true);
		Player.Drag(t.gameObject, tooth.transform.position);
		Assert.True(Player.Rub(() => Left(hp, 1).Length == 0, 1f));
		Assert.Equal(0f, tooth.transform.GetChild(1).GetComponent<UISprite>().alpha);
		Assert.NotNull(hp.transform.Find("Foam(Clone)"));
		Assert.True(ToolScene.Completed("BrushTool"));
		Player.Release();
		Player.Wait(1f);
		Assert.True(t == null);
		Assert.Empty(EngineHost.Errors);
	}

	// With the other lists clear, the polish tool stroked over each dull tooth makes it shine; the last one closes
	// the panel, saves the next level and heals the mouth.
	[Fact]
	public void PolishingEveryToothClosesThePanel()
	{
		TeethHealingProcess hp = Open(0);
		TeethHealerTool healer = ToolScene.Tool<TeethHealerTool>();
		foreach (Transform c in Left(hp, 0))
			hp.HealWound(0, c);
		TeethTool t = hp.ShinyTool;
		Transform[] dull = hp.ShinyWounds.ToArray();
		Player.Drag(t.gameObject, dull[0].position - new Vector3(100f, 0f));
		Player.MoveBy(dull[2].position - dull[0].position + new Vector3(200f, 0f), 0.5f);
		Player.Step();
		Assert.All(dull, d => Assert.Equal(0f, d.GetChild(0).GetComponent<UISprite>().alpha));
		Assert.All(dull, d => Assert.True(d.GetChild(1).GetComponent<UISprite>().alpha > 0f));
		Player.Wait(0.5f);
		Assert.True(ToolScene.Completed("TeethShineTool"));
		Assert.True(hp == null);
		Assert.Equal(1, PlayerPrefs.GetInt("teeth_level"));
		Kit.AssertDone(MainScene.Current, healer, "teeth_healer");
	}

	// Home: the teeth panel's home button ends the round; the touched teeth tools are reported unfinished, and
	// the panel, with the healing screen under it, gives way to the home screen.
	[Fact]
	public void HomeFromTheTeethPanelLeavesTheRound()
	{
		TeethHealingProcess hp = Open(0);
		MainScene s = MainScene.Current;
		Player.Click(hp.TeethTools[0].gameObject);
		Player.Wait(0.5f);
		Player.Click(hp.GetComponentInChildren<TeethToolPanel>().transform.Find("Home").gameObject);
		Assert.True(Player.WaitFor(() => s.HomeScreen.gameObject.activeSelf && s.Idle));
		Assert.True(hp == null);
		Assert.Equal(new[] { "MainPanel" }, s.Screens().Where(g => g.activeInHierarchy).Select(g => g.name));
		Assert.Contains(AppMetrica.Events, e => e.Parameters["CrackTool"] is System.Collections.Hashtable h && h.ContainsKey("not_completed"));
		Assert.Empty(EngineHost.Errors);
	}
}
