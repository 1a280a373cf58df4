// Tools built for ToolScene as the inspector would hold them, and the checks they share.
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public static class Kit
{
	/// <summary>Sets the field, public or serialized, if the object has it.</summary>
	public static void Set(object o, string field, object value)
	{
		o.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(o, value);
	}

	public static T Tool<T>(string name, string tag) where T : BaseTool { return Fill(MainScene.NewTool<T>(name, tag)); }

	/// <summary>Fills the fields the tool has: a 40x40 tip probe at its centre (FakeTransform or WorkingZoneTransform),
	/// its own collider, an indicator, a tilting bottle, a 1 s hold, 5 px strokes and the catalogue's grab.</summary>
	public static T Fill<T>(T t) where T : Component
	{
		BoxCollider2D tip = Make.Add<BoxCollider2D>("Tip", t.transform);
		tip.size = new Vector2(40f, 40f);
		foreach (string f in new[] { "FakeCollider", "WorkingZoneCollider" }) Set(t, f, tip);
		foreach (string f in new[] { "FakeTransform", "WorkingZoneTransform" }) Set(t, f, tip.transform);
		Set(t, "Collider", t.GetComponent<BoxCollider2D>());
		Set(t, "Indicator", Make.Add<UISprite>("Indicator", t.transform));
		Set(t, "SpriteGameObject", Make.Object("Bottle", t.transform));
		Set(t, "HoldTime", 1f);
		Set(t, "PositionThreshold", 5f);
		Set(t, "GrabOffset", new Vector3(0f, 30f));
		Set(t, "TweenTime", 0.1f);
		return t;
	}

	/// <summary>A wound prefab with a second child sprite (the part that fades: snot, redness, dirt...).</summary>
	public static GameObject Wound(string name, string tag)
	{
		GameObject w = MainScene.NewWound("Wounds/" + name, tag);
		Make.Add<UISprite>("Layer", w.transform);
		return w;
	}

	public static int Problem(MainScene m, BaseTool t, GameObject wound, params Vector3[] spots)
	{
		return m.AddProblem(false, t.Sprite.spriteName, t, wound, spots);
	}

	/// <summary>The problem that the test classes' static method of that name adds.</summary>
	public static System.Func<MainScene, int> By(string name)
	{
		var classes = new[] { typeof(NoseThroatEyeEarToolTests), typeof(WarmthToolTests), typeof(InRoundGameTests), typeof(TeethPanelTests) };
		MethodInfo add = classes.Select(c => c.GetMethod(name)).First(f => f != null);
		return m => (int)add.Invoke(null, new object[] { m });
	}

	public static string Sfx(MainScene s) { return s.Sound.SfxSource.clip?.name; }

	/// <summary>Within a second every wound is healed; the step is reported done, the tool is gone and the round
	/// goes on to caring.</summary>
	public static void AssertDone(MainScene s, Component tool, string step)
	{
		Assert.True(Player.WaitFor(() => HealingProcess.Instance.Wounds.All(l => l.Wounds.All(w => !w)), 1f));
		Assert.True(ToolScene.Completed(step));
		Player.Release();
		Player.Wait(1f);
		Assert.True(tool == null);
		Assert.True(Player.WaitFor(() => s.CaringScreen.gameObject.activeSelf && s.Idle, 4f));
		Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
	}
}
