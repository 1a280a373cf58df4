// The caring screen for one or two of its tools: the Main scene of the builder with the caring problems it lacks
// (wash cloth and shower, trimmer, hair dryer, scissors, balsam) added as their prefabs would hold them, the
// issue list cut to the four that the generator draws, the others banned for every animal, and caring started
// for the healed bear by the Play button.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public static class Care
{
	/// <summary>
	/// Tool and Keep find tools by these strings in HealingProcess.CaringToolsNames; the first four
	/// have no adder in Added, so Start adds nothing for them.
	/// </summary>
	public const string Sponge = "sponge", Comb = "comb", ToothBrush = "tooth_brush", EarStick = "ear_stick",
		Wash = "wash_cloth", Trimmer = "trimmer", Dryer = "hair_dryer", Scissors = "scissors", Balsam = "balsam";

	/// <summary>
	/// Each adder builds its tool and its targets and hands them to AddProblem; Keep then treats
	/// issue list entries from index 4 on as the added ones.
	/// </summary>
	static readonly Dictionary<string, Action<MainScene>> Added = new Dictionary<string, Action<MainScene>>
	{
		[Wash] = AddWash, [Trimmer] = AddTrimmer, [Dryer] = AddDryer, [Scissors] = AddScissors, [Balsam] = AddBalsam
	};

	/// <summary>
	/// The engine and player data are reset first because the world lives in static state; the
	/// adders and Keep run inside MainScene.Load's callback, so the scene is complete before
	/// anything else touches it.
	/// </summary>
	public static MainScene Start(params string[] tools)
	{
		EngineHost.Reset();
		Round.SeedReturningPlayer();
		MainScene s = MainScene.Load(sc =>
		{
			foreach (string t in tools)
				if (Added.TryGetValue(t, out var add)) add(sc);
			Keep(sc, tools);
		});
		// A fixed seed makes the generator's draws the same on every run, so issue counts and
		// places repeat from test to test.
		UnityEngine.Random.seed = 7;
		Player.Wait(1f);
		// The first animal is marked healed before Play is clicked, and Start returns only once
		// the caring screen is shown and the scene is idle; otherwise the assert fails the test
		// right here.
		s.HealingData.AnimalsData[0].IsHealed = true;
		Player.Click(s.PlayButton.gameObject);
		Assert.True(Player.WaitFor(() => s.CaringScreen.gameObject.activeSelf && s.Idle));
		return s;
	}

	/// <summary>The spawned caring tool of that name.</summary>
	public static BaseTool Tool(string name)
	{
		// Where(t => t) drops destroyed tools, which compare equal to null; Single throws when no
		// live tool, or more than one, carries that name, so a tool already put away cannot be
		// fetched.
		return HealingProcess.Instance.CaringTools.Where(t => t).Select(t => t.GetComponent<BaseTool>())
			.Single(t => HealingProcess.Instance.CaringToolsNames[t.ToolId] == name);
	}

	public static Transform[] Issues(BaseTool tool)
	{
		// The issues of that tool that are still open, found by ToolScene through the tool's
		// WoundHealIndex.
		return ToolScene.Wounds(tool.WoundHealIndex);
	}

	public static bool AtChests() { return MainScene.Current.ChestPanel.gameObject.activeSelf; }

	/// <summary>The added problems take the places of builder ones not asked for, so that four stay; all but
	/// the asked ones are banned.</summary>
	static void Keep(MainScene s, string[] tools)
	{
		// Example: the builder holds sponge, comb, tooth_brush and ear_stick at 0 to 3, and
		// Start(comb, wash_cloth) appends the cloth at 4. With p = 4 and free = 0, sponge was not
		// asked for, so slot 0 takes the cloth, its name and ToolId 0. The list is cut to
		// wash_cloth, comb, tooth_brush, ear_stick, and indices 2 and 3 are banned.
		WoundsGenerationSystem g = s.Generator;
		string[] names = s.HealingProcess.CaringToolsNames;
		for (int p = 4, free = 0; p < g.IssuesList.Length; p++, free++)
		{
			while (tools.Contains(names[free])) free++;
			g.IssuesList[free] = g.IssuesList[p];
			names[free] = names[p];
			// The moved tool's ToolId must name its new slot, since Tool looks its name up by
			// ToolId.
			g.IssuesList[free].Tool.GetComponent<BaseTool>().ToolId = free;
			// Each body's spots move with the entry, so spot indices stay aligned with issue
			// indices.
			foreach (AnimalData body in s.Bodies)
				body.IssuesSpots[free] = body.IssuesSpots[p];
		}
		Array.Resize(ref g.IssuesList, 4);
		int[] banned = Enumerable.Range(0, 4).Where(i => !tools.Contains(names[i])).ToArray();
		foreach (AnimalData body in s.Bodies)
			body.BannedCareTools = banned;
	}

	/// <summary>
	/// Fields are set by name through reflection on the concrete tool type. Collider and
	/// PositionThreshold are skipped where the type lacks them, but TweenTime has no such guard, so
	/// each tool type built here needs a public TweenTime field or the call throws.
	/// </summary>
	static T NewTool<T>(string name, string targetTag) where T : BaseTool
	{
		T tool = MainScene.NewTool<T>(name, targetTag);
		tool.GetType().GetField("Collider")?.SetValue(tool, tool.GetComponent<BoxCollider2D>());
		tool.GetType().GetField("TweenTime").SetValue(tool, 0.1f);
		tool.GetType().GetField("PositionThreshold")?.SetValue(tool, 5f);
		return tool;
	}

	/// <summary>A target of a tool: a sprite with a collider, tagged, its children sprites (by default child 0 the
	/// highlight "hl", hidden, and child 1 the layer that its script fades).</summary>
	static GameObject Target(GameObject go, string tag, params string[] children)
	{
		go.tag = tag;
		go.AddComponent<UISprite>().depth = 5;
		go.AddComponent<BoxCollider2D>().size = new Vector2(80f, 80f);
		// Only a child named hl starts inactive. Callers and tests reach the layer their script
		// uses as child 1, so the order of the names matters.
		foreach (string child in children.Length > 0 ? children : new[] { "hl", "Layer" })
			Make.Add<UISprite>(child, go.transform).gameObject.SetActive(child != "hl");
		return go;
	}

	/// <summary>
	/// Five spots; WashClothFoamsTheSpotsAndTheShowerRinsesThem asserts exactly this count.
	/// </summary>
	static readonly Vector3[] WashSpots = { new Vector3(-200f, -100f), new Vector3(-100f, -250f), new Vector3(0f, -100f), new Vector3(100f, -250f), new Vector3(200f, -100f) };

	static void AddWash(MainScene s)
	{
		s.Foam.Foam.AddComponent<FoamScript>();
		WashClothTool cloth = NewTool<WashClothTool>(Wash, "Wash");
		cloth.FakeCollider2D = MainScene.Probe(cloth, "Cloth", Vector3.zero);
		cloth.FakeTransform = cloth.FakeCollider2D.transform;
		// The shower is built like a tool and handed to the cloth as ShowerPrefab; its Water probe
		// sits 150 units below it, and drops spawn 60 below it.
		Shower shower = NewTool<Shower>("shower", "Wash");
		shower.transform.localPosition = new Vector3(300f, 300f);
		shower.FakeCollider = MainScene.Probe(shower, "Water", new Vector3(0f, -150f));
		shower.FakeTransform = shower.FakeCollider.transform;
		shower.Speed = 0.05f;
		shower.RepeatRate = 0.2f;
		shower.BottomShowerBorder = -500f;
		shower.DropsSpawnPoint = Make.Object("Drops", shower.transform, new Vector3(0f, -60f)).transform;
		ShowerDrop drop = Make.Prefab("Effects/Drop").AddComponent<ShowerDrop>();
		drop.Speed = 600f;
		drop.Transform = drop.transform;
		shower.DropPrefab = drop.gameObject;
		cloth.ShowerPrefab = shower.gameObject;
		// The children are hl, Foam and Dirt, so GetChild(1) is the Foam layer; it starts
		// transparent, and the test rubs until its alpha reaches 1.
		GameObject spot = Target(Make.Prefab("Issues/WashSpot"), "Wash", "hl", "Foam", "Dirt");
		spot.transform.GetChild(1).GetComponent<UISprite>().alpha = 0f;
		spot.AddComponent<WashClothIssue>().SwipeAmount = 0.1f;
		s.AddProblem(true, Wash, cloth, spot, WashSpots);
	}

	static void AddTrimmer(MainScene s)
	{
		TrimmingTool trimmer = NewTool<TrimmingTool>(Trimmer, "TrimmingHair");
		trimmer.WorkingZoneCollider = MainScene.Probe(trimmer, "Blade", Vector3.zero);
		trimmer.WorkingZoneTransform = trimmer.WorkingZoneCollider.transform;
		trimmer.FlyDuration = 0.3f;
		GameObject piece = Make.Prefab("Effects/CutHair");
		piece.AddComponent<UISprite>();
		piece.AddComponent<BoxCollider2D>().size = new Vector2(60f, 60f);
		CutedHair cut = piece.AddComponent<CutedHair>();
		// The cut piece carries its own 40 by 40 working zone and the TargetTag of the tray tagged
		// below, so dropping that zone over the tray is what clears a hair in the trimmer test.
		cut.TargetTag = "Tray";
		cut.WorkingZoneCollider = Make.Add<BoxCollider2D>("Zone", piece.transform);
		cut.WorkingZoneCollider.size = new Vector2(40f, 40f);
		cut.WorkingZoneTransform = cut.WorkingZoneCollider.transform;
		trimmer.CutedHairPrefab = piece;
		s.HealingProcess.HairSpriteNames = new[] { "hair_long_0", "hair_long_1" };
		// The tray sits at (600, -300) on the caring screen and is registered in ToolsPositions,
		// where the trimmer test reads it.
		TrayScript tray = Make.Widget<UITexture>("CaringTray", s.CaringScreen.transform, new Vector3(600f, -300f), 200, 200).gameObject.AddComponent<TrayScript>();
		tray.tag = "Tray";
		tray.TweenDuration = 0.2f;
		s.ToolsPositions.CaringTray = tray;
		GameObject hair = Target(Make.Prefab("Issues/TrimmingHair"), "TrimmingHair");
		hair.AddComponent<TrimmingObject>();
		s.AddProblem(true, Trimmer, trimmer, hair, new Vector3(-200f, 200f), new Vector3(200f, 200f));
	}

	static void AddDryer(MainScene s)
	{
		HairDryerTool dryer = NewTool<HairDryerTool>(Dryer, "WetHair");
		dryer.FakeCollider = MainScene.Probe(dryer, "Nozzle", Vector3.zero);
		dryer.FakeTransform = dryer.FakeCollider.transform;
		dryer.Wind = Make.Hidden("Wind", dryer.transform);
		AnimalData bear = s.Bodies[0];
		// DryHair is a hidden sprite on the first body; the Wet targets sit under it at the same
		// two points passed to AddProblem, so each wet patch lies on an issue spot.
		bear.DryHair = Make.Add<UISprite>("DryHair", bear.transform);
		bear.DryHair.gameObject.SetActive(false);
		var spots = new[] { new Vector3(-150f, 0f), new Vector3(150f, 0f) };
		foreach (Vector3 spot in spots)
			Target(Make.Object("Wet", bear.DryHair.transform, spot), "WetHair").AddComponent<DryHairController>().SwipeAmount = 0.1f;
		s.AddProblem(true, Dryer, dryer, Make.Prefab("Issues/DryPlace"), spots);
	}

	static void AddScissors(MainScene s)
	{
		ScissorsTool scissors = NewTool<ScissorsTool>(Scissors, "Nail");
		scissors.WorkingZoneCollider = MainScene.Probe(scissors, "Blades", Vector3.zero);
		scissors.WorkingZoneTransform = scissors.WorkingZoneCollider.transform;
		scissors.NailsTransform = new Transform[4];
		scissors.NailsPrefabNames = MainScene.AnimalNames;
		// The paw close-up: the paw and its shade, then the animal's nails (NailParent's third child).
		NailsController nails = Make.Add<NailsController>("Nails", s.CaringScreen.transform);
		nails.MiniGamePanel = Make.Hidden("PawPanel", nails.transform);
		nails.Widget = nails.MiniGamePanel.AddComponent<UIWidget>();
		s.ToolsPositions.PawSprite = Make.Add<UISprite>("Paw", nails.MiniGamePanel.transform);
		Make.Object("Shade", nails.MiniGamePanel.transform);
		s.ToolsPositions.NailParent = nails.MiniGamePanel;
		s.ToolsPositions.NailsControllerObj = nails;
		GameObject paw = Make.Prefab("Nails/bear");
		paw.tag = "Paw";
		// Four nail targets named 1 to 4, each with the children Full and Clip, with Clip hidden;
		// the four NailsTransform slots match them.
		var spots = new[] { new Vector3(-300f, 0f), new Vector3(-100f, 100f), new Vector3(100f, 100f), new Vector3(300f, 0f) };
		for (int i = 0; i < spots.Length; i++)
			Target(Make.Object((i + 1).ToString(), paw.transform, spots[i]), "Nail", "Full", "Clip").transform.GetChild(1).gameObject.SetActive(false);
		s.AddProblem(true, Scissors, scissors, Make.Prefab("Issues/NailPlace"), spots);
	}

	static void AddBalsam(MainScene s)
	{
		BalsamTool balsam = NewTool<BalsamTool>(Balsam, "Balsam");
		balsam.BottlePrefab = Make.Prefab("Tools/BalsamBottle");
		balsam.BottlePrefab.AddComponent<UISprite>();
		// The drop sprite starts hidden. The spot's child 1, its Layer, starts transparent, like
		// the foam on wash spots.
		balsam.Sprite = Make.Add<UISprite>("Drop", balsam.transform);
		balsam.Sprite.gameObject.SetActive(false);
		GameObject spot = Target(Make.Prefab("Issues/Balsam"), "Balsam");
		spot.transform.GetChild(1).GetComponent<UISprite>().alpha = 0f;
		spot.AddComponent<BalsamIssutObject>().SwipeAmount = 0.25f;
		s.AddProblem(true, Balsam, balsam, spot, new Vector3(-150f, 50f), new Vector3(150f, 50f));
	}
}
