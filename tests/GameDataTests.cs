/*
 * Checks that GameData reports a first run only on the first start. Two fresh engine worlds share
 * one temporary prefs file, so the FIRST_RUN flag written by the first start is read back by the
 * second.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class GameDataTests
{
	[Fact]
	public void FirstRunIsTrueOnTheFirstStartOnly()
	{
		string prefs = Path.Combine(Path.GetTempPath(), "GameDataTests-" + System.Guid.NewGuid() + ".txt");
		try
		{
			EngineHost.Reset();
			PlayerPrefs.UseFile(prefs);
			GameData first = new GameObject("GameData").AddComponent<GameData>();
			Assert.True(first.IsAppFirstRun);
			Assert.Same(first, GameData.Instance);
			Assert.Equal(1, PlayerPrefs.GetInt(GameData.FIRST_RUN));

			// A second start: a fresh world on the same prefs file.
			EngineHost.Reset();
			PlayerPrefs.UseFile(prefs);
			GameData second = new GameObject("GameData").AddComponent<GameData>();
			Assert.False(second.IsAppFirstRun);
			Assert.Empty(EngineHost.Errors);
		}
		finally
		{
			EngineHost.Reset();
			File.Delete(prefs);
		}
	}
}
