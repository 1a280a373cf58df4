using System.Linq;
using UnityEngine;
using Xunit;

public class WarmthToolTests
{
	static readonly Vector3 Back = new Vector3(0f, -100f);

	public static int Warmer(MainScene m)
	{
		WarmerTool t = Kit.Tool<WarmerTool>("warmer", "Chest");
		t.WarmerPrefab = Make.Prefab("Tools/HeatPad");
		t.WarmerPrefab.AddComponent<UISprite>();
		foreach (AnimalData b in m.Bodies) b.WarmerPosition = new Vector3(0f, -150f);
		return Kit.Problem(m, t, Kit.Wound("Chest", "Chest"), Back);
	}

	public static int Mustard(MainScene m)
	{
		MustardTool t = Kit.Tool<MustardTool>("mustard", "Back");
		t.MustardPrefab = Make.Prefab("Tools/MustardPlaster");
		t.MustardPrefab.AddComponent<UISprite>();
		return Kit.Problem(m, t, Kit.Wound("Back", "Back"), new Vector3(-100f, -100f), new Vector3(100f, -100f));
	}

	public static int Pot(MainScene m)
	{
		PotTool t = Kit.Tool<PotTool>("pot", "Back");
		t.PotPrefab = Make.Prefab("Tools/CuppingPot");
		t.PotPrefab.AddComponent<UISprite>();
		t.PotsSpriteNames = new[] { "pot_0", "pot_1", "pot_2", "pot_3" };
		return Kit.Problem(m, t, Kit.Wound("Back", "Back"), Back);
	}

	public static int Hand(MainScene m)
	{
		HandTool t = Kit.Tool<HandTool>("hand", "Tummy");
		t.SwipeAmount = 0.25f;
		t.OnSprite = "hand_on";
		t.OffSprite = "hand_off";
		t.Rotation = 15f;
		GameObject tummy = Kit.Wound("Tummy", "Tummy");
		tummy.AddComponent<StomachScript>().Sprite = tummy.transform.GetChild(1).GetComponent<UISprite>();
		return Kit.Problem(m, t, tummy, Back);
	}

	// The heat pad dropped on the chest leaves a pad at the animal's warmer place (turned for animals 9 and
	// 10, half size for 10) and heals it.
	[Theory]
	[InlineData(0, 0f, 1f)]
	[InlineData(9, 335f, 1f)]
	[InlineData(10, 20f, 0.5f)]
	public void HeatPadDroppedOnTheChestLeavesAPad(int animal, float angle, float scale)
	{
		MainScene s = ToolScene.Start(animal, false, Warmer);
		WarmerTool t = ToolScene.Tool<WarmerTool>();
		Player.Drag(t.gameObject, ToolScene.Wounds().Single().position);
		Player.Release();
		Transform pad = s.HealingProcess.GetCurrentWoundParent().Find("HeatPad(Clone)");
		Assert.Equal(new Vector3(0f, -150f), pad.localPosition);
		Assert.Equal(angle, pad.eulerAngles.z, 1);
		Assert.Equal(scale, pad.localScale.x);
		Kit.AssertDone(s, t, "warmer");
	}

	// The mustard plaster dropped on the back leaves a plaster of its look and heals the spot; a second drop
	// within 0.7 s does nothing, a later one heals the other spot.
	[Fact]
	public void MustardPlasterHealsOneSpotADrop()
	{
		MainScene s = ToolScene.Start(0, false, Mustard);
		MustardTool t = ToolScene.Tool<MustardTool>();
		Transform[] spots = ToolScene.Wounds();
		Player.Drag(t.gameObject, spots[0].position);
		Player.Release();
		UISprite plaster = s.HealingProcess.GetCurrentWoundParent().Find("MustardPlaster(Clone)").GetComponent<UISprite>();
		Assert.Equal("mustard", plaster.spriteName);
		Assert.Equal(spots[0].localPosition, plaster.transform.localPosition);
		Assert.Single(ToolScene.Wounds());
		Player.Drag(t.gameObject, spots[1].position);
		Player.Release();
		Assert.Single(ToolScene.Wounds());
		Player.Wait(0.3f);
		Player.Drag(t.gameObject, spots[1].position);
		Player.Release();
		Kit.AssertDone(s, t, "mustard");
	}

	// The cupping pot dropped on the back leaves a pot of the look picked in the aid bag and heals the spot.
	[Fact]
	public void CuppingPotLeavesThePickedPot()
	{
		MainScene s = ToolScene.Start(0, false, Pot);
		PotTool t = ToolScene.Tool<PotTool>();
		s.Customization.SpriteIndexes[t.ToolId] = 2;
		Player.Drag(t.gameObject, ToolScene.Wounds().Single().position);
		Player.Release();
		Assert.Equal("pot_2", s.HealingProcess.GetCurrentWoundParent().Find("CuppingPot(Clone)").GetComponent<UISprite>().spriteName);
		Kit.AssertDone(s, t, "pot");
	}

	// The hand on the tummy shows its "on" look; held still it does nothing, rubbed it heals the tummy.
	[Fact]
	public void HandRubbingTheTummyHealsIt()
	{
		MainScene s = ToolScene.Start(0, false, Hand);
		HandTool t = ToolScene.Tool<HandTool>();
		UISprite tummy = ToolScene.Wounds().Single().GetChild(1).GetComponent<UISprite>();
		Player.Drag(t.gameObject, tummy.transform.position);
		Player.Step();
		Assert.Equal("hand_on", t.Sprite.spriteName);
		float alpha = tummy.alpha;
		Player.Wait(0.5f);
		Assert.Equal(alpha, tummy.alpha);
		Player.MoveBy(new Vector3(0f, -300f), 0f);
		Player.Step();
		Assert.Equal("hand_off", t.Sprite.spriteName);
		Assert.Equal(alpha, tummy.alpha);
		Player.MoveBy(new Vector3(0f, 300f), 0f);
		Assert.True(Player.Rub(() => ToolScene.Wounds().Length == 0, 1f));
		Assert.NotNull(s.HealingProcess.OrigCareParent.transform.Find("Stars(Clone)"));
		Kit.AssertDone(s, t, "hand");
	}
}
