// The game started at its first scene (BootScene), which loads Main; then one round played as a player would,
// on the Main scene built by MainScene: play on the home screen's first animal, each tool dragged onto its
// wounds until they heal, each caring tool used, the three chests opened (the free one by a click, the two
// others by watching a rewarded video), then home from the presents screen. What the game did is written to
// the log, a line each: scenes loaded, the intro, screens shown, tools used, sounds asked for, coins,
// analytics events, engine errors.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Analytics;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Round
{
	/// <summary>Starts the game on a fresh world (prefs in memory, or in prefsFile, deleted first, when given) at
	/// its first scene, which loads Main, and plays the round there. Returns true when the home screen is back,
	/// with nothing else showing.</summary>
	public static bool Play(TextWriter log, string prefsFile = null)
	{
		EngineHost.Reset();
		if (prefsFile != null)
		{
			File.Delete(prefsFile);
			PlayerPrefs.UseFile(prefsFile);
		}
		SeedReturningPlayer();
		Player.OnFrame = new Report(log).Frame;
		try
		{
			BootScene.Launch();
			if (!Player.WaitFor(() => MainScene.Current != null))
				return Stuck(log, "the boot scene");
			Line(log, "graphics set: " + UIResolutionSwitcher.CurrentResolution);
			// Main's RandomSeed has seeded from the clock; the run fixes the seed, so that every run is the same.
			UnityEngine.Random.seed = 7;
			return Play(log, MainScene.Current);
		}
		finally
		{
			Player.OnFrame = null;
		}
	}

	/// <summary>A device that has run the game before and seen the walkthrough (which would otherwise send the
	/// first healed animal to the chests rather than to caring), its animals at round 0 of the predefined ills.</summary>
	public static void SeedReturningPlayer()
	{
		PlayerPrefs.SetInt(GameData.FIRST_RUN, 1);
		PlayerPrefs.SetInt(PlayerPrefsConstants.SCENARIO_FLAG, 1);
		PlayerPrefsX.SetIntArray(PlayerPrefsConstants.ANIMAL_ILL_STEP, new int[PlayerPrefsConstants.ANIMAL_AMOUNT]);
	}

	static bool Play(TextWriter log, MainScene s)
	{
		Player.Wait(1f);
		HealingProcess hp = s.HealingProcess;
		Home(log, s);
		Line(log, "press play");
		Player.Click(s.PlayButton.gameObject);
		if (!Player.WaitFor(() => s.HealingScreen.gameObject.activeSelf && s.Idle))
			return Stuck(log, "the healing screen");
		Line(log, "ills: " + string.Join(", ", s.HealingData.AnimalsData[hp.AnimalId].DetectedIlls.Select(ill =>
			ill.Name + (ill.HasDiagnostic ? " (diagnosis first)" : "") + ": " + string.Join(" > ", ill.Steps.Select(st => st.StepName)))));
		if (!Treat(() => hp.HealingTools, () => s.CaringScreen.gameObject.activeSelf || s.ChestPanel.gameObject.activeSelf, log))
			return Stuck(log, "healing");
		if (!Player.WaitFor(() => s.Idle) || !Treat(() => hp.CaringTools, () => s.ChestPanel.gameObject.activeSelf, log))
			return Stuck(log, "caring");

		if (!Player.WaitFor(() => s.Idle))
			return Stuck(log, "the chests");
		Line(log, "open the free chest");
		Player.Click(s.ChestButtons[0].gameObject);
		foreach (GameObject step in new[] { s.Chest.Step2, s.Chest.Step3 })
		{
			if (!Player.WaitFor(() => step.activeSelf))
				return Stuck(log, "chest " + step.name);
			Line(log, "open the chest of " + step.name + " by a rewarded video");
			Player.Click((step == s.Chest.Step2 ? s.AdChestButton : (Component)s.CoinsChestButton).gameObject);
			Line(log, Appodeal.WatchRewardedVideo() ? "watched the video" : "no video shown");
		}
		if (!Player.WaitFor(() => s.PresentsScreen.gameObject.activeSelf && s.Idle))
			return Stuck(log, "the presents screen");

		Line(log, "press home on the presents screen");
		Player.Click(s.PresentsHomeButton.gameObject);
		if (!Player.WaitFor(() => s.HomeScreen.gameObject.activeSelf && s.Idle))
			return Stuck(log, "the way home");
		Player.Wait(1f);
		Home(log, s);
		var rest = s.AnimalTimings.AnimalDelaysData[hp.AnimalId];
		Line(log, rest.AnimalName + (rest.BlockedByTimer ? " rests for " + Math.Round((rest.UnblockTime - DateTime.Now).TotalMinutes) + " min" : " is not resting"));
		return s.Screens().Count(go => go.activeInHierarchy) == 1 && s.HomeScreen.gameObject.activeSelf;
	}

	static void Line(TextWriter log, string text) { log.WriteLine("{0,7:0.00}s {1}", Time.time, text); }

	static void Home(TextWriter log, MainScene s)
	{
		Line(log, "home: " + s.AnimalRotation.AnimalName.text + ", button " + s.ButtonUpdater.GetCurrentStatus() + ", coins " + s.Coins.GetCoinsAmount());
	}

	static bool Stuck(TextWriter log, string where)
	{
		Line(log, "stuck at " + where);
		return false;
	}

	/// <summary>Uses every tool that has wounds left on them, until over() or a minute has passed.</summary>
	public static bool Treat(Func<GameObject[]> tools, Func<bool> over, TextWriter log)
	{
		double end = Time.time + 60f;
		while (!over() && Time.time < end)
		{
			bool used = false;
			GameObject[] set = tools();
			for (int slot = 0; slot < set.Length && !over(); slot++)
			{
				BaseTool tool = set[slot] ? set[slot].GetComponent<BaseTool>() : null;
				Transform wound = tool ? HealingProcess.Instance.Wounds[slot].Wounds.FirstOrDefault(w => w) : null;
				if (!wound || !tool.gameObject.activeInHierarchy || !tool.GetComponent<BoxCollider2D>().enabled)
					continue;
				Use(tool, wound, slot, log);
				used = true;
			}
			if (!used)
				Player.Wait(0.25f);
		}
		return over();
	}

	/// <summary>Brings the tool's working part onto the wound; a band-aid is dropped there, the other tools are
	/// held and rubbed there until the wound is done.</summary>
	public static void Use(BaseTool tool, Transform wound, int slot, TextWriter log)
	{
		Transform aim = tool is ThermometrTool th ? th.FakeTransform : tool is CareEarStickTool es ? es.FakeTransform
			: tool is BandAidTool ba ? ba.WorkingZoneTransform : tool.transform;
		Func<bool> done = () => Array.IndexOf(HealingProcess.Instance.Wounds[slot].Wounds, wound) < 0;
		string toolName = tool.name.Replace("(Clone)", ""), woundName = wound.name.Replace("(Clone)", "");
		Player.Drag(tool.gameObject, wound.position, aim);
		if (!(tool is BandAidTool))
			Player.Rub(done, 8f);
		Player.Release();
		Player.Wait(0.1f);
		Line(log, toolName + " on " + woundName + (done() ? ": done" : ": not yet"));
	}

	/// <summary>Each frame, what changed: screens shown, sounds asked for, coins, analytics events, errors.</summary>
	sealed class Report
	{
		readonly TextWriter _log;
		readonly HashSet<GameObject> _shown = new HashSet<GameObject>();
		AudioClip _sfx, _voice;
		string _scene = "";
		int _coins = -1, _metrica, _flurry, _errors, _movies;

		public Report(TextWriter log) { _log = log; }

		void Line(string text) { Round.Line(_log, text); }

		public void Frame()
		{
			if (SceneManager.GetActiveScene().name != _scene)
				Line("scene: " + (_scene = SceneManager.GetActiveScene().name));
			for (; _movies < Handheld.PlayedMovies.Count; _movies++)
				Line("movie: " + Handheld.PlayedMovies[_movies] + ", language " + Localization.language);
			MainScene s = MainScene.Current;
			if (s == null)
				return;
			foreach (GameObject screen in s.Screens())
			{
				if (!screen.activeInHierarchy)
					_shown.Remove(screen);
				else if (_shown.Add(screen))
					Line("screen: " + screen.name);
			}
			Sound(s.Sound.SfxSource, ref _sfx);
			Sound(s.Sound.VoiceSource, ref _voice);
			if (s.Coins.GetCoinsAmount() != _coins)
				Line("coins: " + (_coins = s.Coins.GetCoinsAmount()));
			for (; _metrica < AppMetrica.Events.Count; _metrica++)
				Line("AppMetrica: " + AppMetrica.Events[_metrica].Name + " " + Format(AppMetrica.Events[_metrica].Parameters));
			for (; _flurry < Flurry.Events.Count; _flurry++)
				Line("Flurry: " + Flurry.Events[_flurry].Name + " " + Format(Flurry.Events[_flurry].Parameters));
			for (; _errors < EngineHost.Errors.Count; _errors++)
				Line("error: " + EngineHost.Errors[_errors].GetType().Name + ": " + EngineHost.Errors[_errors].Message);
		}

		void Sound(AudioSource source, ref AudioClip last)
		{
			if (source.clip != last && (last = source.clip) != null)
				Line("sound: " + last.name);
		}

		static string Format(object value)
		{
			if (value is IDictionary table)
				return "{" + string.Join(", ", table.Keys.Cast<object>().Select(k => k + ": " + Format(table[k]))) + "}";
			return value == null ? "" : value.ToString();
		}
	}
}
