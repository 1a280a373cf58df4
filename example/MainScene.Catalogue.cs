// The inspector data of the round: the animal bodies (Resources AnimalBodys/<name>, with a spot set for each
// problem), the problems of WoundsGenerationSystem (a tool prefab and the wound prefab it works on) and the ill
// catalogue of HealingData. Small on purpose; AddProblem and AddIll let a test add its own.
//   Healing: 0 thermometer on a fever spot (hold, diagnostic), 1 band-aid on two cuts (drop).
//   Caring: 0 sponge on two dirt spots, 1 comb on three hair patches (it makes them itself), 2 tooth brush on
//   the teeth, 3 ear stick on an ear (hold).
//   Ills: 0 fever (diagnosis by thermometer, then band-aid); 1 to 14 cut<k> (band-aid), so that
//   GenerateDiffNumbers has its 15. The predefined table gives each animal ill 0, 1, 2 on its rounds 0, 1, 2.
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class MainScene
{
	static readonly Vector3[] HairSpots = { new Vector3(-200f, 260f), new Vector3(0f, 300f), new Vector3(200f, 260f) };

	/// <summary>The body prefab of each animal, by animal id.</summary>
	public List<AnimalData> Bodies = new List<AnimalData>();
	/// <summary>Problem indexes (WoundsList: Thermometer, BandAid; IssuesList: the others) and the fever ill.</summary>
	public int Thermometer, BandAid, Sponge, Comb, ToothBrush, EarStick, Fever;

	/// <summary>A tool prefab (Resources Tools/name): its sprite, a collider to pick it up by, child 0 the "done"
	/// marker shown when its work is over, and its script T working on objects tagged targetTag.</summary>
	public static T NewTool<T>(string name, string targetTag) where T : BaseTool
	{
		GameObject go = Make.Prefab("Tools/" + name);
		Make.Hidden("Done", go.transform).AddComponent<UISprite>();
		UISprite sprite = go.AddComponent<UISprite>();
		sprite.spriteName = name;
		sprite.depth = 10;
		go.AddComponent<BoxCollider2D>().size = new Vector2(100f, 100f);
		T tool = go.AddComponent<T>();
		tool.TargetTag = targetTag;
		tool.Sprite = sprite;
		return tool;
	}

	/// <summary>A point of the tool that must touch the target (a working zone, a tip): a child with a small box.</summary>
	public static BoxCollider2D Probe(BaseTool tool, string name, Vector3 pos)
	{
		BoxCollider2D box = Make.Add<BoxCollider2D>(name, tool.transform, pos);
		box.size = new Vector2(40f, 40f);
		return box;
	}

	/// <summary>A wound or issue prefab (Resources path): a sprite with a collider, tagged as its tool's target,
	/// child 0 the "hl" highlight shown while the tool is held.</summary>
	public static GameObject NewWound(string path, string tag)
	{
		GameObject go = Make.Prefab(path);
		go.tag = tag;
		UISprite sprite = go.AddComponent<UISprite>();
		sprite.width = sprite.height = 80;
		sprite.depth = 5;
		go.AddComponent<BoxCollider2D>().size = new Vector2(80f, 80f);
		Make.Hidden("hl", go.transform).AddComponent<UISprite>();
		return go;
	}

	/// <summary>Adds a problem, a tool prefab and the wound prefab it works on, to the healing list (or the caring
	/// list when care is set), with the wound's spots (local positions on the animal) on every body; the tool's
	/// ToolId becomes its index, and a caring tool's name goes to CaringToolsNames. Returns the index, which an
	/// ill's step names. At most 6 spots (HealingProcess.Wounds); with more than 4 caring problems the round
	/// picks 4 of them at random.</summary>
	public int AddProblem(bool care, string name, BaseTool tool, GameObject wound, params Vector3[] spots)
	{
		var problem = new WoundsGenerationSystem.Problem
		{
			WoundName = name, Prefab = wound, Tool = tool.gameObject, ToolSprites = new string[4], AnalyticSpriteNames = new string[4]
		};
		for (int i = 0; i < 4; i++)
			problem.ToolSprites[i] = problem.AnalyticSpriteNames[i] = name + "_" + i;
		foreach (AnimalData body in Bodies)
		{
			var set = new AnimalData.NewSpots { Name = name, SpotsArray = new Transform[spots.Length] };
			for (int j = 0; j < spots.Length; j++)
				set.SpotsArray[j] = Make.Object(name + j, body.transform.Find("Spots"), spots[j]).transform;
			if (care) body.IssuesSpots = Make.Append(body.IssuesSpots, set);
			else body.WoundsSpots = Make.Append(body.WoundsSpots, set);
		}
		if (!care)
		{
			Generator.WoundsList = Make.Append(Generator.WoundsList, problem);
			return tool.ToolId = Generator.WoundsList.Length - 1;
		}
		Generator.IssuesList = Make.Append(Generator.IssuesList, problem);
		HealingProcess.CaringToolsNames = Make.Append(HealingProcess.CaringToolsNames, name);
		return tool.ToolId = Generator.IssuesList.Length - 1;
	}

	/// <summary>Adds an ill to HealingData.IllData: its steps in order, each a step name (for analytics) and the
	/// healing problem that treats it. Step 0 of an ill is its diagnosis (the code spawns step-0 tools only for
	/// diagnostic ills, and the treatment of the others from step 1): with diagnostic set the first step given is
	/// the diagnosis; without, step 0 is left empty and the ill starts at step 1. sprite is its icon, at least 6
	/// characters ("ill_" and two letters). Returns its index. To give animal k this ill on its first visit, put
	/// the index in Csv.PredefinedIlls[k].Steps[0].ills during setup.</summary>
	public int AddIll(string name, string sprite, bool diagnostic, params (string step, int problem)[] steps)
	{
		var illSteps = Array.ConvertAll(steps, s => new HealingData.Ill.IllStep { StepName = s.step, WoundAndToolIndex = s.problem });
		if (!diagnostic)
			illSteps = Make.Prepend(new HealingData.Ill.IllStep { StepName = "", WoundAndToolIndex = -1 }, illSteps);
		HealingData.IllData = Make.Append(HealingData.IllData, new HealingData.Ill(name, illSteps, diagnostic ? 0 : 1, diagnostic, sprite));
		return HealingData.IllData.Length - 1;
	}

	void BuildCatalogue()
	{
		HealingProcess.StarsAnimation = Make.Prefab("Effects/Stars");
		HealingProcess.StarsAnimation.AddComponent<UISprite>();
		Foam.Foam = Make.Prefab("Effects/Foam");
		Foam.Foam.AddComponent<UISprite>();
		Foam.SpriteNames = new[] { "foam_0", "foam_1" };
		foreach (string name in AnimalNames)
		{
			Bodies.Add(NewBody(name));
			GameObject happy = Make.Prefab("CongratzAnimalPrefabs/" + name);
			happy.AddComponent<UITexture>().mainTexture = Make.Blank;
			foreach (string part in new[] { "Sad", "Bandage", "Scarf" })
				Make.Object(part, happy.transform);
		}
		Generator.WoundsList = new WoundsGenerationSystem.Problem[0];
		Generator.IssuesList = new WoundsGenerationSystem.Problem[0];

		ThermometrTool th = NewTool<ThermometrTool>("thermometer", "Fever");
		th.Collider = th.GetComponent<BoxCollider2D>();
		th.FakeCollider = Probe(th, "Tip", Vector3.zero);
		th.FakeTransform = th.FakeCollider.transform;
		th.Indicator = Make.Add<UISprite>("Indicator", th.transform);
		th.SideThermo = Make.Prefab("Tools/SideThermo");
		Make.Add<UITexture>("Scale", th.SideThermo.transform);
		th.HoldTime = 1.5f;
		Grab(ref th.GrabOffset, ref th.TweenTime);
		Thermometer = AddProblem(false, "thermometer", th, NewWound("Wounds/Fever", "Fever"), new Vector3(0f, 60f));

		BandAidTool ba = NewTool<BandAidTool>("band_aid", "Cut");
		ba.WorkingZoneCollider = Probe(ba, "WorkingZone", Vector3.zero);
		ba.WorkingZoneTransform = ba.WorkingZoneCollider.transform;
		ba.BadgePrefab = Make.Prefab("Tools/Badge");
		ba.BadgePrefab.AddComponent<UISprite>();
		Grab(ref ba.GrabOffset, ref ba.TweenTime);
		BandAid = AddProblem(false, "band_aid", ba, NewWound("Wounds/Cut", "Cut"), new Vector3(-160f, -120f), new Vector3(160f, -120f));
		Generator.WoundsList[BandAid].IsInAidBag = true;

		SpongeTool sp = NewTool<SpongeTool>("sponge", "Dirt");
		sp.Collider = sp.GetComponent<BoxCollider2D>();
		sp.PositionThreshold = 5f;
		sp.Rotation = 20f;
		Grab(ref sp.GrabOffset, ref sp.TweenTime);
		GameObject dirt = NewWound("Wounds/Dirt", "Dirt");
		Make.Add<UISprite>("Mud", dirt.transform);
		dirt.AddComponent<DirtScript>().SwipeAmount = 0.25f;
		Sponge = AddProblem(true, "sponge", sp, dirt, new Vector3(-160f, -260f), new Vector3(160f, -260f));

		// The comb makes its own hair patches (Resources Hair/Hair<i> at the body's HairPosition) 0.2 s after it
		// appears; its spots only hold places until then, so that the caring screen's check finds it work.
		CombTool cb = NewTool<CombTool>("comb", "Hair");
		cb.Collider = cb.GetComponent<BoxCollider2D>();
		cb.PositionThreshold = 5f;
		Grab(ref cb.GrabOffset, ref cb.TweenTime);
		for (int i = 0; i < HairSpots.Length; i++)
		{
			HairScript hair = NewWound("Hair/Hair" + i, "Hair").AddComponent<HairScript>();
			hair.SwipeAmount = 25;
			hair.Sprites = new[] { "hair_1", "hair_2", "hair_3", "hair_4" };
		}
		Comb = AddProblem(true, "comb", cb, Make.Prefab("Issues/HairPlace"), HairSpots);

		ToothBrushTool tb = NewTool<ToothBrushTool>("tooth_brush", "Teeth");
		tb.Collider = tb.GetComponent<BoxCollider2D>();
		tb.FoamPrefab = Foam.Foam;
		tb.FoamScale = 1f;
		tb.FoamDelay = 0.5f;
		tb.FoamHorisontalShift = tb.FoamVerticalShift = 20f;
		tb.FoamRate = 1;
		tb.PositionThreshold = 5f;
		tb.Rotation = 30f;
		tb.SwipeAmount = 0.1f;
		tb.Indicator = Make.Add<UISprite>("Indicator", tb.transform);
		tb.Indicator.fillAmount = 0f;
		tb.IndicatorGameObject = tb.Indicator.gameObject;
		tb.IndicatorGameObject.SetActive(false);
		Grab(ref tb.GrabOffset, ref tb.TweenTime);
		GameObject teeth = NewWound("Wounds/Teeth", "Teeth");
		teeth.AddComponent<ToothBrushWound>();
		ToothBrush = AddProblem(true, "tooth_brush", tb, teeth, new Vector3(0f, 130f));

		CareEarStickTool es = NewTool<CareEarStickTool>("ear_stick", "Ear");
		es.Collider = es.GetComponent<BoxCollider2D>();
		es.FakeCollider = Probe(es, "Tip", Vector3.zero);
		es.FakeTransform = es.FakeCollider.transform;
		es.FakeCollider2 = Probe(es, "OtherTip", new Vector3(0f, -40f));
		es.FakeTransform2 = es.FakeCollider2.transform;
		es.Indicator = Make.Add<UISprite>("Indicator", es.transform);
		es.HoldTime = 1.5f;
		es.Speed = 1f;
		Grab(ref es.GrabOffset, ref es.TweenTime);
		EarStick = AddProblem(true, "ear_stick", es, NewWound("Wounds/Ear", "Ear"), new Vector3(260f, 330f));

		HealingData.IllData = new HealingData.Ill[0];
		Fever = AddIll("fever", "ill_fever", true, ("thermometer", Thermometer), ("band_aid", BandAid));
		for (int k = 1; k < 15; k++)
			AddIll("cut" + k, "ill_cut", false, ("band_aid", BandAid));
		Chest.Drops = new[] { new ChestScript.CustomizationSprite { ToolIndex = BandAid, SpriteNames = new[] { "band_aid_1", "band_aid_2" } } };
	}

	/// <summary>A picked-up tool rises 30 pixels in 0.1 s.</summary>
	static void Grab(ref Vector3 offset, ref float time)
	{
		offset = new Vector3(0f, 30f);
		time = 0.1f;
	}

	AnimalData NewBody(string name)
	{
		GameObject go = Make.Prefab("AnimalBodys/" + name);
		Transform t = go.transform;
		UITexture picture = go.AddComponent<UITexture>();
		picture.mainTexture = Make.Blank;
		picture.width = 600;
		picture.height = 800;
		picture.depth = 1;
		AnimalData d = go.AddComponent<AnimalData>();
		d.WoundParent = Make.Object("Wounds", t).transform;
		d.IssueParent = Make.Object("Issues", t).transform;
		Transform spots = Make.Object("Spots", t).transform;
		d.WoundsSpots = d.IssuesSpots = new AnimalData.NewSpots[0];
		d.BannedCareTools = new int[0];
		d.HairPosition = Array.ConvertAll(HairSpots, p => Make.Object("HairSpot", spots, p).transform);
		d.PainFace = Face("PainFace", t);
		d.OpenMouthFace = Face("OpenMouthFace", t);
		EyesComponent eyes = Make.Add<EyesComponent>("Eyes", t, new Vector3(0f, 220f));
		eyes.Pupils = new[] { Make.Object("PupilL", eyes.transform, new Vector3(-60f, 0f)).transform, Make.Object("PupilR", eyes.transform, new Vector3(60f, 0f)).transform };
		eyes.RotatePoints = new[] { Make.Object("CentreL", eyes.transform, new Vector3(-60f, 0f)).transform, Make.Object("CentreR", eyes.transform, new Vector3(60f, 0f)).transform };
		d.Eyes = eyes.gameObject;
		d.HealingPosition = d.CaringPosition = new Vector3(100f, -40f);
		d.HealingPostament = Make.Hidden("HealingStand", t, new Vector3(0f, -380f));
		d.CaringPostament = Make.Hidden("CaringStand", t, new Vector3(0f, -380f));
		d.Bones = Make.Add<UITexture>("Bones", t);
		d.Bones.gameObject.SetActive(false);
		return d;
	}

	static GameObject Face(string name, Transform body)
	{
		UISprite face = Make.Add<UISprite>(name, body, new Vector3(0f, 140f));
		face.alpha = 0f;
		return face.gameObject;
	}
}
