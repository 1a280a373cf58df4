using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The caring tools, each alone on the caring screen of a healed bear (Care.Start), used with the
// pointer.
public class CaringTests
{
	static bool Cleared(Transform issue) { return !HealingProcess.Instance.Wounds.Any(w => w.Wounds.Contains(issue)); }

	static void AssertCompleted(string tool, int coins)
	{
		Assert.True(Player.WaitFor(Care.AtChests));
		Assert.Equal(coins, CoinsController.Instance.HealingCaringCoins);
		Assert.Contains(AppMetrica.Events, e => e.Name == "Mechanics" && e.Parameters[tool] is Hashtable h && (string)h["completed"] == "bear");
		Assert.Empty(EngineHost.Errors);
	}

	// Sponge, comb, hair dryer, tooth brush, ear stick, balsam: the tool rubbed (or held) on
	// each of its issues clears it; the last moves the round to the chests.
	[Theory]
	[InlineData(Care.Sponge)]
	[InlineData(Care.Comb)]
	[InlineData(Care.Dryer)]
	[InlineData(Care.ToothBrush)]
	[InlineData(Care.EarStick)]
	[InlineData(Care.Balsam)]
	public void ToolUsedOnEachIssueClearsIt(string name)
	{
		MainScene s = Care.Start(name);
		BaseTool tool = Care.Tool(name);
		Assert.Single(s.HealingProcess.CaringTools, t => t);
		Transform[] issues = Care.Issues(tool);
		Assert.NotEmpty(issues);
		foreach (Transform issue in issues)
		{
			Round.Use(tool, issue, tool.WoundHealIndex, TextWriter.Null);
			Assert.True(Cleared(issue));
		}
		AnimalData bear = s.HealingProcess.GetCurrentAnimalData();
		if (name == Care.Comb)
			Assert.All(issues, hair => Assert.Equal("hair_4", hair.GetComponent<UISprite>().spriteName));
		if (name == Care.Dryer)
			Assert.True(bear.DryHair.gameObject.activeSelf && bear.DryHair.alpha == 0f);
		if (name == Care.Balsam)
			Assert.Equal(2 * issues.Length, bear.IssueParent.GetComponentsInChildren<BalsamIssutObject>(true).Length);
		AssertCompleted(name, 3);
	}

	// The cloth foams the five spots (nothing cleared yet), then the shower takes its place and rinses them; its
	// end resets the pain face.
	[Fact]
	public void WashClothFoamsTheSpotsAndTheShowerRinsesThem()
	{
		MainScene s = Care.Start(Care.Wash);
		var cloth = (WashClothTool)Care.Tool(Care.Wash);
		Transform[] spots = Care.Issues(cloth);
		Assert.Equal(5, spots.Length);
		Player.Drag(cloth.gameObject, spots[0].position, cloth.FakeTransform);
		foreach (Transform spot in spots)
		{
			Player.MoveBy(spot.position - cloth.FakeTransform.position);
			Assert.True(Player.Rub(() => spot.GetChild(1).GetComponent<UISprite>().alpha >= 1f, 3f));
			// Three foam bursts (at 0.3, 0.6 and 0.9), three foams each.
			Assert.Equal(9, spot.GetComponent<WashClothIssue>().Foam.Count(f => f));
		}
		Assert.All(spots, spot => Assert.False(Cleared(spot)));
		Assert.False(cloth.Sprite.enabled || cloth.Collider.enabled);
		Player.Release();
		Shower shower = s.ToolsPositions.CareToolParent.GetComponentInChildren<Shower>();
		Player.Wait(0.3f);
		UISprite pain = s.HealingProcess.GetCurrentPainFace().GetComponent<UISprite>();
		Player.Drag(shower.gameObject, spots[0].position, shower.FakeTransform);
		foreach (Transform spot in spots)
		{
			Player.MoveBy(spot.position - shower.FakeTransform.position);
			Assert.True(Player.WaitFor(() => Cleared(spot), 2f));
			Assert.All(spot.GetComponent<WashClothIssue>().Foam, f => Assert.True(f.GetComponent<UISprite>().alpha <= 0f));
		}
		Assert.True(Player.WaitFor(() => pain.alpha > 0f, 0.5f));
		Player.Release();
		Assert.True(shower == null);
		AssertCompleted(Care.Wash, 3);
		Assert.True(cloth == null);
	}

	// Each cut flies a piece of hair to the middle; dropped away from the tray it stays there, dropped on the
	// tray it clears its hair.
	[Fact]
	public void TrimmedHairGoesToTheTray()
	{
		MainScene s = Care.Start(Care.Trimmer);
		var trimmer = (TrimmingTool)Care.Tool(Care.Trimmer);
		Transform tray = s.ToolsPositions.CaringTray.transform;
		foreach (Transform hair in Care.Issues(trimmer))
		{
			Player.Drag(trimmer.gameObject, hair.position, trimmer.WorkingZoneTransform);
			Assert.True(Player.WaitFor(() => !hair.GetComponent<UISprite>().enabled, 2f));
			Player.Release();
			CutedHair piece = s.ToolsPositions.CareToolParent.GetComponentInChildren<CutedHair>();
			Player.Wait(0.4f);
			Assert.Equal(Vector3.zero, piece.transform.position);
			Player.Drag(piece.gameObject, new Vector3(-300f, -400f));
			Player.Release();
			Assert.False(Cleared(hair) || piece == null);
			Player.Drag(piece.gameObject, tray.position, piece.WorkingZoneTransform);
			Player.Release();
			Assert.True(Cleared(hair));
			Player.Wait(0.2f);
			Assert.True(piece == null && trimmer.Sprite.enabled);
		}
		AssertCompleted(Care.Trimmer, 3);
	}

	// The paw close-up opens while the scissors are held; each nail touched is cut short and cleared; after
	// the last the nails and the paw are gone.
	[Fact]
	public void ScissorsCutEachNail()
	{
		MainScene s = Care.Start(Care.Scissors);
		var scissors = (ScissorsTool)Care.Tool(Care.Scissors);
		GameObject closeUp = s.ToolsPositions.NailsControllerObj.MiniGamePanel;
		Transform[] nails = Care.Issues(scissors);
		Assert.Equal(4, nails.Length);
		foreach (Transform nail in nails)
		{
			Player.Drag(scissors.gameObject, nail.position, scissors.WorkingZoneTransform);
			Assert.True(Cleared(nail));
			if (nail != nails[^1])
				Assert.True(closeUp.activeSelf && nail.GetComponent<UISprite>().spriteName == "nail_short-" + nail.name);
			Player.Release();
			Assert.False(closeUp.activeSelf);
		}
		Player.Wait(0.1f);
		Assert.All(nails, nail => Assert.True(nail == null));
		Assert.True(s.ToolsPositions.NailParent.transform.childCount == 2 && s.ToolsPositions.PawSprite.atlas == null);
		AssertCompleted(Care.Scissors, 3);
	}

	// The round moves to the chests only when the last issue of all is cleared: the first tool done gets its
	// coins and is put away, the round waits for the other.
	[Fact]
	public void CaringEndsWithTheLastTool()
	{
		Care.Start(Care.Sponge, Care.EarStick);
		BaseTool sponge = Care.Tool(Care.Sponge), stick = Care.Tool(Care.EarStick);
		foreach (Transform dirt in Care.Issues(sponge))
			Round.Use(sponge, dirt, sponge.WoundHealIndex, TextWriter.Null);
		Player.Wait(2f);
		Assert.False(Care.AtChests());
		Assert.Equal(3, CoinsController.Instance.HealingCaringCoins);
		Assert.True(sponge == null);
		Round.Use(stick, Care.Issues(stick)[0], stick.WoundHealIndex, TextWriter.Null);
		AssertCompleted(Care.EarStick, 6);
	}

	// The ear stick clears the ear only after a hold of HoldTime without leaving it; leaving starts it over.
	[Fact]
	public void EarStickHoldStartsOverWhenItLeavesTheEar()
	{
		Care.Start(Care.EarStick);
		var stick = (CareEarStickTool)Care.Tool(Care.EarStick);
		Transform ear = Care.Issues(stick)[0];
		Player.Drag(stick.gameObject, ear.position, stick.FakeTransform);
		Player.Wait(1f);
		Assert.InRange(stick.Indicator.fillAmount, 0.5f, 0.8f);
		Player.MoveBy(new Vector3(0f, -300f), 0.1f);
		Assert.Equal(0f, stick.Indicator.fillAmount);
		Player.MoveBy(new Vector3(0f, 300f), 0.1f);
		Player.Wait(1f);
		Assert.False(Cleared(ear));
		Assert.True(Player.WaitFor(() => Cleared(ear), 1f));
	}

	// Harmless mistakes: a tool released away from its issues, or a rubbing tool held still on one, clears
	// nothing, and the released tool goes back to its place, ready to be picked up again.
	[Theory]
	[InlineData(Care.Sponge, false)]
	[InlineData(Care.Comb, false)]
	[InlineData(Care.Dryer, false)]
	[InlineData(Care.ToothBrush, false)]
	[InlineData(Care.EarStick, false)]
	[InlineData(Care.Balsam, false)]
	[InlineData(Care.Wash, false)]
	[InlineData(Care.Trimmer, false)]
	[InlineData(Care.Scissors, false)]
	[InlineData(Care.Sponge, true)]
	[InlineData(Care.Comb, true)]
	[InlineData(Care.Dryer, true)]
	[InlineData(Care.ToothBrush, true)]
	[InlineData(Care.Balsam, true)]
	public void ToolAwayOrStillClearsNothing(string name, bool stillOnIssue)
	{
		Care.Start(name);
		BaseTool tool = Care.Tool(name);
		Transform[] issues = Care.Issues(tool);
		if (stillOnIssue)
		{
			Player.Drag(tool.gameObject, issues[0].position);
			Player.Wait(1f);
		}
		else
		{
			Player.Drag(tool.gameObject, new Vector3(-400f, 420f));
			Player.Rub(() => false, 1f);
		}
		Player.Release();
		Player.Wait(0.2f);
		Assert.Equal(issues, Care.Issues(tool));
		Assert.Equal(tool.SpawnPosition, tool.transform.position);
		Assert.True(tool.GetComponent<BoxCollider2D>().enabled);
		Assert.Empty(EngineHost.Errors);
	}
}
