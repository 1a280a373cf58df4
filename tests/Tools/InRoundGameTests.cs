using System.Linq;
using UnityEngine;
using Xunit;

public class InRoundGameTests
{
	static GameObject Germ(string name, BacteriaScript.BacteriaType type)
	{
		GameObject g = Make.Prefab("Bacteria/" + name);
		UISprite sprite = g.AddComponent<UISprite>();
		sprite.spriteName = name;
		sprite.depth = 50;
		BacteriaScript b = g.AddComponent<BacteriaScript>();
		b.Type = type;
		b.Transform = g.transform;
		b.Sprite = sprite;
		b.Rigidbody2D = g.AddComponent<Rigidbody2D>();
		b.Collider = g.AddComponent<BoxCollider2D>();
		b.Collider.size = new Vector2(60f, 60f);
		b.Collider.isTrigger = true;
		b.Collider.enabled = false;
		b.BigSpriteName = "big_" + type;
		b.Speed = 1f;
		b.SwipeTreshold = 20f;
		b.Tail = Make.Hidden("Tail", g.transform);
		b.TailTransform = b.Tail.transform;
		return g;
	}

	public static int Bacteria(MainScene m)
	{
		BacteriaTool t = Kit.Tool<BacteriaTool>("bacteria", "Mouth");
		t.BacteriaPrefabPath = "Bacteria/Game";
		BacteriaController game = Make.Prefab(t.BacteriaPrefabPath).AddComponent<BacteriaController>();
		game.Parent = Make.Object("Field", game.transform, new Vector3(750f, 0f));
		game.Bacteries = Enumerable.Range(0, 5).Select(i => Germ("germ" + i, (BacteriaScript.BacteriaType)i)).ToArray();
		game.BigBacteriaPrefab = Germ("big", BacteriaScript.BacteriaType.Border);
		BacteriaExplosionScript burst = Make.Prefab("Bacteria/Burst").AddComponent<BacteriaExplosionScript>();
		burst.Parts = new[] { Make.Add<UISprite>("Part", burst.transform), Make.Add<UISprite>("Part", burst.transform) };
		game.Explosion = burst.gameObject;
		return Kit.Problem(m, t, Kit.Wound("Mouth", "Mouth"), new Vector3(0f, 60f));
	}

	static GameObject Louse(int level)
	{
		GameObject g = Make.Prefab("Louses/Louse" + level);
		g.AddComponent<UISprite>().depth = 60;
		LouseScript l = g.AddComponent<LouseScript>();
		l.Lifes = level + 1;
		l.Louse = g.transform;
		Make.Object("Shadow", g.transform);
		l.LouseSpriteTransform = Make.Object("Sprite", g.transform).transform;
		l.Explosion = Make.Hidden("Explosion", g.transform);
		l.Collider = g.AddComponent<BoxCollider2D>();
		l.Collider.size = new Vector2(80f, 80f);
		l.BarrelRoll = g.AddComponent<Animation>();
		l.Speed = 20f;
		g.AddComponent<UITap>().KekEvent = new UnityEngine.Events.UnityEvent();
		return g;
	}

	/// <summary>The bugs' panel is child 1 of the bitten spot, shown by the magnifier.</summary>
	public static int Magnifier(MainScene m)
	{
		MagnifierTool t = Kit.Tool<MagnifierTool>("magnifier", "Bugs");
		t.FakeCollider = t.transform.Find("Tip").GetComponent<BoxCollider2D>();
		GameObject spot = MainScene.NewWound("Wounds/Bugs", "Bugs");
		GameObject panel = Make.Hidden("BugPanel", spot.transform);
		panel.AddComponent<UITexture>();
		LousesController bugs = panel.AddComponent<LousesController>();
		bugs.LouseSpot = spot.transform;
		bugs.BackgroundNames = MainScene.AnimalNames;
		bugs.BigLoupesNames = new[] { "loupe" };
		bugs.Loupe = Make.Add<UITexture>("Loupe", panel.transform);
		bugs.LousePrefabs = new[] { Louse(0), Louse(1), Louse(2) };
		bugs.SpawnParent = Make.Object("Bugs", panel.transform);
		bugs.SpawnSpots = new[] { -400f, -200f, 0f, 200f, 400f }
			.Select(x => new LousesController.Spots { Spot = new Vector3(x, 0f), IsAvailable = true }).ToArray();
		Kit.Set(bugs, "mPanel", panel);
		return Kit.Problem(m, t, spot, new Vector3(0f, 200f));
	}

	// The germ tool dropped on the open mouth starts the germ game in place of the animal; a germ flicked onto
	// one of its colour merges with it, the last merge of a colour bursts; with no colour left to merge the mouth is
	// healed and the animal back.
	[Fact]
	public void GermsFlickedTogetherHealTheMouth()
	{
		MainScene s = ToolScene.Start(0, false, Bacteria);
		Random.seed = 5;
		BacteriaTool t = ToolScene.Tool<BacteriaTool>();
		GameObject animal = s.HealingProcess.GetCurrentAnimalData().gameObject;
		Player.Drag(t.gameObject, ToolScene.Wounds().Single().position);
		Assert.Equal(1f, s.HealingProcess.GetCurrentOpenMouthFace().GetComponent<UISprite>().alpha);
		Player.Release();
		BacteriaController game = s.ToolsPositions.ToolParent.GetComponentInChildren<BacteriaController>();
		Assert.False(animal.activeSelf);
		Player.Step();
		Assert.Equal(15, game._bacteries.Count);
		Player.Wait(1f);
		for (int c = 0, tries = 0; c < 5 && tries < 30; tries++)
		{
			BacteriaScript[] same = game ? game._bacteries.Where(b => (int)b.Type == c).ToArray() : new BacteriaScript[0];
			if (same.Length < 2) { c++; continue; }
			Vector2 aim = same[1].transform.position - same[0].transform.position;
			Player.Press(same[0].gameObject);
			Player.MoveBy(aim + same[1].Rigidbody2D.velocity * 1.1f - same[0].Rigidbody2D.velocity * 0.1f, 0.1f);
			Player.Release();
			Player.Wait(2f);
		}
		Assert.True(game == null);
		Assert.True(animal.activeSelf);
		Kit.AssertDone(s, t, "bacteria");
	}

	// The magnifier over the bitten spot shows the bugs, bug i of level i at most (the level is the count of
	// finished games, up to the last level); each tap takes a life, and when all are squashed the spot is healed and
	// one more game counted (the count stays at the number of levels).
	[Theory]
	[InlineData(1, 1, 2)]
	[InlineData(3, 2, 3)]
	public void BugsFoundWithTheMagnifierAreSquashed(int games, int level, int counted)
	{
		MainScene s = ToolScene.Start(0, false, Magnifier);
		PlayerPrefs.SetInt("louse_minigame_cycles_counter", games);
		MagnifierTool t = ToolScene.Tool<MagnifierTool>();
		Transform spot = ToolScene.Wounds().Single();
		LousesController bugs = spot.GetChild(1).GetComponent<LousesController>();
		Player.Drag(t.gameObject, spot.position);
		Assert.True(bugs.gameObject.activeSelf);
		Player.Release();
		LouseScript[] louses = bugs.SpawnParent.GetComponentsInChildren<LouseScript>();
		Assert.InRange(louses.Length, 3, 4);
		Assert.Equal(Enumerable.Range(0, louses.Length).Select(i => System.Math.Min(i, level) + 1), louses.Select(l => l.Lifes));
		Assert.Equal("healing_bee_flying", Kit.Sfx(s));
		foreach (LouseScript l in louses)
		{
			Assert.Single(ToolScene.Wounds());
			for (int lifes = l.Lifes - 1; lifes > 0; lifes--)
			{
				Player.Click(l.gameObject);
				Assert.Equal(lifes, l.Lifes);
				Assert.False(l.Explosion.activeSelf);
			}
			Player.Click(l.gameObject);
			Assert.True(l.Explosion.activeSelf);
			Assert.False(l.Collider.enabled);
		}
		Kit.AssertDone(s, t, "magnifier");
		Assert.Equal(counted, PlayerPrefs.GetInt("louse_minigame_cycles_counter"));
	}
}
