// Healing tools at work: a fresh Main scene for a returning player where each problem,
// added by its function through MainScene.AddProblem, is the one step of its own ill, those ills the animal's
// first visit; the animal is picked and frames run until the healing screen is up, and the aid bag, asking a
// look for each tool that has some, is given the first (free) look until it closes.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public static class ToolScene
{
	/// <summary>A place away from every target (below the tools, left of the animal), to release a tool at.</summary>
	public static readonly Vector3 Away = new Vector3(-450f, -420f);

	/// <summary>Problem i gets tool slot i; with diagnostic set the ills are diagnoses (a round of diagnosis tools).</summary>
	public static MainScene Start(int animal, bool diagnostic, params Func<MainScene, int>[] problems)
	{
		EngineHost.Reset();
		Round.SeedReturningPlayer();
		MainScene s = MainScene.Load(m => m.Csv.PredefinedIlls[animal].Steps[0].ills = Array.ConvertAll(problems, add =>
		{
			int p = add(m);
			string name = m.Generator.WoundsList[p].WoundName;
			return m.AddIll(name, "ill_" + name, diagnostic, (name, p));
		}));
		s.HealingProcess.ChooseAnimal(animal);
		Player.WaitFor(() => s.HealingScreen.gameObject.activeSelf && s.Idle);
		for (int i = 0; i < 4 && !Player.WaitFor(() => !s.AidBag.gameObject.activeSelf, 1.5f); i++)
			Player.Click(s.AidBag.AidBagTools[0].gameObject);
		return s;
	}

	public static T Tool<T>(int slot = 0) where T : Component
	{
		return HealingProcess.Instance.HealingTools[slot].GetComponent<T>();
	}

	/// <summary>The slot's wounds not healed yet.</summary>
	public static Transform[] Wounds(int slot = 0)
	{
		return HealingProcess.Instance.Wounds[slot].Wounds.Where(w => w).ToArray();
	}

	/// <summary>Whether the step's tool was reported done (HealingProcess: its last wound healed).</summary>
	public static bool Completed(string step)
	{
		return AppMetrica.Events.Any(e => e.Name == "Mechanics" && e.Parameters[step] is Hashtable h && h.ContainsKey("completed"));
	}

	/// <summary>A picked-up tool rises 30 pixels in 0.1 s (its GrabOffset and TweenTime).</summary>
	public static void Lift(dynamic tool)
	{
		tool.GrabOffset = new Vector3(0f, 30f);
		tool.TweenTime = 0.1f;
	}
}
