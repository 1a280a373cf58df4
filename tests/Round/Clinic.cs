using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// The start of the round's tests: the Main scene of a returning player (walkthrough seen) whose bear has the
// ills of the given round of the predefined table: round 0 the fever (diagnosis by thermometer, then a
// band-aid), round 1 a cut (a band-aid on two spots, its looks in the aid bag).
static class Clinic
{
	public static MainScene Open(int round = 1, Action<MainScene> setup = null)
	{
		EngineHost.Reset();
		Round.SeedReturningPlayer();
		var rounds = new int[PlayerPrefsConstants.ANIMAL_AMOUNT];
		rounds[0] = round;
		PlayerPrefsX.SetIntArray(PlayerPrefsConstants.ANIMAL_ILL_STEP, rounds);
		MainScene s = MainScene.Load(setup);
		UnityEngine.Random.seed = 7;
		Player.Wait(1f);
		return s;
	}

	/// <summary>Setup: the bear's round 1 is a flu, two band-aid steps, so that the first visit ends at the chests.</summary>
	public static void Flu(MainScene m)
	{
		m.Csv.PredefinedIlls[0].Steps[1].ills = new[] { m.AddIll("flu", "ill_flu", false, ("band_aid", m.BandAid), ("band_aid", m.BandAid)) };
	}

	/// <summary>Presses play on the home screen and waits for the healing screen.</summary>
	public static void Play(MainScene s)
	{
		Player.Click(s.PlayButton.gameObject);
		Assert.True(Player.WaitFor(() => s.HealingScreen.gameObject.activeSelf && s.Idle));
	}

	/// <summary>Presses Home on the round's screen and waits for the home screen.</summary>
	public static void Home(MainScene s)
	{
		Player.Click(s.HealingHomeButton.gameObject);
		Assert.True(Player.WaitFor(() => s.HomeScreen.gameObject.activeSelf && s.Idle));
	}

	/// <summary>Taps a look in the aid bag and waits for the bag to close.</summary>
	public static void PickLook(MainScene s, int look = 0)
	{
		Player.Click(s.AidBag.AidBagTools[look].gameObject);
		Assert.True(Player.WaitFor(() => !s.AidBag.gameObject.activeSelf));
	}

	public static BaseTool Tool(GameObject[] tools, int slot) { return tools[slot].GetComponent<BaseTool>(); }

	/// <summary>Uses the tool of that slot on its next open wound, as Round does.</summary>
	public static void Treat(GameObject[] tools, int slot)
	{
		Round.Use(Tool(tools, slot), HealingProcess.Instance.Wounds[slot].Wounds.First(w => w), slot, Console.Out);
	}

	/// <summary>How many AppMetrica events name {a: b} or name {a: {b: c}} were reported.</summary>
	public static int Logged(string name, string a, string b, string c = null)
	{
		return AppMetrica.Events.Count(e => e.Name == name && (c == null ? Equals(e.Parameters[a], b)
			: e.Parameters[a] is Hashtable h && Equals(h[b], c)));
	}
}
