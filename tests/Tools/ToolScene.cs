// Healing tools at work (tests of jobs D and E): a fresh Main scene for a returning player where each problem,
// added by its function through MainScene.AddProblem, is the one step of its own ill, those ills the animal's
// first visit; the animal is picked and frames run until the healing screen is up with the aid bag closed.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public static class ToolScene
{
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
		Player.WaitFor(() => s.HealingScreen.gameObject.activeSelf && !s.AidBag.gameObject.activeSelf && s.Idle);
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
}
