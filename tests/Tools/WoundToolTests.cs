using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class WoundToolTests
{
	// The plaster of the catalogue, with its Christmas look for animal 7.
	static int Plaster(MainScene m)
	{
		var t = m.Generator.WoundsList[m.BandAid].Tool.GetComponent<BandAidTool>();
		t.PatchSpriteName = "santa_patch";
		return m.BandAid;
	}

	// A bandage or a cast: it fades in pieces (Resources Bandages/<animal>/Band<i>, Casts/.../Cast<i>) put on the
	// spots tagged Sprain.
	static int Wrap(MainScene m, bool cast)
	{
		string name = cast ? "cast" : "bandage";
		dynamic t = cast ? MainScene.NewTool<CastTool>(name, "Wrap") : (BaseTool)MainScene.NewTool<BandageTool>(name, "Wrap");
		t.Collider = ((BaseTool)t).GetComponent<BoxCollider2D>();
		t.FakeTag = "Sprain";
		t.PrefabsFolderName = MainScene.AnimalNames;
		t.PositionThreshold = 5f;
		ToolScene.Lift(t);
		for (int i = 0; i < 2; i++)
		{
			GameObject piece = MainScene.NewWound(cast ? "Casts/bear/Cast" + i : "Bandages/bear/Band" + i, "Wrap");
			UISprite sprite = piece.GetComponent<UISprite>();
			sprite.alpha = 0f;
			if (cast) piece.AddComponent<CastObjectScript>().Sprite = sprite;
			else piece.AddComponent<BandageObjectScript>().Sprite = sprite;
		}
		return m.AddProblem(false, name, (BaseTool)t, MainScene.NewWound("Wounds/Sprain", "Sprain"), new Vector3(-100f, -150f), new Vector3(100f, -150f));
	}

	// Cotton on a bruise: child 1 the mark (its look picked by the given script), child 2 the antiseptic spot.
	static int Cotton(MainScene m, Type look)
	{
		var t = MainScene.NewTool<CottonTool>("cotton", "Bruise");
		t.Collider = t.GetComponent<BoxCollider2D>();
		t.gameObject.AddComponent<SetWad>();
		t.PositionThreshold = 5f;
		t.Offset = new Vector3(0f, 30f);
		t.TweenTime = 0.1f;
		t.BottlePrefab = Make.Prefab("Tools/Bottle");
		t.BottlePrefab.AddComponent<UISprite>();
		t.BottlePosition = new Vector3(0f, -100f);
		GameObject bruise = MainScene.NewWound("Wounds/Bruise", "Bruise");
		Make.Add<UISprite>("Mark", bruise.transform).gameObject.AddComponent(look);
		UISprite spot = Make.Add<UISprite>("Spot", bruise.transform);
		spot.alpha = 0f;
		spot.gameObject.AddComponent<Deactivate>();
		bruise.AddComponent<BruiseScript>().SwipeAmount = 0.1f;
		return m.AddProblem(false, "cotton", t, bruise, new Vector3(0f, -150f));
	}

	// The salve jar, and the hand that comes out of it to rub the salve in.
	static int Salve(MainScene m)
	{
		var t = MainScene.NewTool<SalveTool>("salve", "Salve");
		t.Collider = t.GetComponent<BoxCollider2D>();
		ToolScene.Lift(t);
		GameObject hand = Make.Hidden("Hand", t.transform);
		Make.Hidden("Done", hand.transform);
		var h = hand.AddComponent<SalveHandTool>();
		h.Sprite = hand.AddComponent<UISprite>();
		h.Sprite.depth = 10;
		h.Collider = hand.AddComponent<BoxCollider2D>();
		h.Collider.size = new Vector2(100f, 100f);
		h.TargetTag = "Salve";
		h.PositionThreshold = 5f;
		h.SwipeAmount = 0.25f;
		ToolScene.Lift(h);
		t.HandTool = hand.transform;
		GameObject wound = MainScene.NewWound("Wounds/Salve", "Salve");
		Make.Add<UISprite>("Rash", wound.transform);
		UISprite salve = wound.GetComponent<UISprite>();
		salve.enabled = false;
		wound.AddComponent<SalveSwipingWound>().Widget = salve;
		return m.AddProblem(false, "salve", t, wound, new Vector3(0f, -150f));
	}

	// Tweezers, and the tray that slides in to take the splinters.
	static int Tweezers(MainScene m)
	{
		var t = MainScene.NewTool<TweezersTool>("tweezers", "Splinter");
		t.Collider = t.GetComponent<BoxCollider2D>();
		t.WorkingZoneCollider = MainScene.Probe(t, "Tip", new Vector3(0f, -40f));
		t.WorkingZoneTransform = t.WorkingZoneCollider.transform;
		t.SplinterOffset = new Vector2(0f, -40f);
		t.TrayTag = "Tray";
		ToolScene.Lift(t);
		UITexture tray = Make.Widget<UITexture>("Tray", m.HealingScreen.transform, new Vector3(600f, -300f), 300, 150, 5);
		tray.tag = "Tray";
		m.ToolsPositions.Tray = tray.gameObject.AddComponent<TrayScript>();
		m.ToolsPositions.Tray.TweenDuration = 0.3f;
		return m.AddProblem(false, "tweezers", t, MainScene.NewWound("Wounds/Splinter", "Splinter"), new Vector3(-100f, -150f), new Vector3(100f, -150f));
	}

	// The plaster dropped on each cut sticks a badge of its look there and heals it.
	[Theory]
	[InlineData(0, "band_aid")]
	[InlineData(7, "santa_patch")]
	public void PlasterDroppedOnEachCutHealsIt(int animal, string look)
	{
		ToolScene.Start(animal, false, Plaster);
		var t = ToolScene.Tool<BandAidTool>();
		foreach (Transform cut in ToolScene.Wounds())
		{
			Player.Drag(t.gameObject, cut.position, t.WorkingZoneTransform);
			Player.Release();
			Assert.DoesNotContain(cut, ToolScene.Wounds());
			UISprite badge = cut.GetComponentsInChildren<UISprite>().Single(b => b.name.StartsWith("Badge"));
			Assert.Equal(look, badge.spriteName);
			Assert.Equal(0.5f, badge.transform.localScale.x);
			Player.Wait(0.2f);
		}
		Assert.True(ToolScene.Completed("band_aid"));
		Player.Wait(0.5f);
		Assert.True(t == null);
		Assert.Empty(EngineHost.Errors);
	}

	// The bandage and the cast rubbed over each spot fade a piece in; a full one heals the spot.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void BandageOrCastRubbedOnEachSpotHealsIt(bool cast)
	{
		ToolScene.Start(0, false, m => Wrap(m, cast));
		Player.Wait(0.3f);
		var t = ToolScene.Tool<BaseTool>();
		GameObject[] pieces = GameObject.FindGameObjectsWithTag("Wrap");
		Assert.Equal(2, pieces.Length);
		foreach (GameObject piece in pieces)
		{
			UISprite sprite = piece.GetComponent<UISprite>();
			Player.Drag(t.gameObject, piece.transform.position);
			// Holding still does not count.
			Player.Step();
			float alpha = sprite.alpha;
			Player.Wait(0.3f);
			Assert.Equal(alpha, sprite.alpha);
			Assert.True(Player.Rub(() => sprite.alpha >= 1f, 3f));
			Player.Release();
		}
		Assert.True(ToolScene.Completed(cast ? "cast" : "bandage"));
		Player.Wait(1f);
		Assert.True(t == null);
		// The rubbed pieces go; healed copies, untagged and untouchable, stay on the spots.
		Assert.All(pieces, p => Assert.False(p.activeSelf));
		var healed = UnityEngine.Object.FindObjectsOfType<UISprite>().Where(w => w.name.StartsWith(cast ? "Cast" : "Band") && w.gameObject.activeSelf).ToArray();
		Assert.Equal(2, healed.Length);
		Assert.All(healed, w => Assert.True(w.tag == "Untagged" && w.alpha == 1f && !w.GetComponent<BoxCollider2D>().enabled));
		Assert.Empty(EngineHost.Errors);
	}

	// Cotton rubbed on a bruise fades it while the antiseptic of the wad (green, or iodine for wad 3) comes
	// in; the cotton then flies home and frees the home button for the rest of the round.
	[Theory]
	[InlineData(typeof(RandomBruise), 0, "b_[456]")]
	[InlineData(typeof(RandomCut), 0, "b_[12]")]
	[InlineData(typeof(NewRandomBruise), 2, "bump_3")]
	public void CottonRubbedOnABruiseHealsIt(Type look, int animal, string mark)
	{
		MainScene s = ToolScene.Start(animal, false, m => Cotton(m, look), m => m.BandAid);
		var t = ToolScene.Tool<CottonTool>();
		Transform bruise = ToolScene.Wounds().Single();
		Assert.Matches("^" + mark + "$", bruise.GetChild(1).GetComponent<UISprite>().spriteName);
		Assert.Equal("cotton_0", t.Bottle.GetComponent<UISprite>().spriteName);
		UISprite spot = bruise.GetChild(2).GetComponent<UISprite>();
		Player.Drag(t.gameObject, bruise.position);
		Assert.True(Player.Rub(() => ToolScene.Completed("cotton"), 3f));
		Assert.True(bruise.GetChild(1).GetComponent<UISprite>().alpha <= 0f);
		Assert.True(spot.alpha >= 0.99f);
		Assert.Equal(t.Sprite.spriteName == "w_3" ? "iodium" : "green", spot.spriteName);
		Assert.Same(s.ToolsPositions.ToolParent.transform, spot.transform.parent);
		Assert.True(s.HealingProcess.HomeButtonBlocker);
		Player.Release();
		Player.Wait(1.1f);
		Assert.True(t == null);
		Assert.False(bruise.gameObject.activeSelf);
		Assert.NotEmpty(ToolScene.Wounds(1));
		Assert.False(s.HealingProcess.HomeButtonBlocker);
		Assert.Empty(EngineHost.Errors);
	}

	// The salve touched to the spot puts salve there and hands over to a hand, which rubs it in.
	[Fact]
	public void SalveAppliedThenRubbedInHealsTheSpot()
	{
		ToolScene.Start(0, false, Salve);
		var t = ToolScene.Tool<SalveTool>();
		Transform wound = ToolScene.Wounds().Single();
		var hand = t.HandTool.GetComponent<SalveHandTool>();
		Vector3 home = t.transform.position;
		Player.Drag(t.gameObject, wound.position);
		Player.Release();
		Assert.True(wound.GetComponent<UISprite>().enabled);
		Assert.True(hand.gameObject.activeInHierarchy);
		Assert.Equal(home, hand.transform.position);
		Assert.Equal(0, hand.WoundHealIndex);
		Player.Wait(1f);
		Assert.True(t == null);
		Assert.Single(ToolScene.Wounds());
		Player.Drag(hand.gameObject, wound.position);
		Assert.True(Player.Rub(() => ToolScene.Completed("salve"), 3f));
		Assert.True(wound.GetComponent<UISprite>().alpha <= 0f);
		Player.Release();
		Player.Wait(1f);
		Assert.True(hand == null);
		Assert.Empty(EngineHost.Errors);
	}

	// Tweezers pull each splinter out and drop it in the tray, which slides in for it; a splinter let go of
	// away from the tray goes back in its place.
	[Fact]
	public void TweezersCarryEachSplinterToTheTray()
	{
		MainScene s = ToolScene.Start(0, false, Tweezers);
		var t = ToolScene.Tool<TweezersTool>();
		Transform tray = s.ToolsPositions.Tray.transform;
		Vector3 shut = tray.position;
		Transform[] splinters = ToolScene.Wounds();
		Vector3 place = splinters[0].localPosition;
		Player.Drag(t.gameObject, splinters[0].position, t.WorkingZoneTransform);
		Assert.Same(t.transform, splinters[0].parent);
		Player.MoveBy(new Vector3(0f, 300f));
		Player.Release();
		Player.Wait(0.5f);
		Assert.Equal(place, splinters[0].localPosition);
		Assert.True(splinters[0].GetComponent<Collider2D>().enabled);
		Assert.Equal(shut, tray.position);
		foreach (Transform splinter in splinters)
		{
			Player.Drag(t.gameObject, splinter.position, t.WorkingZoneTransform);
			Player.Wait(0.3f);
			Assert.Equal(shut.x + 300f, tray.position.x, 1f);
			Player.MoveBy(tray.position - t.WorkingZoneTransform.position);
			Assert.Same(tray, splinter.parent);
			Assert.DoesNotContain(splinter, ToolScene.Wounds());
			Player.Release();
			Player.Wait(0.5f);
			Assert.True(splinter == null);
			Assert.Equal(shut, tray.position);
		}
		Assert.True(ToolScene.Completed("tweezers"));
		Assert.True(t == null);
		Assert.Empty(EngineHost.Errors);
	}

	// A tool released away from its target heals nothing and goes back to its place.
	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	[InlineData(5)]
	public void ToolReleasedAwayHealsNothing(int tool)
	{
		Func<MainScene, int>[] problems = { Plaster, m => Wrap(m, false), m => Wrap(m, true), m => Cotton(m, typeof(RandomBruise)), Salve, Tweezers };
		ToolScene.Start(0, false, problems[tool]);
		Player.Wait(0.3f);
		var t = ToolScene.Tool<BaseTool>();
		int wounds = ToolScene.Wounds().Length;
		Player.Drag(t.gameObject, ToolScene.Away);
		Player.Rub(() => false, 1f);
		Player.Release();
		Player.Wait(0.5f);
		Assert.Equal(wounds, ToolScene.Wounds().Length);
		Assert.True(Vector3.Distance(t.SpawnPosition, t.transform.position) < 1f);
		Assert.Empty(EngineHost.Errors);
	}
}
