using System;
using System.IO;
using UnityEngine;

// The Main scene on a PlayerPrefs file of its own; Start again is the game's next start on the same device.
public abstract class HomeWorld : IDisposable
{
	protected readonly string Prefs = Path.Combine(Path.GetTempPath(), "home-" + Guid.NewGuid() + ".txt");

	protected MainScene Start(Action<MainScene> setup = null)
	{
		EngineHost.Reset();
		PlayerPrefs.UseFile(Prefs);
		var s = MainScene.Load(setup);
		Player.Wait(0.5f);
		return s;
	}

	protected static void ScrollTo(MainScene s, int animalId)
	{
		s.Scroll.MoveToPosition(animalId);
		Player.Wait(0.5f);
	}

	public void Dispose()
	{
		EngineHost.Reset();
		Array.Clear(AnimalRotation.RewardUnlocked, 0, AnimalRotation.RewardUnlocked.Length);
		File.Delete(Prefs);
	}
}
